/*
 * Simulates the serial channel to a base card with a loop card behind it, keeping the card's flash
 * in a 64 KB array. Transmit only queues frames; Run takes them in order, answers each from its
 * first byte, calls the flow's TXCompleteHandler when the flow is in one of the listed states, and
 * hands any reply to the flow as a hex string and a byte count. Frames the flow sends while
 * handling a reply join the queue, so Run continues until the flow stops sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DeviceCommunicator.DeviceInterface;
using FlasherCommunicator.ChecksumCRC;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.Interface;

namespace Flasher.Tests
{
    /// <summary>
    /// Test double of the channel: a base card with an R8C loop card in its standard serial boot mode.
    /// Run() hands each transmit's completion and the reply to the work flow as FlasherFlow does.
    /// </summary>
    internal class LoopCardPanel : IDeviceCommunicator
    {
        /// <summary>
        /// Public so tests can preload a product page and compare the result with the image.
        /// </summary>
        public byte[] Flash = Enumerable.Repeat((byte)0xFF, 0x10000).ToArray();
        public byte[] IdCode = LoopCardImage.IdCode;
        public byte BaseCardReply = 0x06;
        // a cell that stays erased when its page is programmed
        public int StuckCell = -1;

        /// <summary>
        /// Flow states in which Run reports a transmit as complete before any reply is delivered.
        /// </summary>
        private static readonly FlashStates[] TxCompleteStates =
        {
            FlashStates.flash_PROGRAM_PAGE, FlashStates.flash_ERASE_BLOCKS, FlashStates.flash_INITIALISATION_STAGE_1_15,
            FlashStates.flash_INITIALISATION_STAGE, FlashStates.flash_WRITE_ID_CHECK
        };

        private readonly Queue<byte[]> transmits = new Queue<byte[]>();
        private bool id_checked;
        /// <summary>
        /// Address of the page whose data comes in the next transmit, or -1 when the next transmit
        /// is a command.
        /// </summary>
        private int program_page = -1;
        /// <summary>
        /// Address of the last page programmed, read by the CRC request 0xFD.
        /// </summary>
        private int last_page;

        // Run() stands for the events that FlasherFlow hooks
        public event EventHandler<TOnTxCompleteArgs> OnTxComplete { add { } remove { } }
        public event EventHandler<TOnRxReceivedArgs> OnRxReceived { add { } remove { } }
        public event EventHandler<TOnChannelFailureArgs> OnChannelFailure { add { } remove { } }

        public bool IsOpen { get { return true; } }

        public bool IsFlashing { get; set; }

        public void OpenConnection() { }

        public void CloseConnection() { }

        public void Transmit(byte[] data)
        {
            transmits.Enqueue(data);
        }

        public void Run(ISubsystemWorkFlow flow)
        {
            while (transmits.Count > 0)
            {
                byte[] reply = Answer(transmits.Dequeue());
                // Completion is reported only in the listed states, and before the reply is
                // delivered.
                if (TxCompleteStates.Contains(flow.FState))
                {
                    flow.TXCompleteHandler();
                }
                if (reply != null)
                {
                    // The reply is passed as uppercase hex without separators; 0x80, 0x0C becomes
                    // "800C".
                    flow.ReceiveMessage = BitConverter.ToString(reply).Replace("-", "");
                    flow.FlasherEventHandler(reply.Length);
                }
            }
        }

        private byte[] Answer(byte[] data)
        {
            // A page program takes two transmits: the 0x41 command sets program_page, and the next
            // transmit is written there as data whatever its first byte.
            if (program_page >= 0)
            {
                data.CopyTo(Flash, program_page);
                if (StuckCell >= 0)
                {
                    // Puts the stuck cell back to erased, so the page no longer reads back as
                    // sent.
                    Flash[StuckCell] = 0xFF;
                }
                program_page = -1;
                return null;
            }
            switch (data[0])
            {
                case 0xFE:
                    // Byte 4 of a base card frame carries the request.
                    return BaseCard(data[4]);
                case 0xFB:
                    return Encoding.ASCII.GetBytes("VER.1.00");
                case 0xF5:
                    // The ID code follows five header bytes; id_checked holds only when the rest
                    // of the frame equals IdCode exactly, length included.
                    id_checked = data.Skip(5).SequenceEqual(IdCode);
                    return null;
                case 0x70:
                    // Status reply with a second byte of 0x0C after a matching ID code, 0x04
                    // otherwise.
                    return new byte[] { 0x80, (byte)(id_checked ? 0x0C : 0x04) };
                case 0xFF:
                    // Bytes 1 and 2 give address bits 8 to 15 and 16 to 23, so a frame FF C2 00
                    // reads the 256 bytes from 0xC200.
                    return Flash.Skip((data[1] << 8) + (data[2] << 16)).Take(256).ToArray();
                case 0xA7:
                    // Erases the whole array whatever the frame asks for.
                    Flash = Enumerable.Repeat((byte)0xFF, 0x10000).ToArray();
                    return null;
                case 0x41:
                    // Uses the same addressing as the read request, so 41 C2 00 programs the page
                    // at 0xC200.
                    program_page = last_page = (data[1] << 8) + (data[2] << 16);
                    return null;
                case 0xFD:
                    // CRC over the 256 bytes of the last programmed page, returned low byte first.
                    int crc = 0;
                    foreach (byte cell in Flash.Skip(last_page).Take(256))
                    {
                        CrcMethod.CrcInputByte(ref crc, cell);
                    }
                    return new[] { (byte)crc, (byte)(crc >> 8) };
            }
            // Any other command gets no reply.
            return null;
        }

        /// <summary>
        /// The enquiry (0x14) is answered by a 31-byte packet: this subsystem at the base card,
        /// its quantity, PCB number, details and name; the other requests by one byte
        /// </summary>
        private byte[] BaseCard(byte request)
        {
            if (request != 0x14)
            {
                // Request 0x13 is answered with BaseCardReply, 0x06 unless a test changes it; any
                // other request but 0x14 gets 0x06.
                return new[] { request == 0x13 ? BaseCardReply : (byte)0x06 };
            }
            // The content is padded to 27 bytes, then framed by 0xFE before and CRC low, CRC high
            // and 0xFD after, making 1 + 27 + 3 = 31 bytes.
            string content = "\x33\x00\x00\x14\x01\x92\x04\x00LOOP".PadRight(27, '\0');
            byte low = 0, high = 0;
            CrcMethod.CRCCalculate(content, content.Length, ref low, ref high);
            return new byte[] { 0xFE }.Concat(content.Select(c => (byte)c)).Concat(new[] { low, high, (byte)0xFD }).ToArray();
        }
    }
}
