/*
 * Implements the host's IVectir plugin contract for a media player, along with COM interop
 * declarations for OLE embedding and the player's remoting interfaces. The host must call the Bind
 * methods first, because Initialise reads and writes settings through the bound delegates.
 * Initialise then saves default settings and builds a WMPController with three callbacks.
 * Commands, data-source refreshes and data-sink writes are forwarded to that controller whenever
 * it exists. Controller callbacks are re-raised as PluginEvent, DataSourceEvent and PluginLogEvent
 * with this plugin as the sender. RemoteHostInfo answers the player's questions about its host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using VectirInterface;
using WMPPlugin.Control;
using WMPPlugin.Commands;
using WMPPlugin.DataSinkSource;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using WMPPlugin.Events;

namespace WMPPlugin
{
    /// <summary>
    /// COM result codes. The E_ values have the top bit set, so unchecked casts turn them into
    /// negative ints that fit this int-backed enum.
    /// </summary>
    public enum HResults
    {
        S_OK = 0x00000000,
        S_FALSE = 0x00000001,
        E_NOINTERFACE = unchecked((int)0x80004002),
        E_NOTIMPL = unchecked((int)0x80004001),
    }

    /// <summary>
    /// Aspect values passed to IOleObject.GetMiscStatus, where they are marshalled as a 4-byte
    /// unsigned value.
    /// </summary>
    public enum DVASPECT
    {
        Content = 1,
        Thumbnail = 2,
        Icon = 3,
        DocPrint = 4
    }

    /// <summary>
    /// Interfaces declared InterfaceIsIUnknown are called by vtable slot, so methods must stay in
    /// this declaration order; reordering them calls the wrong native method.
    /// </summary>
    [ComImport,
     Guid("00000118-0000-0000-C000-000000000046"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     ComVisible(true)]
    public interface IOleClientSite
    {
        void SaveObject();
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetMoniker(uint dwAssign, uint dwWhichMoniker);
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetContainer();
        void ShowObject();
        void OnShowWindow(bool fShow);
        void RequestNewObjectLayout();
    }

    [ComImport,
     Guid("00000112-0000-0000-C000-000000000046"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     ComVisible(true)]
    public interface IOleObject
    {
        void SetClientSite(IOleClientSite pClientSite);
        [return: MarshalAs(UnmanagedType.Interface)]
        IOleClientSite GetClientSite();
        void SetHostNames(
            [MarshalAs(UnmanagedType.LPWStr)] string szContainerApp,
            [MarshalAs(UnmanagedType.LPWStr)] string szContainerObj);
        void Close(uint dwSaveOption);
        void SetMoniker(uint dwWhichMoniker,
            object pmk);
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetMoniker(uint dwAssign,
            uint dwWhichMoniker);
        void InitFromData(object pDataObject,
            bool fCreation,
            uint dwReserved);
        object GetClipboardData(uint dwReserved);
        void DoVerb(uint iVerb,
            uint lpmsg,
            [MarshalAs(UnmanagedType.Interface)]
            object pActiveSite,
            uint lindex,
            uint hwndParent,
            uint lprcPosRect);
        [return: MarshalAs(UnmanagedType.Interface)]
        object EnumVerbs();
        void Update();
        /// <summary>
        /// PreserveSig returns the raw HRESULT, so S_FALSE comes back as a value. Without it the
        /// runtime would hide non-failure codes and throw on failure codes.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.U4)]
        HResults IsUpToDate();
        Guid GetUserClassID();
        [return: MarshalAs(UnmanagedType.LPWStr)]
        string GetUserType(uint dwFormOfType);
        void SetExtent(uint dwDrawAspect,
            [MarshalAs(UnmanagedType.Interface)]
            object psizel);
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetExtent(uint dwDrawAspect);
        uint Advise([MarshalAs(UnmanagedType.Interface)]
            object pAdvSink);
        void Unadvise(uint dwConnection);
        [return: MarshalAs(UnmanagedType.Interface)]
        object EnumAdvise();
        uint GetMiscStatus([MarshalAs(UnmanagedType.U4)]
            DVASPECT dwAspect);
        void SetColorScheme([MarshalAs(UnmanagedType.Interface)]
            object pLogpal);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("1D01FBDB-ADE2-4C8D-9842-C190B95C3306")]
    [ComVisible(true)]
    public interface IWMPPlayerservices
    {
        HResults activateUIPlugin(string bstrPlugin);
        HResults setTaskPane(string bstrTaskPane);
        HResults setTaskPaneURL(string bstrTaskPane, string bstrURL, string bstrFriendlyName);
    }

    /// <summary>
    /// Shares its GUID with IOleServiceProvider below: two managed views of the same COM interface.
    /// This one marshals the QueryService result as a runtime-wrapped object.
    /// </summary>
    [ComImport]
    [Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface BadIOleServiceProvider
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        object QueryService([In] ref Guid guidService, [In] ref Guid riid);
    }

    /// <summary>
    /// This view returns raw interface pointers as IntPtr, so no runtime wrapper is created for the
    /// result.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
    [ComVisible(true)]
    public interface IOleServiceProvider
    {
        IntPtr QueryService([In] ref System.Guid guidService, [In] ref System.Guid riid);
        IntPtr QueryInterface([In] ref System.Guid guidService, [In] ref System.Guid riid);
    }

    /// <summary>
    /// Interface the player queries from its host. With PreserveSig, the last two methods can hand
    /// back E_NOTIMPL as a value instead of raising an exception.
    /// </summary>
    [ComImport]
    [Guid("cbb92747-741f-44fe-ab5b-f1a48f3b2a59")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWMPRemoteMediaServices
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetServiceType();
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetApplicationName();
        [PreserveSig]
        HResults GetScriptableObject([MarshalAs(UnmanagedType.BStr)] out string name, [MarshalAs(UnmanagedType.IDispatch)] out object dispatch);
        [PreserveSig]
        HResults GetCustomUIMode([MarshalAs(UnmanagedType.BStr)] out string file);
    }

    public delegate void AttachInterfacesDelegate();

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class RemoteHostInfo : IWMPRemoteMediaServices
    {
        public string GetServiceType()
        {
            return ("Remote");
        }

        public string GetApplicationName()
        {
            // ProcessName has no extension; a host running as Host.exe reports "Host".
            return (Process.GetCurrentProcess().ProcessName);
        }
        public HResults GetScriptableObject(out string name,
            out object dispatch)
        {
            // Out parameters must be assigned before returning. With PreserveSig, E_NOTIMPL
            // reaches the caller unchanged along with these nulls.
            name = null;
            dispatch = null;
            return HResults.E_NOTIMPL;
        }
        public HResults GetCustomUIMode(out string file)
        {
            file = null;
            return (HResults.E_NOTIMPL);
        }
    }

    public class WMP : IVectir
    {
        /// <summary>
        /// The four delegates are set by the Bind methods. getSettingDelegate and
        /// saveSettingDelegate must be bound before Initialise or ShowPluginDialog runs. The delete
        /// and translation delegates are only stored here.
        /// </summary>
        GetSettingDelegate getSettingDelegate;
        SaveSettingDelegate saveSettingDelegate;
        DeleteSettingDelegate deleteSettingDelegate;
        GetMessageTranslationDelegate getTranslationDelegate;

        /// <summary>
        /// Null until Initialise runs. Each forwarding member checks it and returns null or false
        /// rather than calling through.
        /// </summary>
        private WMPController wmpController;

        public void Initialise()
        {
            // These wrap private handlers that re-raise controller callbacks as this plugin's
            // public events.
            WMPController.WMPLogDelegate logDelegate = new WMPController.WMPLogDelegate(WMPLogMessage);
            WMPController.WMPEventDelegate eventDelegate = new WMPController.WMPEventDelegate(OnWMPEvent);
            WMPController.WMPDataEventDelegate dataEventDelegate = new WMPController.WMPDataEventDelegate(OnWMPDataEvent);

            // Defaults are written only when the setting is missing (null), so values the user
            // already saved are kept. A fresh profile returns null here and gets "4"; an empty
            // string counts as set. Settings are stored as strings.
            string volumeStepSize = getSettingDelegate("VolumeStepSize");
            if (volumeStepSize == null)
            {
                saveSettingDelegate("VolumeStepSize", "4");
            }

            string maxPlaylistItems = getSettingDelegate("MaxPlaylistItems");
            if (maxPlaylistItems == null)
            {
                this.saveSettingDelegate("MaxPlaylistItems", "512");
            }

            string limitMenuItems = getSettingDelegate("LimitMenuItems");
            if (limitMenuItems == null)
            {
                this.saveSettingDelegate("LimitMenuItems", "false");
            }

            // Created after the defaults are saved, so any setting the controller reads through
            // getSettingDelegate already has a value.
            wmpController = new WMPController(logDelegate, eventDelegate, dataEventDelegate, getSettingDelegate);
        }
        public void ClosePlugin()
        {
            // Does nothing if Initialise never created a controller.
            if (wmpController != null)
            {
                wmpController.Close();
            }
        }
        public void EnablePlugin()
        {

        }
        public void DisablePlugin()
        {

        }

        public PluginType TypeOfPlugin
        {
            get { return PluginType.Application; }
        }

        public string PluginName
        {
            get { return "Windows Media Player"; }
        }

        public string Author
        {
            get { return "Zenrimex Technology"; }
        }

        public DateTime ReleaseDate
        {
            get
            {
                // Comes from the assembly file's last-write time on disk, not from a compiled-in
                // timestamp.
                return GetBuildDateTime();
            }
        }

        public int PluginID
        {
            get { return 10002; }
        }

        /// <summary>
        /// A Bitmap built from a stream needs that stream for its whole lifetime. Copying it into a
        /// second Bitmap lets both the source bitmap and the resource stream be disposed before the
        /// copy is returned.
        /// </summary>
        public System.Drawing.Image Icon
        {
            get
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                Stream str = asm.GetManifestResourceStream("WMPPlugin.Icon.png");
                System.Drawing.Bitmap bitmap;
                using (System.Drawing.Bitmap source = new System.Drawing.Bitmap(str))
                {
                    bitmap = new System.Drawing.Bitmap(source);
                }
                str.Dispose();
                return bitmap;
            }
        }
        /// <summary>
        /// Opens the settings dialog modally. The dialog saves changes through
        /// OnDialogSettingChanged into the host's store, so re-reading after ShowDialog returns
        /// shows the new values.
        /// </summary>
        public void ShowPluginDialog()
        {
            WMPDialog.SaveDialogSettingDelegate saveDialogSettingdelegate = new WMPDialog.SaveDialogSettingDelegate(OnDialogSettingChanged);
            WMPDialog dlg = new WMPDialog(getSettingDelegate, saveDialogSettingdelegate);

            // Snapshot taken before the dialog opens. The string != below compares values, so
            // changing MaxPlaylistItems from "512" to "256" triggers a refresh, while saving "512"
            // again does not.
            string maxPlaylistItemsSetting = getSettingDelegate("MaxPlaylistItems");
            string limitMenuItemsSetting = getSettingDelegate("LimitMenuItems");

            dlg.ShowDialog();

            // Refresh the data sources if the playlist limit has been changed.
            if (getSettingDelegate("MaxPlaylistItems") != maxPlaylistItemsSetting ||
                getSettingDelegate("LimitMenuItems") != limitMenuItemsSetting)
            {
                if (wmpController != null)
                {
                    // The three name lists are rebuilt first; RefreshMenusSource then runs last,
                    // after them.
                    wmpController.UpdateFilePlaylistNames();
                    wmpController.UpdatePlaylistNames();
                    wmpController.UpdatePlaylistItemNames();
                    wmpController.RefreshMenusSource();
                }
            }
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
            getTranslationDelegate = getMessageTranslationDelegate;
        }

        public void BindRefreshDatasinkDelegate(RefreshDatasinkDelegate refreshDatasinkDelegate)
        {
            // Not used in this plugin.
        }


        /// <summary>
        /// Builds a new list on each get, but the Commands lists come from CommandLists and may be
        /// shared between calls.
        /// </summary>
        public List<CommandGroup> CommandGroups
        {
            get
            {
                List<CommandGroup> commandGroups = new List<CommandGroup>()
                {
                   new CommandGroup { GroupName = "Playback", Commands = CommandLists.PlaybackCommands },
                   new CommandGroup { GroupName = "Volume", Commands = CommandLists.VolumeCommands },
                   new CommandGroup { GroupName = "Playlist", Commands = CommandLists.PlaylistCommands },
                   new CommandGroup { GroupName = "Window", Commands = CommandLists.WindowCommands }
                };

                return commandGroups;
            }
        }

        /// <summary>
        /// Returns null when Initialise has not run; otherwise the controller's result.
        /// </summary>
        public ExtendedCommand GetExtendedCommand(int commandID)
        {
            if (wmpController != null)
            {
                return wmpController.GetExtendedCommand(commandID);
            }
            else
            {
                return null;
            }
        }

        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand)
        {
            if (wmpController != null)
            {
                return wmpController.EditExtendedCommand(commandID, existingCommand);
            }
            else
            {
                return null;
            }
        }

        public bool RunStandardCommand(int commandID)
        {
            if (wmpController != null)
            {
                return wmpController.RunStandardCommand(commandID);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false when there is no controller; otherwise whatever the controller reports for
        /// this command and payload.
        /// </summary>
        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload)
        {
            if (wmpController != null)
            {
                return wmpController.RunExtendedCommand(commandID, payload);
            }
            else
            {
                return false;
            }
        }

        public List<EventGroup> EventGroups
        {
            get { return EventList.EventGroupList; }
        }

        public event PluginEventHandler PluginEvent;
        public event DataSourceEventHandler DataSourceEvent;
        public event PluginLogEventHandler PluginLogEvent;
        public event PluginRemoteDeviceEventHandler PluginRemoteDeviceEvent;

        public void OnRemoteDeviceEvent(RemoteDeviceEventArgs eventArgs)
        {
            // Not used in this plugin.
        }

        public List<DataGroup> DataSourceGroups
        {
            get
            {
                List<DataGroup> groups = new List<DataGroup>()
                {
                    new DataGroup { GroupName = "Track", DataList = DataLists.TrackDataSources },
                    new DataGroup { GroupName = "Playlist", DataList = DataLists.PlaylistDataSources },
                    new DataGroup { GroupName = "Volume", DataList = DataLists.VolumeDataSources },
                    new DataGroup { GroupName = "Application", DataList = DataLists.ApplicationDataSources }
                };

                return groups;
            }
        }


        // Data Sinks from Vectir
        public List<DataGroup> DataSinkGroups
        {
            get
            {
                List<DataGroup> groups = new List<DataGroup>()
                {
                    new DataGroup { GroupName = "Volume", DataList = DataLists.VolumeDataSinks },
                    new DataGroup { GroupName = "Playlist", DataList = DataLists.PlaylistDataSinks }
                };

                return groups;
            }
        }

        /// <summary>
        /// Returns true even when no controller exists and nothing was refreshed.
        /// </summary>
        public bool RefreshDataSource(int dataID)
        {
            if (wmpController != null)
            {
                wmpController.RefreshDataSource(dataID);
            }

            return true;
        }

        public bool SetBooleanData(int dataID, bool data)
        {
            return true;
        }
        /// <summary>
        /// Only DataID.VOLUME_SINK is handled. For example, dataID VOLUME_SINK with data 50 returns
        /// SetVolume(50)'s result. Any other ID, or a missing controller, returns false.
        /// </summary>
        public bool SetIntegerData(int dataID, int data)
        {
            bool success = true;

            if (wmpController != null)
            {
                switch (dataID)
                {
                    case DataID.VOLUME_SINK:
                        // set Volume
                        success = wmpController.SetVolume(data);
                        break;
                    default:
                        success = false;
                        break;
                }
            }
            else
            {
                success = false;
            }

            return success;
        }
        public bool SetIntegerList(int dataID, List<int> data)
        {
            return true;
        }
        /// <summary>
        /// Every dataID goes to the controller, which decides which string sinks it accepts.
        /// </summary>
        public bool SetStringData(int dataID, string data)
        {
            if (wmpController != null)
            {
                return wmpController.SetStringData(dataID, data);
            }
            else
            {
                return false;
            }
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
        }

        public void BindGetProfileDetailsDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDetailsDelegate dlgt)
        {
        }

        public void BindGetProfileDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegate dlgt)
        {
        }

        public void BindGetProfileDelegateL(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegateL dlgt)
        {
        }

        /// <summary>
        /// Re-raised with this plugin as the sender, so host handlers see the plugin rather than
        /// the controller.
        /// </summary>
        private void OnWMPEvent(PluginEventArgs eventArgs)
        {
            PluginEvent(this, eventArgs);
        }

        private void OnWMPDataEvent(DataSourceEventArgs eventArgs)
        {
            DataSourceEvent(this, eventArgs);
        }

        /// <summary>
        /// Wraps the controller's message and category in PluginLogEventArgs before raising
        /// PluginLogEvent.
        /// </summary>
        private void WMPLogMessage(string mssg, PluginLogCategory category)
        {
            PluginLogEventArgs e = new PluginLogEventArgs(mssg, category);
            PluginLogEvent(this, e);
        }

        public static DateTime GetBuildDateTime()
        {
            // File.GetLastWriteTime gives local time for the file at the executing assembly's
            // location.
            return File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Passes dialog changes straight to the host's store, with no checks on key or value.
        /// </summary>
        private void OnDialogSettingChanged(string key, string value)
        {
            saveSettingDelegate(key, value);
        }
    }
}
