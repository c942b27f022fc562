namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Command sent to the main processor: its id and the 16 bytes of the command frame
    /// </summary>
    public class FlashCMD
    {
        public uint Id;
        public uint[] Buffer = new uint[16];
    }
}
