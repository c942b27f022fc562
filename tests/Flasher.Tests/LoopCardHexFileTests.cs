/*
 * Loads loop card hex files through ProcessLoopCardData and ExtractLoopCardData and checks the
 * processor, checksum entries, code and PCB number read from them, the global definitions they
 * set, and the result names given for broken or missing files.
 */
using System.IO;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileInfo;
using FlasherCommunicator.HexFileValidation;
using Xunit;

namespace Flasher.Tests
{
    public class LoopCardHexFileTests
    {
        [Fact]
        public void ALoopCardImageLoadsAndTellsWhatToProgram()
        {
            string file = LoopCardImage.Write(LoopCardImage.Build());

            Assert.Equal("hex_file_OPEN_OK", new ProcessLoopCardData().HexFileResult(file));
            var info = new ExtractLoopCardData().ReadHexFile();

            Assert.Equal(TProcessor.processor_R8C, (TProcessor)info[0]);
            // Entries 2 and 12 must agree for an unchanged image, whose checksum Build stores in
            // the product page.
            Assert.Equal((uint)info[2], (uint)info[12]);
            Assert.Equal(0x66, (byte)info[8]);
            // The image holds data in three 256-byte pages: 0xC000, 0xC200 and the ID code page at
            // 0xFF00.
            Assert.Equal(3, (int)info[11]);
            // PCB 1052 comes from product page bytes 11 and 12, low byte first.
            Assert.Equal(1052, FlasherGlobalDefinitions.PcbNo);
            Assert.Equal(0x66, FlasherGlobalDefinitions.Code);
            Assert.Equal(TProgramMethods.program_INDIRECT_INTEGRATED_SUB_SYSTEM, FlasherGlobalDefinitions.ProgramMethods);
            Assert.Equal(LoopCardImage.IdCode, FileInformation.IdCode);
        }

        [Fact]
        public void AChangedImageNoLongerMatchesItsChecksum()
        {
            byte[] image = LoopCardImage.Build();
            // Changes a data byte without updating the checksum stored at 0xC002.
            image[0xC201] = 0;
            new ProcessLoopCardData().HexFileResult(LoopCardImage.Write(image));
            var info = new ExtractLoopCardData().ReadHexFile();
            Assert.NotEqual((uint)info[2], (uint)info[12]);
        }

        [Fact]
        public void BrokenFilesGiveTheirCodes()
        {
            var loader = new ProcessLoopCardData();
            // This record carries three data bytes although its length field says 02.
            Assert.Equal("hex_file_INVALID_IDENTIFIER", loader.HexFileResult(HexFile.Write(":02000000AABB0099", HexFile.End)));
            Assert.Equal("hex_file_EOF_NOT_FOUND", loader.HexFileResult(HexFile.Write(HexFile.Record(0, 0xC000, 1))));
            // An upper address word of 0x0010 is refused by the loop card loader.
            Assert.Equal("hex_file_EXTENDED_ADDRESS_OUT_OF_RANGE", loader.HexFileResult(HexFile.Write(HexFile.ExtendedLinear(0x0010), HexFile.End)));

            // A file holding only the end record is accepted.
            Assert.Equal("hex_file_OPEN_OK", loader.HexFileResult(HexFile.Write(HexFile.End)));
            // A missing file gives some other result; its exact name is not checked.
            Assert.NotEqual("hex_file_OPEN_OK", loader.HexFileResult(Path.Combine(Path.GetTempPath(), "missing.hex")));
        }
    }
}
