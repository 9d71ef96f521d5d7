using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using iTunesLib;
using Vectir.Plugins;
using VectirInterface;
using Xunit;

namespace iTunes.Tests
{
    /// <summary>The program's plug-in host, loaded once over the build output, with an iTunes library in the stand-in.</summary>
    public class HostFixture : IDisposable
    {
        public const int ITunesID = 10003;

        public readonly PluginManager Manager = new PluginManager(new Version(4, 0));
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
        public readonly List<PluginEvent> Events = new List<PluginEvent>();
        public readonly List<DataSourceDataWrapper> Data = new List<DataSourceDataWrapper>();
        public readonly List<PluginManagerLogEventArgs> Logs = new List<PluginManagerLogEventArgs>();
        public readonly iTunesApp Player = new iTunesApp();

        public HostFixture()
        {
            AddTrack("So What", "Kind of Blue", "Miles Davis", "Jazz Night");
            AddTrack("Blue in Green", "Kind of Blue", "Bill Evans", "Jazz Night");
            AddTrack("Moment's Notice", "Blue Train", "John Coltrane", "Jazz Night");
            AddTrack("Blue Seven", "Blue", "Sonny Rollins", "Rock");

            Manager.getPluginSettingDelegate = (id, key) => { lock (Settings) return Settings.ContainsKey(id + key) ? Settings[id + key] : null; };
            Manager.savePluginSettingDelegate = (id, key, value) => { lock (Settings) Settings[id + key] = value; return true; };
            Manager.deletePluginSettingDelegate = (id, key) => { lock (Settings) return Settings.Remove(id + key); };
            Manager.getMessageTranslationDelegate = key => key;
            Manager.newEventDelegate = e => { lock (Events) Events.Add(e); return true; };
            Manager.dataWrapperDelegate = d => { lock (Data) Data.Add(d); return true; };
            Manager.newPluginLogEventDelegate = l => { lock (Logs) Logs.Add(l); };
            Manager.LoadPlugins();
            Manager.EnablePlugins();
        }

        private void AddTrack(string name, string album, string artist, string playlistName)
        {
            object track = new IITTrack { Name = name, Album = album, Artist = artist, Composer = artist, Genre = "Jazz", Duration = 300, BitRate = 256 };
            track = Player.LibraryPlaylist.AddTrack(ref track);
            IITUserPlaylist playlist = Player.LibrarySource.Playlists.Cast<IITPlaylist>().FirstOrDefault(p => p.Name == playlistName) as IITUserPlaylist;
            (playlist ?? (IITUserPlaylist)Player.CreatePlaylist(playlistName)).AddTrack(ref track);
        }

        public void Command(int commandID, CommandPayload payload = null)
        {
            PluginCommand command = new PluginCommand(ITunesID, commandID, PluginType.Application, payload == null ? CommandType.Standard : CommandType.Extended, ContextMenuCommandType.Undefined);
            command.Payload = payload == null ? null : new List<CommandPayload> { payload };
            Manager.RunCommand(command, RemoteProfileEventType.Key);
        }

        public void Sink(int dataID, string data)
        {
            Manager.SetData(new DataSourceDataWrapper(0, data), ITunesID, dataID, PluginType.Application);
        }

        public void Dispose()
        {
            Manager.ClosePlugins(message => { });
        }
    }

    public class ITunesPluginTests : IClassFixture<HostFixture>
    {
        private readonly HostFixture host;

        public ITunesPluginTests(HostFixture host)
        {
            this.host = host;
            host.Settings[HostFixture.ITunesID + "MaxPlaylistItems"] = "512";
        }

        private static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(20);
            Assert.True(condition());
        }

        private DataSourceDataWrapper Received(int dataID)
        {
            lock (host.Data) return host.Data.LastOrDefault(d => d.PluginID == HostFixture.ITunesID && d.DataID == dataID);
        }

        private void LoadPlaylist(string name)
        {
            host.Command(100, new CommandPayload { StringData = name });
            WaitFor(() => host.Player.CurrentPlaylist != null && host.Player.CurrentPlaylist.Name == name && host.Player.PlayerState == ITPlayerState.ITPlayerStatePlaying);
        }

