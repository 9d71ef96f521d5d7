using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Vectir.Plugins;
using VectirInterface;
using WMPLib;
using Xunit;

namespace WMP.Tests
{
    /// <summary>
    /// The program's plug-in host with the WMP plug-in (10002) loaded from bin/Plugins/Application, and the
    /// player library every test shares: playlists Rock (Alpha, Beta) and Chill (Gamma).
    /// </summary>
    public sealed class PluginHost : IDisposable
    {
        public const int WMP = 10002;
        public readonly PluginManager Manager = new PluginManager(new Version(1, 0));
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
        private readonly List<string> events = new List<string>();

        static PluginHost()
        {
            WindowsMediaPlayerClass library = new WindowsMediaPlayerClass();
            IWMPMedia alpha = Add(library, "/music/alpha.mp3", "Alpha", "Ann", "First", "Rock", "10", "128500", "200");
            IWMPMedia beta = Add(library, "/music/beta.mp3", "Beta", "Ann", "First", "Rock", "2", "192000", "180");
            IWMPMedia gamma = Add(library, "/music/gamma.mp3", "Gamma", "Bob", "Second", "", "1", "96000", "100");
            IWMPPlaylist rock = library.playlistCollection.newPlaylist("Rock");
            rock.appendItem(alpha);
            rock.appendItem(beta);
            library.playlistCollection.newPlaylist("Chill").appendItem(gamma);
        }

        private static IWMPMedia Add(WindowsMediaPlayerClass library, string url, string title, string author, string album, string genre, string trackNumber, string bitRate, string duration)
        {
            IWMPMedia media = library.mediaCollection.add(url);
            media.setItemInfo("Title", title);
            media.setItemInfo("Author", author);
            media.setItemInfo("Album", album);
            media.setItemInfo("Genre", genre);
            media.setItemInfo("WM/TrackNumber", trackNumber);
            media.setItemInfo("BitRate", bitRate);
            media.setItemInfo("Duration", duration);
            return media;
        }

        public PluginHost(params string[] settings)
        {
            for (int i = 0; i < settings.Length; i += 2)
                Settings[settings[i]] = settings[i + 1];

            Manager.getPluginSettingDelegate = (id, key) => { string value; lock (Settings) return id == WMP && Settings.TryGetValue(key, out value) ? value : null; };
            Manager.savePluginSettingDelegate = (id, key, value) => { lock (Settings) if (id == WMP) Settings[key] = value; return true; };
            Manager.deletePluginSettingDelegate = (id, key) => true;
            Manager.newPluginLogEventDelegate = e => { };
            Manager.dataWrapperDelegate = w => true;
            Manager.newEventDelegate = e => { lock (events) if (e.PluginID == WMP) events.Add(e.EventString); return true; };
            Manager.LoadPlugins();
            Manager.EnablePlugins();
        }

        public void Run(int commandID)
        {
            Manager.RunCommand(new PluginCommand(WMP, commandID, PluginType.Application, CommandType.Standard, ContextMenuCommandType.Undefined), RemoteProfileEventType.Key);
        }

        public void Run(int commandID, CommandPayload payload)
        {
            PluginCommand command = new PluginCommand(WMP, commandID, PluginType.Application, CommandType.Extended, ContextMenuCommandType.Undefined);
            command.Payload = new List<CommandPayload> { payload };
            Manager.RunCommand(command, RemoteProfileEventType.Key);
        }

        public void Set(int sinkID, string data)
        {
            Manager.SetData(new DataSourceDataWrapper(0, data), WMP, sinkID, PluginType.Application);
        }

        public void Set(int sinkID, int data)
        {
            Manager.SetData(new DataSourceDataWrapper(0, data), WMP, sinkID, PluginType.Application);
        }

        /// <summary>Reads a data source through the host until it shows the expected value (a list as "a|b").</summary>
        public void Expect(int dataID, string expected)
        {
            string value = null;
            for (DateTime end = DateTime.Now.AddSeconds(10); DateTime.Now < end && value != expected; Thread.Sleep(20))
            {
                DataSourceDataWrapper data = Manager.GetData(new List<DataLocator> { new DataLocator(WMP, dataID) }).ToList().LastOrDefault(d => d.DataID == dataID);
                if (data != null)
                    value = data.StringList != null ? string.Join("|", data.StringList) : data.StringData ?? data.IntegerData.ToString();
            }

            Assert.Equal(expected, value);
        }

        /// <summary>Waits for the plug-in's events to reach the host.</summary>
        public void ExpectEvents(params string[] expected)
        {
            for (DateTime end = DateTime.Now.AddSeconds(10); DateTime.Now < end; Thread.Sleep(20))
                lock (events)
                    if (events.Count >= expected.Length)
                        break;

            lock (events) Assert.Equal(expected, events);
        }

        public void Dispose()
        {
            Manager.ClosePlugins(message => { });
        }
    }
}
