/*
 * Declares the fixed catalogue of data descriptors the plugin publishes, split into sink lists,
 * whose descriptions are actions such as setting the volume or opening a playlist, and source
 * lists, whose descriptions are values read back. Each entry pairs a numeric ID with a display
 * name, a help description and the .NET type its value carries, using the DataDescriptor type from
 * VectirInterface. Source IDs run from 0 to 26 and sink IDs sit at 100 and above, and no ID
 * repeats across the six lists, so one ID picks out one descriptor whichever list holds it. The
 * lists are static fields, built when the class is first used and shared by every reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VectirInterface;
using System.Drawing;

namespace WMPPlugin.DataSinkSource
{
    /// <summary>
    /// Holds no instance state; every member is a static list, so callers read the lists through
    /// the class name rather than creating an instance.
    /// </summary>
    public class DataLists
    {
        /// <summary>
        /// The only sink that takes an int; its description gives a 0 to 100 range, the same range
        /// stated for volume source 2.
        /// </summary>
        public static List<DataDescriptor> VolumeDataSinks = new List<DataDescriptor>()
            {
               new DataDescriptor { ID = 102, Name = "WMP Volume Sink", Description = "Sets the WMP volume. Range 0 - 100%", DataType = typeof(int) }
            };

        /// <summary>
        /// Every playlist sink takes a string: the text of an item chosen from the source named in
        /// its description, e.g. a playlist name from source 0 goes to sink 100. Entries are not in
        /// ID order, so 101 follows 103 here. The preview sinks (107 to 112) each build the list
        /// that source 18 exposes at a child menu level. A menu can therefore go from source 0 to
        /// sink 107, then to child source 18, then to sink 106 to load the chosen playlist and
        /// track.
        /// </summary>
        public static List<DataDescriptor> PlaylistDataSinks = new List<DataDescriptor>()
            {
               new DataDescriptor { ID = 100, Name = "WMP Playlist Sink", Description = "Opens a specified WMP playlist. Use with the WMP Playlist Source.", DataType = typeof(string) },
               new DataDescriptor { ID = 103, Name = "WMP File Playlist Sink", Description = "Loads a specified playlist from file. Use with the WMP File Playlist Source.", DataType = typeof(string) },
               new DataDescriptor { ID = 101, Name = "WMP Playlist Items Sink", Description = "Sets an item in the current playlist. Use with the WMP Playlist Items Source.", DataType = typeof(string) },
               new DataDescriptor { ID = 104, Name = "WMP Album Sink", Description = "Plays all tracks in the WMP music library for the specified album.", DataType = typeof(string) },
               new DataDescriptor { ID = 107, Name = "WMP Playlist Preview Sink", Description = "Builds a list of items in a selected playlist ready to be previewed at a child menu level from 'WMP Playlist Preview Source'. Use with 'WMP Playlist Source'.", DataType = typeof(string) },
               new DataDescriptor { ID = 112, Name = "WMP File Playlist Preview Sink", Description = "Builds a list of items in a selected file playlist ready to be previewed at a child menu level from 'WMP Playlist Preview Source'. Use with 'WMP File Playlist Source'.", DataType = typeof(string) },
               new DataDescriptor { ID = 108, Name = "WMP Album Preview Sink", Description = "Builds a list of items in a selected album ready to be previewed at a child menu level from 'WMP Playlist Preview Source'. Use with 'WMP Albums Source'.", DataType = typeof(string) },
               new DataDescriptor { ID = 109, Name = "WMP Artist Preview Sink", Description = "Builds a list of items for a selected artist ready to be previewed at a child menu level from 'WMP Playlist Preview Source'. Use with 'WMP Artists Source'.", DataType = typeof(string) },
               new DataDescriptor { ID = 111, Name = "WMP Composer Preview Sink", Description = "Builds a list of items for a selected composer ready to be previewed at a child menu level from 'WMP Playlist Preview Source'. Use with 'WMP Composers Source'.", DataType = typeof(string) },
               new DataDescriptor { ID = 110, Name = "WMP Genre Preview Sink", Description = "Builds a list of items for a selected genre ready to be previewed at a child menu level from 'WMP Playlist Preview Source'. Use with 'WMP Genres Source'.", DataType = typeof(string) },
               new DataDescriptor { ID = 106, Name = "WMP Playlist and Item Sink", Description = "Loads a selected playlist and track. Should be used with 'WMP Playlist Preview Source'.", DataType = typeof(string) }
            };

        /// <summary>
        /// Track sources describe the current track. Most carry text, but the percent position is
        /// an int and the artwork is a System.Drawing Image, which its description says is given
        /// only when available. The two timing strings (3 and 11) use mm:ss form, so at 3:25 into a
        /// 4:00 track they would read 03:25 and 00:35.
        /// </summary>
        public static List<DataDescriptor> TrackDataSources = new List<DataDescriptor>()
            {
               new DataDescriptor { ID = 3, Name = "WMP Track Position (mm:ss)", Description = "Text string that holds the position of the current track. Formatted as mm:ss", DataType = typeof(string)},
               new DataDescriptor { ID = 4, Name = "WMP Track Position (percent)", Description = "Integer value that holds the percentage track position.", DataType = typeof(int)},
               new DataDescriptor { ID = 11, Name = "WMP Remaining Track Time", Description = "Text string that holds the remaining track time for the currently playing track. Formatted as mm:ss.", DataType = typeof(string)},
               new DataDescriptor { ID = 5, Name = "WMP Track Name", Description = "The name of the current track.", DataType = typeof(string)},
               new DataDescriptor { ID = 6, Name = "WMP Artist Name", Description = "The artist name for the current track.", DataType = typeof(string)},
               new DataDescriptor { ID = 7, Name = "WMP Track-Artist Name", Description = "The track and artist names (track-artist) for the current track.", DataType = typeof(string)},
               new DataDescriptor { ID = 15, Name = "WMP Album Name", Description = "Text string that holds the album name for the current track.", DataType = typeof(string)},
               new DataDescriptor { ID = 16, Name = "WMP Track Position in Playlist", Description = "Text string that holds the track position in the current playlist. i.e '5 of 12 in Rock'", DataType = typeof(string)},
               new DataDescriptor { ID = 17, Name = "WMP Track Bit Rate", Description = "Text string that holds the bit rate of the current track.", DataType = typeof(string)},
               new DataDescriptor { ID = 14, Name = "WMP Album Artwork", Description = "Album artwork image for the current track if available.", DataType = typeof(Image)},
            };

        /// <summary>
        /// Playlist sources mostly supply List&lt;string&gt; values for menus; ID 8, the current
        /// playlist name, is the only single string. The descriptions of sources 18 and 26 require
        /// the parent menu binding to target a preview sink, and for 26 that is the artist preview
        /// sink, 109.
        /// </summary>
        public static List<DataDescriptor> PlaylistDataSources = new List<DataDescriptor>()
            {
               new DataDescriptor { ID = 0, Name = "WMP Playlist Source", Description = "Supplies a list of available WMP playlists", DataType = typeof(List<string>)},
               new DataDescriptor { ID = 9, Name = "WMP File Playlist Source", Description = "Supplies a list of available playlist files from the directory selected on the dialog 'Options' tab.", DataType = typeof(List<string>)},
               new DataDescriptor { ID = 1, Name = "WMP Playlist Items Source", Description = "Supplies a list of items in the current playlist", DataType = typeof(List<string>)},
               new DataDescriptor { ID = 8, Name = "WMP Playlist Name", Description = "The name of the current playlist.", DataType = typeof(string)},
               new DataDescriptor { ID = 12, Name = "WMP Albums Source", Description = "Supplies a list of albums in the WMP music library.", DataType = typeof(List<string>)},
               new DataDescriptor { ID = 13, Name = "WMP Artists Source", Description = "Supplies a list of artists in the WMP library.", DataType = typeof(List<string>)},
               new DataDescriptor { ID = 20, Name = "WMP Composers Source", Description = "Supplies a list of composers in the WMP library.", DataType = typeof(List<string>)},
               new DataDescriptor { ID = 19, Name = "WMP Genres Source", Description = "Supplies a list of genres in the WMP library.", DataType = typeof(List<string>)},
               new DataDescriptor { ID = 18, Name = "WMP Playlist Preview source", Description = "A list of items in the selected preview playlist. The parent menu databinding must bind to a playlist preview sink.", DataType = typeof(List<string>)},
               new DataDescriptor { ID = 26, Name = "WMP Artist Album Preview Source", Description = "A list of albums in the selected artist preview playlist. The parent menu databinding must bind to a artists playlist preview sink.", DataType = typeof(List<string>)},
            };

        /// <summary>
        /// Two forms of one volume: ID 2 as an int from 0 to 100 and ID 10 as text with a percent
        /// sign, so a volume of 25 is exposed both as 25 and as "25%".
        /// </summary>
        public static List<DataDescriptor> VolumeDataSources = new List<DataDescriptor>()
            {
               new DataDescriptor { ID = 2, Name = "WMP volume source", Description = "Integer value that holds the WMP volume. Range = 0-100.", DataType = typeof(int)},
               new DataDescriptor { ID = 10, Name = "WMP volume text source", Description = "Text string that holds the WMP volume formatted as a percentage, i.e. 25%.", DataType = typeof(string)}
            };

        /// <summary>
        /// Application state sources: four bool flags for installed, open, opening and closing, and
        /// one string source whose description fixes its value as 'WMP'.
        /// </summary>
        public static List<DataDescriptor> ApplicationDataSources = new List<DataDescriptor>()
            {
               new DataDescriptor { ID = 21, Name = "WMP application installed source", Description = "Boolean set to true if WMP is installed", DataType = typeof(bool)},
               new DataDescriptor { ID = 22, Name = "WMP application open source", Description = "Boolean set to true if WMP is open", DataType = typeof(bool)},
               new DataDescriptor { ID = 23, Name = "WMP application opening source", Description = "Boolean set to true if WMP is opening", DataType = typeof(bool)},
               new DataDescriptor { ID = 24, Name = "WMP application closing source", Description = "Boolean set to true if WMP is closing", DataType = typeof(bool)},
               new DataDescriptor { ID = 25, Name = "WMP application name source", Description = "Text string set to 'WMP'", DataType = typeof(string)}
            };
    }
}
