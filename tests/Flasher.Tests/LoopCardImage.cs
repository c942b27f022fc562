/*
 * Builds a 64 KB loop card image in memory, with a product page, a counting data page and an ID
 * code at fixed addresses, and writes it as an Intel HEX file of 16-byte records that leaves out
 * erased lines.
 */
using System.Collections.Generic;
using System.Linq;
using FlasherCommunicator.FlasherDefinitions;

namespace Flasher.Tests
{
    /// <summary>
    /// An R8C loop card image: the product page at 0xC000, a page of data at 0xC200, the ID code in the last page
    /// </summary>
    internal static class LoopCardImage
    {
        public static readonly byte[] IdCode = { 1, 2, 3, 4, 5, 6, 7 };

        /// <summary>
        /// Each ID byte has its own address in the last page, four apart except for eight between
        /// the second and third.
        /// </summary>
        private static readonly int[] IdAddresses = { 0xFFDF, 0xFFE3, 0xFFEB, 0xFFEF, 0xFFF3, 0xFFF7, 0xFFFB };

        public static byte[] ProductPage(int pcbNo)
        {
            // Byte 1 is the processor, bytes 2 and 3 stay zero for Build's checksum, byte 8 is
            // 0x66, and bytes 11 and 12 are the PCB number low byte first, so 1052 (0x041C) gives
            // 0x1C, 0x04.
            return new byte[] { 0x12, (byte)TProcessor.processor_R8C, 0, 0, 0, 0, 0x01, 0, 0x66, 0x01, 0, (byte)pcbNo, (byte)(pcbNo >> 8), 0, 0, 0xCD };
        }

        public static byte[] Build()
        {
            // Cells not set below keep the erased value 0xFF.
            byte[] image = Enumerable.Repeat((byte)0xFF, 0x10000).ToArray();
            ProductPage(1052).CopyTo(image, 0xC000);
            for (int i = 0; i < 256; i++)
            {
                image[0xC200 + i] = (byte)i;
            }
            for (int i = 0; i < 7; i++)
            {
                image[IdAddresses[i]] = IdCode[i];
            }
            // The checksum is the sum of every byte from 0xC000 to the end minus the two checksum
            // bytes, stored low byte first at 0xC002.
            int checksum = image.Skip(0xC000).Sum(b => b) - image[0xC002] - image[0xC003];
            image[0xC002] = (byte)checksum;
            image[0xC003] = (byte)(checksum >> 8);
            return image;
        }

        public static string Write(byte[] image)
        {
            var records = new List<string>();
            for (int line = 0; line < image.Length; line += 16)
            {
                byte[] data = image.Skip(line).Take(16).ToArray();
                // Lines made only of 0xFF are left out, since erased flash needs no data.
                if (data.Any(b => b != 0xFF))
                {
                    records.Add(HexFile.Record(0, line, data));
                }
            }
            records.Add(HexFile.End);
            return HexFile.Write(records.ToArray());
        }
    }
}
