using System;
using System.Collections.Generic;

namespace VectirInterface
{
    /// <summary>
    /// Command payload
    /// </summary>
    [Serializable]
    public class CommandPayload
    {
        public const int KEY_RELEASED_FLAG = 61440; //0xF000

        /// <summary>
        /// Default constructor
        /// </summary>
        public CommandPayload() { }

        /// <summary>
        /// Constructor taking another command payload object
        /// </summary>
        /// <param name="copyPayload"></param>
        public CommandPayload(CommandPayload copyPayload)
        {
            StringData = copyPayload.StringData;
            IntegerData = copyPayload.IntegerData;
        }

        /// <summary>
        /// String data in payload
        /// </summary>
        public string StringData { get; set; }

        /// <summary>
        /// Integer data in payload
        /// </summary>
        public int IntegerData { get; set; }
    }

    /// <summary>
    /// A unique command name and the command payloads associated with the command 
    /// </summary>
    public class ExtendedCommand
    {
        [NonSerialized]
        private string editingProfileID;
        /// <summary>
        /// Unique command name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Payloads of the command
        /// </summary>
        public List<CommandPayload> Payload { get; set; }

        /// <summary>
        /// Whether the command has been updated this editing session
        /// </summary>
        public bool CommandUpdated { get; set; }

        /// <summary>
        /// ID of the profile that has this command
        /// </summary>
        public string EditingProfileID
        {
            get
            {
                return editingProfileID;
            }

            set
            {
                editingProfileID = value;
            }
        }
    }

    /// <summary>
    /// Command descriptor class
    /// </summary>
    public class CommandDescriptor
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CommandDescriptor() { }

        /// <summary>
        /// Constructor taking ID, name, description, type and enable delay
        /// </summary>
        /// <param name="id">Unique ID of command</param>
        /// <param name="name">Name of command</param>
        /// <param name="description">Description of command</param>
        /// <param name="type">Type of command</param>
        /// <param name="enableDelay">Delay in millseconds that command can be re-eanbled</param>
        public CommandDescriptor(int id, string name, string description, CommandType type, int enableDelay)
        {
            ID = id;
            Name = name;
            Type = type;
            EnableDelay = enableDelay;
            Description = description;
        }

        /// <summary>
        /// Constructor taking ID, name, description, type, enable delay, and context menu command type
        /// </summary>
        /// <param name="id">Unique ID of command</param>
        /// <param name="name">Name of command</param>
        /// <param name="description">Description of command</param>
        /// <param name="type">Type of command</param>
        /// <param name="enableDelay">Delay in millseconds that command can be re-eanbled</param>
        /// <param name="contextMenuCommandType">Context menu command type</param>
        public CommandDescriptor(int id, string name, string description, CommandType type, int enableDelay, ContextMenuCommandType contextMenuCommandType)
        {
            ID = id;
            Name = name;
            Type = type;
            EnableDelay = enableDelay;
            Description = description;
            ContextMenuCommandType = contextMenuCommandType;
        }

        /// <summary>
        /// ID of command
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Name of command
        /// </summary>
        public string Name { get; set; }
         
        /// <summary>
        /// Description of command
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Type of command
        /// </summary>
        public CommandType Type { get; set; }

        /// <summary>
        /// Delay in milliseconds that command can be re-enabled
        /// </summary>
        public int EnableDelay { get; set; }

        /// <summary>
        /// Context menu command type
        /// </summary>
        public ContextMenuCommandType ContextMenuCommandType { get; set; }
    }
}
