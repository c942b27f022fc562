namespace FlasherCommunicator.HexFileCheck
{
    /// <summary>
    /// Fields of one Intel HEX record
    /// </summary>
    public class HexFileRecord
    {
        public int QtyDataBytes;
        public int AddField;
        public int TypeField;
    }
}
