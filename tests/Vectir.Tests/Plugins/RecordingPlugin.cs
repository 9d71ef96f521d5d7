using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using VectirInterface;
using VectirInterface.RemoteProfiles;

namespace Vectir.Tests.Plugins
{
    /// <summary>A test plug-in that records what the host asks of it.</summary>
    public class RecordingPlugin : IVectir
    {
        public readonly List<string> Calls = new List<string>();
        public readonly AutoResetEvent Called = new AutoResetEvent(false);
        public int Delay;

        private bool Record(string call)
        {
            Thread.Sleep(Delay);
            lock (Calls) Calls.Add(call);
            Called.Set();
            return true;
        }

        public void RaiseEvent(PluginEventArgs e) { PluginEvent(this, e); }
        public void RaiseData(DataSourceEventArgs e) { DataSourceEvent(this, e); }

        public void Initialise() { }
        public void ClosePlugin() { }
        public void EnablePlugin() { }
        public void DisablePlugin() { }
        public PluginType TypeOfPlugin { get { return PluginType.Other; } }
        public string PluginName { get { return "Recorder"; } }
        public string Author { get { return "tests"; } }
        public DateTime ReleaseDate { get { return DateTime.MinValue; } }
        public int PluginID { get { return 40001; } }
        public Image Icon { get { return null; } }
        public void ShowPluginDialog() { }
        public void OnRemoteDeviceEvent(RemoteDeviceEventArgs eventArgs) { }
        public void BindGetSettingDelegate(GetSettingDelegate d) { }
        public void BindSaveSettingDelegate(SaveSettingDelegate d) { }
        public void BindDeleteSettingDelegate(DeleteSettingDelegate d) { }
        public void BindGetMessageTranslationDelegate(GetMessageTranslationDelegate d) { }
        public void BindRefreshDatasinkDelegate(RefreshDatasinkDelegate d) { }
        public List<CommandGroup> CommandGroups { get { return new List<CommandGroup>(); } }
        public ExtendedCommand GetExtendedCommand(int commandID) { return null; }
        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand) { return null; }
        public bool RunStandardCommand(int commandID) { return Record("standard " + commandID); }
        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload) { return Record("extended " + commandID + " " + payload[0].StringData); }
        public List<EventGroup> EventGroups { get { return new List<EventGroup>(); } }
        public event PluginEventHandler PluginEvent;
        public event DataSourceEventHandler DataSourceEvent;
        public event PluginLogEventHandler PluginLogEvent;
        public event PluginRemoteDeviceEventHandler PluginRemoteDeviceEvent;
        public List<DataGroup> DataSourceGroups { get { return new List<DataGroup>(); } }
        public List<DataGroup> DataSinkGroups { get { return new List<DataGroup>(); } }
        public bool RefreshDataSource(int dataID) { return true; }
        public bool SetBooleanData(int dataID, bool data) { return Record("bool " + dataID + " " + data); }
        public bool SetIntegerData(int dataID, int data) { return Record("int " + dataID + " " + data); }
        public bool SetIntegerList(int dataID, List<int> data) { return Record("ints " + dataID); }
        public bool SetStringData(int dataID, string data) { return Record("string " + dataID + " " + data); }
        public bool SetStringList(int dataID, List<string> data) { return Record("strings " + dataID); }
        public bool SetImageData(int dataID, Image data) { return Record("image " + dataID + " " + data.Width + "x" + data.Height); }
        public bool SetObjectData(int dataID, object dataObj) { return Record("object " + dataID); }
        public void BindGetProfileNamesDelegate(RemoteProfile.GetProfileNamesDelegate dlgt) { }
        public void BindGetProfileDetailsDelegate(RemoteProfile.GetProfileDetailsDelegate dlgt) { }
        public void BindGetProfileDelegate(RemoteProfile.GetProfileDelegate dlgt) { }
        public void BindGetProfileDelegateL(RemoteProfile.GetProfileDelegateL dlgt) { }

        /// <summary>Waits until the plug-in has recorded the given number of calls.</summary>
        public List<string> WaitFor(int count)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < end)
            {
                lock (Calls)
                    if (Calls.Count >= count)
                        return new List<string>(Calls);
                Called.WaitOne(100);
            }
            lock (Calls) return new List<string>(Calls);
        }
    }
}
