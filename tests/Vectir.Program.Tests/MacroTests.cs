using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Vectir.ConfigTreeView;
using Vectir.ConfigTreeView.Config;
using Vectir.Plugins;
using VectirInterface;
using Xunit;

namespace Vectir.Program.Tests
{
    [Collection("Program")]
    public class MacroTests
    {
        private readonly RecordingPluginManager plugins = new RecordingPluginManager();
        private readonly ConfigManager configManager = new ConfigManager();

        public MacroTests()
        {
            configManager.SetPluginManagerInterface(plugins);
        }

        private static ConfigNode Macro(params ConfigNode[] items)
        {
            ConfigNode macro = new ConfigNode("Macro", ConfigNodeType.Macro, null);
            ConfigNode commands = new ConfigNode("Commands", ConfigNodeType.Group, macro);
            commands.GroupType = ConfigGroupType.MacroCommands;
            macro.SubNodes.Add(commands);
            foreach (ConfigNode item in items)
            {
                item.ParentNode = commands;
                commands.SubNodes.Add(item);
            }
            return macro;
        }

        private static ConfigNode Command(int id)
        {
            ConfigNode node = new ConfigNode("Command " + id, ConfigNodeType.Command, null);
            node.Command = new PluginCommand(20001, id, PluginType.System, CommandType.Standard, ContextMenuCommandType.Undefined);
            return node;
        }

        private static ConfigNode Delay(int milliseconds)
        {
            ConfigNode node = new ConfigNode("Delay", ConfigNodeType.MacroItem, null);
            node.MacroItemType = ConfigMacroItemType.Delay;
            node.Delay = TimeSpan.FromMilliseconds(milliseconds);
            return node;
        }

        private static ConfigNode Repeat(int count)
        {
            ConfigNode node = new ConfigNode("Repeat", ConfigNodeType.MacroItem, null);
            node.MacroItemType = ConfigMacroItemType.Repeat;
            node.RepeatCount = count;
            return node;
        }

        private static void WaitUntilFinished(ConfigNode macro)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (macro.MacroItemActive && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void AMacroRunsItsCommandsWithItsDelayAndRepeat()
        {
            ConfigNode macro = Macro(Command(1), Delay(300), Command(2), Repeat(1));

            configManager.StartMacro(macro);
            Assert.False(configManager.CanStartMacro(macro));
            WaitUntilFinished(macro);

            Assert.Equal(new[] { 1, 2, 1, 2 }, plugins.CommandIds);
            Assert.True(plugins.Times[1] - plugins.Times[0] >= TimeSpan.FromMilliseconds(280));
            Assert.True(configManager.CanStartMacro(macro));
        }

        [Fact]
        public void AMacroRepeatedManyTimesWithoutDelaysRunsToItsEnd()
        {
            ConfigNode macro = Macro(Command(1), Repeat(100000));

            configManager.StartMacro(macro);
            WaitUntilFinished(macro);

            Assert.Equal(100001, plugins.CommandIds.Count);
            Assert.True(configManager.CanStartMacro(macro));
        }

        [Fact]
        public void AStoppedMacroRunsNoMoreCommands()
        {
            ConfigNode macro = Macro(Command(1), Delay(2000), Command(2));

            configManager.StartMacro(macro);
            plugins.WaitForCommands(1);
            configManager.StopMacro(macro);
            WaitUntilFinished(macro);
            Thread.Sleep(2500);

            Assert.Equal(new[] { 1 }, plugins.CommandIds);
        }

        [Fact]
        public void DisabledCommandsOfAMacroAreSkipped()
        {
            ConfigNode skipped = Command(2);
            skipped.Enabled = false;
            ConfigNode macro = Macro(Command(1), skipped, Command(3));

            configManager.StartMacro(macro);
            WaitUntilFinished(macro);

            Assert.Equal(new[] { 1, 3 }, plugins.CommandIds);
        }

        /// <summary>Records the commands the macros run.</summary>
        private class RecordingPluginManager : IPluginManager
        {
            public readonly List<int> CommandIds = new List<int>();
            public readonly List<DateTime> Times = new List<DateTime>();

            public void RunCommand(PluginCommand command, RemoteProfileEventType profileEventType)
            {
                lock (CommandIds)
                {
                    CommandIds.Add(command.CommandID);
                    Times.Add(DateTime.Now);
                }
            }

            public void WaitForCommands(int count)
            {
                Stopwatch watch = Stopwatch.StartNew();
                while (CommandIds.Count < count && watch.ElapsedMilliseconds < 5000)
                {
                    Thread.Sleep(10);
                }
            }

            public void RefreshDataSources(List<DataLocator> dataLocators) { throw new NotSupportedException(); }
            public void SetData(DataSourceDataWrapper dataWrapper, int dataSinkPluginID, int dataSinkID, PluginType pluginType) { throw new NotSupportedException(); }
            public List<DataSourceDataWrapper> GetData(List<DataLocator> dataLocators) { throw new NotSupportedException(); }
            public ExtendedCommand GetExtendedCommand(PluginType pluginType, int pluginID, int commandID) { throw new NotSupportedException(); }
            public ExtendedCommand EditExtendedCommand(PluginType pluginType, int pluginID, int commandID, ExtendedCommand existingCommand) { throw new NotSupportedException(); }
            public string GetPluginName(PluginType pluginType, int pluginID) { throw new NotSupportedException(); }
            public bool AutoSetupWiFi() { throw new NotSupportedException(); }
        }
    }
}
