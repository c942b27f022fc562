/*
 * Loads an Intel HEX file line by line into the shared FlasherGlobalDefinitions.FlashArray and
 * records the outcome in FileInformation.OpenResult. LoadHexFile first fills the array with
 * defaultFlashVerifyData, then writes each data record's bytes at its extended address. The page
 * scans and LoadFileIdCode read that array, so they are meaningful only after a load.
 * IsHexFileValid and HexFileResult report the stored result, and HexFileResult runs a load first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.Interface;
using FlasherCommunicator.HexFileCheck;

namespace FlasherCommunicator.HexFileValidation
{
    public abstract class AbstractProcessSubsystemHexFile : IProcessSubsystemHexFile
    {     
        #region Local Private Data
        /// <summary>
        /// Lines of the file being loaded; the list is cleared whenever a load stops early.
        /// </summary>
        private List<string> str_list = new List<string>();
        /// <summary>
        /// Base added to each data record address. A type 4 record sets it to its value times
        /// 65536, a type 2 record to its value times 16, and it resets to zero on each load.
        /// </summary>
        private int extended_address;
        /// <summary>
        /// Shortest record length in characters: the colon, two count, four address, two type and
        /// two checksum digits.
        /// </summary>
        private const int min_hexrec = 11;
        private const int data_rec = 0;
        private const int endof_filerec = 1;
        private const int ext_sega_adr = 2;
        private const int ext_linaddr_rec = 4;
        public TProcessor processor;
        private byte[] hex_buf = new byte[FlasherGlobalDefinitions.FlashSize];
        #endregion
        
        #region Local Constants
        private const int skip_def_error = 0x0001;
        private const int calib_deferror = 0x0002;
        #endregion
        #region Local Variables
        private bool debug_found;
        #endregion
        #region Public Methods
        ///
        /// Check if the loaded hex flash file is valid
        /// 
        public virtual Boolean IsHexFileValid()
        {
            Boolean Result = false;
            // Only hex_file_OPEN_OK gives true; every other code, including the initial not-open
            // state, gives false.
            if (FileInformation.OpenResult == HexFileCode.hex_file_OPEN_OK)
            {
                Result = true;
            }
            return Result;
        }
        
        public virtual string HexFileResult(String hexFile)
        {
            // Runs a full load, then returns the resulting code's enum name.
            LoadHexFile(hexFile);
            return FileInformation.OpenResult.ToString();
        }

        /// <summary>
        /// Load the Hex file selected by user into flash memory block 
        /// (Flash Array)
        /// </summary>
        /// <param name="fileName"></param>
        public virtual void LoadHexFile(string fileName)
        {
            byte ptr_temp;
            int q, k;
            int cnt = 0;
            HexFileRecord hex_record = new HexFileRecord();

            // The load starts from not-open, so a record rejected by ValidHexFileRecord returns
            // with hex_file_NOT_OPEN still set.
            FileInformation.OpenResult = HexFileCode.hex_file_NOT_OPEN;
            FileInformation.Eof_found = false;

            FlasherGlobalDefinitions.HexFileName = fileName;

            // Any exception is caught below and ends the load with OpenResult still
            // hex_file_NOT_OPEN, because every other result is set just before returning.
            try
            {
                str_list.Clear();
                // A missing file leaves the list empty, so no end record is seen and the result
                // becomes hex_file_EOF_NOT_FOUND.
                if (File.Exists(fileName))
                {
                    str_list = File.ReadAllLines(fileName).ToList();
                }

                // Prefilling with the default value lets the page scans tell programmed bytes from
                // untouched ones.
                ClearFlashMemory();
                extended_address = 0;
                for (int i = 0; i < str_list.Count; i++)
                {
                    cnt++;
                    // fileName is reused to hold the current line.
                    fileName = str_list[i];
                    if (!ValidateHexFile.ValidHexFileRecord(fileName))
                    {
                        str_list.Clear();
                        return;
                    }
                    // The fields sit at fixed offsets: the count at 1, the address at 3, the type
                    // at 7 and the data from 9.
                    hex_record.QtyDataBytes = ValidateHexFile.HexStrToInt(fileName.Substring(1, 2));
                    hex_record.AddField = ValidateHexFile.HexStrToInt(fileName.Substring(3, 4));
                    hex_record.TypeField = ValidateHexFile.HexStrToInt(fileName.Substring(7, 2));
                    // Example: a record with four data bytes must be 11 + 8 = 19 characters long.
                    if (fileName.Length != (min_hexrec + (hex_record.QtyDataBytes * 2)))
                    {
                        str_list.Clear();
                        FileInformation.OpenResult = HexFileCode.hex_file_INVALID_IDENTIFIER;
                        return;
                    };
                    switch (hex_record.TypeField)
                    {
                        case data_rec:
                            // Absolute flash index; an extended address of 0x10000 and a record
                            // address of 0x0100 give 0x10100.
                            q = extended_address + hex_record.AddField;

                            // Only the record's start address is tested against 0xCFF60 to 0xCFFFF
                            // when setting debug_found.
                            if (q == 0x00CFF60) debug_found = true;
                            if ((q >= 0x00CFF60) && (q <= 0x00CFFFF)) debug_found = true;

                            for (k = 0; k < hex_record.QtyDataBytes; k++)
                            {
                                ptr_temp = (byte)ValidateHexFile.HexStrToInt(fileName.Substring(9 + (k * 2), 2));
                                // Each byte's index is checked before it is written. An
                                // out-of-range byte stops the load with
                                // hex_file_INVALID_IDENTIFIER after the earlier bytes have been
                                // stored.
                                if (!ValidFlashAddress(q))
                                {
                                    str_list.Clear();
                                    FileInformation.OpenResult = HexFileCode.hex_file_INVALID_IDENTIFIER;
                                    return;
                                }
                                FlasherGlobalDefinitions.FlashArray[q] = ptr_temp;
                                q++;
                            }
                            break;
                        case endof_filerec:
                            FileInformation.Eof_found = true;
                            break;
                        case ext_linaddr_rec:
                            // Example: data 0001 gives 0x10000, while 0010 gives 0x100000, which
                            // exceeds 0x0F0000 and aborts the load.
                            extended_address = (65536 * ValidateHexFile.HexStrToInt(fileName.Substring(9, hex_record.QtyDataBytes * 2)));
                            if (extended_address > 0x0F0000)
                            {
                                str_list.Clear();
                                FileInformation.OpenResult = HexFileCode.hex_file_EXTENDED_ADDRESS_OUT_OF_RANGE;
                                return;
                            }
                            break;
                        case ext_sega_adr:
                            // Segment value times 16; data 1000 gives 0x10000.
                            extended_address = (16 * ValidateHexFile.HexStrToInt(fileName.Substring(9, hex_record.QtyDataBytes * 2)));
                            break;
                         // Any other record type, such as 3 or 5, only sets debug_found.
                         default: debug_found = true;
                            break;

                    }
                }
                // Records after the end record are still processed; only whether one was seen
                // decides the result.
                if (!FileInformation.Eof_found)
                {
                    FileInformation.OpenResult = HexFileCode.hex_file_EOF_NOT_FOUND;
                }
                else
                {
                    FileInformation.OpenResult = HexFileCode.hex_file_OPEN_OK;
                }
            }

            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Clean Flash memory
        /// </summary>
        public virtual void ClearFlashMemory()
        {
            // Fills maximumMemBufferSize entries with defaultFlashVerifyData, the value the page
            // scans treat as empty.
            for (int index = 0; index < FlasherGlobalDefinitions.maximumMemBufferSize; index++)
            { 
                FlasherGlobalDefinitions.FlashArray[index] = FlasherGlobalDefinitions.defaultFlashVerifyData;
            }
        }
        /// <summary>
        /// Ensures address is within the flash memory range
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public virtual Boolean ValidFlashAddress(Int32 address)
        {
            return address <= FlasherGlobalDefinitions.maximumMemBufferSize;
        }
        /// <summary>
        /// Capture the First Page of Flash used for programming
        /// </summary>
        /// <param name="fPage"></param>
        /// <returns></returns>
        public virtual Boolean FoundFirstPageinHexFile(ref Int32 fPage)
        {
            // Steps through whole pages from ProgramSpace upward and returns the start of the
            // first page holding any byte other than the default. fPage is left untouched when no
            // such page exists.
            for (int index = (int)FlasherGlobalDefinitions.TAccessAddress.ProgramSpace; index < FlasherGlobalDefinitions.maximumMemBufferSize; index += FlasherGlobalDefinitions.maxPageSize)
            {
                for (int k = 0; k <= FlasherGlobalDefinitions.maxPageSize - 1; k++)
                {
                    if (FlasherGlobalDefinitions.FlashArray[index + k] != FlasherGlobalDefinitions.defaultFlashVerifyData)
                    {
                        fPage = index;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Capture the Last page of flash used for programming
        /// </summary>
        /// <param name="lPage"></param>
        /// <returns></returns>
        public virtual Boolean FoundLastPageinHexFile(ref int lPage)
        {
            Boolean found = false;
            // Scans every page and overwrites lPage at each match, so it ends with the highest
            // non-empty page; lPage is unchanged when the array holds only default bytes.
            for (int index = (int)FlasherGlobalDefinitions.TAccessAddress.ProgramSpace; index < FlasherGlobalDefinitions.maximumMemBufferSize; index += FlasherGlobalDefinitions.maxPageSize)
            {
                for (int k = 0; k <= FlasherGlobalDefinitions.maxPageSize - 1; k++)
                {
                    if (FlasherGlobalDefinitions.FlashArray[index + k] != FlasherGlobalDefinitions.defaultFlashVerifyData)
                    {
                        lPage = index;
                        found = true;
                    } 
                }
            }
            return found;
        }
        /// <summary>
        /// Load the id code from flash memory
        /// </summary>
        public virtual void LoadFileIdCode()
        {    
            // Copies the bytes at the seven fixed Id locations, so it must run after LoadHexFile
            // has filled FlashArray.
            FileInformation.IdCode[0] = FlasherGlobalDefinitions.FlashArray[(int)TFlashLocations.Id1];
            FileInformation.IdCode[1] = FlasherGlobalDefinitions.FlashArray[(int)TFlashLocations.Id2];
            FileInformation.IdCode[2] = FlasherGlobalDefinitions.FlashArray[(int)TFlashLocations.Id3];
            FileInformation.IdCode[3] = FlasherGlobalDefinitions.FlashArray[(int)TFlashLocations.Id4];
            FileInformation.IdCode[4] = FlasherGlobalDefinitions.FlashArray[(int)TFlashLocations.Id5];
            FileInformation.IdCode[5] = FlasherGlobalDefinitions.FlashArray[(int)TFlashLocations.Id6];
            FileInformation.IdCode[6] = FlasherGlobalDefinitions.FlashArray[(int)TFlashLocations.Id7];
        }
        #endregion
    }
}
