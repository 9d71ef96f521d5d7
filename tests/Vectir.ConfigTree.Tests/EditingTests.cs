using System.Linq;
using Vectir.ConfigTreeView;
using Vectir.ConfigTreeView.Config;
using Vectir.SetupTreeView;
using Xunit;
using static Vectir.ConfigTree.Tests.ProgramHost;

namespace Vectir.ConfigTree.Tests
{
    /// <summary>
    /// What the user does in the configuration tree, through the ConfigManager methods that
    /// MainCommandBinder's commands and the tree's drag and drop call.
    /// </summary>
    [Collection("Program")]
    public class EditingTests
    {
        private readonly ProgramHost program;
        private readonly ConfigManager config;

        public EditingTests(ProgramHost program)
        {
            this.program = program;
            config = program.Config;
            program.Clear();
        }

        private ConfigNode NewGroup()
        {
            config.AddGroup();
            return config.ConfigNodes.Last();
        }

        private static string[] Names(ConfigNode parent)
        {
            return parent.SubNodes.Select(n => n.ItemName).ToArray();
        }

        [Fact]
        public void NewGroupsGetNamesNotYetUsedBesideThem()
        {
            ConfigNode first = NewGroup();
            NewGroup();
            config.AddGroup(first);
            config.AddGroup(first);
            config.AddGroup(first);

            Assert.Equal(new[] { "New Group", "New Group 0" }, config.ConfigNodes.Select(n => n.ItemName));
            Assert.Equal(new[] { "New Group", "New Group 0", "New Group 1" }, Names(first));
            Assert.Same(first, first.SubNodes[2].ParentNode);
            lock (program.Added) Assert.Equal(5, program.Added.Count);
        }

        [Fact]
        public void OnlyStandardGroupsTakeGroupsAndMacrosAndOnlyTheirOwnNodesAreRenamedOrDeleted()
        {
            ConfigNode group = NewGroup();
            ConfigNode macro = config.AddMacro(group);

            Assert.Equal(new[] { "Start Events", "Stop Events", "Commands" }, Names(macro));
            Assert.True(config.CanAddGroup(group) && config.CanAddMacro(group));
            Assert.False(config.CanAddGroup(macro.SubNodes[2]) || config.CanAddMacro(macro.SubNodes[2]));
            Assert.True(config.CanRenameItem(group) && config.CanDeleteItem(group) && config.CanRenameItem(macro) && config.CanDeleteItem(macro));
            Assert.False(config.CanRenameItem(macro.SubNodes[0]) || config.CanDeleteItem(macro.SubNodes[0]));

            config.DisableNode(group);
            Assert.False(config.CanAddGroup(group) || config.CanAddMacro(group));
            Assert.False(macro.Enabled);
        }

        [Fact]
        public void EventsGoOnCommandsOutsideMacrosAndOnAMacrosStartAndStopEvents()
        {
            ConfigNode group = NewGroup();
            ConfigNode command = program.Drop(Volume, SetupNodeType.Command, MasterUp, group);
            program.Drop(ITunes, SetupNodeType.Event, PlaybackStarted, command);
            ConfigNode macro = config.AddMacro(group);
            ConfigNode macroCommand = program.Drop(Volume, SetupNodeType.Command, MasterUp, macro.SubNodes[2]);

            Assert.True(config.CanAddEvent(command));
            Assert.True(config.CanAddEvent(macro.SubNodes[0]) && config.CanAddEvent(macro.SubNodes[1]));
            Assert.False(config.CanAddEvent(macroCommand));
            Assert.False(config.CanAddEvent(group) || config.CanAddEvent(macro.SubNodes[2]));
        }

