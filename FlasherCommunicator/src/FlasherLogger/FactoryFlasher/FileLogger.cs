using System;
using System.IO;
using FlasherLogger.FlasherEnums;
using FlasherLogger.FlasherInterface;

namespace FlasherLogger.FactoryFlasher
{
    /// <summary>
    /// Appends each log record as one line to the given file
    /// </summary>
    public class FileLogger : ILogger
    {
        // the receive and transmit threads log to the same file
        private static readonly object file_lock = new object();

        public void RecordLog(LogLevel logLevel, string message, string fileName)
        {
            // The lock is static, so all FileLogger instances share it, whichever file each one
            // writes.
            lock (file_lock)
            {
                // Uses local time with milliseconds. AppendAllText creates a missing file and
                // closes it after each line.
                File.AppendAllText(fileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + logLevel + " " + message + Environment.NewLine);
            }
        }
    }
}
