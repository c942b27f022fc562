/*
 * Drives the main processor hex record parser one character at a time and checks what it reports
 * for data, extended linear address and end records, and for a bad checksum. The parser keeps
 * state between records, so an upper address word set by one record applies to the data records
 * after it.
 */
using System.Linq;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileCheck;
using FlasherCommunicator.HexFileValidation;
using Xunit;

namespace Flasher.Tests
{
    public class HexRecordTests
    {
        private static byte Feed(ProcessMainProcHexFile parser, string record)
        {
            byte result = 0;
            // Each record gets a trailing CR LF, and feeding stops at the first result other than
            // WORKING, so Feed returns OK or an error code, or WORKING if the characters run out
            // first.
            foreach (char c in record + "\r\n")
            {
                result = parser.ProcessByte((byte)c);
                if (result != (byte)ReturnType.import_hexfile_WORKING)
                {
                    return result;
                }
            }
            return result;
        }

        [Fact]
        public void EachRecordGivesItsTypeAddressAndData()
        {
            var parser = new ProcessMainProcHexFile();

            Assert.Equal((byte)ReturnType.import_hexfile_OK, Feed(parser, HexFile.Record(0, 0x1234, 0xAA, 0xBB)));
            Assert.Equal(HexType.HEX_DATA, parser.GetHexType());
            Assert.Equal(0x1234u, parser.GetHexAddress());
            Assert.Equal(new byte[] { 0xAA, 0xBB }, parser.GetHexData().Take(parser.GetHexNumDataBytes()));

            // This record sets the upper word to 0xFFF0, so the data record at offset 0x0010 below
            // reports 0xFFF00010.
            Assert.Equal((byte)ReturnType.import_hexfile_OK, Feed(parser, HexFile.ExtendedLinear(0xFFF0)));
            Assert.Equal(HexType.HEX_EXTENDED_LINEAR_ADDR, parser.GetHexType());
            Feed(parser, HexFile.Record(0, 0x0010, 0x01));
            Assert.Equal(0xFFF00010u, parser.GetHexAddress());

            Assert.Equal((byte)ReturnType.import_hexfile_OK, Feed(parser, HexFile.End));
            Assert.Equal(HexType.HEX_FILE_END, parser.GetHexType());

            // the next file, read by the same parser
            Feed(parser, HexFile.Record(0, 0x1234, 0xCC, 0xDD));
            // After an end record the same parser must take a new data record, so its state is not
            // left finished.
            Assert.Equal(new byte[] { 0xCC, 0xDD }, parser.GetHexData().Take(parser.GetHexNumDataBytes()));
        }

        [Fact]
        public void AWrongChecksumIsAnError()
        {
            // The checksum that matches these bytes is 0x53, so the record ending in 0xFF must be
            // refused.
            Assert.Equal((byte)ReturnType.IMPORT_HEXFILE_ERROR, Feed(new ProcessMainProcHexFile(), ":02123400AABBFF"));
        }
    }
}
