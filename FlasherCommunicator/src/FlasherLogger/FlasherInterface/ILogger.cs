using FlasherLogger.FlasherEnums;

namespace FlasherLogger.FlasherInterface
{
    public interface ILogger
    {
        /// <summary>
        /// fileName is the target path; the implementation decides how the record is stored.
        /// </summary>
        void RecordLog(LogLevel logLevel, string message, string fileName);
    }
}
