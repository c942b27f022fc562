/*
 * Checks how the two main processor boards accept and read hex files. BoardFile builds an image
 * from a board's own address constants, so each board must take its own file and refuse the
 * other's, and the loop card loader must refuse both. The tests also check the image type left in
 * the static HexImageBuffer and entries of the application information read back.
 */
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileInfo;
using FlasherCommunicator.HexFileValidation;
using FlasherCommunicator.Interface;
using Xunit;

namespace Flasher.Tests
{
    public class MainProcessorHexFileTests
    {
        /// <summary>
        /// An image of the board: data in blocks 0 and 3, the application information and the boot loader
        /// </summary>
        internal static string BoardFile(IAddressConstants board)
        {
            // Extended linear records set the upper address words: EndAddress for the data at
            // offsets 0x0000 and 0x0310, then AppCheck and BlCheck for the application information
            // and boot loader records.
            return HexFile.Write(
                HexFile.ExtendedLinear((int)(board.EndAddress >> 16)),
                HexFile.Record(0, 0x0000, 1, 2, 3, 4),
                HexFile.Record(0, 0x0310, 5),
                HexFile.ExtendedLinear((int)(board.AppCheck >> 16)),
                HexFile.Record(0, (int)board.AppCheck & 0xFFFF, 0x21, 0x01, 0x00, 0x00, 0xD2, 0x04, 0x03, 0x02),
                HexFile.ExtendedLinear((int)(board.BlCheck >> 16)),
                HexFile.Record(0, (int)board.BlCheck & 0xFFFF, 0x21, 0xD2, 0x04, 0x01, 0x07),
                HexFile.End);
        }

        [Fact]
        public void EachBoardTakesOnlyItsOwnFile()
        {
            IHexFileInfo[] boards = { new ExtractMainProHexFileInfo(), new ExtractMX5CCardHexFileInfo() };
            for (int board = 0; board < 2; board++)
            {
                string file = BoardFile(boards[board].BoardAddress);

                Assert.NotEqual("hex_file_OPEN_OK", new ProcessLoopCardData().HexFileResult(file));
                // Each file is first tried on the other board, which must refuse it as
                // INVALID_PROCESSOR.
                Assert.Equal("hex_file_INVALID_PROCESSOR", boards[1 - board].VerifyHexFile(file));
                Assert.Equal("hex_file_OPEN_OK", boards[board].VerifyHexFile(file));
                // A file with both application information and boot loader records counts as a
                // combined image.
                Assert.Equal(HexImageType.E_HEX_IMG_COMBINED, HexImageBuffer.Type);
                var info = boards[board].ExtractAppInfo();
                Assert.Equal(true, info[0]);
                Assert.Equal((byte)0x21, info[1]);
                // Entries 5 and 9 both read the 0xD2, 0x04 pair as 1234, once as ushort and once
                // as int.
                Assert.Equal((ushort)1234, info[5]);
                Assert.Equal(1234, info[9]);
                Assert.Equal(4, info[13]);
            }
        }

        [Fact]
        public void AnApplicationAloneIsAnApplicationImage()
        {
            var goMain = new ExtractMainProHexFileInfo();
            // Without the AppCheck and BlCheck records the image is an application image, and
            // entry 0 of its information is false.
            Assert.Equal("hex_file_OPEN_OK", goMain.VerifyHexFile(HexFile.Write(HexFile.ExtendedLinear(0xFFF0), HexFile.Record(0, 0, 1), HexFile.End)));
            Assert.Equal(HexImageType.E_HEX_IMG_APPLICATION, HexImageBuffer.Type);
            Assert.Equal(false, goMain.ExtractAppInfo()[0]);
        }

        [Fact]
        public void BrokenFilesAreRefusedWithTheirCodes()
        {
            var goMain = new ExtractMainProHexFileInfo();
            // The checksum 00 is wrong for this record, whose bytes need 0x99.
            Assert.Equal("hex_file_INVALID_FILE", goMain.VerifyHexFile(HexFile.Write(HexFile.ExtendedLinear(0xFFF0), ":02000000AABB00", HexFile.End)));
            Assert.Equal("hex_file_EOF_NOT_FOUND", goMain.VerifyHexFile(HexFile.Write(HexFile.ExtendedLinear(0xFFF0), HexFile.Record(0, 0, 1))));
            // A relative path to a file that doesn't exist gives NOT_OPEN.
            Assert.Equal("hex_file_NOT_OPEN", goMain.VerifyHexFile("missing.hex"));
        }
    }
}
