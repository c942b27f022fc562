namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Commands of the main processor boot loader
    /// </summary>
    public enum FlashCommand
    {
        PROG_CMD_0x01 = 1,
        READ_CMD_0x02,
        ERASE_CMD_0x03_ND,
        BLNKCHK_CMD_0x04_ND,
        CHKSUM_CMD_0x0B,
        Cmd1_ForceBankSwap_ND = 0x55
    }
}
