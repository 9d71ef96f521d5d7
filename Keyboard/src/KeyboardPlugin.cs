/*
 * The keyboard plug-in's entry: its identity and its settings box (an About page). Its files hold
 * no settings, commands, events or data, so it offers none.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using VectirInterface;
using VectirInterface.RemoteProfiles;

namespace Keyboard
{
    public class KeyboardPlugin : IVectir
    {
        public void Initialise() { }
        public void ClosePlugin() { }
        public void EnablePlugin() { }
        public void DisablePlugin() { }

        public PluginType TypeOfPlugin { get { return PluginType.System; } }
        public string PluginName { get { return "Keyboard"; } }
        public string Author { get { return "Sample Software Ltd"; } }
        public DateTime ReleaseDate { get { return System.IO.File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location); } }
        public int PluginID { get { return 20001; } }

        public Image Icon
        {
            get
            {
                ResourceManager rm = new ResourceManager("Keyboard.ResourceImg", Assembly.GetExecutingAssembly());
                return (Bitmap)rm.GetObject("icon-48x48");
            }
        }

        public void ShowPluginDialog()
        {
            new KeyboardPluginDialog().ShowDialog();
        }

        public void OnRemoteDeviceEvent(RemoteDeviceEventArgs eventArgs) { }

        public void BindGetSettingDelegate(GetSettingDelegate getSettingDelegate) { }
        public void BindSaveSettingDelegate(SaveSettingDelegate saveSettingDelegate) { }
        public void BindDeleteSettingDelegate(DeleteSettingDelegate deleteSettingDelegate) { }
        public void BindGetMessageTranslationDelegate(GetMessageTranslationDelegate getMessageTranslationDelegate) { }
        public void BindRefreshDatasinkDelegate(RefreshDatasinkDelegate refreshDatasinkDelegate) { }
        public void BindGetProfileNamesDelegate(RemoteProfile.GetProfileNamesDelegate dlgt) { }
        public void BindGetProfileDetailsDelegate(RemoteProfile.GetProfileDetailsDelegate dlgt) { }
        public void BindGetProfileDelegate(RemoteProfile.GetProfileDelegate dlgt) { }
        public void BindGetProfileDelegateL(RemoteProfile.GetProfileDelegateL dlgt) { }

        public List<CommandGroup> CommandGroups { get { return null; } }
        public ExtendedCommand GetExtendedCommand(int commandID) { return null; }
        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand) { return null; }
        public bool RunStandardCommand(int commandID) { return false; }
        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload) { return false; }

        public List<EventGroup> EventGroups { get { return null; } }
        public event PluginEventHandler PluginEvent;
        public event DataSourceEventHandler DataSourceEvent;
        public event PluginLogEventHandler PluginLogEvent;
        public event PluginRemoteDeviceEventHandler PluginRemoteDeviceEvent;

        public List<DataGroup> DataSourceGroups { get { return null; } }
        public List<DataGroup> DataSinkGroups { get { return null; } }
        public bool RefreshDataSource(int dataID) { return false; }
        public bool SetBooleanData(int dataID, bool data) { return false; }
        public bool SetIntegerData(int dataID, int data) { return false; }
        public bool SetIntegerList(int dataID, List<int> data) { return false; }
        public bool SetStringData(int dataID, string data) { return false; }
        public bool SetStringList(int dataID, List<string> data) { return false; }
        public bool SetImageData(int dataID, Image data) { return false; }
        public bool SetObjectData(int dataID, object dataObj) { return false; }
    }
}
