/*
 * Flashes a simulated loop card through LoopCardWorkFlow and checks the panel's flash and the
 * flow's counters and state afterwards. The constructor writes the test image to a hex file and
 * reads it back, which leaves the image and its information in the library's static fields, and
 * puts the product page of PCB 1052 into the panel so the card matches the image.
 */
using System;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileInfo;
using FlasherCommunicator.HexFileValidation;
using FlasherCommunicator.WorkFlow;
using Xunit;

namespace Flasher.Tests
{
    public class LoopCardFlashTests
    {
        private readonly byte[] image = LoopCardImage.Build();
        private readonly LoopCardPanel panel = new LoopCardPanel();
        private Enum message;

        public LoopCardFlashTests()
        {
            // The work flow made in Flash reads the image and file information these two calls
            // leave in static fields.
            new ProcessLoopCardData().HexFileResult(LoopCardImage.Write(image));
            new ExtractLoopCardData().ReadHexFile();
            LoopCardImage.ProductPage(1052).CopyTo(panel.Flash, 0xC000);
        }

        private LoopCardWorkFlow Flash()
        {
            var flow = new LoopCardWorkFlow();
            // Keeps the last message type the flow raises, so a test can check why flashing
            // stopped.
            flow.MessageBoxResponse += (sender, type) => message = type;
            flow.InitialiseDeviceCommunicator(panel);
            flow.FlashDevice(0);
            // Run answers every transmit the flow queues on the panel, including those it makes
            // while handling replies, until none are left.
            panel.Run(flow);
            return flow;
        }

        [Fact]
        public void TheLoopCardIsProgrammedPageByPage()
        {
            var flow = Flash();

            // The whole 64 KB panel flash must equal the image, erased cells included.
            Assert.Equal(image, panel.Flash);
            Assert.Equal(3, flow.Progress);
            Assert.Equal(0, flow.NoResponse);
            Assert.Equal(FlashStates.flash_PROGRAM_PAGE_READ_VERIFY, flow.FState);
        }

        [Fact]
        public void APageThatDoesNotReadBackAsSentFailsTheFlashing()
        {
            // Cell 0xC210 stays 0xFF after its page is written, so page 0xC200 no longer holds
            // what was sent.
            panel.StuckCell = 0xC210;
            var flow = Flash();
            Assert.Equal(2, flow.NoResponse);
            Assert.Equal(2, flow.Progress);

            // With CrcHardware set the stuck cell must still fail the flashing with the same
            // counters.
            FlasherGlobalDefinitions.CrcHardware = true;
            try
            {
                flow = Flash();
                Assert.Equal(2, flow.NoResponse);
                Assert.Equal(2, flow.Progress);
            }
            finally
            {
                // The flag is static, so it is reset in finally to keep it from reaching the other
                // tests.
                FlasherGlobalDefinitions.CrcHardware = false;
            }
        }

        [Fact]
        public void AnotherIdCodeStopsBeforeTheErase()
        {
            // An ID code different from the image's makes the panel answer the status request 0x70
            // with 0x04 instead of 0x0C.
            panel.IdCode = new byte[7];
            var flow = Flash();

            Assert.Equal(2, flow.NoResponse);
            Assert.Equal(MessageType.CUSTOMER_ID_CHECK_ERROR, message);
            // The first product page byte is still 0x12, so the flash was not erased.
            Assert.Equal(0x12, panel.Flash[0xC000]);
        }

        [Fact]
        public void ACardOfAnotherPcbIsTheWrongCard()
        {
            // The same product page with PCB number 1097 no longer matches the 1052 in the image.
            LoopCardImage.ProductPage(1097).CopyTo(panel.Flash, 0xC000);
            var flow = Flash();

            Assert.Equal(2, flow.NoResponse);
            Assert.Equal(MessageType.WRONG_CARD_FITTED, message);
            Assert.Equal(0, flow.Progress);
        }

        [Fact]
        public void ABaseCardNotInCommissionModeIsReported()
        {
            // The panel answers base card request 0x13 with 0x16 instead of the usual 0x06.
            panel.BaseCardReply = 0x16;
            var flow = Flash();

            Assert.Equal(101, flow.Progress);
            Assert.Equal(FlashStates.flash_INITIALISATION_STAGE_VIA_BASECARD, flow.FState);
        }
    }
}
