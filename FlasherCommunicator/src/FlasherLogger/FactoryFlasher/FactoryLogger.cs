using FlasherLogger.AbstractFlasher;
using FlasherLogger.FlasherEnums;
using FlasherLogger.FlasherInterface;

namespace FlasherLogger.FactoryFlasher
{
    public class FactoryLogger : AbstractLogger
    {
        /// <summary>
        /// Every log type gets a new FileLogger; logType is not read.
        /// </summary>
        public override ILogger GetLogType(LogTypes logType)
        {
            return new FileLogger();
        }
    }
}
