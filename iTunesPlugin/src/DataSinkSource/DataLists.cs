using System;
using System.Collections.Generic;
using System.Linq;
using VectirInterface;
using System.Drawing;

namespace iTunesPlugin.DataSinkSource
{
    /// <summary>
    /// Class used to maintain lists of all the available data sinks and sources.
    /// </summary>
    public class DataLists
    {
        /// <summary>
        /// The volume data sink list.
        /// </summary>
        public static List<DataDescriptor> VolumeDataSinks = new List<DataDescriptor>()
                {
                    new DataDescriptor() { ID = 102, Name = "iTunes Volume Sink", Description = "Sets the iTunes volume. Range 0 - 100%", DataType = typeof(int)}
                };

        /// <summary>
        /// The playlist data sink list.
        /// </summary>
        public static List<DataDescriptor> PlaylistDataSinks = new List<DataDescriptor>()
                {
                    new DataDescriptor() { ID = 100, Name = "iTunes Playlist Sink", Description = "Opens a specified iTunes playlist. Use with the iTunes playlist source.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 101, Name = "iTunes Playlist Items sink", Description = "Sets an item in the current playlist. Use with the iTunes playlist items source.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 104, Name = "iTunes Album Sink", Description = "Plays all tracks in the iTunes library for the specified album.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 105, Name = "iTunes Artist Sink", Description = "Plays all tracks in the iTunes library for the specified artist.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 108, Name = "iTunes Playlist Preview Sink", Description = "Builds a list of items in a selected playlist ready to be previewed at a child menu level from 'iTunes Playlist Preview Source'. Use with 'iTunes Playlist Source'.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 109, Name = "iTunes Album Preview Sink",Description = "Builds a list of items in a selected album ready to be previewed at a child menu level from 'iTunes Playlist Preview Source'. Use with 'iTunes Albums Source'.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 110, Name = "iTunes Artist Preview Sink", Description = "Builds a list of items for a selected artist ready to be previewed at a child menu level from 'iTunes Playlist Preview Source'. Use with 'iTunes Artists Source'.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 112, Name = "iTunes Composer Preview Sink", Description = "Builds a list of items for a selected composer ready to be previewed at a child menu level from 'iTunes Playlist Preview Source'. Use with 'iTunes Composers Source'.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 111, Name = "iTunes Genre Preview Sink", Description = "Builds a list of items for a selected genre ready to be previewed at a child menu level from 'iTunes Playlist Preview Source'. Use with 'iTunes Genres Source'.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 107, Name = "iTunes Playlist and Item Sink", Description = "Loads a selected playlist and track. Should be used with 'iTunes Playlist Preview Source'.", DataType = typeof(string)}
                };

        /// <summary>
        /// The track data source list.
        /// </summary>
        public static List<DataDescriptor> TrackDataSources = new List<DataDescriptor>()
                {
                    new DataDescriptor() { ID = 3, Name = "iTunes track position (mm:ss)", Description = "Text string that holds the position of the current track formatted as mm:ss", DataType = typeof(string)},
                    new DataDescriptor() { ID = 4, Name = "iTunes track position (percent)", Description = "Integer value that holds the percentage track position. Range = 0-100.", DataType = typeof(int)},
                    new DataDescriptor() { ID = 11, Name = "iTunes remaining track time", Description = "Text string that holds the remaining track time for the currently playing track. Formatted as mm:ss.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 5, Name = "iTunes track name", Description = "Text string that holds the name of the current track.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 6, Name = "iTunes artist name", Description = "Text string that holds the artist name for the current track.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 7, Name = "iTunes track-artist name", Description = "Text string that holds the track and artist names (track-artist) for the current track.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 15, Name = "iTunes album name", Description = "Text string that holds the album name for the current track.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 16, Name = "iTunes track position in playlist", Description = "Text string that holds the track position in the current playlist. i.e '5 of 12 in Rock'.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 17, Name = "iTunes track bit rate", Description = "Text string that holds the bit rate of the current track.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 14, Name = "iTunes album artwork", Description = "Album artwork image for the current track if available.", DataType = typeof(System.Drawing.Image)}
                };

        /// <summary>
        /// The playlist data source list.
        /// </summary>
        public static List<DataDescriptor> PlaylistDataSources = new List<DataDescriptor>()
                {
                    new DataDescriptor() { ID = 0, Name = "iTunes Playlists Source", Description = "Supplies a list of available iTunes playlists", DataType = typeof(List<string>)},
                    new DataDescriptor() { ID = 1, Name = "iTunes Now Playing Source", Description = "Supplies a list of items in the current playlist", DataType = typeof(List<string>)},
                    new DataDescriptor() { ID = 8, Name = "iTunes Playlist Name", Description = "The name of the current playlist.", DataType = typeof(string)},
                    new DataDescriptor() { ID = 12, Name = "iTunes Albums Source", Description = "Supplies a list of albums in the iTunes library.", DataType = typeof(List<string>)},
                    new DataDescriptor() { ID = 13, Name = "iTunes Artists Source", Description = "Supplies a list of artists in the iTunes library.", DataType = typeof(List<string>)},
                    new DataDescriptor() { ID = 20, Name = "iTunes Composers Source", Description = "Supplies a list of composers in the iTunes library.", DataType = typeof(List<string>)},
                    new DataDescriptor() { ID = 19, Name = "iTunes Genres Source", Description = "Supplies a list of genres in the iTunes library.", DataType = typeof(List<string>)},
                    new DataDescriptor() { ID = 18, Name = "iTunes Playlist Preview source", Description = "A list of items in the selected preview playlist. The parent menu databinding must bind to a playlist preview sink.", DataType = typeof(List<string>)}
                };
                
        /// <summary>
        /// The volume data source list.
        /// </summary>
        public static List<DataDescriptor> VolumeDataSources = new List<DataDescriptor>()
                {
                    new DataDescriptor() { ID = 2, Name = "iTunes volume source", Description = "Integer value that holds the iTunes volume. Range 0 - 100", DataType = typeof(int)},
                    new DataDescriptor() { ID = 10, Name = "iTunes volume text source", Description = "Text string that holds the iTunes volume formatted as a percentage, i.e. 25%.", DataType = typeof(string)}
                };

        /// <summary>
        /// The application data source list.
        /// </summary>
        public static List<DataDescriptor> ApplicationDataSources = new List<DataDescriptor>()
                {
                    new DataDescriptor() { ID = 21, Name = "iTunes application installed source", Description = "Boolean set to true if iTunes is installed", DataType = typeof(bool)},
                    new DataDescriptor() { ID = 22, Name = "iTunes application open source", Description = "Boolean set to true if iTunes is open", DataType = typeof(bool)},
                    new DataDescriptor() { ID = 23, Name = "iTunes application opening source", Description = "Boolean set to true if iTunes is opening", DataType = typeof(bool)},
                    new DataDescriptor() { ID = 24, Name = "iTunes application closing source", Description = "Boolean set to true if iTunes is closing", DataType = typeof(bool)},
                    new DataDescriptor() { ID = 25, Name = "iTunes application name source", Description = "Text string set to 'iTunes'", DataType = typeof(string)}
                };
    }
}
