/*
 * Pairs a remote-device event raised by a plugin with that plugin's ID and name, so receivers
 * above the wrapper know its source; PluginWrapper builds one for each such event it relays.
 */
using System;
using VectirInterface;

namespace Vectir.Plugins
{
    public class RemoteDeviceEventWrapper : EventArgs
    {
        // constructor
        public RemoteDeviceEventWrapper(RemoteDeviceEventArgs remoteDeviceEventArgs, int pluginID, string pluginName)
        {
            RemoteDeviceEventArgs = remoteDeviceEventArgs;
            PluginID = pluginID;
            PluginName = pluginName;
        }

        public RemoteDeviceEventArgs RemoteDeviceEventArgs { get; set; }
        public int PluginID { get; set; }
        public string PluginName { get; set; }
    }
}
