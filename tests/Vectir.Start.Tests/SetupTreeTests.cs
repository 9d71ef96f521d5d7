using System.Linq;
using Vectir.Plugins;
using Vectir.SetupTreeView;
using Vectir.SetupTreeView.Setup;
using VectirInterface;
using Xunit;

namespace Vectir.Start.Tests
{
    [Collection("Program")]
    public class SetupTreeTests
    {
        private readonly Program program;

        public SetupTreeTests(Program program)
        {
            this.program = program;
        }

        [Fact]
        public void TheSetupTreeShowsEachLoadedPluginWithItsCommandsEventsAndData()
        {
            Assert.Equal(new[] { "Application", "System", "Hardware" }, program.SetupManager.SetupNodes.Select(node => node.ItemName));
            foreach (PluginWrapper wrapper in program.PluginManager.ApplicationPlugins.Concat(program.PluginManager.SystemPlugins).Concat(program.PluginManager.HardwarePlugins))
            {
                SetupNode category = program.SetupManager.SetupNodes.Single(node => node.TypeOfPlugin == wrapper.Plugin.TypeOfPlugin);
                Assert.Contains(category.SubNodes, node => node.NodeType == SetupNodeType.SetupOption && node.PluginID == wrapper.Plugin.PluginID);
            }

            SetupNode iTunes = program.SetupNodes().Single(node => node.NodeType == SetupNodeType.SetupOption && node.PluginID == Program.ITunes);
            Assert.Equal(new[] { "Commands", "Events", "Data Sources", "Data Sinks" }, iTunes.SubNodes.Select(node => node.ItemName));
            SetupNode playback = iTunes.SubNodes[1].SubNodes.Single();
            Assert.Equal(SetupNodeType.SubGroup, playback.NodeType);
            Assert.Equal("Playback", playback.ItemName);
            EventDescriptor started = program.PluginManager.ApplicationPlugins.Single(wr => wr.Plugin.PluginID == Program.ITunes).Plugin.EventGroups[0].Events[0];
            Assert.Equal(started.Name, playback.SubNodes[0].ItemName);
            Assert.Equal(started.ID, playback.SubNodes[0].ItemID);

            SetupNode master = program.SetupNodes().Single(node => node.NodeType == SetupNodeType.DataSource && node.PluginID == Program.Volume);
            Assert.Equal(PluginType.System, master.DataDescriptor.TypeOfPlugin);
            Assert.Equal(0, master.DataDescriptor.DataID);
            Assert.Equal("Volume", master.ParentNode.ItemName);
        }

        [Fact]
        public void OnlyCommandsEventsAndDataOfTheSetupTreeCanBeCopied()
        {
            foreach (SetupNode node in program.SetupNodes())
            {
                program.SetupManager.SelectedNode = node;
                bool item = node.NodeType == SetupNodeType.Command || node.NodeType == SetupNodeType.Event
                    || node.NodeType == SetupNodeType.DataSource || node.NodeType == SetupNodeType.DataSink;
                Assert.Equal(item, program.SetupManager.CanCopySelectedNode);
            }
        }
    }
}
