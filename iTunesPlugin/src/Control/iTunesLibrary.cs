/*
 * Wraps an iTunes COM application object to answer library queries: names of tracks matching an
 * album, artist, composer, genre or playlist, and lookup of playlists across every source.
 * SetiTunesApp has to be called first; until then the query methods return empty lists or null,
 * except GetPlaylists, which reads app directly and so expects it to be set. Search results from
 * iTunes are filtered again here, so only exact field matches are kept. COM exceptions are caught
 * and traced, and the method returns whatever it had collected up to that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTunesLib;

namespace iTunesPlugin.Control
{
    public class iTunesLibrary
    {
        /// <summary>
        /// Null until SetiTunesApp is called; the public query methods check it before touching
        /// iTunes, except GetPlaylists.
        /// </summary>
        private iTunesApp app = null;
        private ITunesController.ITunesLogDelegate itunesLogDlgt;

        public iTunesLibrary(ITunesController.ITunesLogDelegate itunesLogDelegate)
        {
            itunesLogDlgt = itunesLogDelegate;
        }

        public void SetiTunesApp(iTunesLib.iTunesApp itunesapp)
        {
            app = itunesapp;
        }

        /// <summary>
        /// Asks iTunes to search on the given field, then keeps only tracks whose field equals name
        /// exactly, using case-sensitive string equality. For example, name "Blue" may return
        /// tracks from albums "Blue" and "Blue Train", and only the first is kept. Only the Albums,
        /// Artists and Composers search fields are handled; any other field gives an empty list.
        /// </summary>
        public List<string> GetTrackNamesForField(string name, ITPlaylistSearchField type)
        {
            List<string> trackList = new List<string>();
            if (app != null)
            {
                try
                {
                    if (app.LibraryPlaylist != null)
                    {
                        IITTrackCollection tracks = app.LibraryPlaylist.Search(name, type);

                        // We will only add tracks that exactly match - search could include sub matches.
                        foreach (IITTrack track in tracks)
                        {
                            if (type == ITPlaylistSearchField.ITPlaylistSearchFieldAlbums)
                            {                                
                                if (track.Album == name)
                                    trackList.Add(track.Name);                                
                            }
                            else if (type == ITPlaylistSearchField.ITPlaylistSearchFieldArtists)
                            {
                                if (track.Artist == name)
                                    trackList.Add(track.Name);
                            }
                            else if (type == ITPlaylistSearchField.ITPlaylistSearchFieldComposers)
                            {
                                if (track.Composer == name)
                                    trackList.Add(track.Name);
                            }                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The list built before the exception is returned as it is, so a failure
                    // partway through yields a partial result rather than an error.
                    System.Diagnostics.Trace.WriteLine("iTunesLibrary.GetTrackNamesForField: " + ex);
                }
            }

            return trackList;
        }

        public List<string> GetTrackNamesForGenre(string genre)
        {
            List<string> trackList = new List<string>();
            if (app != null)
            {
                try
                {
                    if (app.LibraryPlaylist != null)
                    {
                        // Genre is matched by searching all fields, so the result can include
                        // tracks whose title, artist or album contains the genre text; the
                        // equality check below keeps only tracks whose Genre is exactly the given
                        // value.
                        IITTrackCollection tracks = app.LibraryPlaylist.Search(genre, ITPlaylistSearchField.ITPlaylistSearchFieldAll);

                        // We will only add tracks that exactly match - search could include sub matches.
                        foreach (IITTrack track in tracks)
                        {
                            if (track.Genre == genre)
                                trackList.Add(track.Name);
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("iTunesLibrary.GetTrackNamesForGenre: " + ex);
                }
            }

            return trackList;
        }

        public List<string> GetTrackNamesForPlaylist(string playlistName)
        {
            List<string> trackList = new List<string>();
            // GetPlaylist returns null when app is unset or no playlist has this name, and in
            // either case the result is an empty list.
            IITPlaylist selectedPlaylist = GetPlaylist(playlistName);
            if (selectedPlaylist != null)
            {
                try
                {
                    foreach (IITTrack track in selectedPlaylist.Tracks)
                    {
                        trackList.Add(track.Name);
                    }
                }
                catch (Exception ex)
                {                    
                    System.Diagnostics.Trace.WriteLine("iTunesLibrary.GetTrackNamesForPlaylist: " + ex);
                }
            }

            return trackList;
        }

        /// <summary>
        /// The loop does not stop at the first match, so the last playlist with the name wins.
        /// Library playlists are appended after device playlists, so a library playlist is chosen
        /// over a device playlist with the same name. Name comparison is exact and case-sensitive.
        /// </summary>
        public IITPlaylist GetPlaylist(string playlistName)
        {
            IITPlaylist retPlaylist = null;
            if (app != null)
            {
                List<IITPlaylist> playlists = GetPlaylists();

                foreach (IITPlaylist playlist in playlists)
                {
                    if (playlist.Name == playlistName)
                    {
                        retPlaylist = playlist;
                    }
                }
            }

            return retPlaylist;
        }

        // Get all playlists on the library as well as on the iDevice sources
        public List<IITPlaylist> GetPlaylists()
        {
            List<IITPlaylist> playlists = new List<IITPlaylist>();
            
            // From device sources
            int i;
            // Need to start with index 1 because sources start at 1!!
            for (i = 0; i < app.Sources.Count; i++)
            {
                // The library source is skipped here because its playlists are added separately
                // from LibrarySource below, which puts them after all device playlists.
                if (app.Sources[i + 1].Kind != ITSourceKind.ITSourceKindLibrary)
                {
                    foreach (IITPlaylist playlist in app.Sources[i + 1].Playlists)
                    {
                        // Don't add main Library playlist!
                        if (playlist.Kind != ITPlaylistKind.ITPlaylistKindLibrary)
                            playlists.Add(playlist);
                    }
                }                
            }

            // From Library           
            foreach (IITPlaylist playlist in app.LibrarySource.Playlists)
            {
                // This skips the master library playlist, which holds the whole library rather
                // than a user list.
                if (playlist.Kind != ITPlaylistKind.ITPlaylistKindLibrary)
                    playlists.Add(playlist);
            }

            return playlists;
        }

        /// <summary>
        /// Stops playback, then deletes each playlist whose name contains "Vectir Playlist". Any
        /// exception is swallowed, which ends the loop early and leaves the remaining matches in
        /// place.
        /// </summary>
        private void DeleteVectirPlaylist()
        {
            if (app != null)
            {
                List<IITPlaylist> playlists = GetPlaylists();
                try
                {
                    foreach (IITPlaylist playlist in playlists)
                    {
                        if (playlist.Name.Contains("Vectir Playlist"))
                        {
                            IITUserPlaylist userPlaylist = playlist as IITUserPlaylist;

                            app.Stop();
                            userPlaylist.Delete();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
