/*
 * Parses Intel HEX text one character at a time through ProcessByte, a seven-state machine that
 * reads the colon, byte count, address, record type, data, checksum and closing carriage return of
 * each record. Partial values and a running checksum are kept in private fields between calls, so
 * the bytes must arrive in file order through one instance. After ProcessByte returns
 * import_hexfile_OK, callers read the finished record through GetHexType, GetHexAddress,
 * GetHexNumDataBytes and GetHexData. Extended segment and extended linear address records change
 * how later data record addresses are built, until an end-of-file record resets them.
 */
using System;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.Interface;
using FlasherCommunicator.HexFileCheck;

namespace FlasherCommunicator.HexFileValidation
{
    public abstract class AbstractProcessHexFile : IProcessHexFile
    {
        #region Local Private Data

        /// <summary>
        /// Type decoded from the second record type character; HEX_NONE marks any character outside
        /// 0 to 5.
        /// </summary>
        private HexType hexRecordType;
        /// <summary>
        /// Running sum of the count, address, type and data bytes of one record; only its low byte
        /// is used for the checksum.
        /// </summary>
        private int importHexFileHexChecksum;
        private UInt32 hexAddress;
        /// <summary>
        /// Data byte count of the current record, as read from its count field.
        /// </summary>
        private Byte numDataBytes;
        /// <summary>
        /// Current state of ProcessByte: 0 wait for colon, 1 count, 2 address, 3 type, 4 data, 5
        /// checksum, 6 carriage return.
        /// </summary>
        private int importHexFileStep;
        private int pIndex;
        /// <summary>
        /// Index of the next free slot in hexBuf for the current record's data.
        /// </summary>
        private int hexCount;
        /// <summary>
        /// Counts the colons seen, one per record started.
        /// </summary>
        private int importHexFileLineCount;
        /// <summary>
        /// Nibbles still expected in the current record after the count field: twice the data count
        /// plus six for the address and type.
        /// </summary>
        private int importHexFileByteCount;
        /// <summary>
        /// Nibbles left in the field being read; in step 0 it also records whether a line feed has
        /// already followed the last record.
        /// </summary>
        private int importHexfileLoopCtr;
        /// <summary>
        /// Nothing in this class clears this flag, so after the first error every call that reaches
        /// the final check returns IMPORT_HEXFILE_ERROR.
        /// </summary>
        private bool hexFileError;
        private byte data;
        private UInt16 importHexFileAddrLowerWord;
        private byte importHexFileReadChecksum;
        private byte ignoreDataBytesCount;
        private byte importHexfilecalculatedChecksum;
        /// <summary>
        /// Data bytes of the current record; 256 slots cover the largest count a two-digit count
        /// field can give, which is 255.
        /// </summary>
        private byte[] hexBuf = new byte[256];
        /// <summary>
        /// ptrBuf[0] assembles the data byte being read from its two nibbles.
        /// </summary>
        private byte[] ptrBuf = new byte[256];
        /// <summary>
        /// Segment base from the last type 2 record, shifted left four bits when data addresses are
        /// formed.
        /// </summary>
        private UInt16 extendedSegAddress;
        /// <summary>
        /// Upper 16 address bits from the last type 4 record.
        /// </summary>
        private UInt16 importHexFileAddressUpperWord;
        /// <summary>
        /// Selects linear (true) or segmented (false) address building for data records; set by the
        /// latest type 4 or type 2 record.
        /// </summary>
        private bool extendedLinearAddressingMode;
        private UInt32 hexStartAddress;
        #endregion

        #region Private Methods

        /// <summary>
        /// Called at each colon so the checksum covers one record only.
        /// </summary>
        private void ResetChecksum()
        {
            importHexFileHexChecksum = 0;
        }

        /// <summary>
        /// Two's complement of the sum's low byte, which the record's checksum field must equal;
        /// for the end record :00000001FF the sum is 1, 1 ^ 0xFF is 0xFE, and adding one gives
        /// 0xFF.
        /// </summary>
        private byte HexFileCalcChecksum()
        {
            return (byte)((byte)(((byte)importHexFileHexChecksum) ^ 0xFF) + 1);
        }

