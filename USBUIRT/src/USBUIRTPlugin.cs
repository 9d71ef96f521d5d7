/*
 * Implements the host's plugin interface for a USB IR transceiver. It creates the device
 * controller at start-up and whenever the USB monitor reports the device plugged in, and drops the
 * controller on unplug. Received codes are forwarded to the host as plugin events. The one
 * extended command learns a code through SendIRCmndDialog and replays it a stored number of times.
 * Device and USB callbacks arrive off the UI thread, so log, status and capture results are
 * marshalled onto the open dialog's Dispatcher. Settings go only through bound delegates, so the
 * Bind methods must run before Initialise.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using Vectir.ControlLib.Controls;
using System.Reflection;
using System.IO;
using VectirInterface;
using USBUIRT.Control;
using USBUIRT.Dialog;
using USBUIRT.Commands;


namespace USBUIRT
{
    // USB-UIRT control support
    public class USBUIRTPlugin : IVectir
    {

        /// <summary>
        /// Signature for passing a learn result onto the send-command dialog's thread through
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void DialogCaptureStatusDelegate(bool cancelled, string capturedCode, string error);

        private delegate void UpdateClientLogDelegate(string logStr);

        /// <summary>
        /// Used with BeginInvoke, which runs ReadDeviceVersion on a thread-pool thread.
        /// </summary>
        private delegate void ReadDeviceVersionDelegate();

        /// <summary>
        /// Signature for pushing online state and device info onto the settings dialog's thread.
        /// </summary>
        private delegate void UpdateControllerStatusDelegate(bool isOnline, DeviceInfo info);


        // event & delegate handlers
        private PluginEventHandler pluginEvent;

        private DataSourceEventHandler dataSourceEvent;

        private PluginLogEventHandler pluginLogEvent;
        private GetSettingDelegate getSettingDelegate = null;
        private SaveSettingDelegate saveSettingDelegate = null;
        private DeleteSettingDelegate deleteSettingDelegate = null;
        private GetMessageTranslationDelegate getTranslationDelegate = null;
        
        /// <summary>
        /// Rolling activity log with the newest line last and lines separated by "\r\n". It starts
        /// empty, not null, because UpdateDialogStatus reads its Length.
        /// </summary>
        private string logStr = "";

        private readonly object logLock = new object();

        /// <summary>
        /// The device controller. It stays null when the driver check fails or initialisation
        /// throws before creation, and it is set back to null on unplug and close, so most paths
        /// test it before use.
        /// </summary>
        private Controller mc = null;

        private static LearnCompletedEventArgs learnCompletedEventArgs;

        /// <summary>
        /// Counts the lines in logStr; once trimming starts it stays at 40.
        /// </summary>
        private int logLineCntr = 0;

        /// <summary>
        /// Non-null only while ShowPluginDialog's modal dialog is open; log and online updates are
        /// pushed to the UI only in that window.
        /// </summary>
        private UsbuirtDialog usbuirtDlg = null;

        private UpdateClientLogDelegate updatelogDelegate = null;
        
        private UpdateControllerStatusDelegate updateStatusDelegate = null;

        private USBEventMonitor USBMonitor = null;

        private DialogCaptureStatusDelegate dialogCaptureStatusDelegate;

        /// <summary>
        /// Set only while GetExtendedCommand or EditExtendedCommand shows a send-command dialog, so
        /// mc_LearnCompleted knows whether anyone is waiting for a learned code.
        /// </summary>
        private SendIRCmndDialog irCmndDlg;

        /// <summary>
        /// True until the first code is received after first use; that receive then starts the
        /// one-off background version read.
        /// </summary>
        private bool connectStrEnabled;

        // begin IVectir interface implementation ---------------------------------------------------------------------

        public void Initialise()
        {
            // Missing blink settings are saved as "true", so later comparisons with "true" find a
            // stored value on first run.
            String txBlinkSetting = getSettingDelegate("TxBlink");
            if (txBlinkSetting == null)
            {
                saveSettingDelegate("TxBlink", "true");
            }

            String rxBlinkSetting = getSettingDelegate("RxBlink");
            if (rxBlinkSetting == null)
            {
                saveSettingDelegate("RxBlink", "true");
            }

            // connectStr records whether the version read has happened. On first run it is null
            // and is saved as "false". The value "false" arms connectStrEnabled, and mc_Received
            // later stores "true".
            String connectStr = getSettingDelegate("connectStr");
            connectStrEnabled = false;
            if (connectStr == null)
            {
                // upon first use, let program read the version information
                connectStr = "false";
                saveSettingDelegate("connectStr", "false");
            }

            if (connectStr == "false")
            {
                // reads version resource if this is first time
                connectStrEnabled = true;
            }

            // The controller is created before the USB monitor, so a device already plugged in is
            // picked up now; later plug events go through USBUIRTStateChanged.
            InitController();

            // create & initialize our USB Monitor, this class will notify us of USB Changes and can be used to cleanup events by correctly unregistering us as a listener
            USBMonitor = new USBEventMonitor();

            // Delegate handler allows our USB Monitor class to inform us of a change in the devices state
            USBMonitor.USBStateChanged = new USBStateChangeDelegate(this.USBUIRTStateChanged);

        }  // End function Initialise

        public void ClosePlugin()
        {

            if (mc != null)
            {
                // Unhooking Received stops received codes from reaching the host after close.
                mc.Received -= new Controller.ReceivedEventHandler(mc_Received);
                mc.Dispose();
                mc = null;
            }

            // very important - allow class instance pointers to be disposed of, also unregister us as a listener for usb device events
            if (USBMonitor != null)
            {
                // CleanUp unregisters the USB listener so USBUIRTStateChanged is no longer called.
                USBMonitor.CleanUp();
                USBMonitor = null;
            }

        }  // end function ClosePlugin

        public void EnablePlugin()
        {
            // Not currently used
        }  // end function EnablePlugin

        public void DisablePlugin()
        {
            // Not currently used
        }  // end function DisablePlugin

        // Returns PluginType.Hardware since we want to recieve and transmit IR codes
        public PluginType TypeOfPlugin
        {

            get
            {
                // Our plugin is an input plugin (RS-232 Control, IR Capture etc)
                return PluginType.Hardware;
            }
        }  // End property TypeOfPlugin

        public string PluginName
        {

            get
            {
                return "USB-UIRT";
            }
        }  // End property PluginName
        
        public string Author
        {
            get
            {
                return "Zenrimex Technology";
            }
        }  // End propeery Author
       
        public DateTime ReleaseDate
        {

            get
            {
                // Derived from the assembly file's timestamp rather than a fixed value; see
                // GetBuildDateTime.
                return GetBuildDateTime();
            }
        }

        public int PluginID
        {
            /* PluginID must be unique and cannot have a value of zero. Match our PluginID with our device ID number
             *  USB-UIRT DeviceID = 30001
            */
            get
            {
                return 30001;
            }
        }  // End property PluginID

        public System.Drawing.Image Icon
        {

            get
            {
                // Return our icon image
                Assembly assembly = Assembly.GetExecutingAssembly();
                Stream st = assembly.GetManifestResourceStream("USBUIRT.Icon.png");
                System.Drawing.Bitmap bitIcon = new System.Drawing.Bitmap(st);

                return (bitIcon);
            }

        }

        public void ShowPluginDialog()
        {

            // Dialog saves go through SaveDialogSetting, so blink changes reach the live
            // controller as well as the settings store.
            UsbuirtDialog.SaveDialogSettingDelegate saveDlgSettingDelegate = new UsbuirtDialog.SaveDialogSettingDelegate(SaveDialogSetting);

            // A new dialog is built on every call and filled with current state before being
            // shown.
            usbuirtDlg = new UsbuirtDialog(this.getSettingDelegate, saveDlgSettingDelegate);


            if (mc != null)
            {
                if (mc.IsConnected == true)
                    {
                        usbuirtDlg.DeviceOnline = true;
                    }
                else
                    {
                        usbuirtDlg.DeviceOnline = false;
                    }

                uint version = mc.ProtocolVersion;
                // Version values are turned into display strings here; the firmware date uses the
                // short date format of the current culture.
                DeviceInfo myInfo = new DeviceInfo(version.ToString(), mc.FirmwareVersion.ToString(), (mc.FirmwareDate.ToShortDateString()));
                usbuirtDlg.SetDeviceInfo(myInfo);
            }
            else
            {
                usbuirtDlg.DeviceOnline = false;
            }

            // update any logged messages
            if (logStr != null)
            {
                usbuirtDlg.UpdateLogText(logStr);
            }

            string TxBlinkSetting = this.getSettingDelegate("TxBlink");
            // Any value other than exactly "true", including null, shows the box unchecked.
            if (TxBlinkSetting == "true")
            {
                usbuirtDlg.TxBlink = true;
            }
            else
            {
                usbuirtDlg.TxBlink = false;
            }

            string RxBlinkSetting = this.getSettingDelegate("RxBlink");
            if (RxBlinkSetting == "true")
            {
                usbuirtDlg.RxBlink = true;
            }
            else
            {
                usbuirtDlg.RxBlink = false;
            }

            // Apply starts disabled because the dialog has just been loaded from stored values.
            usbuirtDlg.ApplyButtonEnabled = false;

            // Blocks until the user closes the dialog. USB and device threads can still reach it
            // through usbuirtDlg and its Dispatcher.
            usbuirtDlg.ShowDialog();

            // Cleared after the modal call returns, so later status updates stop targeting the
            // closed dialog.
            usbuirtDlg = null;

        }  // end function ShowPluginDialog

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
            // Not relevant to Datasource plugin so we just ignore this call
            return;
        }

        // Reports what commands are supported by our plugin - In this case we just return the list from the CommandsList class in our Commands folder
        public List<CommandGroup> CommandGroups
        {

            get
            {
                
                return CommandLists.CommandGroupList;

            }
        }
        
        /// <summary>
        /// Only TRANSMIT_CMND is handled. Any other ID, an absent device or a cancelled dialog
        /// returns null.
        /// </summary>
        public ExtendedCommand GetExtendedCommand(int commandID)
        {

            // Method should verify requested command matches an extended command we support
            // Create the extended command (i.e. new ExtendedCommand())  and load it with any information (Payload list, Command name etc) before returning result
            // return null if commandID parameter does not match any commands we expect to support

            ExtendedCommand temp = null;

            // Command ID 0 is Send IR Transmit code so let's handle it
            if (commandID == (int)USBUIRTCmnds.TRANSMIT_CMND)
            {

                // let's check first if the USB-UIRT device is plugged in.  if so, proceed.
                bool isUsbOk = false;
                // The device must be present because recording a new code needs a live controller.
                if (mc != null && mc.IsConnected)
                {
                    isUsbOk = true;
                }

                if (isUsbOk == true)
                {

                    SendIRCmndDialog.CaptureModeChangedDelegate dlgt = new SendIRCmndDialog.CaptureModeChangedDelegate(DialogCaptureModeChanged);

                    irCmndDlg = new SendIRCmndDialog(dlgt);
                    if (irCmndDlg.ShowDialog() == true)  // user confirmed
                    {
                        temp = new ExtendedCommand();

                        // create & load the command payload array
                        List<CommandPayload> mylist = new List<CommandPayload>();
                        // The payload holds one entry: StringData is the learned code text and
                        // IntegerData is the repeat count. RunExtendedCommand accepts only this
                        // one-entry shape.
                        CommandPayload dataEntry = new CommandPayload();

                        // assign the selected data to be sent
                        dataEntry.StringData = irCmndDlg.IRCode;

                        // store the transmit repeat count as IntegerData
                        dataEntry.IntegerData = irCmndDlg.TxRepeatCount;

                        mylist.Add(dataEntry);

                        temp.Payload = mylist;
                        temp.Name = "send IR command";

                    }

                    // Cleared so mc_LearnCompleted stops forwarding results once this dialog has
                    // closed.
                    irCmndDlg = null;

                }
                else
                {
                    VectirMessageBoxes.ShowWarning("Please plug in your USB-UIRT then try again.");
                }

            }
            return temp;  //  return instance of Extended Command if commandID supported otherwise return null
        }  // end function GetExtendedCommand

        /// <summary>
        /// Unlike GetExtendedCommand, this does not check the device first; Record still learns
        /// only when mc exists. On Save, the new values are written into existingCommand's first
        /// payload entry in place.
        /// </summary>
        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand)
        {

            // Method should verify requested command matches an extended command we support
            // and edit the existing command's payload in place

            ExtendedCommand temp = null;

            // Command ID 0 is Send IR Transmit code
            if (commandID == (int)USBUIRTCmnds.TRANSMIT_CMND)
            {

                SendIRCmndDialog.CaptureModeChangedDelegate dlgt = new SendIRCmndDialog.CaptureModeChangedDelegate(DialogCaptureModeChanged);

                // Relies on the payload shape built by GetExtendedCommand, with at least one
                // entry.
                String existingIRCode = existingCommand.Payload[0].StringData;
                int existingTxRepeat = existingCommand.Payload[0].IntegerData;

                irCmndDlg = new SendIRCmndDialog(dlgt, existingIRCode, existingTxRepeat);

                //Show dialog and wait for response
                if (irCmndDlg.ShowDialog() == true)  // user confirmed
                {
                    existingCommand.Payload[0].StringData = irCmndDlg.IRCode;
                    existingCommand.Payload[0].IntegerData = irCmndDlg.TxRepeatCount;
                }

                irCmndDlg = null;

            }

            return temp;

        }  // end function EditExtendedCommand

        // Process requests by Vectir to run standard commands that we support (leave individual plugin method for future development but return true in all cases)
        public bool RunStandardCommand(int commandID)
        {
            // return true to report all standard commands ran okay
            return (true);
        }

        // Process requests by Vectir to run extended commands (with parameters) that we support
        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload)
        {

            // Transmits only when a controller exists and the payload is a single entry with code
            // text. Other IDs and payload shapes do nothing, and true is returned in every case.
            if (commandID == (int)USBUIRTCmnds.TRANSMIT_CMND)  // Send IR Transmit code
            {
                if ((mc != null) && payload != null)
                {
                    if ((payload.Count == 1) && (payload[0].StringData != null))
                    {

                        // Codes are learned in Pronto format in DialogCaptureModeChanged, so they
                        // are replayed in the same format.
                        CodeFormat format = CodeFormat.Pronto;

                        // The handler is attached for each send, and mc_TransmitCompleted detaches
                        // it after reporting.
                        mc.TransmitCompleted += new Controller.TransmitCompletedEventHandler(mc_TransmitCompleted);

                        try
                        {

                            UpdateDialogStatus("Sending IR code");

                            // IntegerData carries the repeat count chosen in the dialog, which
                            // Save limits to 1..20.
                            mc.TransmitAsync(payload[0].StringData, format, payload[0].IntegerData, TimeSpan.Zero, null);

                        }
                        catch (Exception e)
                        {
                            // The failure goes both to the dialog log and to the host log as an
                            // error.
                            UpdateDialogStatus("Exception thrown from TransmitAsync - " + e.Message);

                            LogMessage("Exception thrown from TransmitAsync - " + e.Message, PluginLogCategory.Error);

                            mc.TransmitCompleted -= new Controller.TransmitCompletedEventHandler(mc_TransmitCompleted);
                        }

                    }  // end if payload OK
                }
                else
                {
                    // This path is taken when there is no controller or no payload; nothing is
                    // sent.
                    LogMessage("Failed to send command. The USB-UIRT may not be plugged in.", PluginLogCategory.General);
                }

            }  // end if TRANSMIT_CMND

            return (true);

        }  // end function RunExtendedCommand

        

        //USBUIRT have no events to relate so we just return a null object
        public List<EventGroup> EventGroups
        {

            get
            {
                return (null);
            }
        
        }  // end propert EventGroups

        public event PluginEventHandler PluginEvent
        {

            add
            {
                // The handlers are kept in a private field so the plugin can raise the event
                // itself; mc_Received calls pluginEvent directly.
                pluginEvent = pluginEvent + value;
            }

            remove
            {
                pluginEvent = pluginEvent - value;
            }

        }  // end event PluginEvent

        public event DataSourceEventHandler DataSourceEvent
        {

            add
            {
                dataSourceEvent = dataSourceEvent + value;
            }

            remove
            {
                dataSourceEvent = dataSourceEvent - value;
            }

        }  // end event DataSourceEvent

        public event PluginLogEventHandler PluginLogEvent
        {

            add
            {
                // LogMessage raises this event through the field.
                pluginLogEvent = pluginLogEvent + value;
            }

            remove
            {
                pluginLogEvent = pluginLogEvent - value;
            }        
        
        }  // end event PluginLogEventHandler

        // USBUIRT is not a datasource plugin
        public List<DataGroup> DataSourceGroups
        {

            get
            {
                return (null);
            }

        }  // end propert DataSourceGroups

        // USBUIRT is not a datasink plugin
        public List<DataGroup> DataSinkGroups
        {
            get
            {
                return (null);
            }

        }  // end propert DataSinkGroups

        // USBUIRT is not a datasource plugin
        public Boolean RefreshDataSource(int dataID)
        {
            return (true);
        }

        public bool SetBooleanData(int dataID, Boolean data)
        {
            return true;
        }

        public Boolean SetIntegerData(int dataID, Int32 data)
        {
            return true;
        }

        public Boolean SetIntegerList(int dataID, List<int> data)
        {
            return true;
        }

        public Boolean SetStringData(int dataID, String data)
        {
            return true;
        }

        public Boolean SetStringList(int dataID, List<String> data)
        {
            return true;
        }

        public Boolean SetImageData(int dataID, System.Drawing.Image data)
        {
            return false;
        }

        public Boolean SetObjectData(int dataID, Object dataObj)
        {
            return true;
        }

        public void BindGetProfileNamesDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileNamesDelegate dlgt)
        {
            // nothing to do in this case
        }

        public void BindGetProfileDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegate dlgt)
        {
            // nothing to do in this case
        }

        public void BindGetProfileDetailsDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDetailsDelegate dlgt)
        {
            // nothing to do in this case
        }

        public void BindGetProfileDelegateL(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegateL dlgt)
        {
            // nothing to do in this case
        }

        public void OnRemoteDeviceEvent(RemoteDeviceEventArgs eventArgs)
        {
            // nothing to do in this case
        }

        // USBUIRT reports no remote device events
        public event PluginRemoteDeviceEventHandler PluginRemoteDeviceEvent;

        // end IVectir interface implementation -----------------------------------------------------------------------
 

        public static DateTime GetBuildDateTime()
        {
            // The release date is the assembly file's last write time, so copying or rebuilding
            // the file changes it.
            return File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Runs on the controller's thread for each received code. It logs the code, forwards the
        /// code text to the host, and on the first receive after first use starts the version read.
        /// </summary>
        private void mc_Received(Object sender, ReceivedEventArgs e)
        {
            // display received message in our plugin dialog's log control
            UpdateDialogStatus( "Data received - " + e.IRCode);

            // also send the IR code up to Vectir so it can be processed - some of the IR code processing logic is also in Vectir
            PluginEventArgs args = new PluginEventArgs(e.IRCode);
            pluginEvent(this, args);

            // on the first receive after first use, read the version information in the background
            // and remember in the settings that this has been done
            if (connectStrEnabled == true)
            {
                // Cleared before the read starts so later receives don't start another. The saved
                // "true" makes this happen once per stored settings, not once per session.
                connectStrEnabled = false;
                ReadDeviceVersionDelegate readver = new ReadDeviceVersionDelegate(ReadDeviceVersion);
                // BeginInvoke runs the read on a thread-pool thread so receive handling is not
                // held up by the network.
                readver.BeginInvoke(null, null);

                saveSettingDelegate("connectStr", "true");
            }

        }

        private void ReadDeviceVersion()
        {
            try
            {  
                String fileName = "http://updates.example/download/pc/usb-uirt-version.xml";

                // Opens a remote XML document and moves to its root element; any failure, such as
                // no network, is caught and ignored.
                using (XmlTextReader response = new XmlTextReader(fileName))
                {
                    // DTD processing is prohibited before anything is read.
                    response.DtdProcessing = DtdProcessing.Prohibit;

                    if (response != null)
                    {
                        response.MoveToContent();
                    }
                }
            }
            catch (Exception)
            {
                //nothing to do
            }

        }

        /// <summary>
        /// Appends a timestamped line, drops the oldest line once more than 40 have been added, and
        /// pushes the whole log to the open dialog. Callers include the device, USB-monitor and UI
        /// threads.
        /// </summary>
        private void UpdateDialogStatus(String mssg)
        {

            string logSnapshot;
            lock (logLock)
            {
                if (logStr.Length == 0)
                {
                    // The first line gets no leading separator, so the log never starts with a blank
                    // line.
                    logStr = (DateTime.Now.ToLongTimeString()) + " => " + mssg;
                }
                else
                {
                    logStr = logStr + "\r\n" + (DateTime.Now.ToLongTimeString()) + " => " + mssg;
                }

                //  40 items is our max # of logged lines
                if (++logLineCntr > 40)
                {
                    logLineCntr = 40;  // don't let value get too high

                    //  strip off early lines
                    int indx = logStr.IndexOf('\n');
                    logStr = logStr.Remove(0, (indx + 1));
                }

                logSnapshot = logStr;
            }

            // update our dialog log window if it's open
            UsbuirtDialog dlg = usbuirtDlg;
            if (dlg != null)
                {

                    if (updatelogDelegate == null)
                    {
                        // Created once on first use and reused for every later update.
                        updatelogDelegate = new UpdateClientLogDelegate(UpdateClientLog);
                    }

                    // update status message on our dialog's UI thread
                    dlg.Dispatcher.Invoke(DispatcherPriority.Normal, updatelogDelegate, logSnapshot);

                }

        }

        /// <summary>
        /// Runs on the dialog thread. The parameter hides the field and carries a snapshot of the
        /// log taken when Invoke was called.
        /// </summary>
        private void UpdateClientLog(String logStr)
        {
            try
            {
                if (usbuirtDlg != null)
                {
                    usbuirtDlg.UpdateLogText(logStr);
                }
            }
            catch (Exception)
            {
                // nothing to do
            }
        }

        private void UpdateDialogOnlineStatus(Boolean isOnline, DeviceInfo info)
        {
            try
            {
                // Checked again on the UI thread because the dialog may have closed after Invoke
                // was queued.
                if (usbuirtDlg != null)
                {
                    usbuirtDlg.DeviceOnline = isOnline;
                    // Device info is set only when online; going offline leaves the last shown
                    // info in place.
                    if (isOnline == true)
                    {
                        usbuirtDlg.SetDeviceInfo(info);
                    }
                }
            }
            catch (Exception)
            {
                // nothing to do
            }

        }

        /// <summary>
        /// Applies TxBlink and RxBlink to the live controller at once when one exists, then
        /// persists every key, including keys it does not recognise.
        /// </summary>
        private void SaveDialogSetting(String key, String value)
        {

            if (mc != null)
            {
                if (key == "TxBlink")
                {
                    // Only the exact string "true" turns blinking on.
                    if(value == "true")
                    {
                        mc.BlinkOnTransmit = true;
                    }
                    else
                    {
                        mc.BlinkOnTransmit = false;
                    }
                }
                else if (key == "RxBlink")
                {
                    if (value == "true")
                    {
                        mc.BlinkOnReceive = true;
                    }
                    else
                    {
                        mc.BlinkOnReceive = false;
                    }
                }

            }  // end if mc != null

            saveSettingDelegate(key, value);

        }  // end function SaveDialogSetting

        /// <summary>
        /// initialize our interface with the controller hardware
        /// </summary>
        private void InitController()
        {
            try
            {
                // When the driver check fails, mc stays null and only a log line is written.
                if (Controller.CheckDriver)
                {

                    // Received is hooked as soon as the controller exists, so incoming codes flow
                    // to the host.
                    mc = new Controller();
                    mc.Received += new Controller.ReceivedEventHandler(mc_Received);

                    // turn off blinking on transmit or reveive per settings in our plugin dialog
                    if( getSettingDelegate("TxBlink") == "true")
                    {
                        mc.BlinkOnTransmit = true;
                    }
                    else
                    {
                        mc.BlinkOnTransmit = false;
                    }

                    if (getSettingDelegate("RxBlink") == "true")
                    {
                        mc.BlinkOnReceive = true;
                    }
                    else
                    {
                        mc.BlinkOnReceive = false;
                    }

                    UpdateDialogStatus("USB-UIRT device initialised");
                }
                else   // driver missing so update plugin dialog with error status
                {
                    UpdateDialogStatus("Unable to find USB-UIRT Driver (uuirtdrv.dll). Please make sure driver is installed");
                }
            }  // end try
            catch (Exception)
            {
                // The exception itself is not used; the log message is chosen from
                // Controller.LastErrorCode.
                switch (Controller.LastErrorCode)
                {
                    case ErrorCodes.DrvNotFound:
                        UpdateDialogStatus("Unable to find USB-UIRT Driver. Please make sure driver is installed");
                        break;

                    case ErrorCodes.CantConnect:
                        UpdateDialogStatus("Unable to connect to USB-UIRT device! Please ensure device is connected to the computer");
                        break;

                    case ErrorCodes.DrvErrBase:
                        UpdateDialogStatus("Unable to communicate with USB-UIRT device! Please check connections and try again.  If you still have problems, try unplugging and reconnecting your USB-UIRT.  If problem persists, contact Technical Support");
                        break;

                    case ErrorCodes.DrvNeedsUpdate:
                        UpdateDialogStatus("Your USB-UIRT's firmware is not compatible with this API DLL. Please verify you are running the latest API DLL and that you're using the latest version of USB-UIRT firmware!  If problem persists, contact Technical Support");
                        break;

                    default:
                        UpdateDialogStatus("Unable to initialize USB-UIRT (unknown error)");
                        break;

                }  // end switch

            }  // end catch

        }   // end function InitController

        /// <summary>
        /// Handler used to catch devices being connected and removed from the computer
        /// </summary>
        /// <param name="Connected">True if device was plugged in, false it device was unplugged</param>
        private void USBUIRTStateChanged(Boolean Connected)
        {

            // assume device is not ready yet until we verify
            Boolean isReady = false;
            DeviceInfo devInfo = null;

            // The device is initialised only when there is no controller and the device is
            // reported connected. The two-second sleep before InitController runs on the monitor's
            // calling thread.
            if ((mc == null) && (Connected != false))
            {

                // device is connected and ready to be initialised
                // add 2 seconds wait while driver & controller finishes
                // everything it needs plus give a little time for the power to the device
                // to stabilize so we don't cause buffer overruns or responses
                Thread.Sleep(2000);

                // device is connected and ready to be initialised
                InitController();

                // InitController leaves mc null when the driver check fails, so the device is
                // reported ready only when a controller now exists.
                if (mc != null)
                {
                    isReady = true;

                    uint version = mc.ProtocolVersion;
                    devInfo = new DeviceInfo(version.ToString(), mc.FirmwareVersion.ToString(), (mc.FirmwareDate.ToShortDateString()));
                }

            }
            else if (Connected == false)
            {
                // device has been removed so cleanup
                isReady = false;

                if (mc != null)
                {
                    // Received is unhooked before Dispose so the controller being released raises
                    // no more codes.
                    mc.Received -= new Controller.ReceivedEventHandler(mc_Received);
                    mc.Dispose();
                    mc = null;
                }

                UpdateDialogStatus("USB-UIRT device offline");
            }
            else
            {
                // device is already initialised, so report it as ready
                isReady = true;

                uint version = mc.ProtocolVersion;
                devInfo = new DeviceInfo(version.ToString(), mc.FirmwareVersion.ToString(), (mc.FirmwareDate.ToShortDateString()));
            }

            if (updateStatusDelegate == null)
            {
                // Created once on first use and reused for every later state change.
                updateStatusDelegate = new UpdateControllerStatusDelegate(UpdateDialogOnlineStatus);
            }

            // report updated state to our plugin dialog UI thread
            if (usbuirtDlg != null)
            {
                // Invoke blocks the monitor's thread until the dialog shows the new state. With no
                // dialog open, the change is recorded only through the log.
                usbuirtDlg.Dispatcher.Invoke(DispatcherPriority.Normal, updateStatusDelegate, isReady, devInfo);
            }


        }  // end USBUIRTStateChanged

        /// <summary>
        /// Handle request to capture/stop capture of IR code from the SendIRCommand Dialog
        /// If allowed, the appropriate event handler is inserted/removed as necessary
        /// to process Async learn code request
        /// </summary>
        /// <param name="captureOn">True to turn on capture mode, False to stop capture mode</param>
        private void DialogCaptureModeChanged(Boolean captureOn)
        {

            // Starting a capture attaches mc_LearnCompleted and begins a Pronto learn. Without a
            // controller, Record still toggles the dialog but nothing is learned.
            if (captureOn == true)
            {
                if(mc != null)
                {
                    mc.LearnCompleted += new Controller.LearnCompletedEventHandler(mc_LearnCompleted);

                    // start capture session
                    try
                    {
                        // learnCompletedEventArgs is passed as the learn call's last argument as
                        // it stands.
                        mc.LearnAsync(CodeFormat.Pronto, LearnCodeModifier.None, learnCompletedEventArgs);
                    }
                    catch (Exception e)
                    {
                        // the learn did not start, so detach the handler and log the error
                        mc.LearnCompleted -= new Controller.LearnCompletedEventHandler(mc_LearnCompleted);
                        LogMessage("Exception thrown from LearnAsync - " + e.Message, PluginLogCategory.Error);
                    }

                }

            }

            else
            {
                // remove event handler
                if (mc != null)
                {
                    // Stopping detaches the handler but does not cancel the learn here;
                    // mc_LearnCompleted does the cancel.
                    mc.LearnCompleted -= new Controller.LearnCompletedEventHandler(mc_LearnCompleted);
                }

            }

        }  // end function DialogCaptureModeChanged


        /// <summary>
        /// Runs off the UI thread when a learn finishes or is cancelled. It hands the result to the
        /// send-command dialog on its Dispatcher, then cancels any running learn and detaches
        /// itself, so the next Record press starts a fresh learn.
        /// </summary>
        private void mc_LearnCompleted(object sender, LearnCompletedEventArgs e)
        {

            // don't forget we're in a different thread, must update from our UI dialog thread
            SendIRCmndDialog dlg = irCmndDlg;
            if (dlg != null)
            {
                dialogCaptureStatusDelegate = new DialogCaptureStatusDelegate(UpdateIRCaptureDialog);

                // Invoke waits for UpdateCapturedCode, which calls DialogCaptureModeChanged(false)
                // for a captured code; the handler may therefore already be detached when the
                // removal below runs.
                dlg.Dispatcher.Invoke(DispatcherPriority.Normal, dialogCaptureStatusDelegate, e.Cancelled, e.Code, e.Error);
            
            }
            
            Controller ctrl = mc;
            if (ctrl != null)
            {
                // stop capture
                ctrl.LearnAsyncCancel();

                // remove event handler
                ctrl.LearnCompleted -= new Controller.LearnCompletedEventHandler(mc_LearnCompleted);
            }

        }


        private void UpdateIRCaptureDialog(Boolean cancelled, String capturedCode, String error)
        {

            // Checked again on the UI thread because the dialog may have closed while the call was
            // queued.
            if (irCmndDlg != null)
            {
                irCmndDlg.UpdateCapturedCode(cancelled, capturedCode, error);
            }

        }

        /// <summary>
        /// Handles completion of an Async IR transmit, reports the result and
        /// removes itself as a handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mc_TransmitCompleted(System.Object sender, USBUIRT.Control.TransmitCompletedEventArgs e)
        {
            // report status, if any errors found by Async transmit op
            if (e.Error != null)
            {

                // Transmit errors and success both go to the host log at General level.
                UpdateDialogStatus("Error sending IR code - " + e.Error.Message);
                LogMessage("Error sending IR code - " + e.Error.Message, PluginLogCategory.General);
            }
            else
            {
                UpdateDialogStatus("IR code sent ok");
                LogMessage("IR code sent ok", PluginLogCategory.General);
            }

            // The controller may have been removed by unplugging before the send completed, hence
            // the null check before detaching.
            if (mc != null)
            {
                mc.TransmitCompleted -= new Controller.TransmitCompletedEventHandler(mc_TransmitCompleted);
            }

        }  // end function mc_TransmitCompleted


        /// <summary>
        /// This function is useful or debugging purposes only
        /// It allows us to log messages of our choice directly to the Vectir debug window
        /// Use category of PluginLogCategory.Error to report exceptions or unusual events
        /// Use PluginLogCategory.General to report important info like user settings
        /// </summary>
        /// <param name="mssg">Text string to be printed to Vectir's debug log window</param>
        /// <param name="category">Use Error & Info categories to recieve developer notification of important information</param>
        private void LogMessage(String mssg, PluginLogCategory category)
        {

            // Wraps the message and category into the host's log event arguments and raises
            // PluginLogEvent through the stored handlers.
            PluginLogEventArgs args = new PluginLogEventArgs(mssg, category);

            // just piggyback the normal PluginLogEvent that Vectir monitors to report plugin issues 
            pluginLogEvent(this, args);
        }


    }  // end class USBUIRTPlugin
}
