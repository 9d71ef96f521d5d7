/*
 * Holds one log record (time, message text and category) and maps each value to an XML attribute
 * of the same name, so XmlSerializer can write and read entries.
 */
using System;

namespace Vectir.Logs
{
    public class LogEntry
    {
        DateTime timeStamp;
        [System.Xml.Serialization.XmlAttribute("TimeStamp")]
        public DateTime TimeStamp { get { return timeStamp; } set { timeStamp = value; } }

        string message;
        [System.Xml.Serialization.XmlAttribute("Message")]
        public string Message { get { return message; } set { message = value; } }

        LogCategory category;
        [System.Xml.Serialization.XmlAttribute("Category")]
        public LogCategory Category { get { return category; } set { category = value; } }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create entries when reading
        /// them back, then sets each property from its attribute.
        /// </summary>
        public LogEntry()
        {
        }

        public LogEntry(DateTime timeStamp,string message,LogCategory category)
        {
            TimeStamp = timeStamp;
            Message = message;
            Category = category;
        }
    }
}
