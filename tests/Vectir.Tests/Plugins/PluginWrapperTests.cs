using System.Collections.Generic;
using System.Drawing;
using Vectir.Plugins;
using VectirInterface;
using Xunit;

namespace Vectir.Tests.Plugins
{
    public class PluginWrapperTests
    {
        [Fact]
        public void CommandsRunInOrderWithTheirPayloadAndKeyReleasedFlag()
        {
            RecordingPlugin plugin = new RecordingPlugin { Delay = 50 };
            PluginWrapper wrapper = new PluginWrapper(plugin);

            wrapper.RunCommand(new PluginCommand(40001, 7, PluginType.Other, CommandType.Standard, ContextMenuCommandType.Undefined));
            PluginCommand extended = new PluginCommand(40001, 8, PluginType.Other, CommandType.Extended, ContextMenuCommandType.Undefined);
            extended.Payload = new List<CommandPayload> { new CommandPayload { StringData = "code" } };
            wrapper.RunCommand(extended);
            wrapper.RunCommand(new PluginCommand(40001, 9, PluginType.Other, CommandType.Standard, ContextMenuCommandType.Undefined) { KeyReleased = true });

            Assert.Equal(new[] { "standard 7", "extended 8 code", "standard " + (9 | CommandPayload.KEY_RELEASED_FLAG) }, plugin.WaitFor(3));
        }

        [Fact]
        public void DataGoesToTheSinkOfItsType()
        {
            RecordingPlugin plugin = new RecordingPlugin { Delay = 50 };
            PluginWrapper wrapper = new PluginWrapper(plugin);

            wrapper.SetData(new DataSourceDataWrapper(1, 42), 5);
            wrapper.SetData(new DataSourceDataWrapper(1, "text"), 6);
            wrapper.SetData(new DataSourceDataWrapper(1, (Image)new Bitmap(40, 20)), 7);

            Assert.Equal(new[] { "int 5 42", "string 6 text", "image 7 40x20" }, plugin.WaitFor(3));
        }

        [Fact]
        public void PluginEventsReachTheHostWithThePluginIdentity()
        {
            RecordingPlugin plugin = new RecordingPlugin();
            PluginWrapper wrapper = new PluginWrapper(plugin);
            PluginEvent received = null;
            DataSourceEventArgs data = null;
            wrapper.newEventDelegate = e => { received = e; return true; };
            wrapper.dataSourceDelegate = e => { data = e; return true; };

            plugin.RaiseEvent(new PluginEventArgs("Play"));
            plugin.RaiseData(new DataSourceEventArgs(3, true));

            Assert.Equal("Play", received.EventString);
            Assert.Equal(40001, received.PluginID);
            Assert.Equal("Recorder", received.PluginName);
            Assert.Equal(40001, data.PluginID);
        }
    }
}
