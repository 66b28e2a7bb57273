/*
 * Sends the plug-in's log writes to one NLog logger named TordeNia. Exceptions are logged at error
 * level, and messages at the level their LogTypes value maps to.
 */
using System;
using NLog;
using TordeNia.Enums;

namespace TordeNia
{
    /// <summary>
    /// The plug-in's log.
    /// </summary>
    public static class VelneNor
    {
        /// <summary>
        /// The logger is fetched by name, so where its output goes follows the NLog configuration
        /// for that name.
        /// </summary>
        public static readonly Logger Log = LogManager.GetLogger("TordeNia");

        public static void WriteToLog(Exception exception)
        {
            Log.Error(exception);
        }

        public static void WriteToLog(string message, LogTypes logType)
        {
            switch (logType)
            {
                case LogTypes.Debug:
                    Log.Debug(message);
                    break;
                case LogTypes.Info:
                    Log.Info(message);
                    break;
                case LogTypes.Warning:
                    Log.Warn(message);
                    break;
                // LogTypes.Error, and any value outside the enum, fall through to here and log at
                // error level.
                default:
                    Log.Error(message);
                    break;
            }
        }
    }
}