        [Fact]
        public void CommandsFromTheSetupTreeAreNamedForTheirPlugInAndGoBeforeAMacrosRepeat()
        {
            ConfigNode commands = config.AddMacro(NewGroup()).SubNodes[2];
            ConfigNode repeat = new ConfigNode("Repeat 2", ConfigNodeType.MacroItem, commands) { MacroItemType = ConfigMacroItemType.Repeat, RepeatCount = 2 };
            commands.SubNodes.Add(repeat);
            Assert.False(config.CanAddRepeat(commands));

            ConfigNode command = program.Drop(Volume, SetupNodeType.Command, MasterUp, commands);
            Vectir.Clipboard.Clipboard.Copy(program.SetupItem(Volume, SetupNodeType.Command, MasterMute));
            config.SelectedCfgNode = commands;
            Assert.True(config.IsPasteOk(Vectir.Clipboard.Clipboard.ClipData));
            config.PasteNode(Vectir.Clipboard.Clipboard.ClipData);

            Assert.StartsWith(program.Plugins.GetPluginName(VectirInterface.PluginType.System, Volume) + ".", command.ItemName);
            Assert.Equal(Volume, command.Command.PluginID);
            Assert.Equal(MasterUp, command.Command.CommandID);
            Assert.Same(repeat, commands.SubNodes.Last());
            Assert.Equal(MasterMute, commands.SubNodes[1].Command.CommandID);
        }

        [Fact]
        public void APastedGroupIsACopyRenamedWithItsProfilesGivenNamesOfTheirOwn()
        {
            ConfigNode source = NewGroup();
            ConfigNode target = NewGroup();
            source.SubNodes.Add(new ConfigNode("Player", ConfigNodeType.RemoteProfile, source));
            ConfigNode command = program.Drop(Volume, SetupNodeType.Command, MasterUp, source);
            config.SelectedCfgNode = source;
            Assert.True(config.CanCopySelectedNode);
            Vectir.Clipboard.Clipboard.Copy(config.SelectedCfgNode);

            config.SelectedCfgNode = target;
            Assert.True(config.IsPasteOk(Vectir.Clipboard.Clipboard.ClipData));
            config.PasteNode(Vectir.Clipboard.Clipboard.ClipData);
            config.SelectedCfgNode = target;
            config.PasteNode(Vectir.Clipboard.Clipboard.ClipData);

            Assert.Equal(new[] { "ClonedNode- New Group", "ClonedNode(2)- New Group" }, Names(target));
            ConfigNode copy = target.SubNodes[0];
            Assert.Same(target, copy.ParentNode);
            Assert.Equal(new[] { "Player - copy", command.ItemName }, Names(copy));
            Assert.Equal("Player - copy(2)", target.SubNodes[1].SubNodes[0].ItemName);
            Assert.NotSame(command.Command, copy.SubNodes[1].Command);
            Assert.Equal(command.Command.CommandID, copy.SubNodes[1].Command.CommandID);

            config.SelectedCfgNode = config.AddMacro(target).SubNodes[2];
            Assert.False(config.IsPasteOk(Vectir.Clipboard.Clipboard.ClipData));
        }

        [Fact]
        public void NodesMoveUpAndDownAmongTheirSiblingsButAMacrosFoldersStay()
        {
            ConfigNode group = NewGroup();
            ConfigNode first = program.Drop(Volume, SetupNodeType.Command, MasterUp, group);
            ConfigNode macro = config.AddMacro(group);

            Assert.False(config.CanMoveItemUp(first));
            Assert.True(config.CanMoveItemDown(first));
            config.MoveItemDown(first);
            Assert.Same(macro, group.SubNodes[0]);
            config.MoveItemUp(first);
            Assert.Same(first, group.SubNodes[0]);

            Assert.False(config.CanMoveItemUp(macro.SubNodes[1]) || config.CanMoveItemDown(macro.SubNodes[1]));
        }

        [Fact]
        public void ADraggedGroupMovesIntoAnotherButNeverIntoItself()
        {
            ConfigNode outer = NewGroup();
            ConfigNode other = NewGroup();
            config.AddGroup(outer);
            ConfigNode inner = outer.SubNodes[0];

            Assert.False(config.IsDropConfigNodeOk(outer, inner));
            Assert.True(config.IsDropConfigNodeOk(outer, other));
            config.DropConfigNode(outer, other);

            Assert.Same(other, config.ConfigNodes.Single());
            Assert.Same(outer, other.SubNodes.Single());
            Assert.Same(other, outer.ParentNode);
        }
    }
}
