namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Data shared by the subsystem hex file loader and the subsystem work flow:
    /// the flash image of the R8C and the state of the packet being received
    /// </summary>
    public static class FlasherGlobalDefinitions
    {
        /// <summary>
        /// Addresses of the R8C memory map
        /// </summary>
        public enum TAccessAddress
        {
            // first page of the program ROM, which holds the product page
            ProgramSpace = 0xC000
        }

        // the R8C address space, 64 KB
        public const int FlashSize = 0x10000;
        public const int maximumMemBufferSize = FlashSize;

        // the R8C program page
        public const int maxPageSize = 256;
        public const byte defaultFlashVerifyData = 0xFF;

        public static byte[] FlashArray = new byte[FlashSize];
        public static string HexFileName;
        public static TProcessor Processor;
        public static int PcbNo;
        public static byte Code;
        public static TProgramMethods ProgramMethods;
        public static byte[] TiDArray = new byte[7];
        public static int flashCounter;
        public static bool fPage1;
        public static bool CrcHardware;

        public static bool FReplyExpected;
        public static string FRxMes = string.Empty;
        public static int FQtyBytesExpected;
        public static int TRxcount;
        public static int FRxcount;
        public static byte[] FRxBufferData = new byte[maxPageSize];

        public static int TCommsPacketRecadrs;
        public static int TCommsPacketRecadrsPacID;
        public static string TCommsPacketRecData;
    }
}
