using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Vectir.Plugins;
using VectirInterface;
using Xunit;

namespace SystemPlugins.Tests
{
    /// <summary>
    /// The program's side of the plug-in host: its settings store, the delegates it sets on the
    /// PluginManager.
    /// </summary>
    internal class Host : IDisposable
    {
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();

        public readonly PluginManager Manager = new PluginManager(new Version(1, 0));

        public Host()
        {
            Manager.getPluginSettingDelegate = (pluginID, key) => { lock (settings) { string value; return settings.TryGetValue(pluginID + "/" + key, out value) ? value : null; } };
            Manager.savePluginSettingDelegate = (pluginID, key, value) => { Set(pluginID, key, value); return true; };
            Manager.deletePluginSettingDelegate = (pluginID, key) => { lock (settings) return settings.Remove(pluginID + "/" + key); };
            Manager.getMessageTranslationDelegate = key => key;
            Manager.newEventDelegate = e => true;
            Manager.newPluginLogEventDelegate = e => { };
            Manager.dataWrapperDelegate = data => true;
        }

        public void Set(int pluginID, string key, string value)
        {
            lock (settings)
                settings[pluginID + "/" + key] = value;
        }

        public string Get(int pluginID, string key)
        {
            return Manager.getPluginSettingDelegate(pluginID, key);
        }

        public void Load()
        {
            Manager.LoadPlugins();
            Manager.EnablePlugins();
        }

        public void Dispose()
        {
            Manager.ClosePlugins(message => { });
        }

        public static void WaitUntil(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                Thread.Sleep(2);
            }
        }
    }
}
