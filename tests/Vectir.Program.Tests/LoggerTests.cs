using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Vectir.Logs;
using Vectir.Settings;
using Xunit;

namespace Vectir.Program.Tests
{
    [Collection("Program")]
    public class LoggerTests
    {
        [Fact]
        public void TheLogFileKeepsTheLastEntriesUpToItsLength()
        {
            int length = DefaultSettings.MAX_LOGFILE_LENGTH;
            List<string> shown = new List<string>();
            Logger.AddLogEventDelegate((sender, e) => shown.Add(e.Message));
            DefaultSettings.MAX_LOGFILE_LENGTH = 5;
            try
            {
                for (int i = 0; i < 8; i++)
                {
                    Logger.WriteEntry("entry " + i, LogCategory.General);
                }
            }
            finally
            {
                DefaultSettings.MAX_LOGFILE_LENGTH = length;
            }

            List<LogEntry> saved;
            using (FileStream fs = new FileStream(Logger.LogFile, FileMode.Open))
            {
                saved = (List<LogEntry>)new XmlSerializer(typeof(List<LogEntry>), new XmlRootAttribute("Log")).Deserialize(fs);
            }
            Assert.Equal(new[] { "entry 3", "entry 4", "entry 5", "entry 6", "entry 7" }, saved.Select(e => e.Message));
            Assert.Equal(8, shown.Count(m => m.StartsWith("entry ")));
        }
    }
}
