using System.Collections.Generic;
using System.Collections.ObjectModel;
using Vectir.ConfigTreeView;
using Vectir.ConfigTreeView.Config;
using Vectir.Plugins;
using VectirInterface;
using Xunit;

namespace Vectir.Program.Tests
{
    public class ConfigSearchTests
    {
        private static ConfigNode Add(ConfigNode parent, ConfigNode node)
        {
            parent.SubNodes.Add(node);
            return node;
        }

        private static ConfigNode Event(ConfigNode parent, int pluginId, string eventString)
        {
            ConfigNode node = Add(parent, new ConfigNode(eventString, ConfigNodeType.Event, parent));
            node.Event = new PluginEvent(pluginId, eventString, "Keyboard", PluginEventType.Standard);
            return node;
        }

        [Fact]
        public void EventNodesAreFoundByTheirEventAndPluginAtAnyDepth()
        {
            ConfigNode group = new ConfigNode("Group", ConfigNodeType.Group, null);
            ConfigNode command = Add(group, new ConfigNode("Command", ConfigNodeType.Command, group));
            ConfigNode wanted = Event(command, 20001, "F5");
            Event(command, 20002, "F5");
            ConfigNode inner = Add(group, new ConfigNode("Inner", ConfigNodeType.Group, group));
            ConfigNode macro = Add(inner, new ConfigNode("Macro", ConfigNodeType.Macro, inner));
            ConfigNode startEvents = Add(macro, new ConfigNode("Start", ConfigNodeType.Group, macro));
            ConfigNode wantedToo = Event(startEvents, 20001, "F5");
            Event(startEvents, 20001, "F6");
            ConfigSearch search = new ConfigSearch(new ObservableCollection<ConfigNode> { group });

            List<ConfigNode> found = null;
            search.FindEventNodes("F5", 20001, RemoteProfileEventType.Key, (nodes, type) => found = nodes);

            Assert.Equal(new[] { wanted, wantedToo }, found);
        }

        [Fact]
        public void ProfilesInDisabledGroupsAreNotOffered()
        {
            ConfigNode on = new ConfigNode("On", ConfigNodeType.Group, null);
            Add(on, new ConfigNode("Music", ConfigNodeType.RemoteProfile, on));
            ConfigNode off = new ConfigNode("Off", ConfigNodeType.Group, null);
            Add(off, new ConfigNode("Slides", ConfigNodeType.RemoteProfile, off));
            off.Enabled = false;
            ConfigSearch search = new ConfigSearch(new ObservableCollection<ConfigNode> { on, off });

            Assert.Equal(new[] { "Music" }, search.GetEnabledRemoteProfileNames());
            Assert.NotNull(search.GetRemoteProfileNode("Music"));
            Assert.Null(search.GetRemoteProfileNode("Slides"));
        }
    }
}
