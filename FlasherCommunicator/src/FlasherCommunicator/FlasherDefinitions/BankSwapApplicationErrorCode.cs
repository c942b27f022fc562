namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Errors the panel answers to the bank swap command
    /// </summary>
    public enum BankSwapApplicationErrorCode
    {
        DEVICE_IS_EMPTY = 2,
        PI_APP_ERR_ID_MISMATCH
    }
}
