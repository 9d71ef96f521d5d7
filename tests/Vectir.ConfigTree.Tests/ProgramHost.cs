using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using iTunesLib;
using Vectir.ConfigTreeView;
using Vectir.ConfigTreeView.Config;
using Vectir.Events;
using Vectir.Plugins;
using Vectir.Settings;
using Vectir.SetupTreeView;
using Vectir.SetupTreeView.Setup;
using VectirInterface;
using Xunit;

namespace Vectir.ConfigTree.Tests
{
    /// <summary>
    /// The program as MainWindow's constructor joins it, without the window: settings, the event
    /// manager, the configuration manager, the plug-in host over the plug-ins in bin/Plugins and the setup tree.
    /// The program's data lives in a folder of its own; iTunes (the stand-in) holds one track.
    /// </summary>
    public sealed class ProgramHost : IDisposable
    {
        public const int ITunes = 10003, Volume = 20002;
        public const int ITunesPlay = 8, ITunesStop = 1, PlaybackStarted = 1000, PlaybackStopped = 1002, ITunesVolumeSink = 102;
        public const int MasterUp = 0, MasterPreset = 2, MasterMute = 3, MasterLevel = 0;

        private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "Vectir.ConfigTree.Tests-" + Process.GetCurrentProcess().Id);
        public readonly List<ConfigNode> Added = new List<ConfigNode>();
        public readonly EventManager Events;
        public readonly ConfigManager Config;
        public readonly PluginManager Plugins = new PluginManager(new Version(4, 0));
        public readonly SetupManager Setup = new SetupManager();

        public ProgramHost()
        {
            Directory.CreateDirectory(dataFolder);
            // The program's folder is named by appending to this one, so it stays inside dataFolder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(dataFolder, "local"));
            Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(dataFolder, "local"));
            object track = new IITTrack { Name = "So What", Album = "Kind of Blue", Artist = "Miles Davis", Duration = 545 };
            new iTunesApp().LibraryPlaylist.AddTrack(ref track);

            SettingsManager.LoadSettings();
            Events = new EventManager();
            Config = new ConfigManager();
            Config.LoadVectirConfig();

            Plugins.getPluginSettingDelegate = SettingsManager.GetPluginSetting;
            Plugins.savePluginSettingDelegate = SettingsManager.SavePluginSetting;
            Plugins.deletePluginSettingDelegate = SettingsManager.DeletePluginSetting;
            Plugins.refreshPluginDatasinkDelegate = Config.OnRefreshDatasink;
            Config.BindConfigNodeAddedDelegate((node, refresh) => { lock (Added) Added.Add(node); });
            Plugins.newEventDelegate = Events.OnNewEvent;
            Plugins.dataWrapperDelegate = Events.OnNewDataSourceEvent;
            Plugins.newPluginLogEventDelegate = Vectir.Logs.Logger.OnPluginLogEvent;
            Plugins.getMessageTranslationDelegate = key => key;
            Plugins.BindGetProfileNamesDelegate(Config.GetProfileNames);
            Plugins.BindGetProfileDelegate(Config.GetRemoteProfile);
            Events.AddEventOkDelegate(Config.NewEvent);
            Events.AddDataSourceEventOkDelegate(Config.NewDataSourceEvent);
            // MainWindow.OnEventSetup hands the event to the configuration on its UI thread.
            Events.AddEventSetupDelegate(e => Config.OnEventSetup(e, e.PluginName));
            Config.SetPluginManagerInterface(Plugins);

            Plugins.LoadPlugins();
            Setup.LoadApplicationPlugins(Plugins.ApplicationPlugins);
            Setup.LoadSystemPlugins(Plugins.SystemPlugins);
            Plugins.EnablePlugins();
        }

        /// <summary>
        /// A new configuration (the test's own nodes only), iTunes stopped.
        /// </summary>
        public void Clear()
        {
            new iTunesApp().Stop();
            Thread.Sleep(300);
            Config.ConfigNodes.Clear();
            Config.SelectedCfgNode = null;
            lock (Added) Added.Clear();
        }

        /// <summary>
        /// A plug-in's command, event, data source or sink in the setup tree SetupManager builds.
        /// </summary>
        public SetupNode SetupItem(int pluginID, SetupNodeType type, int id)
        {
            return Nodes(Setup.SetupNodes).Single(n => n.PluginID == pluginID && n.NodeType == type && (n.DataDescriptor == null ? n.ItemID : n.DataDescriptor.DataID) == id);
        }

        private static IEnumerable<SetupNode> Nodes(IEnumerable<SetupNode> nodes)
        {
            return nodes.SelectMany(n => new[] { n }.Concat(Nodes(n.SubNodes)));
        }

        /// <summary>
        /// Drops a setup-tree item on a configuration node, as the tree's drag and drop does.
        /// </summary>
        public ConfigNode Drop(int pluginID, SetupNodeType type, int id, ConfigNode target)
        {
            SetupNode item = SetupItem(pluginID, type, id);
            Assert.True(Config.IsDropSetupNodeOk(item, target));
            Assert.True(Config.DropSetupNode(item, target, true));
            return target.SubNodes.Last(n => n.ItemName.EndsWith(item.ItemName));
        }

        public void Run(int pluginID, PluginType type, int commandID, int? level = null)
        {
            PluginCommand command = new PluginCommand(pluginID, commandID, type, level == null ? CommandType.Standard : CommandType.Extended, ContextMenuCommandType.Undefined);
            if (level != null)
                command.Payload = new List<CommandPayload> { new CommandPayload { IntegerData = level.Value } };
            Plugins.RunCommand(command, RemoteProfileEventType.Key);
        }

        /// <summary>
        /// Sets the master volume and waits until the volume plug-in reports it.
        /// </summary>
        public void SetLevel(int level)
        {
            Run(Volume, PluginType.System, MasterPreset, level);
            WaitUntil(() => Level == level);
        }

        public int Level
        {
            get
            {
                List<DataSourceDataWrapper> data = Plugins.GetData(new List<DataLocator> { new DataLocator(Volume, MasterLevel) });
                return data.Count > 0 ? data[data.Count - 1].IntegerData : -1;
            }
        }

        public void PlayITunes()
        {
            Run(ITunes, PluginType.Application, ITunesPlay);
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
            Plugins.ClosePlugins(message => { });
            try { Directory.Delete(dataFolder, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramHost>
    {
    }
}
