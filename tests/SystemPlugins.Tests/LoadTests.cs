using System.Linq;
using Vectir.Plugins;
using Xunit;

namespace SystemPlugins.Tests
{
    public class LoadTests
    {
        [Fact]
        public void TheSystemPluginsLoadFromTheSystemFolderAndSaveTheirDialogsDefaults()
        {
            using (Host host = new Host())
            {
                host.Load();

                PluginWrapper[] plugins = host.Manager.SystemPlugins.Where(p => p.Plugin.PluginID >= 20000 && p.Plugin.PluginID <= 20003).OrderBy(p => p.Plugin.PluginID).ToArray();
                Assert.Equal(new[] { "Windows Control", "Keyboard", "Volume Control", "Mouse" }, plugins.Select(p => p.Plugin.PluginName));
                Assert.All(plugins, p => Assert.Equal(48, p.Plugin.Icon.Width));

                Assert.Equal("4", host.Get(20002, "MasterStepSize"));
                Assert.Equal("4", host.Get(20002, "WaveStepSize"));
                Assert.Equal(new[] { "60", "1", "7", "MobilePhone" }, new[] { "CursorAcceleration", "CursorStepSize", "AccelEnableDelay", "ControlMode" }.Select(key => host.Get(20003, key)));
            }
        }
    }
}
