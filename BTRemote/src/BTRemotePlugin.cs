/*
 * The mobile Bluetooth plug-in: a phone that runs the remote midlet talks to it over a serial port
 * (BTServer). The phone's profiles come from ProfileDatabase; a menu item or key the phone sends is
 * raised to the host as a plug-in event carrying the command string the database gave it, which the
 * user then binds like any other event. BTDialog picks and opens the port, shows the phone and the
 * link's activity, and edits the profiles. With its Auto-open on, the port last opened opens again
 * when the plug-in starts. Link events arrive off the UI thread, so the open dialog is updated
 * through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using Microsoft.Win32;
using VectirInterface;

namespace BTRemote
{
    public class BTRemotePlugin : IVectir
    {
        private delegate void UpdateDialogDelegate();

        private const int MAX_LOG_LINES = 40;

        // event & delegate handlers
        private PluginEventHandler pluginEvent;
        private DataSourceEventHandler dataSourceEvent;
        private PluginLogEventHandler pluginLogEvent;
        private PluginRemoteDeviceEventHandler pluginRemoteDeviceEvent;
        private GetSettingDelegate getSettingDelegate = null;
        private SaveSettingDelegate saveSettingDelegate = null;
        private DeleteSettingDelegate deleteSettingDelegate = null;
        private GetMessageTranslationDelegate getTranslationDelegate = null;

        /// <summary>
        /// Both made when first needed (a port to open, the dialog), so loading the plug-in leaves
        /// the profile file alone.
        /// </summary>
        private ProfileDatabase profileDatabase;
        private BTServer server;

        /// <summary>
        /// Non-null only while ShowPluginDialog's dialog is open.
        /// </summary>
        private BTDialog btDialog = null;

        /// <summary>
        /// The phone last connected, shown when the dialog opens; null until one sends its details.
        /// </summary>
        private ClientConnectArgs clientDetails = null;
        private bool clientConnected = false;
        private List<string> logLines = new List<string>();

        // begin IVectir interface implementation ---------------------------------------------------------------------

        public void Initialise()
        {
            // the Auto-open choice BTDialog keeps in the registry
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Vectir\Plugins\Hardware\BTRemote");
            if (Convert.ToBoolean(key.GetValue("AutoOpen")))
            {
                string portName = getSettingDelegate("COMPort");
                if (portName != null)
                {
                    OpenPort(portName);
                }
            }
            key.Close();
        }

        public void ClosePlugin()
        {
            if (server != null)
            {
                server.Close();
            }
        }

        public void EnablePlugin()
        {
            // Not currently used
        }

        public void DisablePlugin()
        {
            // Not currently used
        }

        public PluginType TypeOfPlugin
        {
            get { return PluginType.Hardware; }
        }

        public string PluginName
        {
            get { return "Mobile Bluetooth"; }
        }

        public string Author
        {
            get { return "Zenrimex Technology"; }
        }

        public DateTime ReleaseDate
        {
            get { return File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location); }
        }

        public int PluginID
        {
            get { return 30002; }
        }

        public System.Drawing.Image Icon
        {
            get { return Properties.Resources.Bluetooth; }
        }

        public void ShowPluginDialog()
        {
            // A new dialog on every call, filled with the current state before it shows; profile
            // changes reach the database through StoreProfiles (Apply or OK).
            btDialog = new BTDialog(SerialPort.GetPortNames(), Profiles.GetProfilesRecords(), Server.PortName);
            btDialog.PortChanged = new PortChangedDelegate(OpenPort);
            btDialog.ClosePort = new ClosePortDelegate(ClosePort);
            btDialog.StoreProfiles = new BTDialog.StoreProfilesDelegate(Profiles.UpdateDatabase);
            ShowClient();
            lock (logLines)
            {
                if (logLines.Count > 0) btDialog.AppendActivityText(String.Join("\r\n", logLines.ToArray()));
            }

            btDialog.ShowDialog();
            btDialog = null;
        }

        public void OnRemoteDeviceEvent(RemoteDeviceEventArgs eventArgs)
        {
            // nothing to do in this case
        }

        public void BindGetSettingDelegate(GetSettingDelegate getSettingDelegate)
        {
            this.getSettingDelegate = getSettingDelegate;
        }

        public void BindSaveSettingDelegate(SaveSettingDelegate saveSettingDelegate)
        {
            this.saveSettingDelegate = saveSettingDelegate;
        }

        public void BindDeleteSettingDelegate(DeleteSettingDelegate deleteSettingDelegate)
        {
            this.deleteSettingDelegate = deleteSettingDelegate;
        }

        public void BindGetMessageTranslationDelegate(GetMessageTranslationDelegate getMessageTranslationDelegate)
        {
            this.getTranslationDelegate = getMessageTranslationDelegate;
        }

        public void BindRefreshDatasinkDelegate(RefreshDatasinkDelegate refreshDatasinkDelegate)
        {
            // Not a datasink plugin
        }

        // The phone's commands come as events; the plug-in has no commands of its own
        public List<CommandGroup> CommandGroups
        {
            get { return null; }
        }

        public ExtendedCommand GetExtendedCommand(int commandID)
        {
            return null;
        }

        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand)
        {
            return null;
        }

        public bool RunStandardCommand(int commandID)
        {
            return true;
        }

        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload)
        {
            return true;
        }

        // The events are the command strings the profile database allocates, not a fixed list
        public List<EventGroup> EventGroups
        {
            get { return null; }
        }

        public event PluginEventHandler PluginEvent
        {
            add { pluginEvent = pluginEvent + value; }
            remove { pluginEvent = pluginEvent - value; }
        }

        public event DataSourceEventHandler DataSourceEvent
        {
            add { dataSourceEvent = dataSourceEvent + value; }
            remove { dataSourceEvent = dataSourceEvent - value; }
        }

        public event PluginLogEventHandler PluginLogEvent
        {
            add { pluginLogEvent = pluginLogEvent + value; }
            remove { pluginLogEvent = pluginLogEvent - value; }
        }

        public event PluginRemoteDeviceEventHandler PluginRemoteDeviceEvent
        {
            add { pluginRemoteDeviceEvent = pluginRemoteDeviceEvent + value; }
            remove { pluginRemoteDeviceEvent = pluginRemoteDeviceEvent - value; }
        }

        public List<DataGroup> DataSourceGroups
        {
            get { return null; }
        }

        public List<DataGroup> DataSinkGroups
        {
            get { return null; }
        }

        public bool RefreshDataSource(int dataID)
        {
            return true;
        }

        public bool SetBooleanData(int dataID, bool data)
        {
            return true;
        }

        public bool SetIntegerData(int dataID, int data)
        {
            return true;
        }

        public bool SetIntegerList(int dataID, List<int> data)
        {
            return true;
        }

        public bool SetStringData(int dataID, string data)
        {
            return true;
        }

        public bool SetStringList(int dataID, List<string> data)
        {
            return true;
        }

        public bool SetImageData(int dataID, System.Drawing.Image data)
        {
            return false;
        }

        public bool SetObjectData(int dataID, object dataObj)
        {
            return true;
        }

        public void BindGetProfileNamesDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileNamesDelegate dlgt)
        {
            // nothing to do in this case
        }

        public void BindGetProfileDetailsDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDetailsDelegate dlgt)
        {
            // nothing to do in this case
        }

        public void BindGetProfileDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegate dlgt)
        {
            // nothing to do in this case
        }

        public void BindGetProfileDelegateL(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegateL dlgt)
        {
            // nothing to do in this case
        }

        // end IVectir interface implementation -----------------------------------------------------------------------

        private ProfileDatabase Profiles
        {
            get
            {
                if (profileDatabase == null)
                {
                    profileDatabase = new ProfileDatabase();
                }
                return profileDatabase;
            }
        }

        private BTServer Server
        {
            get
            {
                if (server == null)
                {
                    server = new BTServer(Profiles);
                    server.StateChanged += new BTStateHandler(server_StateChanged);
                    server.ClientConnected += new ClientConnectHandler(server_ClientConnected);
                    server.CommandReceived += new BTCommsHandler(server_CommandReceived);
                }
                return server;
            }
        }

        /// <summary>
        /// Opens the port the dialog chose (closing any other) and remembers it for Auto-open.
        /// </summary>
        private void OpenPort(string portName)
        {
            try
            {
                Server.Open(portName);
                saveSettingDelegate("COMPort", portName);
            }
            catch (Exception e)
            {
                Log("Unable to open " + portName + " - " + e.Message);
                LogMessage("Unable to open " + portName + " - " + e.Message, PluginLogCategory.Error);
            }
            UpdateDialog(ShowPortState);
        }

        private void ClosePort()
        {
            Server.Close();
            UpdateDialog(ShowPortState);
        }

        private void server_StateChanged(object sender, BTStateArgs e)
        {
            if (e.State == BTState.OBEX_connect)
            {
                clientConnected = true;
            }
            else if ((e.State == BTState.OBEX_disconnect) || (e.State == BTState.Offline))
            {
                clientConnected = false;
            }
            Log(e.Message);
            UpdateDialog(ShowClient);
        }

        private void server_ClientConnected(object sender, ClientConnectArgs e)
        {
            clientDetails = e;
            Log("Phone " + e.DeviceName + " (" + e.DeviceAddress + ")");
            UpdateDialog(ShowClient);
        }

        private void server_CommandReceived(object sender, BTCommsArgs e)
        {
            if ((btDialog != null) && btDialog.ShowCommands)
            {
                Log("Command " + e.Message);
            }
            if (pluginEvent != null)
            {
                pluginEvent(this, new PluginEventArgs(e.Message));
            }
        }

        /// <summary>
        /// Keeps the last MAX_LOG_LINES lines, and shows the new one in the open dialog.
        /// </summary>
        private void Log(string message)
        {
            string line = DateTime.Now.ToLongTimeString() + " => " + message;
            lock (logLines)
            {
                logLines.Add(line);
                if (logLines.Count > MAX_LOG_LINES) logLines.RemoveAt(0);
            }
            UpdateDialog(delegate { btDialog.AppendActivityText(line); });
        }

        /// <summary>
        /// Runs the update on the open dialog's thread; with no dialog shown, it waits for the next
        /// ShowPluginDialog, which shows the current state.
        /// </summary>
        private void UpdateDialog(UpdateDialogDelegate update)
        {
            BTDialog dialog = btDialog;
            if ((dialog != null) && dialog.IsHandleCreated)
            {
                dialog.BeginInvoke(new UpdateDialogDelegate(delegate { if (btDialog == dialog) update(); }));
            }
        }

        private void ShowPortState()
        {
            btDialog.SetCOMPortState(Server.PortName != null);
        }

        private void ShowClient()
        {
            btDialog.SetClientConnected(clientConnected);
            if (clientDetails != null)
            {
                btDialog.DeviceName = clientDetails.DeviceName;
                btDialog.BTAddress = clientDetails.DeviceAddress;
                btDialog.MidletVersion = clientDetails.SoftwareVersion;
                btDialog.MIDPVersion = clientDetails.MIDPVersion;
                btDialog.ScreenDimensions = clientDetails.ScreenSize.Width + "x" + clientDetails.ScreenSize.Height;
            }
        }

        private void LogMessage(String mssg, PluginLogCategory category)
        {
            if (pluginLogEvent != null)
            {
                pluginLogEvent(this, new PluginLogEventArgs(mssg, category));
            }
        }
    }
}
