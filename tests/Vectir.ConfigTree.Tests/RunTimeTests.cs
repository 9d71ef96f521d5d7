using System;
using System.Linq;
using System.Threading;
using iTunesLib;
using Vectir.ConfigTreeView.Config;
using Vectir.Events;
using Vectir.Plugins;
using Vectir.SetupTreeView;
using VectirInterface;
using Xunit;
using static Vectir.ConfigTree.Tests.ProgramHost;

namespace Vectir.ConfigTree.Tests
{
    /// <summary>
    /// What the configuration does while the program runs: plug-in events run the commands and
    /// macros bound to them, data reaches the sinks bound to its source. The events and data come
    /// from the real iTunes and volume plug-ins.
    /// </summary>
    [Collection("Program")]
    public class RunTimeTests
    {
        private readonly ProgramHost program;

        public RunTimeTests(ProgramHost program)
        {
            this.program = program;
            program.Clear();
        }

        private ConfigNode NewGroup()
        {
            program.Config.AddGroup();
            return program.Config.ConfigNodes.Last();
        }

        /// <summary>
        /// A folder of a remote profile "Player" (the designer that makes a whole profile needs WPF).
        /// </summary>
        private ConfigNode ProfileFolder(string name, ConfigGroupType type)
        {
            ConfigNode group = NewGroup();
            ConfigNode profile = new ConfigNode("Player", ConfigNodeType.RemoteProfile, group);
            group.SubNodes.Add(profile);
            ConfigNode folder = new ConfigNode(name, ConfigNodeType.Group, profile) { GroupType = type };
            profile.SubNodes.Add(folder);
            return folder;
        }

        [Fact]
        public void APlugInEventRunsTheCommandBoundToItWhileTheCommandIsEnabled()
        {
            ConfigNode command = program.Drop(Volume, SetupNodeType.Command, MasterUp, NewGroup());
            program.Drop(ITunes, SetupNodeType.Event, PlaybackStarted, command);
            program.SetLevel(50);
            program.Config.DisableNode(command);

            program.PlayITunes();
            Thread.Sleep(1000);
            Assert.Equal(50, program.Level);

            program.Config.EnableNode(command);
            program.Run(ITunes, PluginType.Application, ITunesStop);
            program.PlayITunes();
            WaitUntil(() => program.Level == 54);
        }

        [Fact]
        public void APhoneKeyRunsTheCommandBoundToItInTheProfilesKeyCommands()
        {
            ConfigNode keys = ProfileFolder("Key Commands", ConfigGroupType.ProfileKeyCommands);
            ConfigNode command = program.Drop(Volume, SetupNodeType.Command, MasterUp, keys);
            command.SubNodes.Add(new ConfigNode("Key 5", ConfigNodeType.Event, command) { Event = new PluginEvent(0, "5", "Phone", PluginEventType.RemoteProfile) });
            program.SetLevel(30);

            program.Events.OnNewEvent(new PluginEvent(40001, "5", "Phone", PluginEventType.RemoteProfile, Guid.Empty, "Player", RemoteProfileEventType.Key, null, null, 0, 0));

            WaitUntil(() => program.Level == 34);
        }

        [Fact]
        public void AMacroStartsOnItsStartEventAndStopsOnItsStopEvent()
        {
            ConfigNode macro = program.Config.AddMacro(NewGroup());
            ConfigNode commands = macro.SubNodes[2];
            program.Drop(ITunes, SetupNodeType.Event, PlaybackStarted, macro.SubNodes[0]);
            program.Drop(ITunes, SetupNodeType.Event, PlaybackStopped, macro.SubNodes[1]);
            program.Drop(Volume, SetupNodeType.Command, MasterUp, commands);
            commands.SubNodes.Add(new ConfigNode("3 s", ConfigNodeType.MacroItem, commands) { MacroItemType = ConfigMacroItemType.Delay, Delay = TimeSpan.FromSeconds(3) });
            program.Drop(Volume, SetupNodeType.Command, MasterUp, commands);
            program.SetLevel(50);

            program.PlayITunes();
            WaitUntil(() => program.Level == 54);
            Assert.True(program.Config.CanStopMacro(macro));

            program.Run(ITunes, PluginType.Application, ITunesStop);
            WaitUntil(() => !macro.MacroItemActive);
            Thread.Sleep(3500);
            Assert.Equal(54, program.Level);
        }

        [Fact]
        public void DataFromASourceReachesTheSinkBoundToIt()
        {
            ConfigNode bindings = ProfileFolder("Data Bindings", ConfigGroupType.ProfileDataBindings);
            Assert.True(program.Config.CanAddDataBinding(bindings));
            ConfigNode binding = program.Config.AddDataBinding(bindings);
            program.Drop(Volume, SetupNodeType.DataSource, MasterLevel, binding);
            // Dropping a sink checks it in a method that shows WPF message boxes: it is added as DropSetupNode adds it.
            DataSinkSourceDescriptor sink = program.SetupItem(ITunes, SetupNodeType.DataSink, ITunesVolumeSink).DataDescriptor;
            binding.SubNodes.Add(new ConfigNode("iTunes Volume Sink", ConfigNodeType.DataSink, binding) { DataSinkLocation = DataSinkLocation.Plugin, DataDescriptor = sink, DataSinkType = sink.DataType });

            program.SetLevel(40);

            WaitUntil(() => new iTunesApp().SoundVolume == 40);
        }

        [Fact]
        public void InSetupModeTheNextPlugInEventBecomesAnEventOfTheSelectedNode()
        {
            ConfigNode command = program.Drop(Volume, SetupNodeType.Command, MasterUp, NewGroup());
            program.Config.SelectedCfgNode = command;
            program.Events.EventMode = EventMode.Setup;

            program.PlayITunes();

            WaitUntil(() => command.SubNodes.Count == 1);
            ConfigNode eventNode = command.SubNodes[0];
            Assert.Equal(ConfigNodeType.Event, eventNode.NodeType);
            Assert.Equal(ITunes, eventNode.Event.PluginID);
            Assert.Equal(PlaybackStarted.ToString(), eventNode.Event.EventString);
            Assert.Equal(EventMode.Allow, program.Events.EventMode);
            lock (program.Added) Assert.Contains(eventNode, program.Added);
        }
    }
}
