using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace Winamp.Tests
{
    /// <summary>The media-library helpers, on a small library the test writes into a folder of its own.</summary>
    public class UtilityTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "winamp-tests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        private readonly List<TrackRecord> library = new List<TrackRecord>
        {
            Track("x2.mp3", "Song C", "Band", "Album X", "Smith", "Rock", 2, 200),
            Track("x1.mp3", "Song A", "Band", "Album X", "Jones", "Rock", 1, 180),
            Track("x3.mp3", "Song B", "Guest", "Album X", "Smith", "Pop", 3, 150),
            Track("x0.mp3", null, "Band", "Album X", "Smith", "Rock", 0, 10),
            Track("s1.mp3", "Song E", "Band", "", "Jones", "Pop", 1, 90),
            Track("w1.mp3", "Song D", "Band", "Album W", null, "Rock", 1, 120),
        };

        public UtilityTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        private static TrackRecord Track(string file, string title, string artist, string album, string composer, string genre, int trackNo, int length)
        {
            return new TrackRecord { FileName = file, Title = title, Artist = artist, Album = album, Composer = composer, Genre = genre, TrackNo = trackNo, Length = length };
        }

        private List<string> Titles(List<TrackRecord> records)
        {
            return records.ConvertAll(r => r.Title);
        }

        [Fact]
        public void PlaylistNamesAreEveryTitleOfTheLibraryFileInDocumentOrder()
        {
            File.WriteAllText(dir + "playlists.xml",
                "<playlists><playlist filename=\"a.m3u8\" title=\"Morning\"/><group><playlist title=\"Party\" songs=\"3\"/></group><playlist title=\"Morning\"/></playlists>");

            Assert.Equal(new[] { "Morning", "Party", "Morning" }, Utility.GetMLPlaylistNames(dir));
        }

        [Fact]
        public void PlaylistFileIsLookedForInItsSubfolderAndFaultsAreIOExceptions()
        {
            Assert.Throws<IOException>(() => Utility.GetMLPlaylistNames(dir + "absent" + Path.DirectorySeparatorChar));
            IOException missing = Assert.Throws<IOException>(() => Utility.GetMLPlaylistNames(dir));
            Assert.Contains("playlists\\playlists.xml", missing.Message);

            Directory.CreateDirectory(dir + "playlists");
            File.WriteAllText(Path.Combine(dir + "playlists", "playlists.xml"), "<playlists><playlist title=\"Old\"/></playlists>");
            Assert.Equal(new[] { "Old" }, Utility.GetMLPlaylistNames(dir));

            File.WriteAllText(dir + "playlists.xml", "<playlists><playlist title=\"New\"/>");
            IOException broken = Assert.Throws<IOException>(() => Utility.GetMLPlaylistNames(dir));
            Assert.StartsWith("Error reading playlists.xml - ", broken.Message);
        }

        [Fact]
        public void WrittenPlaylistReadsBackAsFormattedTitles()
        {
            List<TrackRecord> tracks = Utility.GetTrackRecordsForAlbum("Album X", library);
            tracks.Add(Track("c.mp3", "Yes, No", "A, B", "Album Y", null, null, 1, 61));

            Assert.True(Utility.WriteM3UFile(tracks, dir + "mix"));

            Assert.Equal(new[] { "#EXTM3U", "#EXTINF:180,Band - Song A", "x1.mp3", "#EXTINF:200,Band - Song C", "x2.mp3",
                                 "#EXTINF:150,Guest - Song B", "x3.mp3", "#EXTINF:61,A, B - Yes, No", "c.mp3" },
                File.ReadAllLines(dir + "mix.m3u", Encoding.UTF8));
            Assert.Equal(tracks.ConvertAll(Utility.FormatTrackTitle), Utility.GetMLPlaylistItems(dir + "mix.m3u"));
        }

        [Fact]
        public void TempPlaylistIsANamedM3uInTheTempFolder()
        {
            string name = Utility.GetTempM3uPlaylistName();

            Assert.Equal(Utility.GetTempDir() + "\\winampTemp.m3u", name);
            Assert.True(Directory.Exists(Utility.GetTempDir()));
        }

        [Fact]
        public void AlbumTracksComeInTrackOrderAndTheArtistNarrowsThemOnlyWhenGiven()
        {
            Assert.Equal(new[] { "Song A", "Song C", "Song B" }, Utility.GetTrackNamesForAlbum("Album X", null, library));
            Assert.Equal(new[] { "Song A", "Song C" }, Utility.GetTrackNamesForAlbum("Album X", "Band", library));
            Assert.Equal(new[] { "Song A", "Song C" }, Titles(Utility.GetTrackRecordsForAlbum("Album X", "Band", library)));
            Assert.Empty(Utility.GetTrackRecordsForAlbum("Album X", null, library));
            Assert.Equal(new[] { "Song A", "Song C", "Song B" }, Titles(Utility.GetTrackRecordsForAlbum("Album X", library)));
        }

        [Fact]
        public void NamesForArtistComposerAndGenreAreSortedWhileRecordsKeepLibraryOrder()
        {
            Assert.Equal(new[] { "Song A", "Song C", "Song D", "Song E" }, Utility.GetTrackNamesForArtist("Band", library));
            Assert.Equal(new[] { "Song C", "Song A", "Song E", "Song D" }, Titles(Utility.GetTrackRecordsForArtist("Band", library)));
            Assert.Equal(new[] { "Song B", "Song C" }, Utility.GetTrackNamesForComposer("Smith", library));
            Assert.Equal(new[] { "Song C", "Song B" }, Titles(Utility.GetTrackRecordsForComposer("Smith", library)));
            Assert.Equal(new[] { "Song B", "Song E" }, Utility.GetTrackNamesForGenre("Pop", library));
            Assert.Equal(new[] { "Song E", "Song B" }, Titles(Utility.GetTrackRecordsForGenre("Pop", new List<TrackRecord> { library[4], library[2] })));
        }

        [Fact]
        public void AlbumNamesForArtistAreDistinctSortedAndNeverEmpty()
        {
            Assert.Equal(new[] { "Album W", "Album X" }, Utility.GetAlbumNamesForArtist("Band", library));
        }

        [Fact]
        public void SortByAlbumReordersTheCallersList()
        {
            library.Add(Track("n.mp3", "Song N", "Band", null, null, "Rock", 1, 60));

            Utility.SortTrackRecordsByAlbum(library);

            Assert.Equal(new[] { null, "", "Album W", "Album X" }, new[] { library[0].Album, library[1].Album, library[2].Album, library[6].Album });
        }

        [Fact]
        public void PlaylistTrackTitleTakesTheLastRecordOfThatTitle()
        {
            library.Add(Track("y.mp3", "Song A", "Cover Band", "Album Y", null, null, 1, 1));

            Assert.Equal("Cover Band - Song A", Utility.GetPlaylistTrackTitle("Song A", library));
            Assert.Equal("Track not found!", Utility.GetPlaylistTrackTitle("Song Z", library));
        }

        [Fact]
        public unsafe void NativeBufferIsDecodedAsUtf8UpToItsTerminator()
        {
            byte[] bytes = { (byte)'C', (byte)'a', (byte)'f', 0xC3, 0xA9, 0, (byte)'x', 0 };
            fixed (byte* p = bytes)
            {
                Assert.Equal("Caf\u00e9", Utility.GetUTF8String((sbyte*)p));
                Assert.Equal("", Utility.GetUTF8String((sbyte*)p + 5));
            }
        }
    }
}
