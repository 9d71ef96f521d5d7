/*
 * Defines the integer identifiers that name playback events and data slots, with no logic of its
 * own. EventID holds four event codes numbered 1000 to 1003. DataID holds constants in two
 * separate numeric blocks, one starting at 0 and one starting at 100, so the two blocks never
 * share a value.
 */
namespace Winamp 
{
    /// <summary>
    /// Groups the four playback event codes, which run consecutively from 1000 to 1003.
    /// </summary>
    public class EventID
    {
        public EventID()
        {
        }

        /// <summary>
        /// These are static fields rather than const, so their values are read at run time, can be
        /// reassigned by any code, and cannot be used as switch case labels.
        /// </summary>
        public static int PLAYBACK_STARTED = 1000;
        public static int PLAYBACK_PAUSED = 1001;
        public static int PLAYBACK_STOPPED = 1002;
        public static int PLAYBACK_FINISHED = 1003;
    }

    /// <summary>
    /// Each constant is a compile-time const, so its value is copied into any assembly that uses
    /// it, and changing a number here means rebuilding those assemblies.
    /// </summary>
    public class DataID
    {
        /// <summary>
        /// The first block runs from 0 to 22, and most of its names end in SINK.
        /// </summary>
        public const int VOLUME = 0;
        public const int PLAYLIST = 1;
        public const int PLAYLIST_ITEM_SINK = 2;
        public const int MEDIA_LIB_PLAYLIST_SINK = 3;
        public const int PLAYLIST_AND_ITEM_SINK = 4;
        public const int PREVIEW_ML_PLAYLIST_SINK = 5;
        public const int PREVIEW_FILE_PLAYLIST_SINK = 6;
        public const int PREVIEW_ALBUMS_SINK = 7;
        public const int PREVIEW_ARTISTS_SINK = 8;
        public const int PREVIEW_GENRES_SINK = 9;
        public const int PREVIEW_COMPOSERS_SINK = 10;
        public const int BALANCE_SINK = 11;
        public const int TRACK_POSITION_SINK = 12;
        public const int ML_SEARCH_INPUT_SINK = 13;
        public const int ML_SEARCH_SELECTION_SINK = 14; 
        /// <summary>
        /// From here the numbers go up by two, so no constant in this class has the value 16, 18 or
        /// 20.
        /// </summary>
        public const int ALBUM_SEARCH_INPUT_SINK = 15;
        public const int ARTIST_SEARCH_INPUT_SINK = 17;
        public const int COMPOSER_SEARCH_INPUT_SINK = 19;
        public const int NP_SEARCH_INPUT_SINK = 21;
        public const int NP_SEARCH_SELECTION_SINK = 22;

        /// <summary>
        /// The second block runs without gaps from 100 to 137.
        /// </summary>
        public const int TRACK_POS = 100;
        public const int TRACK_POS_PERCENT = 101;
        public const int TRACK_NAME = 102;
        public const int ARTIST_NAME = 103;
        public const int TRACK_ARTIST_NAME = 104;
        public const int PLAYLISTS = 105;
        public const int PLAYLIST_ITEM_SOURCE = 106;
        public const int VOLUME_TEXT = 107;
        public const int REMAINING_TRACK_TIME = 108;
        public const int ALBUM_MENU_SOURCE = 109;
        public const int ARTIST_MENU_SOURCE = 110;
        public const int ALBUM_ART_SOURCE = 111;
        public const int ALBUM_NAME_SOURCE = 112;
        public const int POSITION_IN_PLAYLIST_SOURCE = 113;
        public const int BIT_RATE_SOURCE = 114;
        public const int MEDIA_LIB_PLAYLIST_SOURCE = 115;
        public const int PLAYLIST_PREVIEW_SOURCE = 116;
        public const int GENRE_MENU_SOURCE = 117;
        public const int COMPOSER_MENU_SOURCE = 118;
        public const int IS_APP_INSTALLED = 119;
        public const int IS_APP_OPEN = 120;
        public const int IS_APP_OPENING = 121;
        public const int IS_APP_CLOSING = 122;
        public const int APP_NAME = 123;
        public const int ARTIST_ALBUM_PREVIEW_SOURCE = 124;
        public const int BALANCE_SOURCE = 125;
        public const int NOW_PLAYING_INDEX_SOURCE = 126;
        public const int TRACK_POS_PERCENT_DOUBLE = 127;
        public const int PLAY_QUEUE = 128;
        public const int ML_SEARCH_RESULTS_SOURCE = 129;
        public const int ALBUM_SEARCH_RESULTS_SOURCE = 130;
        public const int PLAYER_STATES = 131;
        public const int MUTE_STATES = 132;
        public const int REPEAT_STATES = 133;
        public const int SHUFFLE_STATES = 134;
        public const int ARTIST_SEARCH_RESULTS_SOURCE = 135;
        public const int COMPOSER_SEARCH_RESULTS_SOURCE = 136;
        public const int NP_SEARCH_RESULTS_SOURCE = 137;
    }
}
