using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Vectir.ConfigTreeView.Config;
using Vectir.Events;
using Vectir.Logs;
using Vectir.Plugins;
using VectirInterface;
using Xunit;

namespace Vectir.Start.Tests
{
    /// <summary>
    /// Plug-in events from the loaded plug-ins reach no configuration through EventManager while events are off
    /// (tests/Vectir.ConfigTree.Tests runs the configuration's events and data); their log lines reach the program's log.
    /// </summary>
    [Collection("Program")]
    public class EventRoutingTests
    {
        private readonly Program program;

        public EventRoutingTests(Program program)
        {
            this.program = program;
            program.ConfigManager.ConfigNodes.Clear();
            program.EventManager.EventMode = EventMode.Allow;
            SetVolume(10);
        }

        private void SetVolume(int level)
        {
            program.PluginManager.RunCommand(Program.VolumePreset(level), RemoteProfileEventType.Key);
            Program.WaitUntil(() => program.VolumeLevel() == level);
        }

        /// <summary>A group with a command that sets the volume, bound to iTunes' "playback started" event.</summary>
        private void BindVolumeToPlayback(int level)
        {
            ConfigNode group = new ConfigNode("Group", ConfigNodeType.Group, null);
            ConfigNode command = new ConfigNode("Volume", ConfigNodeType.Command, group);
            command.Command = Program.VolumePreset(level);
            group.SubNodes.Add(command);
            ConfigNode started = new ConfigNode("Playback started", ConfigNodeType.Event, command);
            started.Event = new PluginEvent(Program.ITunes, "1000", "iTunes", PluginEventType.Standard);
            command.SubNodes.Add(started);
            program.ConfigManager.ConfigNodes.Add(group);
        }

        [Fact]
        public void WhileEventsAreDisabledAPluginEventRunsNothing()
        {
            BindVolumeToPlayback(30);
            program.EventManager.EventMode = EventMode.Disallow;

            program.PlayITunes();
            Program.WaitUntil(() => program.Player.PlayerState == iTunesLib.ITPlayerState.ITPlayerStatePlaying);
            Thread.Sleep(1000);

            Assert.Equal(10, program.VolumeLevel());
        }

        [Fact]
        public void APluginsLogLineReachesTheProgramsLogUnderThePluginsName()
        {
            List<LogEventArgs> lines = new List<LogEventArgs>();
            Logger.AddLogEventDelegate((sender, e) => { lock (lines) lines.Add(e); });

            // iTunes' playlist sink warns of a playlist it does not have
            program.PluginManager.SetData(new DataSourceDataWrapper(0, "No such playlist"), Program.ITunes, 100, PluginType.Application);

            Program.WaitUntil(() => { lock (lines) return lines.Any(e => e.Category == LogCategory.Warning && e.Message.StartsWith("iTunes: ")); });
        }
    }
}
