/*
 * Static helpers for hex-text conversion, decimal packet framing and finding the next flash page
 * that holds programmed data.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using FlasherCommunicator.FlasherDefinitions;

namespace FlasherCommunicator.Utilities
{
    public static class Utils
    {
        public static bool IsCustomerCopy { get; set; }

        public static bool IsLogEnabled { get; set; }

        /// <summary>
        /// Returns a Byte array from a given string
        /// </summary>
        /// <param name="sData"></param>
        /// <returns></returns>
        internal static Byte[] StringToByteArray(String sData)
        {
            // Reads each two-character pair as one hex byte, so "0A1B" gives 0x0A and 0x1B; an
            // odd-length string makes the last Substring throw.
            return Enumerable.Range(0, sData.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(sData.Substring(x, 2), 16))
                .ToArray();
        }

        /// <summary>
        /// Returns a Hex string to string
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        internal static string HexStringToString(string hexString)
        {
            // The regex splits after every two characters and each pair becomes one char, so
            // "4142" gives "AB".
            var data = Regex.Split(hexString, "(?<=\\G..)(?!$)").Select(hex => (char)Convert.ToByte(hex, 16));
            return string.Join(string.Empty, data);
        }

        /// <summary>
        /// Builds a framed packet string from the given data bytes
        /// </summary>
        /// <param name="tempBuff"></param>
        /// <param name="dataBytes"></param>
        /// <returns></returns>
        internal static string FramePacket(byte[] tempBuff, int dataBytes)
        {
            // Each byte is written in decimal, and a byte of 250 or more becomes "250" plus its
            // excess, so 252 becomes "2502". The result is wrapped in "250" and "253", so bytes 1
            // and 252 give "25012502253".
            string packet = string.Empty;
            for (int index = 0; index <= dataBytes - 1; index++)
            {
                string value;
                if (tempBuff[index] >= 250)
                {
                    value = 250.ToString();
                    value = value + (tempBuff[index] - 250);
                }
                else
                {
                    value = tempBuff[index].ToString();
                }
                packet = packet + value;
            }
            return 250 + packet + 253;
        }

        /// <summary>
        /// Find the Next page in flash memory
        /// </summary>
        /// <param name="lPage"></param>
        /// <param name="NPage"></param>
        /// <returns></returns>
        internal static bool FoundNextPageinHexFile(int lPage, ref int NPage)
        {
            // Checks whole pages after lPage, up to 0xFFFF, and returns the first one whose bytes
            // are not all the default value; NPage keeps its value when none is found.
            int maxMemSize = 0xFFFF;
            int index = lPage + FlasherGlobalDefinitions.maxPageSize;
            bool found = false;

            while (index < maxMemSize)
            {
                for (int k = 0; k <= FlasherGlobalDefinitions.maxPageSize - 1; k++)
                {
                    if (FlasherGlobalDefinitions.FlashArray[index + k] != FlasherGlobalDefinitions.defaultFlashVerifyData)
                    {
                        NPage = index;
                        found = true;
                        return found;
                    }
                }

                index =  index + FlasherGlobalDefinitions.maxPageSize;
            }

            return found;
        }
    }
}
