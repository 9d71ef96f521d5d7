/*
 * Defines the fixed catalogue of commands the plugin offers, as four public static lists of
 * CommandDescriptor grouped by purpose: playback, playlists, volume and window control. Each group
 * takes its own ID block: 0 to 9, 100s, 200s and 300s. In all the shown lists no two descriptors
 * share an ID. Every descriptor is Standard except Load Playlist and Preset Volume, which are
 * Extended; their descriptions say a value is chosen when the command is set up.
 */
using System;
using System.Collections.Generic;
using VectirInterface;

namespace WMPPlugin.Commands
{
    /// <summary>
    /// Holds only static data, so the lists are filled once when the type is first used, with no
    /// instance needed.
    /// </summary>
    public class CommandLists
    {
        /// <summary>
        /// Shared EnableDelay value, used by every descriptor except Volume Up and Volume Down.
        /// Changing it changes all of those entries at once.
        /// </summary>
        private const int DefaultEnableDelay = 400;

        /// <summary>
        /// Playback commands use IDs 0 to 9, but the list is not in ID order. Play (8) and Pause
        /// (9) sit right after Play/Pause (0), and Toggle Shuffle (7) comes before Toggle Repeat
        /// (6). A descriptor's position in this list is therefore not its ID.
        /// </summary>
        public static List<CommandDescriptor> PlaybackCommands = new List<CommandDescriptor>
        {
            new CommandDescriptor { ID = 0, Name = "Play/Pause", Description = "Plays or pauses the current track", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay },
            new CommandDescriptor { ID = 8, Name = "Play", Description = "Plays the current track", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay },
            new CommandDescriptor { ID = 9, Name = "Pause", Description = "Pauses the current track", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay },            
            new CommandDescriptor { ID = 1, Name = "Stop", Description = "Stops playback", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor { ID = 2, Name = "Next Track", Description = "Starts playback of the next track", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor { ID = 3, Name = "Previous Track", Description = "Starts playback of the previous track", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor { ID = 4, Name = "Forward 10s", Description = "Skips forwards 10s in the current track", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor { ID = 5, Name = "Back 10s", Description = "Skips back 10s in the current track", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor { ID = 7, Name = "Toggle Shuffle", Description = "Turns shuffle on or off", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay},
            new CommandDescriptor { ID = 6, Name = "Toggle Repeat", Description = "Turns repeat on or off", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay}
        };

        /// <summary>
        /// Playlist commands use IDs 100 to 102. Load Playlist is the only Extended entry here,
        /// because the playlist it loads is picked at setup. Next and Previous need no extra value,
        /// so they are Standard.
        /// </summary>
        public static List<CommandDescriptor> PlaylistCommands = new List<CommandDescriptor>
        {
            new CommandDescriptor { ID = 100, Name = "Load Playlist", Description = "Loads a specified playlist. This is selected when the command is setup.", Type = CommandType.Extended, EnableDelay = DefaultEnableDelay },
            new CommandDescriptor { ID = 101, Name = "Next Playlist", Description = "Loads the next playlist", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay },
            new CommandDescriptor { ID = 102, Name = "Previous Playlist", Description = "Loads the previous playlist", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay }
        };

        /// <summary>
        /// Volume commands use IDs 200 to 203. Volume Up and Volume Down set EnableDelay to 0
        /// instead of the default 400, while Mute and Preset Volume keep 400. Preset Volume is
        /// Extended because its level is picked at setup.
        /// </summary>
        public static List<CommandDescriptor> VolumeCommands = new List<CommandDescriptor>
        {
            new CommandDescriptor { ID = 200, Name = "Volume Up", Description = "Adjusts the WMP volume up", Type = CommandType.Standard, EnableDelay = 0 },
            new CommandDescriptor { ID = 201, Name = "Volume Down", Description = "Adjusts the WMP volume down", Type = CommandType.Standard, EnableDelay = 0 },
            new CommandDescriptor { ID = 202, Name = "Mute", Description = "Mutes the WMP volume", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay },        
            new CommandDescriptor { ID = 203, Name = "Preset Volume", Description = "Sets the WMP volume to a preset level. The level is selected when the command is setup.", Type = CommandType.Extended, EnableDelay = DefaultEnableDelay }        
        };

        /// <summary>
        /// Window and application commands use IDs in the 300s. They are listed out of ID order,
        /// with Toggle Full Screen (303) first and Open WMP (306) before Close WMP (305).
        /// </summary>
        public static List<CommandDescriptor> WindowCommands = new List<CommandDescriptor> 
        {
            new CommandDescriptor { ID = 303, Name = "Toggle Full Screen", Description="Toggles between Full Screen mode and the last display mode", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay },        
            new CommandDescriptor { ID = 301, Name = "Window Min/Restore", Description = "Minimises or restores the WMP window", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay  },
            new CommandDescriptor { ID = 302, Name = "Window Max/Restore", Description = "Maximises or restores the WMP window", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay },
            new CommandDescriptor { ID = 306, Name = "Open WMP", Description = "Opens the WMP application", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay },
            new CommandDescriptor { ID = 305, Name = "Close WMP", Description = "Closes the WMP application", Type = CommandType.Standard, EnableDelay = DefaultEnableDelay }
        };
    }
}
