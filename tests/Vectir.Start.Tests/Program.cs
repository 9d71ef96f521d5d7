using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using iTunesLib;
using Vectir.ConfigTreeView;
using Vectir.Events;
using Vectir.Logs;
using Vectir.Plugins;
using Vectir.Settings;
using Vectir.SetupTreeView;
using Vectir.SetupTreeView.Setup;
using VectirInterface;
using Xunit;

namespace Vectir.Start.Tests
{
    /// <summary>
    /// The program's parts as MainWindow's constructor creates and joins them, without the window: settings,
    /// EventManager, ConfigManager, PluginManager over the plug-ins of the build output, the setup tree. Its
    /// settings, log and configuration are kept in a folder of the tests' own; the iTunes stand-in holds a playlist.
    /// </summary>
    public class Program : IDisposable
    {
        public const int ITunes = 10003, Volume = 20002;

        public readonly EventManager EventManager;
        public readonly ConfigManager ConfigManager;
        public readonly PluginManager PluginManager;
        public readonly SetupManager SetupManager = new SetupManager();
        public readonly iTunesApp Player = new iTunesApp();

        public Program()
        {
            string folder = Path.Combine(Path.GetTempPath(), "Vectir.Start.Tests");
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Environment.SetEnvironmentVariable("LOCALAPPDATA", folder);

            object track = new IITTrack { Name = "So What", Album = "Kind of Blue", Artist = "Miles Davis", Genre = "Jazz", Duration = 545, BitRate = 256 };
            track = Player.LibraryPlaylist.AddTrack(ref track);
            ((IITUserPlaylist)Player.CreatePlaylist("Jazz")).AddTrack(ref track);

            SettingsManager.LoadSettings();
            EventManager = new EventManager();
            ConfigManager = new ConfigManager();
            PluginManager = new PluginManager((Version)GlobalHeap.GetItem("SoftwareVersion"));
            PluginManager.getPluginSettingDelegate = SettingsManager.GetPluginSetting;
            PluginManager.savePluginSettingDelegate = SettingsManager.SavePluginSetting;
            PluginManager.deletePluginSettingDelegate = SettingsManager.DeletePluginSetting;
            PluginManager.refreshPluginDatasinkDelegate = ConfigManager.OnRefreshDatasink;
            PluginManager.newEventDelegate = EventManager.OnNewEvent;
            PluginManager.dataWrapperDelegate = EventManager.OnNewDataSourceEvent;
            PluginManager.newPluginLogEventDelegate = Logger.OnPluginLogEvent;
            PluginManager.getMessageTranslationDelegate = MessageProvider.GetMessage;
            EventManager.AddEventOkDelegate(ConfigManager.NewEvent);
            EventManager.AddDataSourceEventOkDelegate(ConfigManager.NewDataSourceEvent);
            SetupManager.showPluginDlgDelegate = PluginManager.ShowPluginDialog;
            ConfigManager.SetPluginManagerInterface(PluginManager);

            PluginManager.LoadPlugins();
            SetupManager.LoadApplicationPlugins(PluginManager.ApplicationPlugins);
            SetupManager.LoadSystemPlugins(PluginManager.SystemPlugins);
            SetupManager.LoadHardwarePlugins(PluginManager.HardwarePlugins);
            PluginManager.EnablePlugins();
        }

        /// <summary>The setup tree's nodes, all levels.</summary>
        public IEnumerable<SetupNode> SetupNodes(IEnumerable<SetupNode> nodes = null)
        {
            return (nodes ?? SetupManager.SetupNodes).SelectMany(node => new[] { node }.Concat(SetupNodes(node.SubNodes)));
        }

        /// <summary>The master volume's preset command.</summary>
        public static PluginCommand VolumePreset(int level)
        {
            PluginCommand command = new PluginCommand(Volume, 2, PluginType.System, CommandType.Extended, ContextMenuCommandType.Undefined);
            command.Payload = new List<CommandPayload> { new CommandPayload { IntegerData = level } };
            return command;
        }

        /// <summary>The master volume as the program asks the volume plug-in's data source for it.</summary>
        public int VolumeLevel()
        {
            List<DataSourceDataWrapper> data = PluginManager.GetData(new List<DataLocator> { new DataLocator(Volume, 0) });
            return data.Count > 0 ? data[data.Count - 1].IntegerData : -1;
        }

        /// <summary>Loads and plays the iTunes playlist, as a phone key bound to the command would.</summary>
        public void PlayITunes()
        {
            PluginCommand command = new PluginCommand(ITunes, 100, PluginType.Application, CommandType.Extended, ContextMenuCommandType.Undefined);
            command.Payload = new List<CommandPayload> { new CommandPayload { StringData = "Jazz" } };
            PluginManager.RunCommand(command, RemoteProfileEventType.Key);
        }

        public static void WaitUntil(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            PluginManager.ClosePlugins(message => { });
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<Program>
    {
    }
}
