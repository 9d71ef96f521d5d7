using System;

namespace VectirInterface
{
    /// <summary>
    /// Plugin log event arguments
    /// </summary>
    public class PluginLogEventArgs : EventArgs
    {
        /// <summary>
        /// Plugin log event string
        /// </summary>
        private string message;

        /// <summary>
        /// Plugin log event type
        /// </summary>
        private PluginLogCategory category;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="pMessage">Log string</param>
        public PluginLogEventArgs(string pMessage, PluginLogCategory pCategory)
        {
            message = pMessage;
            category = pCategory;
        }

        /// <summary>
        /// Plugin event string
        /// </summary>
        public string Message { get { return message; } }

        /// <summary>
        /// Plugin event type
        /// </summary>
        public PluginLogCategory Category { get { return category; } }
    }
}
