namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// XModem frame: SOH, counter, its complement, 128 data bytes and the checksum
    /// </summary>
    public class XModemFrame
    {
        public int Counter;
        public byte[] Buffer = new byte[XmodemFrameLength.XMODEM_MSG_LENGTH];
    }
}
