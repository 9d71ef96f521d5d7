using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PowerPointPlugin.DataSinkSource;
using PowerPointPlugin.Events;
using PowerPointPlugin.Commands;
using PowerPointPlugin.Control;
using PowerPointPlugin.Dialog;
using VectirInterface;
using VectirInterface.RemoteProfiles;

namespace PowerPointPlugin
{
    public class PluginInterface: IVectir
    {
        // EventHandler's to allow us to send data
        private PluginEventHandler _pluginEvent;
        private DataSourceEventHandler _dataSourceEvent;
        private PluginLogEventHandler _pluginLogEvent;

        // VECTIR Delegates
        private VectirInterface.GetSettingDelegate getSettingDelegate = null;
        private VectirInterface.SaveSettingDelegate saveSettingDelegate = null;
        private VectirInterface.DeleteSettingDelegate deleteSettingDelegate = null;
        private VectirInterface.GetMessageTranslationDelegate getTranslationDelegate = null;

        // Control
        private PowerPointController ppController = null;

        // Dialog
        PPDialog ppDialog = null;

        private bool ppAvailable;

        #region IVectirPlugin

        /// <summary>
        /// Called after proper delegates have been bound to init the plugin
        /// </summary>
        public void Initialise()
        {
            ppController = null;
            ppAvailable = IsPowerPointAvailable();
        }

        /// <summary>
        /// Called to fully close the plugin down.  SaveSetting and GetSetting delegates still work.
        /// This function is only called once during a plugin object lifecycle
        /// </summary>
        public void ClosePlugin()
        {
            if (ppController != null)
            {
                ppController.CloseController();
            }
        }

        /// <summary>
        /// Called when VECTIR is about to release an enabled plugin.  Commands and Data
        /// will no longer be passed
        /// </summary>
        public void EnablePlugin()
        {
        }

        /// <summary>
        /// Called when VECTIR is about to release a disabled plugin. Settings and Translations
        /// will no longer be available
        /// </summary>
        public void DisablePlugin()
        {

        }

        #region IVectirPlugin Properties

        /// <summary>
        /// The type of plugin being loaded. For plugins that are seen by the VECTIR user this 
        /// will be Application to a value from either the PluginType or AccessoryType Enums respectively.
        /// 
        /// If not Application, most of the Interface will be disregarded
        /// </summary>
        public PluginType TypeOfPlugin { get { return VectirInterface.PluginType.Application; } }

        /// <summary>
        /// The name of the plugin.  This is a constant value that will be bound and does not need to be translatable
        /// </summary>
        public string PluginName { get { return "PowerPoint"; } }

        /// <summary>
        /// The name of the developer for this plugin.  This is a constant value that does not need to be translatable
        /// </summary>
        public string Author { get { return "Zenrimex Technology"; } }


        /// <summary>
        /// .NET UTC release date.  Your plugin can use this value to verify that it is up-to-date
        /// </summary>
        public DateTime ReleaseDate { get { return GetBuildDateTime(); } }

        /// <summary>
        /// PluginId.   This value must be unique.  For Repository-ready plugins, please obtain one 
        /// from VECTIR.
        /// </summary>
        public int PluginID { get { return 10001; } }

        /// <summary>
        /// A 16x16 or 24x24 pixel icon to identify the plugin
        /// </summary>
        public Image Icon
        {
            get
            {
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                System.IO.Stream imageStream = asm.GetManifestResourceStream("PowerPointPlugin.Icon.png");
                System.Drawing.Bitmap pluginImage;
                using (System.Drawing.Bitmap streamImage = new System.Drawing.Bitmap(imageStream))
                {
                    pluginImage = new System.Drawing.Bitmap(streamImage);
                }

                imageStream.Dispose();

                return pluginImage;
            }
        }

        #endregion
        #region IVectirPlugin Methods

        public void ShowPluginDialog()
        {
            ppDialog = new PPDialog(getSettingDelegate, saveSettingDelegate, ppAvailable);
            ppDialog.ShowDialog();
        }

        /// <summary>
        /// Binds a VECTIR GetSettingDelegate delegate.  The BindGetSettingDelegate signature must match that of the 
        /// Vectir Method GetSetting. This will be called once, before Init() is called.
        /// </summary>
        /// <param name="getSettingDelegate">Delegate to get_setting method</param>
        public void BindGetSettingDelegate(VectirInterface.GetSettingDelegate getSettingDelegate)
        {
            this.getSettingDelegate = getSettingDelegate;
        }

        /// <summary>
        /// Binds a VECTIR SaveSettingDelegate delegate.  The BindGetSettingDelegate signature must match that of the 
        /// Vectir Method SaveSetting. This will be called once, before Init() is called.
        /// </summary>
        /// <param name="getSettingDelegate">Delegate to save_setting method</param>
        public void BindSaveSettingDelegate(VectirInterface.SaveSettingDelegate saveSettingDelegate)
        {
            this.saveSettingDelegate = saveSettingDelegate;
        }

