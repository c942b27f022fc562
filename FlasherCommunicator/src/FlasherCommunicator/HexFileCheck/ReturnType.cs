namespace FlasherCommunicator.HexFileCheck
{
    /// <summary>
    /// Result of feeding one byte of a hex file to the record parser
    /// </summary>
    public enum ReturnType
    {
        import_hexfile_WORKING,
        import_hexfile_OK,
        IMPORT_HEXFILE_ERROR
    }
}
