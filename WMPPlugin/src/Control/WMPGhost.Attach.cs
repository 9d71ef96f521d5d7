using WMPLib;

namespace WMPPlugin.Control
{
    public partial class WMPGhost
    {
        /// <summary>
        /// Called by the host control once it holds the player: keeps the player and its settings
        /// and hooks the player callbacks.
        /// </summary>
        private void OnAttachInterfaces()
        {
            object ocx = rm.GetOcxObj();
            playerRef = ocx as IWMPPlayer;
            settingsRef = ocx as IWMPSettings;

            _WMPOCXEvents_Event events = (_WMPOCXEvents_Event)ocx;
            events.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(player_PlayStateChange);
            events.CurrentItemChange += new _WMPOCXEvents_CurrentItemChangeEventHandler(player_CurrentItemChange);
            events.MediaCollectionChange += new _WMPOCXEvents_MediaCollectionChangeEventHandler(player_MediaCollectionChange);
            events.PlaylistCollectionPlaylistAdded += new _WMPOCXEvents_PlaylistCollectionPlaylistAddedEventHandler(player_PlaylistCollectionPlaylistAdded);
            events.PlaylistCollectionPlaylistRemoved += new _WMPOCXEvents_PlaylistCollectionPlaylistRemovedEventHandler(player_PlaylistCollectionPlaylistRemoved);
        }
    }
}