        /// <summary>
        /// Binds a VECTIR DeleteSettingDelegate delegate.  The BindDeleteSettingDelegate signature must match that of the 
        /// Vectir Method DeleteSetting. This will be called once, before Init() is called.
        /// </summary>
        /// <param name="getSettingDelegate">Delegate to delete_Setting method</param>
        public void BindDeleteSettingDelegate(VectirInterface.DeleteSettingDelegate deleteSettingDelegate)
        {
            this.deleteSettingDelegate = deleteSettingDelegate;
        }

        /// <summary>
        /// Binds a VECTIR GetMessageTranslationDelegate delegate.  The BindGetMessageTranslationDelegate signature must match that of the 
        /// Vectir Method GetMessageTranslation. This will be called once, before Init() is called.
        /// </summary>
        /// <param name="getSettingDelegate">Delegate to delete_Setting method</param>
        public void BindGetMessageTranslationDelegate(VectirInterface.GetMessageTranslationDelegate getMessageTranslationDelegate)
        {
            this.getTranslationDelegate = getMessageTranslationDelegate;
        }

        public void BindRefreshDatasinkDelegate(VectirInterface.RefreshDatasinkDelegate refreshDatasinkDelegate)
        {
        }

        #endregion

        #region Commands

        /// <summary>
        /// The CommandGroups list translates to and from VECTIR.  The CommandGroup object stores in both a
        /// human-translatable Name and a list of Command Descriptors.  See the ITextCommandRanger or IUDPCommand
        /// plugins for the complete description
        /// </summary>
        public List<CommandGroup> CommandGroups
        {
            get { return CommandLists.CommandGroupList; }
        }

        /// <summary>
        /// Called to get the Extended Command dialog.  The extended command dialog can be a UserControl but is best
        /// represented as a PluginExtendedCommand Dialog.  This will generally call a VECTIR method on the plugin's 
        /// behalf called SetupExtendedCommand(CommandPayload) where CommandPayload is a one-element list containing
        /// an empty CommandPayload  object.
        /// 
        /// The plugin will take the result of this dialog -- should it not have been cancelled -- put that
        /// data into a CommandPayload object and return that in the list, e.g. CommandPayload{new CommandPayload(this, data, command action)}
        /// Vectir will serialize the object.  Vectir will later pass the command back through ReceiveExtendedCommand(CommandPayload)
        /// In both the Set and Receive functions, your plugin is passed itself as the first argument to Vectir. Vectir will be able to
        /// call the proper plugin instance if your plugin has multiple instances or symbols.
        /// </summary>
        /// <param name="commandID">The Type of Command. This will either be ExtendedCommandID or
        /// OverrideCommandID from Vectir</param>
        /// <returns>The plugin's Extended Command dialog or null if not-applicable</returns>
        public ExtendedCommand GetExtendedCommand(int commandID)
        {
            // no extended commands available
                return null;
        }

        /// <summary>
        /// Instructs the plugin to edit a command.  The controlling instance of VECTIR 
        /// will serialize the command argument that was passed earlier and will pass it in the 
        /// existingCommand argument.   Vectir will later pass the command back through 
        /// ReceiveExtendedCommand Method.
        ///
        /// If the plugin is interested in supporting a Configurator application or remote
        /// VECTIR profile, this function should also not return a UserControl but should return
        /// a PluginExtendedCommandDialog object.
        /// </summary>
        /// <param name="commandID">The Type of Command. This will either be ExtendedCommandID or
        /// OverrideCommandID from Vectir</param>
        /// <param name="existingCommand">The command to edit.</param>
        /// <returns></returns>
        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand)
        {
            // no extended commands available
            return null;
        }

        /// <summary>
        /// Called when a standard command has been executed.  Note that this function will be called 
        /// *each* time a command in your plugin's range is received by VECTIR, not necessarily over serial.
        /// Each command has associated with it a CommandDescriptor object that includes an EnableDelay.  VECTIR 
        /// handles the "disabling" of the command -- this function will not be called again until that point has
        /// passed.
        /// </summary>
        /// <param name="commandID">The ID of the Command. This number will have been supplied within the CommandDescriptor that defines this command</param>
        /// <returns>true if the command's been handled, false otherwise</returns>
        public bool RunStandardCommand(int commandID)
        {
            bool ret = false;
            
            if (CheckPowerPoint())
            {
                ret = ppController.RunStandardCommand(commandID);
            }

            return ret;
        }

