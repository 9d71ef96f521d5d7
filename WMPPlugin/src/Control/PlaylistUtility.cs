/*
 * Turns a playlist file on disk into a list of display track names. GetFilePlaylistItems picks a
 * parser by the extension found in the path, and each parser reads the file line by line. The M3U
 * parser strips an artist prefix from each entry; the WPL parser strips a title prefix. The
 * helpers keep no shared state, so they can be called in any order.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace WMPPlugin.Control {
        public static class PlaylistUtility {

                /// <summary>
                /// Returns an empty list if the file is missing or the path contains neither
                /// extension. The match is a case-insensitive substring anywhere in the path, not
                /// only at the end, and ".m3u" is tested first, so "list.m3u8" goes to the M3U
                /// parser.
                /// </summary>
                public static List<string> GetFilePlaylistItems(string playlistPath) {
                        List<string> tracks = new List<string> ();

                        if (!File.Exists (playlistPath)) {return tracks;}

                        if (playlistPath.IndexOf (".m3u", StringComparison.OrdinalIgnoreCase) > -1) {
                                tracks = GetM3UPlaylistItems (playlistPath);
                        } else if (playlistPath.IndexOf (".wpl", StringComparison.OrdinalIgnoreCase) > -1) {
                                tracks = GetWPLPlaylistItems (playlistPath);
                        }

                        return tracks;
                }

                /// <summary>
                /// Reads only "#EXTINF" lines; every other line, including plain file paths, is
                /// ignored. Any exception ends reading silently and returns the entries collected
                /// so far.
                /// </summary>
                public static List<string> GetM3UPlaylistItems(string playlistPath) {
                        List<string> tracks = new List<string> ();
                        string line;

                        try {
                                using (StreamReader reader = new StreamReader (playlistPath)) {
                                        while ((line = reader.ReadLine ()) != null) {
                                                if (line.Contains ("#EXTINF")) {
                                                        // remove text through the comma
                                                        int commaIdx = line.IndexOf (",");
                                                        if (commaIdx > -1) {
                                                                // For "#EXTINF:123,Artist - Song" the text after the
                                                                // first comma is "Artist - Song", which becomes
                                                                // "Song" below.
                                                                string track = line.Substring (commaIdx + 1);
                                                                if (track != null) {
                                                                        track = RemoveArtistFromM3uTrack (track);
                                                                        tracks.Add (track);
                                                                }
                                                        }
                                                }
                                        }
                                }
                        } catch (Exception) {
                        }

                        return tracks;
                }

                /// <summary>
                /// Unlike the M3U parser, an exception here ends reading and adds its message as
                /// the last list entry.
                /// </summary>
                public static List<string> GetWPLPlaylistItems(string playlistPath) {
                        List<string> tracks = new List<string> ();
                        string line;
                        // Holds the most recent title found and carries over to the following
                        // lines, so a title must appear before the tracks it should be stripped
                        // from.
                        string title = null;

                        try {
                                using (StreamReader reader = new StreamReader (playlistPath)) {
                                        while ((line = reader.ReadLine ()) != null) {
                                                // get title
                                                if (line.Contains ("<title>")) {
                                                        int titleOpenIdx = line.IndexOf ("<title>");
                                                        int titleCloseIdx = line.IndexOf ("</title>");
                                                        if (titleOpenIdx > -1 && titleCloseIdx > -1) {
                                                                // 7 is the length of "<title>", so this takes the
                                                                // text between the tags; both tags must be on the
                                                                // same line.
                                                                title = line.Substring (titleOpenIdx + 7, (titleCloseIdx - (titleOpenIdx + 7)));
                                                        }
                                                }


                                                // get track
                                                if (line.Contains ("media src")) {
                                                        int dquoteIdx = line.IndexOf ("\"");
                                                        int periodIdx = line.LastIndexOf (".");
                                                        if (dquoteIdx > -1 && periodIdx > -1) {
                                                                // Takes the text from the first double quote up to
                                                                // the last period on the line, which drops the file
                                                                // extension. For src="C:\Music\Mix - Song.mp3" this
                                                                // gives C:\Music\Mix - Song.
                                                                string track = line.Substring (dquoteIdx + 1, periodIdx - (dquoteIdx + 1));

                                                                if (track != null) {
                                                                        // remove path if there
                                                                        int backslashIdx = track.LastIndexOf ("\\");
                                                                        // A backslash at index 0 is not stripped, because
                                                                        // the test is > 0.
                                                                        if (backslashIdx > 0) {
                                                                                track = track.Substring (backslashIdx + 1);
                                                                        }

                                                                        // remove title if there
                                                                        if (title != null) {
                                                                                // With title "Mix", "Mix - Song" becomes "Song".
                                                                                track = RemoteTitleFromWplTrack (track, title);
                                                                        }

                                                                        tracks.Add (track);
                                                                }
                                                        }
                                                }
                                        }

                                }

                        } catch (Exception e) {
                                tracks.Add (e.Message);
                        }

                        return tracks;
                }

                /// <summary>
                /// Tries "title - " first and falls back to "title-". Replace removes every
                /// occurrence, not only a leading one. If neither form is present, the track is
                /// returned unchanged.
                /// </summary>
                public static string RemoteTitleFromWplTrack(string track, string title) {
                        string newTrack = track;
                        if (newTrack.Contains (title + " - ")) {
                                newTrack = newTrack.Replace (title + " - ", "");
                        } else if (newTrack.Contains (title + "-")) {
                                newTrack = newTrack.Replace (title + "-", "");
                        }

                        return newTrack;
                }

                /* Handle both M3U formats:
                    Artist - Track
                    Artist-Track
                */
                public static string RemoveArtistFromM3uTrack(string track) {
                        string newTrack = track;

                        // Finds the first "- ". With "A - B" the index is 2, and since 4 < 5 the
                        // result is "B". The separator must be followed by at least one character.
                        int hypenSpaceIdx = track.IndexOf ("- ");
                        if (hypenSpaceIdx > -1 && (hypenSpaceIdx + 2 < newTrack.Length)) {
                                newTrack = newTrack.Substring (hypenSpaceIdx + 2);

                        } else if (track.IndexOf ("-") > -1 && (hypenSpaceIdx + 1 < newTrack.Length)) {
                                hypenSpaceIdx = track.IndexOf ("-");
                                newTrack = newTrack.Substring (hypenSpaceIdx + 1);

                        
			}

                        return newTrack;
                }
        }
}
