using System.Collections.Generic;
using System.IO;
using System.Linq;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileCheck;
using FlasherCommunicator.Interface;

namespace FlasherCommunicator.HexFileInfo
{
    /// <summary>
    /// Reads a main processor hex file into HexImageBuffer when all its data lies in the board's flash
    /// </summary>
    public abstract class AbstractHexFileInfo : IHexFileInfo
    {
        public abstract string ProcessName { get; }

        public IAddressConstants BoardAddress { get; set; }

        public IProcWorkFlow ProcWorkFlow { get; set; }

        protected abstract IProcessHexFile CreateHexFileParser();

        /// <summary>
        /// Feeds the file to the record parser byte by byte, each record ended by CR LF
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>The name of the HexFileCode</returns>
        public string VerifyHexFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return HexFileCode.hex_file_NOT_OPEN.ToString();
            }
            IProcessHexFile parser = this.CreateHexFileParser();
            byte[] image = Enumerable.Repeat(FlasherGlobalDefinitions.defaultFlashVerifyData, this.BoardAddress.EndLowAddress).ToArray();
            bool endFound = false, bootLoader = false, application = false;
            foreach (char hexChar in string.Join("\r\n", File.ReadAllLines(fileName)) + "\r\n")
            {
                byte result = parser.ProcessByte((byte)hexChar);
                if (result == (byte)ReturnType.IMPORT_HEXFILE_ERROR)
                {
                    return HexFileCode.hex_file_INVALID_FILE.ToString();
                }
                if (result != (byte)ReturnType.import_hexfile_OK)
                {
                    continue;
                }
                endFound |= parser.GetHexType() == HexType.HEX_FILE_END;
                if (parser.GetHexType() == HexType.HEX_DATA)
                {
                    for (uint index = 0; index < parser.GetHexNumDataBytes(); index++)
                    {
                        uint address = parser.GetHexAddress() + index;
                        if (address < this.BoardAddress.EndAddress || address > this.BoardAddress.BlLowAddress)
                        {
                            return HexFileCode.hex_file_INVALID_PROCESSOR.ToString();
                        }
                        image[address - this.BoardAddress.EndAddress] = parser.GetHexData()[index];
                        bootLoader |= address >= this.BoardAddress.BlCheck;
                        application |= address < this.BoardAddress.BlCheck;
                    }
                }
            }
            if (!endFound)
            {
                return HexFileCode.hex_file_EOF_NOT_FOUND.ToString();
            }
            HexImageBuffer.BytBuffer = image;
            HexImageBuffer.Type = bootLoader ? (application ? HexImageType.E_HEX_IMG_COMBINED : HexImageType.E_HEX_IMG_BOOTLOADER)
                                             : (application ? HexImageType.E_HEX_IMG_APPLICATION : HexImageType.E_HEX_IMG_INVALID);
            return HexFileCode.hex_file_OPEN_OK.ToString();
        }

        /// <summary>
        /// What the image says of its application (the fields of PanelAppInfo) and of its boot loader
        /// (the fields of TBootLoaderInfo), then at 13 the number of blocks that will be programmed
        /// </summary>
        public List<object> ExtractAppInfo()
        {
            int app = (int)(this.BoardAddress.AppCheck - this.BoardAddress.EndAddress);
            int bootLoader = (int)(this.BoardAddress.BlCheck - this.BoardAddress.EndAddress);
            byte[] image = HexImageBuffer.BytBuffer;
            int blocks = 0;
            for (int index = 0; index < image.Length; index += (int)MemLimit.DEFAULT_BLOCK_BUF_BYTES)
            {
                if (!IsBlank(image, index, (int)MemLimit.DEFAULT_BLOCK_BUF_BYTES))
                {
                    blocks++;
                }
            }
            return new List<object>
            {
                !IsBlank(image, app, 8),
                image[app],
                image[app + 1],
                image[app + 2],
                image[app + 3],
                (ushort)(image[app + 4] + (image[app + 5] << 8)),
                image[app + 6],
                image[app + 7],
                (int)image[bootLoader],
                image[bootLoader + 1] + (image[bootLoader + 2] << 8),
                (int)image[bootLoader + 3],
                (int)image[bootLoader + 4],
                !IsBlank(image, bootLoader, 5),
                blocks
            };
        }

        private static bool IsBlank(byte[] image, int start, int length)
        {
            for (int index = start; index < start + length; index++)
            {
                if (image[index] != FlasherGlobalDefinitions.defaultFlashVerifyData)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
