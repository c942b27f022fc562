namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Struct to store information about the target Boot Loader image
    /// </summary>
    public static class TBootLoaderInfo
    {
        /// <summary>
        /// This storage is separate from PanelBLInfo despite the same fields, so writes to one
        /// never reach the other.
        /// </summary>
        public static int productCode;
        public static int pcbNo;
        public static int pcbRev;
        public static int swVer;
        public static bool isValid;
    }
}
