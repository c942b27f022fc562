namespace FlasherLogger.FlasherEnums
{
    /// <summary>
    /// File is the only type, and the factory ignores the value anyway.
    /// </summary>
    public enum LogTypes
    {
        File
    }
}
