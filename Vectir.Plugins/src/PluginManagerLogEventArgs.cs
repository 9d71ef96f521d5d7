/*
 * Carries one log entry from the plugin layer to its receiver: message text, category, and whether
 * the entry came from a plugin, plus the ID and name of the plugin that sent it.
 */
using System;
using VectirInterface;

namespace Vectir.Plugins
{
    public class PluginManagerLogEventArgs : EventArgs
    {
        #region members
        
        private string message;
        private PluginLogCategory logCategory;
        private bool logFromPlugin;
        private int pluginID;
        private string pluginName;

        #endregion

        #region constructor

        /// <summary>
        /// Only the message, category and source flag are set here. PluginID and PluginName stay 0
        /// and null until they are assigned through their setters, as PluginWrapper does for
        /// entries that come from a plugin.
        /// </summary>
        public PluginManagerLogEventArgs(string pMessage, PluginLogCategory pLogCategory, bool pLogFromPlugin)
        {
            message = pMessage;
            logCategory = pLogCategory;
            logFromPlugin = pLogFromPlugin;
        }

        #endregion

        #region public members
        
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Category and source flag are fixed at construction, while message, ID and name can still
        /// be changed by receivers.
        /// </summary>
        public PluginLogCategory LogCategory
        {
            get { return logCategory; }
        }

        public bool LogFromPlugin
        {
            get { return logFromPlugin; }
        }

        public int PluginID
        {
            get { return pluginID; }
            set { pluginID = value; }
        }

        public string PluginName
        {
            get { return pluginName; }
            set { pluginName = value; }
        }

        #endregion
    }
}
