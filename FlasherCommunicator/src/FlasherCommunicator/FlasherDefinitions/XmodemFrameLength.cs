namespace FlasherCommunicator.FlasherDefinitions
{
    public static class XmodemFrameLength
    {
        public const int XMODEM_MSG_LENGTH = 132;
    }
}
