/*
 * The volume plug-in: volume up, volume down, mute and preset commands on the master and wave
 * channels, up and down by the channel's step size setting (MasterStepSize, WaveStepSize), carried
 * out by an IVolumeControl backend; the master volume level is its data source. A command's ID is
 * its channel's number times 100 plus its VolumeCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using VectirInterface;
using VectirInterface.RemoteProfiles;

namespace VolumeControl
{
    public class VolumePlugin : IVectir
    {
        #region Private Data

        private const int DefaultEnableDelay = 300;

        private GetSettingDelegate getSettingDelegate;
        private SaveSettingDelegate saveSettingDelegate;

        private IVolumeControl volumeControl;

        #endregion Private Data

        #region Plugin Lifetime

        public void Initialise()
        {
            if (getSettingDelegate("MasterStepSize") == null)
                saveSettingDelegate("MasterStepSize", "4");

            if (getSettingDelegate("WaveStepSize") == null)
                saveSettingDelegate("WaveStepSize", "4");

            volumeControl = new EndpointVolumeControl();

            if (!volumeControl.Initialise(new VolumeEventDelegate(OnVolumeEvent)))
            {
                LogMessage("Volume plugin found no audio output device", PluginLogCategory.Warning);
                volumeControl = null;
            }
        }

        public void ClosePlugin()
        {
            if (volumeControl != null)
                volumeControl.Close();
        }

        public void EnablePlugin()
        {
        }

        public void DisablePlugin()
        {
        }

        #endregion Plugin Lifetime

        #region Plugin Details

        public PluginType TypeOfPlugin { get { return PluginType.System; } }

        public string PluginName { get { return "Volume Control"; } }

        public string Author { get { return "Example Software"; } }

        public DateTime ReleaseDate { get { return System.IO.File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location); } }

        public int PluginID { get { return 20002; } }

        public Image Icon
        {
            get
            {
                ResourceManager tmpRm = new ResourceManager("VolumeControl.ResourceImg", Assembly.GetExecutingAssembly());
                return (Bitmap)tmpRm.GetObject("Speaker48x48");
            }
        }

        public void ShowPluginDialog()
        {
            VolumePluginDialog dialog = new VolumePluginDialog(getSettingDelegate, new VolumePluginDialog.SaveDialogSettingDelegate(OnDialogSettingChanged));
            dialog.ShowDialog();
        }

        public void OnRemoteDeviceEvent(RemoteDeviceEventArgs eventArgs)
        {
        }

        #endregion Plugin Details

        #region Binding functions

        public void BindGetSettingDelegate(GetSettingDelegate getSettingDelegate)
        {
            this.getSettingDelegate = getSettingDelegate;
        }

        public void BindSaveSettingDelegate(SaveSettingDelegate saveSettingDelegate)
        {
            this.saveSettingDelegate = saveSettingDelegate;
        }

        public void BindDeleteSettingDelegate(DeleteSettingDelegate deleteSettingDelegate) { }
        public void BindGetMessageTranslationDelegate(GetMessageTranslationDelegate getMessageTranslationDelegate) { }
        public void BindRefreshDatasinkDelegate(RefreshDatasinkDelegate refreshDatasinkDelegate) { }
        public void BindGetProfileNamesDelegate(RemoteProfile.GetProfileNamesDelegate dlgt) { }
        public void BindGetProfileDetailsDelegate(RemoteProfile.GetProfileDetailsDelegate dlgt) { }
        public void BindGetProfileDelegate(RemoteProfile.GetProfileDelegate dlgt) { }
        public void BindGetProfileDelegateL(RemoteProfile.GetProfileDelegateL dlgt) { }

        #endregion Binding functions

        #region Commands

        public List<CommandGroup> CommandGroups
        {
            get
            {
                return new List<CommandGroup> { ChannelCommands(VolumeChannel.Master), ChannelCommands(VolumeChannel.Wave) };
            }
        }

        public ExtendedCommand GetExtendedCommand(int commandID)
        {
            return EditExtendedCommand(commandID, null);
        }

        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand)
        {
            if (volumeControl == null || commandID % 100 != (int)VolumeCommand.Preset)
                return null;

            return volumeControl.GetPresetVolumeCommand((VolumeChannel)(commandID / 100), existingCommand);
        }

        public bool RunStandardCommand(int commandID)
        {
            if (volumeControl == null)
                return false;

            VolumeChannel channel = (VolumeChannel)(commandID / 100);

            switch ((VolumeCommand)(commandID % 100))
            {
                case VolumeCommand.Increase:
                    volumeControl.AdjustVolumeUp(channel, StepSize(channel));
                    return true;
                case VolumeCommand.Decrease:
                    volumeControl.AdjustVolumeDown(channel, StepSize(channel));
                    return true;
                case VolumeCommand.Mute:
                    volumeControl.MuteVolume(channel);
                    return true;
            }

            return false;
        }

        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload)
        {
            if (volumeControl == null || commandID % 100 != (int)VolumeCommand.Preset)
                return false;

            volumeControl.PreSetVolumeCommand((VolumeChannel)(commandID / 100), payload);
            return true;
        }

        #endregion Commands

        #region Events, Data Sources and Sinks

        public List<EventGroup> EventGroups { get { return null; } }

        public event PluginEventHandler PluginEvent;
        public event DataSourceEventHandler DataSourceEvent;
        public event PluginLogEventHandler PluginLogEvent;
        public event PluginRemoteDeviceEventHandler PluginRemoteDeviceEvent;

        public List<DataGroup> DataSourceGroups
        {
            get
            {
                return new List<DataGroup>
                {
                    new DataGroup("Volume", new List<DataDescriptor>
                    {
                        new DataDescriptor((int)VolumeChannel.Master, "Master Volume", "The master volume level. Range 0 - 100%, 0 when muted", typeof(int))
                    })
                };
            }
        }

        public List<DataGroup> DataSinkGroups { get { return null; } }

        public bool RefreshDataSource(int dataID)
        {
            if (volumeControl == null)
                return false;

            volumeControl.RefreshDataSource(dataID);
            return true;
        }

        public bool SetBooleanData(int dataID, bool data) { return false; }
        public bool SetIntegerData(int dataID, int data) { return false; }
        public bool SetIntegerList(int dataID, List<int> data) { return false; }
        public bool SetStringData(int dataID, string data) { return false; }
        public bool SetStringList(int dataID, List<string> data) { return false; }
        public bool SetImageData(int dataID, Image data) { return false; }
        public bool SetObjectData(int dataID, object dataObj) { return false; }

        #endregion Events, Data Sources and Sinks

        #region Private Functions

        private static CommandGroup ChannelCommands(VolumeChannel channel)
        {
            int id = (int)channel * 100;
            string name = channel.ToString().ToLower();

            return new CommandGroup(channel.ToString() + " Volume", new List<CommandDescriptor>
            {
                new CommandDescriptor(id + (int)VolumeCommand.Increase, "Volume Up", "Raises the " + name + " volume by its step size", CommandType.Standard, DefaultEnableDelay),
                new CommandDescriptor(id + (int)VolumeCommand.Decrease, "Volume Down", "Lowers the " + name + " volume by its step size", CommandType.Standard, DefaultEnableDelay),
                new CommandDescriptor(id + (int)VolumeCommand.Mute, "Mute", "Mutes the " + name + " volume, or unmutes it", CommandType.Standard, DefaultEnableDelay),
                new CommandDescriptor(id + (int)VolumeCommand.Preset, "Preset Volume", "Sets the " + name + " volume to a level chosen when the command is set up", CommandType.Extended, DefaultEnableDelay)
            });
        }

        /// <summary>
        /// Read at each command, so what the dialog saved is used from the next command on.
        /// </summary>
        private int StepSize(VolumeChannel channel)
        {
            int step;
            return int.TryParse(getSettingDelegate(channel == VolumeChannel.Wave ? "WaveStepSize" : "MasterStepSize"), out step) ? step : 4;
        }

        private void OnVolumeEvent(DataSourceEventArgs evArgs)
        {
            DataSourceEventHandler handler = DataSourceEvent;
            if (handler != null)
                handler(this, evArgs);
        }

        private void OnDialogSettingChanged(string key, string value)
        {
            saveSettingDelegate(key, value);
        }

        private void LogMessage(string mssg, PluginLogCategory category)
        {
            PluginLogEventHandler handler = PluginLogEvent;
            if (handler != null)
                handler(this, new PluginLogEventArgs(mssg, category));
        }

        #endregion Private Functions
    }
}
