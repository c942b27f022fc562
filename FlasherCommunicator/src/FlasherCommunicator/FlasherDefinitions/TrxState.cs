namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// TrxState specifies the possible receive states for communication with Panel Peripheral
    /// </summary>
    public enum TrxState
    {
        // idle
        E_RX_IDLE,

        // wait for ACK from target
        E_RX_WAIT_FOR_ACK,

        // wait for reply
        E_RX_WAIT_FOR_DATA,

        // transmit next programming block
        E_RX_NEXT_PGM_BLOCK,

        // command bank swap
        E_RX_CMD_SWAP_BANK,

        // command flash program
        E_RX_CMD_FLSH_PRGM,

        // Force command bank swap
        E_RX_FORCE_CMD_SWAP_BANK,
        MaxWait,
        SndPrgSync
    };
}
