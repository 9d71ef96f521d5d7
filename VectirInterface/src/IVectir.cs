/*
 * Declares the contract a plugin implements, along with the enums and delegate types that pass
 * across it. The host hands callbacks to the plugin through the Bind methods: string-keyed
 * callbacks for settings and message translation, one that takes an Int32 data ID, and four
 * profile lookups whose delegate types are nested in RemoteProfile. In return the plugin publishes
 * its commands, events, data sources and data sinks as named groups. It runs commands by ID when
 * asked, takes typed values through the Set methods, and reports back through its plugin, data
 * source, log and remote-device events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VectirInterface
{
    public enum RemoteProfileEventType
    {
        Key,
        Menu,
        KeyReleased,
        Profile,
        ContextMenu,
        MenuSearch,
        FileBrowserOpen,
        DeviceEvent
    }

    /// <summary>
    /// GetExtendedCommand and EditExtendedCommand both return an ExtendedCommand, and
    /// RunExtendedCommand also takes a list of CommandPayload, which RunStandardCommand does not.
    /// </summary>
    public enum CommandType
    {
        Standard,
        Extended,
        Menu,
        LoadRemoteProfile
    } ;

    public enum ProfileDeviceEventType
    {
        PhoneCallIncoming,
        PhoneCallEnded,
        VolumeUpPressed,
        VolumeDownPressed,
        AccelerometerXPlus,
        AccelerometerXMinus,
        AccelerometerYPlus,
        AccelerometerYMinus,
        AccelerometerZPlus,
        AccelerometerZMinus
    }

    public enum ImageResizeOption
    {
        None,
        Down,
        UpAndDown,
    }

    public enum PluginEventType
    {
        Standard,
        RemoteProfile
    }

    public enum PluginType
    {
        Application,
        System,
        Hardware,
        Other
    };

    public enum PluginLogCategory
    {
        General,
        Warning,
        Error
    };

    public enum RemoteDeviceEventType
    {
        Connected,
        Disconnected,
        ProfileLoaded,
        ProfileClosed
    };

    public enum SubRemoteMode
    {
        Link,
        Reload
    }

    public enum ContextMenuCommandType
    {
        Undefined,
        Open,
        Copy,
        Cut,
        Paste,
        Delete,
        MoveUp,
        MoveDown,
        MoveToTop,
        MoveToEnd,
        Remove,
        Custom
    }

    public enum ContextMenuFileTypes
    {
        AllFilesAndFolders,
        Folders,
        MediaFiles,
        Custom
    }

    public enum FileBrowserFileType
    {
        Folder,
        File,
    }

    /// <summary>
    /// The Bind methods below accept these delegate types; each takes a string key, and the save
    /// and delete callbacks report their outcome as a Boolean.
    /// </summary>
    public delegate string GetMessageTranslationDelegate(string key);
    public delegate string GetSettingDelegate(string key);
    public delegate bool SaveSettingDelegate(string key, string value);
    public delegate bool DeleteSettingDelegate(string key);
    /// <summary>
    /// Takes the same kind of Int32 data ID that RefreshDataSource and the Set methods of IVectir
    /// receive.
    /// </summary>
    public delegate void RefreshDatasinkDelegate(Int32 dataID);

    /// <summary>
    /// Each of the plugin's four events passes the sender and an argument object of its own type.
    /// </summary>
    public delegate void PluginEventHandler(Object sender, PluginEventArgs e);
    public delegate void PluginLogEventHandler(Object sender, PluginLogEventArgs e);
    public delegate void PluginRemoteDeviceEventHandler(Object sender, RemoteDeviceEventArgs e);
    public delegate void DataSourceEventHandler(Object sender, DataSourceEventArgs e);

    public interface IVectir
    {
        void Initialise();

        void ClosePlugin();

        void EnablePlugin();
        void DisablePlugin();

        PluginType TypeOfPlugin { get; }

        String PluginName { get; }

        String Author { get; }

        DateTime ReleaseDate { get; }

        Int32 PluginID { get; }

        Image Icon { get; }

        void ShowPluginDialog();

        /// <summary>
        /// Receives the same RemoteDeviceEventArgs type that the plugin's PluginRemoteDeviceEvent
        /// carries.
        /// </summary>
        void OnRemoteDeviceEvent(RemoteDeviceEventArgs eventArgs);

        void BindGetSettingDelegate(GetSettingDelegate getSettingDelegate);
        void BindSaveSettingDelegate(SaveSettingDelegate saveSettingDelegate);
        void BindDeleteSettingDelegate(DeleteSettingDelegate deleteSettingDelegate);
        void BindGetMessageTranslationDelegate(GetMessageTranslationDelegate getMessageTranslationDelegate);

        void BindRefreshDatasinkDelegate(RefreshDatasinkDelegate refreshDatasinkDelegate);

        /// <summary>
        /// Each CommandGroup pairs a group name with descriptors; EventGroups and the two data
        /// group lists below follow the same name-plus-list shape.
        /// </summary>
        List<CommandGroup> CommandGroups { get; }

        ExtendedCommand GetExtendedCommand(Int32 commandID);

        ExtendedCommand EditExtendedCommand(Int32 commandID, ExtendedCommand existingCommand);

        /// <summary>
        /// Both run methods return a Boolean outcome and identify the command by an Int32 ID; only
        /// the extended form carries a payload.
        /// </summary>
        Boolean RunStandardCommand(Int32 commandID);

        Boolean RunExtendedCommand(Int32 commandID, List<CommandPayload> payload);

        List<EventGroup> EventGroups { get; }

        event PluginEventHandler PluginEvent;
        event DataSourceEventHandler DataSourceEvent;
        event PluginLogEventHandler PluginLogEvent;

        /// <summary>
        /// Data sources and data sinks share the DataGroup type, so the two lists can only be told
        /// apart by which property returns them.
        /// </summary>
        List<DataGroup> DataSourceGroups { get; }

        List<DataGroup> DataSinkGroups { get; }

        Boolean RefreshDataSource(Int32 dataID);

        /// <summary>
        /// There is one setter per kind of value, all keyed by an Int32 data ID and returning
        /// Boolean; SetObjectData covers any value passed as a plain Object.
        /// </summary>
        Boolean SetBooleanData(Int32 dataID, Boolean data);
        Boolean SetIntegerData(Int32 dataID, Int32 data);
        Boolean SetIntegerList(Int32 dataID, List<Int32> data);
        Boolean SetStringData(Int32 dataID, String data);
        Boolean SetStringList(Int32 dataID, List<String> data);
        Boolean SetImageData(Int32 dataID, Image data);
        Boolean SetObjectData(Int32 dataID, Object dataObj);

        /// <summary>
        /// These delegate types are declared inside RemoteProfile. GetProfileDelegateL differs from
        /// GetProfileDelegate by taking separate portrait and landscape screen sizes.
        /// </summary>
        void BindGetProfileNamesDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileNamesDelegate dlgt);
        void BindGetProfileDetailsDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDetailsDelegate dlgt);
        void BindGetProfileDelegate(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegate dlgt);
        void BindGetProfileDelegateL(VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegateL dlgt);

        event PluginRemoteDeviceEventHandler PluginRemoteDeviceEvent;
    }
}
