using System;
using System.Globalization;

namespace FlasherCommunicator.HexFileCheck
{
    public static class ValidateHexFile
    {
        /// <summary>
        /// A record is valid when it is ':' followed by pairs of hex digits, at least the
        /// count, address, type and checksum, whose bytes add up to zero
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public static bool ValidHexFileRecord(string record)
        {
            if (record.Length < 11 || record[0] != ':' || record.Length % 2 == 0)
            {
                return false;
            }
            int sum = 0;
            for (int index = 1; index < record.Length; index += 2)
            {
                int value;
                if (!int.TryParse(record.Substring(index, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
                {
                    return false;
                }
                sum += value;
            }
            return (sum & 0xFF) == 0;
        }

        /// <summary>
        /// Returns the value of a string of hex digits
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static int HexStrToInt(string hexString)
        {
            return Convert.ToInt32(hexString, 16);
        }
    }
}
