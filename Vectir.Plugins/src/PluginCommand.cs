/*
 * A serializable command is either addressed to a plugin by PluginID and CommandID or, through the
 * Guid constructor, asks for a remote profile to be loaded. The copy constructor deep-copies the
 * Payload list so the copy can be edited on its own.
 */
using System;
using System.Collections.Generic;
using VectirInterface;

namespace Vectir.Plugins
{
    [Serializable()]
    public class PluginCommand
    {
        public PluginCommand(Guid remoteProfileID)
        {
            // PluginID and CommandID stay 0 and Payload stays null here, so RemoteProfileID is the
            // only target this command carries.
            this.RemoteProfileID = remoteProfileID;
            this.TypeOfCommand = CommandType.LoadRemoteProfile;
        }
        public PluginCommand(int pluginID, int commandID, PluginType pluginType, CommandType commandType, ContextMenuCommandType contextMenuCommandType)
        {
            this.PluginID = pluginID;
            this.CommandID = commandID;
            this.TypeOfPlugin = pluginType;
            this.TypeOfCommand = commandType;
            this.ContextMenuCommandType = contextMenuCommandType;
        }
        public PluginCommand(PluginCommand commandCopy)
        {
            PluginID = commandCopy.PluginID;
            CommandID = commandCopy.CommandID;
            TypeOfPlugin = commandCopy.TypeOfPlugin;
            TypeOfCommand = commandCopy.TypeOfCommand;
            ContextMenuCommandType = commandCopy.ContextMenuCommandType;
            // A null Payload stays null in the copy rather than becoming an empty list. Otherwise
            // each CommandPayload is rebuilt through its own copy constructor, so the copy never
            // shares payload objects with the original.
            if (commandCopy.Payload != null)
            {
                Payload = new List<CommandPayload>();
                foreach (CommandPayload payload in commandCopy.Payload)
                {
                    Payload.Add(new CommandPayload(payload));
                }
            }
            RemoteProfileID = commandCopy.RemoteProfileID;
            // KeyReleased is set by no constructor and starts false, so it only carries over here
            // if a caller set it on the original.
            KeyReleased = commandCopy.KeyReleased;
        }
        public int PluginID { get; set; }
        public int CommandID { get; set; }
        public PluginType TypeOfPlugin { get; set; }
        public CommandType TypeOfCommand { get; set; }
        public List<CommandPayload> Payload { get; set; }
        public bool KeyReleased { get; set; }
        public ContextMenuCommandType ContextMenuCommandType { get; set; }
        public Guid RemoteProfileID { get; set; }
    }
}
