/*
 * Pairs a group name with a list of CommandDescriptor entries; the parameterless constructor
 * leaves both null, and the other constructor stores the caller's list itself rather than a copy.
 */
using System;
using System.Collections.Generic;

namespace VectirInterface
{
    public class CommandGroup
    {
        public CommandGroup()
        {
        }

        public CommandGroup(string groupName, List<CommandDescriptor> commands)
        {
            GroupName = groupName;
            Commands = commands;
        }

        public String GroupName { get; set; }

        public List<CommandDescriptor> Commands { get; set; }
    }
}
