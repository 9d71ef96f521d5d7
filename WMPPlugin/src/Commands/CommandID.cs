/*
 * Fixed integer IDs for the plugin's commands, grouped by area: playback from 0, playlists from
 * 100, volume from 200 and window control from 301. The class holds only constants; callers use
 * them as the int commandID that WMP forwards to its controller.
 */
using VectirInterface;

namespace WMPPlugin.Commands
{
    public class CommandID
    {
        // Playback
        public const int PLAY_PAUSE = 0;
        public const int STOP = 1;
        public const int NEXT_TRACK = 2;
        public const int PREVIOUS_TRACK = 3;
        public const int FWD_10S = 4;
        public const int BACK_10S = 5;
        public const int TOGGLE_REPEAT = 6;
        public const int TOGGLE_SHUFFLE = 7;
        public const int PLAY = 8;
        public const int PAUSE = 9;

        // Playlists
        public const int LOAD_PLAYLIST = 100;
        public const int NEXT_PLAYLIST = 101;
        public const int PREVIOUS_PLAYLIST = 102;

        // Volume
        public const int VOLUME_UP = 200;
        public const int VOLUME_DOWN = 201;
        public const int MUTE = 202;
        public const int PRESET_VOLUME = 203;

        // Window
        public const int WINDOW_MIN_RESTORE = 301;
        /// <summary>
        /// IDs 300 and 304 are not assigned, so the window IDs are not contiguous.
        /// </summary>
        public const int WINDOW_MAX_RESTORE = 302;
        public const int FULL_SCREEN_ON_OFF = 303;
        public const int CLOSE_WMP = 305;
        public const int OPEN_WMP = 306;
    }
}
