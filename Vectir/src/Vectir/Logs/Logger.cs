using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Vectir.Plugins;
using Vectir.Settings;
using VectirInterface;

namespace Vectir.Logs
{
    /// <summary>
    /// The program's log. Every entry goes to the log file, which keeps the last
    /// DefaultSettings.MAX_LOGFILE_LENGTH entries, and to the bound log delegates (the log panel).
    /// </summary>
    public static class Logger
    {
        private static readonly object logLock = new object();
        // one for the program's run: a serializer made with a root attribute is not cached, each one stays loaded
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<LogEntry>), new XmlRootAttribute("Log"));
        private static List<LogEntry> entries;
        private static LogEventDelegate logEventDelegate;

        public static string LogFile
        {
            get { return Path.Combine(SettingsManager.ApplicationPath, "Log.xml"); }
        }

        public static void AddLogEventDelegate(LogEventDelegate logEvent)
        {
            logEventDelegate += logEvent;
        }

        public static void WriteEntry(string message, LogCategory category)
        {
            LogEntry entry = new LogEntry(DateTime.Now, message, category);
            lock (logLock)
            {
                if (entries == null)
                {
                    entries = new List<LogEntry>();
                    try
                    {
                        using (FileStream fs = new FileStream(LogFile, FileMode.Open))
                        {
                            entries = (List<LogEntry>)serializer.Deserialize(fs);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                entries.Add(entry);
                if (entries.Count > DefaultSettings.MAX_LOGFILE_LENGTH)
                {
                    entries.RemoveRange(0, entries.Count - DefaultSettings.MAX_LOGFILE_LENGTH);
                }
                try
                {
                    using (TextWriter writer = new StreamWriter(LogFile))
                    {
                        serializer.Serialize(writer, entries);
                    }
                }
                catch (Exception)
                {
                }
            }

            LogEventDelegate logEvent = logEventDelegate;
            if (logEvent != null)
            {
                logEvent(null, new LogEventArgs(entry.TimeStamp, entry.Message, entry.Category));
            }
        }

        /// <summary>
        /// Writes a log line of the plug-in host or of a plug-in (named before its message).
        /// </summary>
        public static void OnPluginLogEvent(PluginManagerLogEventArgs e)
        {
            LogCategory category = LogCategory.General;
            if (e.LogCategory == PluginLogCategory.Warning)
            {
                category = LogCategory.Warning;
            }
            else if (e.LogCategory == PluginLogCategory.Error)
            {
                category = LogCategory.Error;
            }
            WriteEntry(e.LogFromPlugin ? e.PluginName + ": " + e.Message : e.Message, category);
        }
    }
}
