/*
 * Declares enums and delegate types shared by the connection code: connection modes, packet sizes,
 * socket states, and callback signatures for client events, commands, profile lookup and logging.
 */
using System.Collections.Generic;

namespace WiFi {


    public enum ConnectionType {

        Automatic,
        ComPort
    }

    public enum PacketSize {
        /// <summary>
        /// Values rise by one per doubling of size, so size1k is 0 and size16k is 4.
        /// </summary>
        size16k = 4,
        size8k = 3,
        size4k = 2,
        size2k = 1,
        size1k = 0
    }

    public enum SocketState {

        Offline,
        Listening,
        Connected
    }

    #region Delegates

    public delegate void ClientConnectedDelegate(NetworkLib.ClientDetails clientDetails);
    public delegate void ClientOfflineDelegate(NetworkLib.ClientDetails clientDetails);
    public delegate void CommandReceivedDelegate(BTRemote.RemoteCommand remoteCommand);


    /// <summary>
    /// Looks up one profile by name, while the list delegate below returns only profile details.
    /// </summary>
    public delegate VectirInterface.RemoteProfiles.RemoteProfile GetRemoteProfileDelegate(string profileName);
    public delegate List<VectirInterface.RemoteProfiles.ProfileDetails> GetProfileListDelegate();

    public delegate void BTLogMessageDelegate(string mssg, VectirInterface.PluginLogCategory category);

    #endregion Delegates
}
