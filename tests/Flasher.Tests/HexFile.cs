/*
 * Builds Intel HEX record strings and writes them to temporary files for the tests; the assembly
 * attribute makes xunit run the tests one at a time because they share the library's static state.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// the library keeps the image and the received packet in static fields
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Flasher.Tests
{
    /// <summary>
    /// Writes Intel HEX files for the tests
    /// </summary>
    internal static class HexFile
    {
        public const string End = ":00000001FF";

        public static string Record(int type, int address, params byte[] data)
        {
            // The bytes are the data length, address high, address low, type and then the data;
            // only the low 16 bits of the address are kept.
            byte[] bytes = new[] { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type }.Concat(data).ToArray();
            // The checksum is the two's complement of the byte sum: for Record(0, 0x1234, 0xAA,
            // 0xBB) the sum is 0x1AD, and (0x100 - 0x1AD) & 0xFF = 0x53, giving ":02123400AABB53".
            byte checksum = (byte)(0x100 - bytes.Sum(b => b) & 0xFF);
            return ":" + BitConverter.ToString(bytes.Concat(new[] { checksum }).ToArray()).Replace("-", "");
        }

        public static string ExtendedLinear(int upperWord)
        {
            // A type 4 record whose two data bytes set the upper 16 address bits for the following
            // records; 0xFFF0 turns offset 0x0010 into 0xFFF00010.
            return Record(4, 0, (byte)(upperWord >> 8), (byte)upperWord);
        }

        public static string Write(params string[] records)
        {
            // A GUID name keeps the files of different tests apart; the files are not deleted
            // afterwards.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".hex");
            File.WriteAllLines(path, records);
            return path;
        }
    }
}
