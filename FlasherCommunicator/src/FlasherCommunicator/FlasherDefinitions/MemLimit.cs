namespace FlasherCommunicator.FlasherDefinitions
{
    public static class MemLimit
    {
        // bytes programmed by one program command, sent in two XModem frames
        public const uint DEFAULT_BLOCK_BUF_BYTES = 256;
    }
}