        [Fact]
        public void TheHostLoadsITunesFromTheApplicationFolder()
        {
            PluginWrapper wrapper = host.Manager.ApplicationPlugins.Single(w => w.Plugin.PluginID == HostFixture.ITunesID);

            Assert.Equal("iTunes", wrapper.Plugin.PluginName);
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "Application", "iTunes.dll"), wrapper.Plugin.GetType().Assembly.Location);
        }

        [Fact]
        public void LoadPlaylistNextAndPlayPauseDriveThePlayer()
        {
            LoadPlaylist("Jazz Night");
            Assert.Equal("So What", host.Player.CurrentTrack.Name);

            host.Command(2);
            WaitFor(() => host.Player.CurrentTrack.Name == "Blue in Green");

            host.Command(0);
            WaitFor(() => host.Player.PlayerState == ITPlayerState.ITPlayerStateStopped);
        }

        [Fact]
        public void VolumeUpStepsByTheSettingUpTo100()
        {
            host.Settings[HostFixture.ITunesID + "VolumeStepSize"] = "7";
            host.Player.SoundVolume = 50;

            host.Command(200);
            WaitFor(() => host.Player.SoundVolume == 57);

            host.Player.SoundVolume = 98;
            host.Command(200);
            WaitFor(() => host.Player.SoundVolume == 100);
        }

        [Fact]
        public void PresetVolumeOutsideItsRangeIsRefused()
        {
            host.Settings[HostFixture.ITunesID + "VolumeStepSize"] = "5";
            host.Command(203, new CommandPayload { IntegerData = 30 });
            WaitFor(() => host.Player.SoundVolume == 30);

            host.Command(203, new CommandPayload { IntegerData = 150 });
            host.Command(203, new CommandPayload { IntegerData = -5 });
            host.Command(201);
            WaitFor(() => host.Player.SoundVolume == 25);
        }

        [Fact]
        public void RefreshedSourcesReportTrackVolumeAndPlaylistsCutToTheSetting()
        {
            LoadPlaylist("Rock");
            host.Player.SoundVolume = 40;
            lock (host.Data) host.Data.Clear();

            host.Manager.RefreshDataSources(new List<DataLocator> { new DataLocator(HostFixture.ITunesID, 5), new DataLocator(HostFixture.ITunesID, 2), new DataLocator(HostFixture.ITunesID, 0) });
            WaitFor(() => Received(0) != null && Received(2) != null && Received(5) != null);

            Assert.Equal("Blue Seven", Received(5).StringData);
            Assert.Equal(40, Received(2).IntegerData);
            Assert.Contains("Jazz Night", Received(0).StringList);
            Assert.Contains("Rock", Received(0).StringList);

            host.Settings[HostFixture.ITunesID + "MaxPlaylistItems"] = "1";
            lock (host.Data) host.Data.Clear();
            host.Manager.RefreshDataSources(new List<DataLocator> { new DataLocator(HostFixture.ITunesID, 0) });
            WaitFor(() => Received(0) != null);
            Assert.Single(Received(0).StringList);
        }

        [Fact]
        public void PlaybackEventsReachTheHost()
        {
            LoadPlaylist("Jazz Night");
            host.Command(4);
            WaitFor(() => host.Player.PlayerPosition == 10);
            lock (host.Events) host.Events.Clear();

            host.Command(9);
            host.Command(8);
            host.Command(1);

            Func<List<string>> events = () => { lock (host.Events) return host.Events.Where(e => e.PluginID == HostFixture.ITunesID).Select(e => e.EventString).ToList(); };
            WaitFor(() => events().Count == 3);
            Assert.Equal(new[] { "1001", "1000", "1002" }, events());
        }

        [Fact]
        public void AnUnknownPlaylistIsRefusedWithAWarning()
        {
            LoadPlaylist("Rock");

            host.Sink(100, "No Such List");

            WaitFor(() => { lock (host.Logs) return host.Logs.Any(l => l.PluginID == HostFixture.ITunesID && l.LogCategory == PluginLogCategory.Warning && l.Message.Contains("'No Such List'")); });
            Assert.Equal("Rock", host.Player.CurrentPlaylist.Name);
        }

        [Fact]
        public void AnAlbumPreviewListsThatAlbumOnlyAndPlaysTheChosenTrack()
        {
            lock (host.Data) host.Data.Clear();

            host.Sink(109, "Blue");
            WaitFor(() => Received(18) != null);
            Assert.Equal(new[] { "Blue Seven" }, Received(18).StringList);

            host.Sink(107, "Blue Seven");
            WaitFor(() => host.Player.CurrentPlaylist.Name == "Vectir Playlist" && host.Player.CurrentTrack.Name == "Blue Seven");
        }
    }
}
