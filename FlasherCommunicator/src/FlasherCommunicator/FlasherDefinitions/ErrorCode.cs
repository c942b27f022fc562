namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Results of the main processor work flow; the failures are reported as its NoResponse
    /// </summary>
    public enum ErrorCode
    {
        Success = 0,
        ErrCommun = 2,
        ErrHexFile = 4,
        ErrDeviceReq,
        Err_Counter_Mismatch
    }
}
