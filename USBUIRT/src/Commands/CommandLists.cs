/*
 * Builds the plugin's command catalogue once, in a static constructor: one extended "Send IR"
 * command with ID 0, placed in a single unnamed group.
 */
using System;
using System.Collections.Generic;
using VectirInterface;

namespace USBUIRT.Commands
{
    public class CommandLists
    {
        public static List<CommandDescriptor> Commands;

        public static List<CommandGroup> CommandGroupList;

        private static int DefaultEnableDelay = 0;

        static CommandLists()
        {
            Commands = new List<CommandDescriptor>()
            {
                new CommandDescriptor()
                {
                    ID = 0,
                    Name = "Send IR",
                    Description = "Sends an IR code that is recorded when the command is setup.",
                    Type = CommandType.Extended,
                    EnableDelay = DefaultEnableDelay
                }
            };

            // The group is given the same list object as Commands, not a copy, so adding or
            // removing commands through either one shows in both.
            CommandGroupList = new List<CommandGroup>()
            {
                new CommandGroup()
                {
                    GroupName = "",
                    Commands = Commands
                }
            };
        }
    }
}
