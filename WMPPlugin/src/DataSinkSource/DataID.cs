/*
 * Defines integer IDs for data sources and data sinks. Each ID is a compile-time constant, so
 * other code compares against these values directly. Sources run from 0 to 26 in one contiguous
 * block. Sinks start at 100, and the preview sinks continue the same numbering from 107 to 112.
 */
namespace WMPPlugin.DataSinkSource {
        /// <summary>
        /// Only public const fields, so the class is never instantiated. Values are copied into
        /// calling code at compile time, so changing a number needs that code rebuilt.
        /// </summary>
        public class DataID
        {
                // PLAYER SOURCES
                public const int PLAYER_PLAYLIST_SOURCE = 0;
                /// <summary>
                /// Source IDs are consecutive with no gaps; a new source would take the next free
                /// value, 27.
                /// </summary>
                public const int PLAYLIST_ITEMS_SOURCE = 1;
                public const int VOLUME_SOURCE = 2;
                public const int TRACK_POS_MMSS_SOURCE = 3;
                public const int TRACK_POS_PERCENT_SOURCE = 4;
                public const int TRACK_NAME_SOURCE = 5;
                public const int ARTIST_NAME_SOURCE = 6;
                public const int TRACK_ARTIST_NAME_SOURCE = 7;
		public const int ACTIVE_PLAYLIST_NAME_SOURCE = 8;
                public const int FILE_PLAYLIST_SOURCE = 9;
                public const int VOLUME_TEXT = 10;
                public const int REMAINING_TRACK_TIME = 11;
		public const int ALBUM_MENU_SOURCE = 12;
		public const int ARTIST_MENU_SOURCE = 13;
                public const int ALBUM_ART_SOURCE = 14;
                public const int ALBUM_NAME_SOURCE = 15;
		public const int POSITION_IN_PLAYLIST_SOURCE = 16;
		public const int BIT_RATE_SOURCE = 17;
                public const int PLAYLIST_PREVIEW_SOURCE = 18;
		public const int GENRE_MENU_SOURCE = 19;
                public const int COMPOSER_MENU_SOURCE = 20;
                public const int IS_APP_INSTALLED = 21;
                public const int IS_APP_OPEN = 22;
                public const int IS_APP_OPENING = 23;
                public const int IS_APP_CLOSING = 24;
                public const int APP_NAME = 25;
                public const int ARTIST_ALBUM_PREVIEW_SOURCE = 26;
                
                // WMP SINKS
				public const int PLAYLIST_SINK = 100;
                /// <summary>
                /// Sink IDs start at 100, leaving the values below it for sources, so a source ID
                /// and a sink ID never share a value.
                /// </summary>
                public const int PLAYLIST_ITEMS_SINK = 101;
                public const int VOLUME_SINK = 102;
			    public const int FILE_PLAYLIST_SINK = 103;
			    public const int ALBUM_SINK = 104;
		        public const int ARTIST_SINK = 105;
			    public const int PLAYLIST_AND_ITEM_SINK = 106;
				// WMP PREVIEW SINKS
				public const int PREVIEW_PLAYLIST_SINK = 107;
                /// <summary>
                /// The preview sinks follow 107 in sequence up to 112, right after the last regular
                /// sink, 106.
                /// </summary>
                public const int PREVIEW_ALBUMS_SINK = 108;
                public const int PREVIEW_ARTISTS_SINK = 109;
                public const int PREVIEW_GENRES_SINK = 110;
                public const int PREVIEW_COMPOSERS_SINK = 111;
                public const int PREVIEW_FILE_PLAYLIST_SINK = 112;
        }
}
