using System.IO;
using System.Linq;
using VectirInterface;
using Xunit;

namespace WMP.Tests
{
    public class WMPPluginTests
    {
        [Fact]
        public void LoadsFromTheApplicationFolderAndSeedsItsSettings()
        {
            using (PluginHost host = new PluginHost())
            {
                IVectir plugin = host.Manager.ApplicationPlugins.Single(w => w.Plugin.PluginID == PluginHost.WMP).Plugin;

                Assert.Equal("Windows Media Player", plugin.PluginName);
                Assert.Equal("4", host.Settings["VolumeStepSize"]);
                Assert.Equal("512", host.Settings["MaxPlaylistItems"]);
                Assert.Equal("false", host.Settings["LimitMenuItems"]);
            }
        }

        [Fact]
        public void PlayPauseAndStopReachTheHostAsPlaybackEvents()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Run(100, new CommandPayload { StringData = "Rock" });
                host.Expect(5, "Alpha");
                host.Run(0);
                host.Run(0);
                host.Run(1);

                host.ExpectEvents("1000", "1001", "1000", "1002");
            }
        }

        [Fact]
        public void LoadPlaylistCommandAndSinkOpenTheNamedPlaylist()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Run(100, new CommandPayload { StringData = "Chill" });
                host.Expect(8, "Chill");
                host.Expect(1, "Gamma");

                host.Set(100, "Rock");
                host.Expect(1, "Alpha|Beta");
            }
        }

        [Fact]
        public void TrackSourcesFollowNextTrackAndSeeking()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Set(100, "Rock");
                host.Expect(5, "Alpha");
                host.Run(2);
                host.Run(4);

                host.Expect(5, "Beta");
                host.Expect(6, "Ann");
                host.Expect(7, "Beta - Ann");
                host.Expect(15, "First");
                host.Expect(16, "2 of 2 in Rock");
                host.Expect(17, "192 kbps");
                host.Expect(3, "00:10");
                host.Expect(4, "5");
                host.Expect(11, "02:50");
            }
        }

        [Fact]
        public void VolumeMovesByTheStepSizeAndStopsAtTheEnds()
        {
            using (PluginHost host = new PluginHost("VolumeStepSize", "10"))
            {
                host.Run(200);
                host.Expect(2, "60");
                host.Expect(10, "60%");

                host.Run(203, new CommandPayload { IntegerData = 95 });
                host.Run(200);
                host.Expect(2, "100");

                host.Set(102, 5);
                host.Expect(2, "5");
                host.Run(201);
                host.Expect(2, "0");
            }
        }

        [Fact]
        public void PlaylistSourcesKeepToTheMenuLimitWhenItIsOn()
        {
            using (PluginHost host = new PluginHost())
                host.Expect(0, "Rock|Chill");

            using (PluginHost host = new PluginHost("LimitMenuItems", "true", "MaxPlaylistItems", "1"))
            {
                host.Expect(0, "Rock");
                host.Set(100, "Rock");
                host.Expect(1, "Alpha");
            }
        }

        [Fact]
        public void LibraryMenusListDistinctNonEmptyValues()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Expect(12, "First|Second");
                host.Expect(13, "Ann|Bob");
                host.Expect(19, "Rock");
            }
        }

        [Fact]
        public void NextAndPreviousPlaylistWrapAround()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Set(100, "Chill");
                host.Expect(8, "Chill");

                host.Run(101);
                host.Expect(8, "Rock");
                host.Run(102);
                host.Expect(8, "Chill");
            }
        }

        [Fact]
        public void AlbumPreviewIsInTrackNumberOrderAndPlaysTheChosenItem()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Set(108, "First");
                host.Expect(18, "Beta|Alpha");

                host.Set(106, "Beta");
                host.Expect(5, "Beta");
                host.Expect(8, "First");

                host.Set(109, "Ann");
                host.Expect(26, "First");
            }
        }

        [Fact]
        public void FilePlaylistsOfThePlaylistDirAreListedPreviewedAndLoaded()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wmp-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, "mix.m3u"), new[] { "#EXTM3U", "#EXTINF:180,Ann - Beta", "/music/beta.mp3", "#EXTINF:100,Bob-Gamma", "/music/gamma.mp3" });
            File.WriteAllLines(Path.Combine(dir, "party.wpl"), new[] { "<smil><head><title>Party</title></head><body><seq>",
                "<media src=\"C:\\Music\\Party - Delta.mp3\"/>", "<media src=\"Party - Echo.wma\"/>", "</seq></body></smil>" });
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "not a playlist");

            try
            {
                using (PluginHost host = new PluginHost("PlaylistDir", dir))
                {
                    host.Expect(9, "mix.m3u|party.wpl");

                    host.Set(112, "mix.m3u");
                    host.Expect(18, "Beta|Gamma");
                    host.Set(103, "mix.m3u");
                    host.Expect(8, "mix");
                    host.Expect(1, "Beta|Gamma");

                    host.Set(112, "party.wpl");
                    host.Expect(18, "Delta|Echo");
                    host.Set(106, "Echo");
                    host.Expect(5, "Party - Echo");

                    File.WriteAllLines(Path.Combine(dir, "LOUD.M3U"), new[] { "#EXTM3U", "#EXTINF:180,Ann - Beta", "/music/beta.mp3" });
                    host.Set(112, "LOUD.M3U");
                    host.Expect(18, "Beta");
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
