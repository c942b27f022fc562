/*
 * Tests the 132-byte frames the main processor work flows build and accept. Prepare loads a
 * board's test image with that board's hex file info and gives its work flow the same address
 * constants before FlashConnectedPanel is called; each test then reads TransmitBuffer after a step
 * of the flow.
 */
using System.Linq;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileInfo;
using FlasherCommunicator.Interface;
using FlasherCommunicator.WorkFlow;
using Xunit;

namespace Flasher.Tests
{
    public class MainProcessorFlashTests
    {
        /// <summary>
        /// Reads the board's test image and joins the work flow to it, as FlasherFlow does
        /// </summary>
        private static IProcWorkFlow Prepare(IHexFileInfo board)
        {
            Assert.Equal("hex_file_OPEN_OK", board.VerifyHexFile(MainProcessorHexFileTests.BoardFile(board.BoardAddress)));
            // Gives the flow the same board addresses the test file was built from.
            board.ProcWorkFlow.AddressConstants = board.BoardAddress;
            return board.ProcWorkFlow;
        }

        private static void AssertFrame(byte[] frame, byte counter, params byte[] payload)
        {
            // A frame is 0x01, the counter, its complement, 128 payload bytes and a checksum that
            // is the low byte of the payload sum.
            Assert.Equal(132, frame.Length);
            Assert.Equal(new byte[] { 0x01, counter, (byte)~counter }, frame.Take(3));
            Assert.Equal(payload, frame.Skip(3).Take(payload.Length));
            Assert.Equal((byte)frame.Skip(3).Take(128).Sum(b => b), frame[131]);
        }

        /// <summary>
        /// Builds a frame as the panel would send it, with one payload byte 0x42, so the right
        /// checksum is 0x42; checksumOffset makes it wrong.
        /// </summary>
        private static byte[] PanelFrame(byte counter, byte checksumOffset = 0)
        {
            byte[] frame = new byte[132];
            frame[0] = 0x01;
            frame[1] = counter;
            frame[2] = (byte)~counter;
            frame[3] = 0x42;
            frame[131] = (byte)(0x42 + checksumOffset);
            return frame;
        }

        [Fact]
        public void EachBoardOpensWithItsFirstCommand()
        {
            IProcWorkFlow goMain = Prepare(new ExtractMainProHexFileInfo());
            goMain.FlashConnectedPanel();
            // Both boards start with counter 0 but a different first command: 03 00 00 on one, 05
            // 01 00 on the other.
            AssertFrame(goMain.TransmitBuffer, 0, 0x03, 0x00, 0x00);

            IProcWorkFlow mx5c = Prepare(new ExtractMX5CCardHexFileInfo());
            mx5c.FlashConnectedPanel();
            AssertFrame(mx5c.TransmitBuffer, 0, 0x05, 0x01, 0x00);
        }

        [Fact]
        public void ProgramBlockSkipsBlankBlocks()
        {
            var goMain = (AbstractProcWorkFlow)Prepare(new ExtractMainProHexFileInfo());
            goMain.FlashConnectedPanel();

            // The first block with data is block 0; the next call skips the empty blocks 1 and 2
            // and sends block 3, which holds the byte at 0x0310.
            goMain.ProgramBlock();
            AssertFrame(goMain.TransmitBuffer, 0, 0x01, 0xFF, 0xE0, 0x00, 0x00, 0x00, 0x00, 0x01, 0x00);
            goMain.ProgramBlock();
            // 0xFFF00300 is programmed into the other bank, 1 MB below
            AssertFrame(goMain.TransmitBuffer, 0, 0x01, 0xFF, 0xE0, 0x03, 0x00, 0x00, 0x00, 0x01, 0x00);
        }

        [Fact]
        public void WhenNoBlockWithDataIsLeftTheBankSwapIsNext()
        {
            var goMain = new ExtractMainProHexFileInfo();
            goMain.VerifyHexFile(HexFile.Write(HexFile.ExtendedLinear(0xFFF0), HexFile.Record(0, 0, 1), HexFile.End));
            var flow = (AbstractProcWorkFlow)goMain.ProcWorkFlow;
            flow.AddressConstants = goMain.BoardAddress;
            flow.FlashConnectedPanel();

            // The image has a single block with data, so the first call sends it and waits for an
            // ACK, and the second finds nothing left.
            flow.ProgramBlock();
            Assert.Equal(TrxState.E_RX_WAIT_FOR_ACK, flow.TrxState);
            flow.ProgramBlock();
            Assert.Equal(TrxState.E_RX_CMD_SWAP_BANK, flow.TrxState);
        }

        [Fact]
        public void XmodemRxFrameTakesOnlyTheNextGoodFrame()
        {
            var flow = new MainProcWorkFlow();

            // Refused in turn: a bad checksum, counter 1 when 0 is expected, and a length of 131.
            Assert.False(flow.XmodemRxFrame(PanelFrame(0, checksumOffset: 1), 132));
            Assert.False(flow.XmodemRxFrame(PanelFrame(1), 132));
            Assert.False(flow.XmodemRxFrame(PanelFrame(0), 131));
            // No reply is queued for a refused frame.
            Assert.Null(flow.TransmitBuffer);

            Assert.True(flow.XmodemRxFrame(PanelFrame(0), 132));
            // An accepted frame is answered with ACK 0x06 and the expected counter moves on, so
            // frame 0 sent again is refused.
            Assert.Equal(new byte[] { 0x06 }, flow.TransmitBuffer);
            Assert.False(flow.XmodemRxFrame(PanelFrame(0), 132));
        }
    }
}
