using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using BTPhone;
using Microsoft.Win32;
using Vectir.Plugins;
using VectirInterface;
using Xunit;

namespace Bluetooth.Tests
{
    /// <summary>
    /// The plug-in as the program runs it: a PluginManager with settings and events, the profile
    /// database in a folder of the test's own (XDG_DATA_HOME), and the stand-in phone on a
    /// pseudo-terminal pair. BTDialog is driven by a timer on the thread that shows it.
    /// </summary>
    public class BluetoothHost : IDisposable
    {
        public const int BTREMOTE = 30002;

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "bt-" + Guid.NewGuid().ToString("N"));
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
        private readonly List<PluginEvent> events = new List<PluginEvent>();
        private readonly List<PluginManager> managers = new List<PluginManager>();
        private PortPair ports;
        private Phone phone;

        public BluetoothHost()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
        }

        /// <summary>
        /// The PC's end of the link, the phone on the other end.
        /// </summary>
        public string PcPort
        {
            get
            {
                if (phone == null)
                {
                    ports = new PortPair(Path.Combine(Folder, "pc"), Path.Combine(Folder, "phone"));
                    phone = new Phone(Path.Combine(Folder, "phone"));
                }
                return Path.Combine(Folder, "pc");
            }
        }

        public Phone Phone
        {
            get { return phone; }
        }

        /// <summary>
        /// Loads the plug-ins, the port to auto-open set as BTDialog and the plug-in keep it.
        /// </summary>
        public PluginManager Start(string autoOpenPort)
        {
            Registry.CurrentUser.CreateSubKey(@"Software\Vectir\Plugins\Hardware\BTRemote").SetValue("AutoOpen", autoOpenPort != null);
            if (autoOpenPort != null)
                Settings[BTREMOTE + "/COMPort"] = autoOpenPort;
            PluginManager manager = new PluginManager(new Version(1, 0));
            manager.getPluginSettingDelegate = (id, key) => Settings.ContainsKey(id + "/" + key) ? Settings[id + "/" + key] : null;
            manager.savePluginSettingDelegate = (id, key, value) => { Settings[id + "/" + key] = value; return true; };
            manager.deletePluginSettingDelegate = (id, key) => Settings.Remove(id + "/" + key);
            manager.newPluginLogEventDelegate = e => { };
            manager.newEventDelegate = e =>
            {
                lock (events)
                {
                    events.Add(e);
                    Monitor.PulseAll(events);
                }
                return true;
            };
            manager.LoadPlugins();
            manager.EnablePlugins();
            managers.Add(manager);
            return manager;
        }

        public PluginEvent NextEvent()
        {
            lock (events)
            {
                while (!events.Exists(e => e.PluginID == BTREMOTE))
                    if (!Monitor.Wait(events, 5000)) throw new TimeoutException("no event from the plug-in");
                PluginEvent next = events.Find(e => e.PluginID == BTREMOTE);
                events.Remove(next);
                return next;
            }
        }

        /// <summary>
        /// Shows the plug-in's dialog and runs the steps on its thread, each until it answers true;
        /// the last one closes the dialog.
        /// </summary>
        public static void WithDialog(PluginManager manager, params Func<bool>[] steps)
        {
            int step = 0;
            Exception failure = null;
            DateTime deadline = DateTime.Now.AddSeconds(30);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                if ((failure == null) && (DateTime.Now > deadline))
                    failure = new TimeoutException("the dialog stayed at step " + step);
                if (failure != null)
                {
                    if (Application.OpenForms.Count > 0) Application.OpenForms[Application.OpenForms.Count - 1].Close();
                }
                else if (step < steps.Length)
                {
                    try
                    {
                        if (steps[step]()) step++;
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                }
            };
            timer.Start();
            manager.ShowPluginDialog(PluginType.Hardware, BTREMOTE);
            timer.Dispose();
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
            Assert.Equal(steps.Length, step);
        }

        public static T Find<T>(string form, string name) where T : Control
        {
            return (T)Application.OpenForms[form].Controls.Find(name, true)[0];
        }

        public static bool IsOpen(string form)
        {
            return Application.OpenForms[form] != null;
        }

        /// <summary>
        /// Clicks a button of the form, showing its tab page first as a user would. The click comes
        /// after the step (Mono fires no timer inside its own tick, where a modal window would run).
        /// </summary>
        public static bool Click(string form, string button)
        {
            Button control = Find<Button>(form, button);
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
                if (parent is TabPage) ((TabControl)parent.Parent).SelectedTab = (TabPage)parent;
            control.BeginInvoke(new MethodInvoker(control.PerformClick));
            return true;
        }

        /// <summary>
        /// Closes the plug-ins, as the program does when it ends.
        /// </summary>
        public void Stop()
        {
            foreach (PluginManager manager in managers)
                manager.ClosePlugins(message => { });
            managers.Clear();
        }

        public void Dispose()
        {
            Stop();
            Registry.CurrentUser.CreateSubKey(@"Software\Vectir\Plugins\Hardware\BTRemote").SetValue("AutoOpen", false);
            if (phone != null) phone.Dispose();
            if (ports != null) ports.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
