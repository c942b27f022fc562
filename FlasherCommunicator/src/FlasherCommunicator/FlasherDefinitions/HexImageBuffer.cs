namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Image of the main processor hex file, from the lowest address of the board's flash
    /// </summary>
    public static class HexImageBuffer
    {
        public static HexImageType Type;
        public static uint Idx_Start;
        public static uint Idx_end;
        public static uint Index;
        public static byte[] BytBuffer;
    }
}