        private void UpdateChecksum(byte bte)
        {
            importHexFileHexChecksum += bte;
        }

        public virtual byte GetHexNumDataBytes()
        {
            return numDataBytes;
        }

        public virtual uint GetHexAddress()
        {
            return hexAddress;
        }

        /// <summary>
        /// Returns the internal buffer itself, so its contents are zeroed when the next record's
        /// colon arrives.
        /// </summary>
        public virtual byte[] GetHexData()
        {
            return hexBuf;
        }

        /// <summary>
        /// Maps an ASCII hex digit in either case to 0 to 15 and anything else to 0xFF, which
        /// callers reject by testing for 16 or more.
        /// </summary>
        private byte GetNibbleFromAscii(byte nibble)
        {
            if ((nibble >= 0x30) && (nibble <= 0x39))
                return (byte)(nibble - 0x30);

            if ((nibble >= 'A') && (nibble <= 'F'))
                return (byte)(nibble - 'A' + 10);

            if ((nibble >= 'a') && (nibble <= 'f'))
                return (byte)(nibble - 'a' + 10);

            return 0xFF;
        }

        public virtual HexType GetHexType()
        {
            return hexRecordType;
        }

        /// <summary>
        /// Feeds one file character into the state machine. It returns import_hexfile_WORKING while
        /// a record is in progress and import_hexfile_OK when a record closes with a carriage
        /// return. Once an error has been flagged, it returns IMPORT_HEXFILE_ERROR.
        /// </summary>
        public virtual byte ProcessByte(Byte HexByte)
        {
            switch (importHexFileStep)
            {
                case 0: // look for a colon start of record
                    if (':' == HexByte)
                    {
                        importHexFileLineCount++;
                        pIndex = 0;
                        ptrBuf[pIndex] = hexBuf[pIndex];
                        MemSet(hexBuf, '\0', 256);
                        importHexFileStep = 1;

                        // The count field is two nibbles.
                        importHexfileLoopCtr = 2;
                        importHexFileByteCount = 0;
                        hexCount = 0;
                        ResetChecksum();
                    }
                    else
                    {
                        // Between records, one line feed is accepted after each record. It moves
                        // the counter from 0 to 1, so a second line feed, or any other character,
                        // sets the error.
                        if ((10 == HexByte) && (importHexfileLoopCtr == 0))
                        {
                            importHexfileLoopCtr = 1;
                        }
                        else
                        {
                            hexFileError = true;
                            importHexfileLoopCtr = 0;
                        }
                    }
                    break;
                case 1: // read the byte count
                    importHexfileLoopCtr--;
                    // Shifts the earlier nibble up before adding the new one, so the count is
                    // built high nibble first.
                    importHexFileByteCount = (ushort)(importHexFileByteCount << 4);
                    data = GetNibbleFromAscii(HexByte);
                    if (data < 16)
                    {
                        importHexFileByteCount += data;
                    }
                    else
                    {
                        hexFileError = true;
                    }
                    if (importHexfileLoopCtr == 0)
                    {
                        UpdateChecksum((byte)importHexFileByteCount);
                        importHexFileStep = 2;
                        importHexFileAddrLowerWord = 0;
                        importHexfileLoopCtr = 4;
                        numDataBytes = (byte)(importHexFileByteCount);
                        // Example: count 0x10 means 16 data bytes, which is 32 data nibbles;
                        // adding 4 address and 2 type nibbles leaves 38 nibbles to read.
                        importHexFileByteCount = (ushort)(importHexFileByteCount << 1); // = # nibbles
                        importHexFileByteCount += 6; // = total text bytes
                    }
                    break;
                case 2: // read the Address lower word
                    importHexfileLoopCtr--;
                    importHexFileByteCount--;
                    importHexFileAddrLowerWord = (ushort)(importHexFileAddrLowerWord << 4);
                    if (importHexFileByteCount == 0) hexFileError = true;
                    data = GetNibbleFromAscii(HexByte);
                    if (data < 16)
                    {
                        importHexFileAddrLowerWord += (ushort)(data);
                    }
                    else
                    {
                        hexFileError = true;
                    }
                    // The count starts even, so it is even again after the second and fourth
                    // address nibble. At those points the low byte of the partial address holds
                    // the high and then the low address byte, and each is added once; address 1234
                    // adds 0x12, then 0x34.
                    if ((importHexFileByteCount & 1) == 0)
                    {
                        UpdateChecksum((byte)(importHexFileAddrLowerWord));
                    }
                    if (importHexfileLoopCtr == 0)
                    {
                        importHexFileStep = 3;
                        importHexfileLoopCtr = 2;
                    }
                    break;
                case 3: // read the record type
                    importHexfileLoopCtr--;
                    importHexFileByteCount--;
                    // The first type character must be '0'; the second one selects the type.
                    if ((importHexfileLoopCtr) != 0 && ('0' != HexByte)) hexFileError = true;
                    if (importHexfileLoopCtr == 0)
                    {
                        hexRecordType = HexType.HEX_NONE;
                        if ('0' == HexByte) hexRecordType = HexType.HEX_DATA;
                        if ('1' == HexByte) hexRecordType = HexType.HEX_FILE_END;
                        if ('2' == HexByte) hexRecordType = HexType.HEX_EXTENDED_SEG_ADDR;
                        if ('3' == HexByte) hexRecordType = HexType.HEX_START_SEGMENT_ADDRESS;
                        if ('4' == HexByte) hexRecordType = HexType.HEX_EXTENDED_LINEAR_ADDR;
                        if ('5' == HexByte) hexRecordType = HexType.HEX_START_LINEAR_ADDR;
                        if (hexRecordType == HexType.HEX_NONE) hexFileError = true;

                        // Because the first character was '0', the second nibble equals the whole
                        // type byte, which is what the checksum needs.
                        UpdateChecksum(GetNibbleFromAscii(HexByte));
                        // After the type, the count holds only data nibbles, so a zero-length
                        // record such as the end record goes straight to the checksum.
                        if (importHexFileByteCount != 0)
                        {
                            importHexFileStep = 4;
                            importHexfileLoopCtr = 0;
                            ptrBuf[0] = 0;
                        }
                        else
                        {
                            importHexFileStep = 5;
                            importHexFileReadChecksum = 0;
                            importHexfileLoopCtr = 2;
                        }
                    }
                    break;
                case 4: // read the data byte(s)
                    importHexFileByteCount--;
                    ptrBuf[0] = (byte)(ptrBuf[0] << 4);
                    data = GetNibbleFromAscii(HexByte);
                    if (data < 16)
                    {
                        ptrBuf[0] += data;
                        // A byte is complete whenever the remaining nibble count turns even,
                        // because the data field starts on an even count.
                        if ((importHexFileByteCount & 1) == 0)
                        {
                            UpdateChecksum(ptrBuf[0]);
                            // The break skips the step change below, so the machine stays in step
                            // 4 with the error set.
                            if (hexCount < 0 || hexCount >= hexBuf.Length)
                            {
                                hexFileError = true;
                                break;
                            }
                            hexBuf[hexCount] = ptrBuf[0];
                            hexCount++;
                            // While ignoreDataBytesCount is zero, ptrBuf is cleared so the next
                            // byte is built from zero.
                            if (ignoreDataBytesCount != 0)
                            {
                                ignoreDataBytesCount--;
                            }
                            else
                            {
                                pIndex++;
                                Array.Clear(ptrBuf, 0, ptrBuf.Length);
                            }
                            if (ptrBuf[0] > ((hexBuf.Length) + 0x100))
                            {
                                ptrBuf = hexBuf;
                                hexFileError = true;
                            }
                        }
                        if (importHexFileByteCount == 0)
                        {
                            importHexFileStep = 5;
                            importHexFileReadChecksum = 0;
                            importHexfileLoopCtr = 2;
                        }
                    }
                    else
                    {
                        hexFileError = true;
                    }
                    break;
                case 5: // read the checksum
                    importHexfileLoopCtr--;
                    if (GetNibbleFromAscii(HexByte) > 0XF)
                        hexFileError = true;
                    // The checksum is read high nibble first, like the count.
                    importHexFileReadChecksum = (byte)(importHexFileReadChecksum << 4);
                    importHexFileReadChecksum += GetNibbleFromAscii(HexByte);
                    if (importHexfileLoopCtr == 0)
                    {
                        importHexfilecalculatedChecksum = HexFileCalcChecksum();
                        // Compares against the two's complement computed from every count,
                        // address, type and data byte of this record.
                        if ((importHexFileReadChecksum != importHexfilecalculatedChecksum))
                        {
                            hexFileError = true;
                        }
                        importHexFileStep = 6;
                    }
                    break;
                case 6: // process the record
                    // Any byte here ends the record; only a carriage return completes it without
                    // an error.
                    importHexFileStep = 0; // assume hex record is done
                    if (HexByte == 0x0D)
                    {
                        if (HexType.HEX_DATA == hexRecordType)
                        {
                            if (extendedLinearAddressingMode)
                            {
                                // Linear example: upper word 0x0001 and address 0x2000 give
                                // 0x00012000.
                                hexAddress = ((UInt32)importHexFileAddressUpperWord << 16) + importHexFileAddrLowerWord;
                            }
                            else
                            {
                                // Segmented example: segment 0x1000 and address 0x0010 give
                                // 0x10010.
                                hexAddress = ((UInt32)extendedSegAddress << 4) + importHexFileAddrLowerWord;
                            }
                        }
                        // End of file clears all addressing state, so the next file starts
                        // segmented at base zero.
                        if (HexType.HEX_FILE_END == hexRecordType)
                        {
                            extendedSegAddress = 0;
                            importHexFileAddressUpperWord = (0);
                            extendedLinearAddressingMode = false;
                            importHexFileStep = 0;
                            importHexfileLoopCtr = 0;
                            importHexFileByteCount = 0;
                            Array.Clear(ptrBuf, 0, ptrBuf.Length); // clear the data byte buffer
                        }
                        if (HexType.HEX_EXTENDED_SEG_ADDR == hexRecordType)
                        {
                            // Address records carry their value in the first two data bytes, high
                            // byte first; data 12 34 gives 0x1234.
                            extendedSegAddress = (ushort)(hexBuf[0] << 8);
                            extendedSegAddress += hexBuf[1]; // only an extension to 20 bits
                            extendedLinearAddressingMode = false; // indicate use of segmented addressing mode
                        }
                        if (HexType.HEX_START_SEGMENT_ADDRESS == hexRecordType)
                        {
                            // Only hexBuf[0] and hexBuf[1] are used here, forming a 16-bit value.
                            hexStartAddress = (ushort)(hexBuf[0] << 8);
                            hexStartAddress += hexBuf[1];
                        }
                        if (HexType.HEX_EXTENDED_LINEAR_ADDR == hexRecordType)
                        {
                            importHexFileAddressUpperWord = (ushort)(hexBuf[0] << 8);
                            importHexFileAddressUpperWord += hexBuf[1];
                            extendedLinearAddressingMode = true; // indicate use of linear addressing mode
                        }

                        // Resets the data index; hexBuf keeps this record's bytes until the next
                        // colon, so the getters can still read them.
                        hexCount = 0;
                        return (byte)ReturnType.import_hexfile_OK;
                    }
                    else
                    {
                        hexFileError = true;
                    }
                    break;
                default:
                    // A step outside 0 to 6 resets the parsing and addressing state and flags the
                    // error.
                    importHexFileStep = 0;
                    importHexfileLoopCtr = 0;
                    importHexFileByteCount = 0;
                    Array.Clear(ptrBuf, 0, ptrBuf.Length);
                    hexFileError = true;
                    importHexFileAddressUpperWord = 0;
                    extendedLinearAddressingMode = false;
                    break;
            }
            if (hexFileError)
            {
                return (byte)ReturnType.IMPORT_HEXFILE_ERROR;
            }
            else return (byte)ReturnType.import_hexfile_WORKING;
        }
        /// <summary>
        /// Writes one byte value into the first length entries; it is called with 256 to zero all
        /// of hexBuf at each colon.
        /// </summary>
        private void MemSet(Byte[] array, char byt, Int32 length)
        {
            for (int i = 0; i < length; i++)
            {
                array[i] = Convert.ToByte(byt);
            }
        }
        #endregion
    }
}
