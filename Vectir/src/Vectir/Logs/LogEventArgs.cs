using System;

namespace Vectir.Logs
{
    /// <summary>
    /// A log entry as it reaches the log delegates.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(DateTime timeStamp, string message, LogCategory category)
        {
            TimeStamp = timeStamp;
            Message = message;
            Category = category;
        }

        public DateTime TimeStamp { get; private set; }

        public string Message { get; private set; }

        public LogCategory Category { get; private set; }
    }
}
