namespace FlasherLogger.FlasherEnums
{
    /// <summary>
    /// Info is the only level; its name is written into every line.
    /// </summary>
    public enum LogLevel
    {
        Info
    }
}
