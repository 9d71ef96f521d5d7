/*
 * Declares the delegate signatures the plugin layer uses to pass work between the plugin wrapper,
 * the manager and the host. They cover relaying events, data, log entries and remote-device events
 * upward; reading, saving and deleting per-plugin settings; refreshing a data sink; notifying
 * plugins of a new device; and looking up message translations.
 */
using System;
using System.Collections.Generic;
using VectirInterface;

namespace Vectir.Plugins
{
    // delegates used internally for passing data between classes and threads
    public delegate bool DataSourceDataWrapperDelegate(DataSourceDataWrapper dataWrapper);
    public delegate bool DataSourceDelegate(DataSourceEventArgs dataEventArgs);
    public delegate void PluginErrorDelegate(String error);
    public delegate void NotifyPluginsOfNewDeviceEventDelegate(IEnumerable<PluginWrapper> plugins, VectirInterface.RemoteDeviceEventArgs remoteDeviceEventArgs);
    public delegate bool NewEventDelegate(PluginEvent pluginEvent);
    /// <summary>
    /// The settings delegates take the plugin ID first, so one store can hold keys for every
    /// plugin; PluginWrapper always supplies its own plugin's ID.
    /// </summary>
    public delegate bool SavePluginSettingDelegate(int pluginID, string key, string value);
    public delegate string GetPluginSettingDelegate(int pluginID, string key);
    public delegate bool DeletePluginSettingDelegate(int pluginID, string key);
    public delegate void PluginLogEventDelegate(PluginManagerLogEventArgs logEventArgs);
    public delegate void PluginRemoteDeviceEventDelegate(RemoteDeviceEventWrapper remoteDeviceEventWrapper);
    public delegate void RefreshPluginDatasinkDelegate(int pluginID, int dataID);
    public delegate void PluginCloseLogDelegate(String message);
    public delegate string GetMesssageTranslationDelegate(string key);
}
