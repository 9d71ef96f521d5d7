using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Vectir.Plugins;
using VectirInterface;

namespace USBUIRT.Tests
{
    /// <summary>
    /// The plug-in host as the program joins it, with settings, events and log kept in memory, in an application
    /// domain of its own whose base folder ends in a separator, as the program's does.
    /// </summary>
    public class PluginHost : MarshalByRefObject
    {
        public static PluginHost Create(string programFolder, out AppDomain domain)
        {
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = programFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar };
            domain = AppDomain.CreateDomain("plug-in host", null, setup);
            return (PluginHost)domain.CreateInstanceAndUnwrap(typeof(PluginHost).Assembly.FullName, typeof(PluginHost).FullName);
        }

        public const int USBUIRT = 30001;

        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private readonly List<string> received = new List<string>();
        private PluginManager manager;

        public PluginHost()
        {
            // WPF does not exist under Mono, and the plug-in holds its dialogs in fields. Mono fails the first load of a
            // WPF window type only, so once that is spent the plug-in can be created; its dialogs are never shown here.
            try
            {
                Type.GetType("Vectir.ControlLib.Controls.VectirWindow, Vectir.ControlLib", true);
            }
            catch (Exception)
            {
            }

            // the first receive would otherwise start a one-off version read over the network
            settings["connectStr"] = "true";
        }

        public void SetSetting(string key, string value)
        {
            lock (settings) settings[key] = value;
        }

        public string GetSetting(string key)
        {
            string value;
            lock (settings) return settings.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>Loads and enables every plug-in; true when the USB-UIRT plug-in is among the hardware plug-ins.</summary>
        public bool Load()
        {
            manager = new PluginManager(new Version(4, 0));
            manager.getPluginSettingDelegate = (id, key) => id == USBUIRT ? GetSetting(key) : null;
            manager.savePluginSettingDelegate = (id, key, value) => { if (id == USBUIRT) SetSetting(key, value); return true; };
            manager.deletePluginSettingDelegate = (id, key) => true;
            manager.getMessageTranslationDelegate = key => key;
            manager.newEventDelegate = e => Record(e.PluginID + " " + e.EventString);
            manager.newPluginLogEventDelegate = e => Record(e.PluginID + " log " + e.Message);
            manager.LoadPlugins();
            manager.EnablePlugins();
            return manager.HardwarePlugins.Exists(wr => wr.Plugin.PluginID == USBUIRT && wr.Plugin.PluginName == "USB-UIRT");
        }

        /// <summary>Runs "Send IR" as a command bound to a key.</summary>
        public void SendIR(string code, int repeatCount)
        {
            PluginCommand command = new PluginCommand(USBUIRT, 0, PluginType.Hardware, CommandType.Extended, ContextMenuCommandType.Undefined);
            command.Payload = new List<CommandPayload> { new CommandPayload { StringData = code, IntegerData = repeatCount } };
            manager.RunCommand(command, RemoteProfileEventType.Key);
        }

        public void Close()
        {
            manager.ClosePlugins(message => { });
        }

        /// <summary>Waits up to ten seconds for an event or log line that contains the text; returns all of them that do.</summary>
        public List<string> WaitFor(string text)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            List<string> found;
            do
            {
                lock (received) found = received.FindAll(line => line.Contains(text));
                if (found.Count > 0) break;
                Thread.Sleep(50);
            } while (DateTime.Now < end);
            return found;
        }

        private bool Record(string line)
        {
            lock (received) received.Add(line);
            return true;
        }
    }
}
