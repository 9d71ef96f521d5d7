/*
 * Declares the fixed catalogue of commands the plugin offers, split into four static lists by
 * area: playback, playlists, volume and window control. Each entry is a CommandDescriptor that
 * pairs a CommandID with a display name, a description, a Standard or Extended type and an enable
 * delay. The lists are built by static field initializers when the class is first used and hold no
 * logic. Every reader gets the same list instances, with entries in the order written here.
 */
using System.Collections.Generic;

using VectirInterface;

namespace iTunesPlugin.Commands
{
    /// <summary>
    /// The class has no instance members, so everything is reached through its static fields.
    /// </summary>
    public class CommandLists
    {
        /// <summary>
        /// Shared enable delay for most commands, so changing this one constant retunes every entry
        /// that uses it. Only Volume Up and Volume Down below set their own value instead. Being
        /// const, it is substituted at compile time and is ready before any list initializer runs.
        /// </summary>
        private const int DefaultEnableDelay = 300;
        
        /// <summary>
        /// Ten transport commands, all Standard and all using the default delay, so none of them
        /// carries a value chosen at setup. Nothing in this class checks that an ID appears in only
        /// one list.
        /// </summary>
        public static List<CommandDescriptor> PlaybackCommands = new List<CommandDescriptor>
        {
            new CommandDescriptor
            {
               // Each initializer sets all five properties. A property left out would keep
               // whatever default CommandDescriptor gives it.
               ID = CommandID.PLAY_PAUSE,
               Name = "Play/Pause",
               Description = "Plays or pauses the current track",
               Type = CommandType.Standard,
               EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
               ID = CommandID.PLAY,
               Name = "Play",
               Description = "Plays the current track",
               Type = CommandType.Standard,
               EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
               ID = CommandID.PAUSE,
               Name = "Pause",
               Description = "Pauses the current track",
               Type = CommandType.Standard,
               EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
                ID = CommandID.STOP,
                Name = "Stop",
                Description = "Stops playback",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
                ID = CommandID.NEXT_TRACK,
                Name = "Next Track",
                Description = "Starts playback of the next track",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
                ID = CommandID.PREVIOUS_TRACK,
                Name = "Previous Track",
                Description = "Starts playback of the previous track",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
                ID = CommandID.FWD_10S,
                Name = "Forward 10s",
                Description = "Skips forwards 10s in the current track",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
                ID = CommandID.BACK_10S,
                Name = "Back 10s",
                Description = "Skips back 10s in the current track",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            },            
            new CommandDescriptor
            {
                ID = CommandID.TOGGLE_SHUFFLE,
                Name = "Toggle Shuffle",
                Description = "Turns shuffle on or off",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
                ID = CommandID.TOGGLE_REPEAT,
                Name = "Toggle Repeat",
                Description = "Turns repeat on or off",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            }
        };

        /// <summary>
        /// Playlist switching. Only the first entry is Extended, which matches its description
        /// saying the playlist is picked when the command is set up. Next and Previous Playlist are
        /// Standard and take no such choice.
        /// </summary>
        public static List<CommandDescriptor> PlaylistCommands = new List<CommandDescriptor>
        {
            new CommandDescriptor
            {
               // Extended marks this as the one playlist command tied to a setup-time selection,
               // whereas the two Standard entries below are used as they are.
               ID = CommandID.LOAD_PLAYLIST,
               Name = "Load Playlist",
               Description = "Loads a specified playlist. This is selected when the command is setup.",
               Type = CommandType.Extended,
               EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
               ID = CommandID.NEXT_PLAYLIST,
               Name = "Next Playlist",
               Description = "Loads the next playlist",
               Type = CommandType.Standard,
               EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
               ID = CommandID.PREVIOUS_PLAYLIST,
               Name = "Previous Playlist",
               Description = "Loads the previous playlist",
               Type = CommandType.Standard,
               EnableDelay = DefaultEnableDelay
            }
        };

        /// <summary>
        /// Volume control. Up and Down set EnableDelay to 0 instead of the default, which makes
        /// them the only entries in this class without the shared delay. Mute and Preset Volume
        /// keep the default, and Preset Volume is Extended because, per its description, the level
        /// is picked at setup.
        /// </summary>
        public static List<CommandDescriptor> VolumeCommands = new List<CommandDescriptor>
        {
            new CommandDescriptor
            {
                // With the delay written as a literal 0, changing DefaultEnableDelay has no effect
                // on this entry or on Volume Down. For example, raising it from 300 to 500 changes
                // every other command but leaves these two at 0.
                ID = CommandID.VOLUME_UP,
                Name = "Volume Up",
                Description = "Adjusts the iTunes volume up",
                Type = CommandType.Standard,
                EnableDelay = 0
            },
            new CommandDescriptor
            {
                ID = CommandID.VOLUME_DOWN,
                Name = "Volume Down",
                Description = "Adjusts the iTunes volume down",
                Type = CommandType.Standard,
                EnableDelay = 0
            },
            new CommandDescriptor
            {
                ID = CommandID.MUTE,
                Name = "Mute",
                Description = "Mutes the iTunes volume",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
                ID = CommandID.PRESET_VOLUME,
                Name = "Preset Volume",
                Description = "Sets the iTunes volume to a preset level. The level is selected when the command is setup.",
                Type = CommandType.Extended,
                EnableDelay = DefaultEnableDelay
            }
        };

        /// <summary>
        /// Window and application commands: four Standard entries, each with the default delay,
        /// covering full screen, minimise, maximise and closing the application.
        /// </summary>
        public static List<CommandDescriptor> WindowCommands = new List<CommandDescriptor>
        {
            new CommandDescriptor
            {
                // This toggle and the two restore entries below each switch between two states. As
                // a result, one ID serves both directions rather than having separate on and off
                // commands.
                ID = CommandID.FULL_SCREEN_ON_OFF,
                Name = "Toggle Full Screen",
                Description = "Toggles between Full Screen mode and the last display mode",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            },            
            new CommandDescriptor
            {
                ID = CommandID.WINDOW_MIN_RESTORE,
                Name = "Window Min/Restore",
                Description = "Minimises or restores the iTunes window",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
                ID = CommandID.WINDOW_MAX_RESTORE,
                Name = "Window Max/Restore",
                Description = "Maximises or restores the iTunes window",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            },
            new CommandDescriptor
            {
                ID = CommandID.CLOSE_ITUNES,
                Name = "Close Application",
                Description = "Closes the WMP application",
                Type = CommandType.Standard,
                EnableDelay = DefaultEnableDelay
            }
        };
    }
}
