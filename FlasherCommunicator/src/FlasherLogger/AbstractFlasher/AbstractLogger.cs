using FlasherLogger.FlasherEnums;
using FlasherLogger.FlasherInterface;

namespace FlasherLogger.AbstractFlasher
{
    public abstract class AbstractLogger
    {
        /// <summary>
        /// Factory for loggers: maps a LogTypes value to an ILogger.
        /// </summary>
        public abstract ILogger GetLogType(LogTypes logType);
    }
}
