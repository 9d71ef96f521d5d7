using System.Collections.Generic;
using Vectir.Plugins;
using VectirInterface;
using Xunit;

namespace SystemPlugins.Tests
{
    /// <summary>
    /// The audio endpoint is the system's one, so these run one after the other (one class).
    /// </summary>
    public class VolumeTests
    {
        private const int MasterUp = 0, MasterDown = 1, MasterPreset = 2, MasterMute = 3, WaveUp = 100;

        private static void Run(Host host, int commandID, int? preset = null)
        {
            PluginCommand command = new PluginCommand(20002, commandID, PluginType.System, preset == null ? CommandType.Standard : CommandType.Extended, ContextMenuCommandType.Undefined);
            if (preset != null)
                command.Payload = new List<CommandPayload> { new CommandPayload { IntegerData = preset.Value } };
            host.Manager.RunCommand(command, RemoteProfileEventType.Key);
        }

        /// <summary>
        /// The master volume data source as the program asks for it.
        /// </summary>
        private static int Level(Host host)
        {
            List<DataSourceDataWrapper> data = host.Manager.GetData(new List<DataLocator> { new DataLocator(20002, 0) });
            return data.Count > 0 ? data[data.Count - 1].IntegerData : -1;
        }

        private static void RunAndWait(Host host, int commandID, int expected, int? preset = null)
        {
            Run(host, commandID, preset);
            Host.WaitUntil(() => Level(host) == expected);
        }

        [Fact]
        public void UpDownMuteAndPresetChangeTheLevelTheDataSourceReports()
        {
            using (Host host = new Host())
            {
                host.Load();

                RunAndWait(host, MasterPreset, 50, 50);
                RunAndWait(host, MasterUp, 54);
                RunAndWait(host, MasterDown, 50);
                RunAndWait(host, MasterMute, 0);
                RunAndWait(host, MasterMute, 50);
            }
        }

        [Fact]
        public void EachChannelStepsByItsOwnStepSizeSetting()
        {
            using (Host host = new Host())
            {
                host.Set(20002, "MasterStepSize", "7");
                host.Set(20002, "WaveStepSize", "2");
                host.Load();

                RunAndWait(host, MasterPreset, 20, 20);
                RunAndWait(host, MasterUp, 27);
                RunAndWait(host, WaveUp, 29);
            }
        }
    }
}
