namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Result of loading the subsystem hex file and the ID code it holds
    /// </summary>
    public static class FileInformation
    {
        public static HexFileCode OpenResult;
        public static bool Eof_found;
        public static byte[] IdCode = new byte[7];
    }
}
