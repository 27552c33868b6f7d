using System;
using System.IO;

namespace Utilities
{
    /// <summary>
    /// Writes the application's error events to a log file in the working directory.
    /// </summary>
    public static class LogEvent
    {
        public const string LogFile = "SensorPal.log";

        public static void EventLog(string message)
        {
            try
            {
                File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