        /// <summary>
        /// Called when an extended command has been executed. This function will be called each
        /// time an extended command in the range handled by your plugin has been received.
        /// In this case, the PluginID, the commandID and the deserialized payload have been passed  back
        /// </summary>
        /// <param name="commandID">The ID of the command. This number will have been supplied within the Extended Command dialog.
        ///  If no dialog is being used, you may choose to use this parameter to discern which function has been called.</param>
        /// <param name="payload">Deserialized Command Payload.  Define as necessary within your plugin.  Argument must be castable</param>
        /// <returns>true if the command's been handled, false otherwise</returns>
        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload)
        {
            return true;
        }
        #endregion
        #region Data

        /// <summary>
        /// The EventGroups list translates to and from VECTIR.  The EventGroup object stores in both a
        /// human-translatable Name and a list of EventDescriptor objects.  See the ITextCommandRanger or IUDPCommand
        /// plugins for the complete description
        /// </summary>
        public List<EventGroup> EventGroups
        {
            get { return EventList.EventGroupList; }
        }

        /// <summary>
        /// This is the Event Method that will be invoked by the plugin to send data to VECTIR when this plugin has been defined
        /// as a Datasource.
        /// </summary>
        public event VectirInterface.PluginEventHandler PluginEvent
        {
            add { _pluginEvent += value; }
            remove { _pluginEvent -= value; }
        }

        /// <summary>
        /// This is the Event Method that will be invoked by the plugin to send data to VECTIR when this plugin has been defined
        /// as a Data Source.
        /// </summary>
        public event VectirInterface.DataSourceEventHandler DataSourceEvent
        {
            add { _dataSourceEvent += value; }
            remove { _dataSourceEvent -= value; }
        }

        /// <summary>
        /// This is the Event Method that will be invoked by the plugin to subscribe to
        /// receive logging from VECTIR.  Check the PluginLogCategory object for information about 
        /// the NLOG configuration settings.
        /// </summary>
        public event VectirInterface.PluginLogEventHandler PluginLogEvent
        {
            add { _pluginLogEvent += value; }
            remove { _pluginLogEvent -= value; }
        }

        /// <summary>
        /// The DataSourceGroups list translates to and from VECTIR.  The DataGroup object stores in both a
        /// human-translatable Name and a list of DataDescriptor objects.  See the ITextCommandRanger or IUDPCommand
        /// plugins for the complete description
        /// </summary>
        public List<DataGroup> DataSourceGroups
        {
            get { return DataLists.DataSourceGroups; }
        }

        /// <summary>
        /// The DataSourceGroups list translates to and from VECTIR.  The DataGroup object stores in both a
        /// human-translatable Name and a list of DataDescriptor objects.  See the ITextCommandRanger or IUDPCommand
        /// plugins for the complete description
        /// </summary>
        public List<DataGroup> DataSinkGroups
        {
            get { return DataLists.DataSinkGroups; }
        }

        /// <summary>
        /// When an external program subscribes to this plugin's Data Source, the plugin may choose to 
        /// refresh its data prior to the value being set and subscribed to.
        /// </summary>
        /// <param name="dataID">The ID # of the data to be refreshed.   This number will have been supplied within the DataGroup that defines this command</param>
        /// <returns></returns>
        public bool RefreshDataSource(int dataID)
        {

            if (CheckPowerPoint())
            {
                ppController.RefreshDataSource(dataID);
            }
            return true;
        }

        /// <summary>
        /// Called when VECTIR sets boolean data on this plugin's Data Sink
        /// </summary>
        /// <param name="dataID">The ID of the Data Sink that will be set. This number will have been supplied within the DataDescriptor that defines this Data Sink</param>
        /// <param name="data">New Data to be translated to the plugin.  Program as necessary.</param>
        /// <returns>true if the data's been handled, false otherwise</returns>
        public bool SetBooleanData(int dataID, bool data)
        {
            return true;
        }

        /// <summary>
        /// Called when VECTIR sets integer data on this plugin's Data Sink
        /// </summary>
        /// <param name="dataID">The ID of the Data Sink that will be set. This number will have been supplied within the DataDescriptor that defines this Data Sink</param>
        /// <param name="data">New Data to be translated to the plugin.  Program as necessary.</param>
        /// <returns>true if the data's been handled, false otherwise</returns>
        public bool SetIntegerData(int dataID, int data)
        {
            return true;
        }

        /// <summary>
        /// Called when VECTIR sets a list of integer data on this plugin's Data Sink
        /// </summary>
        /// <param name="dataID">The ID of the Data Sink that will be set. This number will have been supplied within the DataDescriptor that defines this Data Sink</param>
        /// <param name="data">New Data to be translated to the plugin.  Program as necessary.</param>
        /// <returns>true if the data's been handled, false otherwise</returns>
        public bool SetIntegerList(int dataID, List<int> data)
        {
            return true;
        }

        /// <summary>
        /// Called when VECTIR sets string data on this plugin's Data Sink
        /// </summary>
        /// <param name="dataID">The ID of the Data Sink that will be set. This number will have been supplied within the DataDescriptor that defines this Data Sink</param>
        /// <param name="data">New Data to be translated to the plugin.  Program as necessary.</param>
        /// <returns>true if the data's been handled, false otherwise</returns>
        public bool SetStringData(int dataID, string data)
        {
            if (CheckPowerPoint())
            {
                switch (dataID)
                {
                    case DataID.LOAD_PRESENTATION_FROM_FILE:
                        ppController.LoadPresentation(data);
                        break;
                    case DataID.LOAD_SLIDE:
                        ppController.LoadSlide(data);
                        break;

                }
            }
            return true;
        }

        /// <summary>
        /// Called when VECTIR sets a list of string data on this plugin's Data Sink
        /// </summary>
        /// <param name="dataID">The ID of the Data Sink that will be set. This number will have been supplied within the DataDescriptor that defines this Data Sink</param>
        /// <param name="data">New Data to be translated to the plugin.  Program as necessary.</param>
        /// <returns>true if the data's been handled, false otherwise</returns>
        public bool SetStringList(int dataID, List<string> data)
        {
            return true;
        }

        /// <summary>
        /// Called when VECTIR sets image data on this plugin's Data Sink
        /// </summary>
        /// <param name="dataID">The ID of the Data Sink that will be set. This number will have been supplied within the DataDescriptor that defines this Data Sink</param>
        /// <param name="data">New Data to be translated to the plugin.  Program as necessary.</param>
        /// <returns>true if the data's been handled, false otherwise</returns>
        public bool SetImageData(int dataID, Image data)
        {
            return false;
        }

        public bool SetObjectData(int dataID, object dataObj)
        {
            return true;
        }
        #endregion Data

        // NEW MAINTENENCE FUNCTIONS
        /// <summary>
        /// Binds a GetProfileNames Method
        /// </summary>
        /// <param name="dlgt">Dlgt to bind</param>
        public void BindGetProfileNamesDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileNamesDelegate dlgt)
        {
        }

        /// <summary>
        /// Binds a GetProfile Method
        /// </summary>
        /// <param name="dlgt">Delegate to bind</param>
        public void BindGetProfileDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegate dlgt)
        {
        }

        public void BindGetProfileDetailsDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDetailsDelegate dlgt)
        {
        }

        public void BindGetProfileDelegateL(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegateL dlgt)
        {
        }

        public void OnRemoteDeviceEvent(RemoteDeviceEventArgs eventArgs)
        {
        }

        public event VectirInterface.PluginRemoteDeviceEventHandler PluginRemoteDeviceEvent;
        #endregion IVectirPlugin Methods

        #region PowerPoint Comms
        private void PPLogMessage(string mssg, PluginLogCategory category)
        {
            PluginLogEventArgs eventArgs = new PluginLogEventArgs(mssg, category);
            _pluginLogEvent(this, eventArgs);
        }

        private void OnPowerPointEvent(PluginEventArgs eventArgs)
        {
            _pluginEvent(this, eventArgs);
        }

        private void OnPowerPointDataEvent(DataSourceEventArgs eventArgs)
        {
            _dataSourceEvent(this, eventArgs);
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Assuming a windows machine, this will get the buildtime 
        /// </summary>
        /// <returns></returns>
        public static DateTime GetBuildDateTime()
        {
            return System.IO.File.GetLastWriteTime(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        private bool CheckPowerPoint() {
            bool canProceed = false;
            if (ppAvailable) { 
            if (ppController == null)
            {
                // lazy initalistion
                PowerPointController.PPLogDelegate logDelegate = new PowerPointController.PPLogDelegate(PPLogMessage);
                PowerPointController.PowerPointEventDelegate ppEventDelegate = new PowerPointController.PowerPointEventDelegate(OnPowerPointEvent);
                PowerPointController.PowerPointDataEventDelegate ppDataEventDelegate = new PowerPointController.PowerPointDataEventDelegate(OnPowerPointDataEvent);

                ppController = new PowerPointController(logDelegate, ppEventDelegate, ppDataEventDelegate, getSettingDelegate);
            }
            }

            if (ppController != null) { canProceed = true; }

            return canProceed;
           
        }

        private bool IsPowerPointAvailable()
        {
            bool available = false;
            
            Microsoft.Win32.RegistryKey rk = null;

            try
            {
                rk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"PowerPoint.Application\CurVer", false);
                string pversion = Convert.ToString(rk.GetValue(null));
                if (pversion.Contains("PowerPoint.Application."))
                {
                    available = true;
                }
                rk.Close();


            }
            catch (Exception e)
            {
                available = false;
            }

            return available;
        }

        #endregion
    }
}
