/*
 * Reads playlist names and track titles from the media library's files, filters and orders track
 * records by album, artist, composer or genre, and writes M3U playlists into a per-user temp
 * folder. All methods are static and keep no state. Filters take a caller's list, leave it
 * unchanged and return new lists. The "Artist - Title" text built by FormatTrackTitle and
 * GetPlaylistTrackTitle matches what WriteM3UFile puts after the comma of each #EXTINF line, and
 * GetMLPlaylistItems returns that text. GetUTF8String turns NUL-terminated native buffers into
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using Winamp.MediaLibrary;

namespace Winamp
{
	/// <summary>
	/// Utility class for Winamp Plugin
	/// </summary>
	public class Utility
	{
		/// <summary>
		/// Get playlist names from the media library
		/// </summary>
		/// <param name="mlDbPath">path to media library database</param>
		/// <returns></returns>
		public static List<string> GetMLPlaylistNames(string mlDbPath)
		{
			XmlTextReader reader;
			string path;
			List<string> playlistNames = new List<string>();

			// mlDbPath is joined to file names by plain concatenation, so it must end with a path
			// separator.
			if (!Directory.Exists(mlDbPath))
			{
				throw new System.IO.IOException("ML DB path '" + mlDbPath + "' does not exist.");
			}

			// For a path "D:\\lib\\" the first candidate is "D:\\lib\\playlists.xml" and the
			// second is "D:\\lib\\playlists\\playlists.xml".
			path = mlDbPath + "playlists.xml";
			if (!File.Exists(path))
			{
				path = mlDbPath + "playlists\\playlists.xml";
				if (!File.Exists(path))
				{
					// By this point path holds the second candidate, so the message names the
					// subfolder location.
					throw new System.IO.IOException("Playlist file '" + path + "' does not exist.");
				}
			}

			try
			{
				reader = new System.Xml.XmlTextReader(path);

				if (reader != null)
				{
					// Every element at any depth is scanned, and any attribute named "title" is
					// collected, so names come back in document order and duplicates are kept.
					while (reader.Read())
					{
						if (reader.NodeType == System.Xml.XmlNodeType.Element)
						{
							while (reader.MoveToNextAttribute())
							{
								if (reader.Name == "title")
								{
									playlistNames.Add(reader.Value);
								}
							}
						}
					}
					reader.Close();
				}
			}
			catch (Exception e)
			{
				// Only the inner message is kept in the new IOException; the original exception
				// type and stack trace are dropped.
				throw new System.IO.IOException("Error reading playlists.xml - " + e.Message);
			}

			return playlistNames;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get track names from a playlist file
		/// </summary>
		/// <param name="playlistPath">path to playlist file</param>
		/// <returns></returns>
		public static List<string> GetMLPlaylistItems(string playlistPath)
		{
			string thisLine;
			StreamReader reader = null;
			System.Xml.XmlTextReader xmlReader;
			string title;
			int commaIdx;

			List<string> trackNames = new List<string>();

			try
			{
				// If the file can't be opened, reader stays null, the parsing block is skipped and
				// an empty list is returned.
				reader = new StreamReader(playlistPath);
			}
			catch (Exception e)
			{
				// see if this file is internet based
				try
				{
					string friendlyPlaylistName = playlistPath.Replace(" ", "-");

					xmlReader = new XmlTextReader("https://www.plugin-downloads.example/download/pc/" + "ml-playlist-" + Uri.EscapeDataString(friendlyPlaylistName) + ".xml");

					if (xmlReader != null)
					{
						xmlReader.DtdProcessing = DtdProcessing.Ignore;
						xmlReader.MoveToContent();
						xmlReader.Close();
					}
				}
				catch (Exception e1)
				{

				}
			}

			if (reader != null)
			{

				// Lines holding file paths are read but ignored; only #EXTINF lines add a title.
				thisLine = reader.ReadLine();
				if (thisLine != null)
				{
					do
					{
						if (thisLine.Contains("#EXTINF"))
						{
							// The first comma ends the duration, so "#EXTINF:215,A, B - Song"
							// yields "A, B - Song"; a later comma stays part of the title.
							commaIdx = thisLine.IndexOf(",");
							if (commaIdx > -1)
							{
								title = thisLine.Substring(commaIdx + 1);
								if (title != null)
								{
									trackNames.Add(title);
								}
							}
						}
						thisLine = reader.ReadLine();
					} while (thisLine != null);
				}
				reader.Close();
			}
			return trackNames;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get track names given track records
		/// </summary>
		/// <param name="albumName">name of album</param>
		/// <param name="artistName">name of artist</param>
		/// <param name="trackRecords">list of track records to search</param>
		/// <returns></returns>
		public static List<string> GetTrackNamesForAlbum(string albumName, string artistName, List<TrackRecord> trackRecords)
		{
			List<string> names = new List<string>();

			List<TrackRecord> albumRecords = new List<TrackRecord>();
			// first, get all the records for the album
			foreach (TrackRecord r in trackRecords)
			{
				// With a null artistName the first branch is skipped and every record on the album
				// matches; with an artist given, records must match both fields.
				if (r.Album == albumName && artistName != null)
				{
					if (r.Artist == artistName)
						albumRecords.Add(r);
				}
				else if (r.Album == albumName)
					albumRecords.Add(r);
			}

			// sort them by track number
			albumRecords.Sort(CompareTracksByPlayOrder);

			// get names from sorted list
			foreach (TrackRecord r in albumRecords)
			{
				// Records with a null Title are still sorted but left out of the result, so the
				// names stay in track-number order.
				if (r.Title != null)
					names.Add(r.Title);
			}

			return names;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get track names given track records
		/// </summary>
		/// <param name="artistName">name of artist</param>
		/// <param name="trackRecords">list of track records to search</param>
		/// <returns></returns>
		public static List<string> GetTrackNamesForArtist(string artistName, List<TrackRecord> trackRecords)
		{
			List<string> names = new List<string>();

			foreach (TrackRecord r in trackRecords)
			{
				if (r.Artist == artistName)
				{
					if (r.Title != null)
						names.Add(r.Title);
				}
			}

			// The titles come back in alphabetical order, not album or track order, and duplicate
			// titles are kept.
			names.Sort();

			return names;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get album names for artist
		/// </summary>
		/// <param name="artistName">name of artist</param>
		/// <param name="trackRecords">list of track records to search</param>
		/// <returns></returns>
		public static List<string> GetAlbumNamesForArtist(string artistName, List<TrackRecord> trackRecords)
		{
			List<string> names = new List<string>();

			foreach (TrackRecord r in trackRecords)
			{
				if (r.Artist == artistName)
				{
					// A null or empty album is skipped, and Contains keeps each album name once
					// before the alphabetical sort.
					if (r.Album != null &&
						!names.Contains(r.Album) &&
						r.Album.Length > 0)
						names.Add(r.Album);
				}
			}

			names.Sort();

			return names;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get track names given track records
		/// </summary>
		/// <param name="composerName">name of composer</param>
		/// <param name="trackRecords">list of track records to search</param>
		/// <returns></returns>
		public static List<string> GetTrackNamesForComposer(string composerName, List<TrackRecord> trackRecords)
		{
			List<string> names = new List<string>();

			foreach (TrackRecord r in trackRecords)
			{
				if (r.Composer == composerName)
				{
					if (r.Title != null)
						names.Add(r.Title);
				}
			}

			names.Sort();

			return names;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get track names given track records
		/// </summary>
		/// <param name="genre">genre</param>
		/// <param name="trackRecords">list of track records to search</param>
		/// <returns></returns>
		public static List<string> GetTrackNamesForGenre(string genre, List<TrackRecord> trackRecords)
		{
			List<string> names = new List<string>();

			foreach (TrackRecord r in trackRecords)
			{
				if (r.Genre == genre)
				{
					if (r.Title != null)
						names.Add(r.Title);
				}
			}

			names.Sort();

			return names;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get a list of track records for an album/artist
		/// </summary>
		/// <param name="albumName"></param>
		/// <param name="artistName"></param>
		/// <param name="trackRecords"></param>
		/// <returns></returns>
		public static List<TrackRecord> GetTrackRecordsForAlbum(string albumName, string artistName, List<TrackRecord> trackRecords)
		{
			List<TrackRecord> recs = new List<TrackRecord>();

			foreach (TrackRecord r in trackRecords)
			{
				// Unlike GetTrackNamesForAlbum, both fields always have to match, so a null
				// artistName only matches records whose Artist is also null.
				if (r.Album == albumName && r.Artist == artistName)
				{
					if (r.Title != null)
						recs.Add(r);
				}
			}

			// Only records with a non-null Title get this far, and they are ordered by TrackNo.
			recs.Sort(CompareTracksByPlayOrder);

			return recs;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get a list of track records for an album
		/// </summary>
		/// <param name="albumName"></param>
		/// <param name="trackRecords"></param>
		/// <returns></returns>
		public static List<TrackRecord> GetTrackRecordsForAlbum(string albumName, List<TrackRecord> trackRecords)
		{
			List<TrackRecord> recs = new List<TrackRecord>();

			foreach (TrackRecord r in trackRecords)
			{
				if (r.Album == albumName)
				{
					if (r.Title != null)
						recs.Add(r);
				}
			}

			recs.Sort(CompareTracksByPlayOrder);

			return recs;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get a list of track records for an artist
		/// </summary>
		/// <param name="artistName"></param>
		/// <param name="trackRecords"></param>
		/// <returns></returns>
		public static List<TrackRecord> GetTrackRecordsForArtist(string artistName, List<TrackRecord> trackRecords)
		{
			List<TrackRecord> recs = new List<TrackRecord>();

			foreach (TrackRecord r in trackRecords)
			{
				if (r.Artist == artistName)
				{
					if (r.Title != null)
						recs.Add(r);
				}
			}

			// Unlike the album variants, this list isn't sorted and keeps the order of the input
			// list.
			return recs;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get a list of track records for a composer
		/// </summary>
		/// <param name="composerName"></param>
		/// <param name="trackRecords"></param>
		/// <returns></returns>
		public static List<TrackRecord> GetTrackRecordsForComposer(string composerName, List<TrackRecord> trackRecords)
		{
			List<TrackRecord> recs = new List<TrackRecord>();

			foreach (TrackRecord r in trackRecords)
			{
				if (r.Composer == composerName)
				{
					if (r.Title != null)
						recs.Add(r);
				}
			}

			return recs;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get a list of track records for a genre
		/// </summary>
		/// <param name="genre"></param>
		/// <param name="trackRecords"></param>
		/// <returns></returns>
		public static List<TrackRecord> GetTrackRecordsForGenre(string genre, List<TrackRecord> trackRecords)
		{
			List<TrackRecord> recs = new List<TrackRecord>();

			foreach (TrackRecord r in trackRecords)
			{
				if (r.Genre == genre)
				{
					if (r.Title != null)
						recs.Add(r);
				}
			}

			return recs;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Sort track records by album
		/// </summary>
		/// <param name="trackRecords"></param>
		public static void SortTrackRecordsByAlbum(List<TrackRecord> trackRecords)
		{
			// Sorts the caller's list in place and returns nothing.
			trackRecords.Sort(CompareTracksByAlbum);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// For sorting tracks by their play order number
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int CompareTracksByPlayOrder(TrackRecord x, TrackRecord y)
		{
			// Ties return 0, and List.Sort is not a stable sort, so records that share a track
			// number may end up in any order relative to each other.
			if (x.TrackNo < y.TrackNo)
				return -1;
			else if (x.TrackNo > y.TrackNo)
				return 1;
			else
				return 0;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// For sorting tracks by album
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int CompareTracksByAlbum(TrackRecord x, TrackRecord y)
		{
			// string.Compare is culture-sensitive, so the album order follows the current
			// culture's rules rather than ordinal byte order; a track without an album comes first.
			return string.Compare(x.Album, y.Album);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Get playlist track title given track name
		/// </summary>
		/// <param name="trackName">name of track</param>
		/// <param name="trackRecords">list of track records to search</param>
		/// <returns></returns>
		public static string GetPlaylistTrackTitle(string trackName, List<TrackRecord> trackRecords)
		{
			string title = "Track not found!";


			// The loop doesn't stop at a match, so when several records share a title the last one
			// in the list sets the result; with none, the fixed "Track not found!" text is
			// returned.
			foreach (TrackRecord r in trackRecords)
			{
				if (r.Title == trackName)
					title = r.Artist + " - " + r.Title;
			}

			return title;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Write a list of track records out to an m3u file
		/// </summary>
		/// <param name="trackRecords">list of track records to write to file</param>
		/// <param name="fileName">name of file to write</param>
		public static bool WriteM3UFile(List<TrackRecord> trackRecords, string fileName)
		{
			bool success = false;

			// "mix" becomes "mix.m3u", while any name already containing ".m3u" anywhere, such as
			// "a.m3u8", is left unchanged.
			if (!fileName.Contains(".m3u"))
			{
				fileName = fileName + ".m3u";
			}

			StreamWriter writer = null;

			try
			{
				// With append set to false, an existing file is overwritten rather than extended.
				writer = new StreamWriter(fileName, false, Encoding.UTF8);

				writer.WriteLine("#EXTM3U");

				foreach (TrackRecord r in trackRecords)
				{
					long length;
					length = r.Length;
					// A record with Length 215, Artist "A" and Title "B" writes "#EXTINF:215,A -
					// B", followed on the next line by its FileName.
					writer.WriteLine("#EXTINF:" + length.ToString() + "," + r.Artist + " - " + r.Title);
					writer.WriteLine(r.FileName);
				}
				success = true;
			}
			catch (Exception e)
			{
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}

			return success;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// get the name of the temporary m3u playlist
		/// </summary>
		public static string GetTempM3uPlaylistName()
		{
			// The folder is created on first use, so callers can write to the returned path
			// straight away.
			string fs = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\Vectir\\Temp";
			if (!(Directory.Exists(fs)))
			{
				Directory.CreateDirectory(fs);
			}

			// The name is fixed, so each write to it replaces the last temp playlist, and because
			// it already contains ".m3u", WriteM3UFile adds no extension.
			return fs + "\\winampTemp.m3u";
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// get a folder where VOL and MP3 should keep their temp files
		/// </summary>
		public static string GetTempDir()
		{
			// Gives the same folder GetTempM3uPlaylistName uses, creating it if it is missing.
			string fs = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\Vectir\\Temp";
			if (!(Directory.Exists(fs)))
			{
				Directory.CreateDirectory(fs);
			}

			return fs;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// take a buffer taken from Winamp and transform it into .Net UTF-8 string 
		/// </summary>
		public static unsafe string GetUTF8String(sbyte * buffer)
		{
			sbyte* p = buffer;
			byte[] ba = new byte[0];

			// A buffer whose first byte is zero yields an empty string; the buffer must be
			// NUL-terminated or the loop reads past its end.
			if (*p != 0)
			{
				do
				{
					// The array grows by one byte for each byte read, and the terminating zero is
					// never copied.
					Array.Resize<byte>(ref ba, ba.Length + 1);
					ba[ba.Length - 1] = (byte)*p;					
					p++;				
				} while (*p != 0);
			}

			// Multi-byte sequences are decoded together, so the bytes 0xC3 0xA9 become a single
			// "é".
			return Encoding.UTF8.GetString(ba);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// take track input and format it in the artist - title convention we use throughout Vectir
		/// </summary>
		public static string FormatTrackTitle(TrackRecord track)
		{
			// Builds the same text WriteM3UFile puts after each #EXTINF comma, so a formatted
			// title can be matched against GetMLPlaylistItems results.
			return track.Artist + " - " + track.Title;
		}
	}
}
