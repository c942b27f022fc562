namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Block of the image being programmed or read back
    /// </summary>
    public class BlockBuffer
    {
        public uint Address;
        public uint Bytes;
        public uint Index;
        public bool LastSec;
        public byte[] buffer;
    }
}
