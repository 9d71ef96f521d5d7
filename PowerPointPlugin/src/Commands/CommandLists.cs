/*
 * Declares the plugin's standard commands as static descriptor lists and bundles them into named
 * groups that PluginInterface hands to the host through its CommandGroups property. Each
 * descriptor pairs an ID with a display name, description, the Standard command type and a shared
 * enable delay. The host later passes a descriptor's ID back to RunStandardCommand, so IDs must
 * stay unique across all lists. Static field initializers run in textual order, so the delay field
 * must stay above the lists and the group list must stay below them.
 */
using System;
using System.Collections.Generic;
using VectirInterface;

namespace PowerPointPlugin.Commands
{
    public class CommandLists
    {
        /// <summary>
        /// Shared by every descriptor below; because it is a static field rather than a const,
        /// moving it beneath the lists would leave their EnableDelay at 0.
        /// </summary>
        private static int DefaultEnableDelay = 500;

        /// <summary>
        /// IDs 1 to 6 cover starting, leaving and navigating the slideshow; IDs 101 to 102 and 200
        /// to 202 below keep each group in its own numeric range.
        /// </summary>
        public static List<CommandDescriptor> SlideShowCommands = new List<CommandDescriptor>()
        {
            new CommandDescriptor{ID = 1, Name = "Run slideshow", Description = "Runs the slideshow open in PowerPoint", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor{ID = 2, Name = "Exit slideshow", Description = "Exits the current slideshow", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},

            new CommandDescriptor{ID = 3, Name = "Next slide", Description = "Loads the next slide in the current presentation", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor{ID = 4, Name = "Previous slide", Description = "Loads the previous slide in the current presentation", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor{ID = 5, Name = "First slide", Description = "Loads the first slide in the current presentation", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor{ID = 6, Name = "Last slide", Description = "Loads the last slide in the current presentation", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay}

        }; 

        public static List<CommandDescriptor> SlideWindowCommands = new List<CommandDescriptor>()
        {
            new CommandDescriptor{ID = 101, Name = "Toggle black screen", Description = "Toggles between a black screen and the slideshow window", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor{ID = 102, Name = "Toggle white screen", Description = "Toggles between a white screen and the slideshow window", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay}
        };


        public static List<CommandDescriptor> PointerCommands = new List<CommandDescriptor>()
        {
            new CommandDescriptor{ID = 200, Name = "Show pen pointer", Description = "Changes the pointer to a pen", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor{ID = 201, Name = "Show arrow pointer", Description = "Changes the pointer to an arrow", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor{ID = 202, Name = "Show/Hide pointer", Description = "Shows/Hides the pointer", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay}

        };

        /// <summary>
        /// References the three lists above, so it must be declared after them; placed earlier,
        /// each group's Commands would be null when the host reads it.
        /// </summary>
        public static List<CommandGroup> CommandGroupList = new List<CommandGroup>()
        {
            new CommandGroup { GroupName = "Slideshow", Commands = SlideShowCommands },
            new CommandGroup { GroupName = "Slideshow window", Commands = SlideWindowCommands},
            new CommandGroup { GroupName = "Pointer", Commands = PointerCommands }

        };
    }
}
