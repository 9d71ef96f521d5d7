using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Vectir.ControlLib.Controls;
using VectirInterface;
using WMPLib;
using WMPPlugin.Commands;
using WMPPlugin.DataSinkSource;
using WMPPlugin.Events;

namespace WMPPlugin.Control
{
    /// <summary>
    /// Runs the plugin's commands, data sources and sinks over WMPGhost, which lives on a thread of
    /// its own with a message loop, and passes the player's changes on as plugin events and data.
    /// </summary>
    public class WMPController
    {
        public delegate void WMPLogDelegate(string mssg, PluginLogCategory category);
        public delegate void WMPEventDelegate(PluginEventArgs eventArgs);
        public delegate void WMPDataEventDelegate(DataSourceEventArgs eventArgs);

        private WMPLogDelegate logDelegate;
        private WMPEventDelegate eventDelegate;
        private WMPDataEventDelegate dataEventDelegate;
        private GetSettingDelegate getSettingDelegate;

        private WMPGhost wmpGhost;

        // The playlist last chosen through a preview sink, and its items.
        private PlaylistPreviewSource previewSource = PlaylistPreviewSource.Playlist;
        private string previewName = "";
        private List<string> previewItems = new List<string>();

        // True while the Open WMP and Close WMP commands run.
        private bool appOpening;
        private bool appClosing;

        public WMPController(WMPLogDelegate logDlgt, WMPEventDelegate eventDlgt, WMPDataEventDelegate dataEventDlgt, GetSettingDelegate getSettingDlgt)
        {
            logDelegate = logDlgt;
            eventDelegate = eventDlgt;
            dataEventDelegate = dataEventDlgt;
            getSettingDelegate = getSettingDlgt;

            // The player control needs a window and a message loop: the hidden form runs on its own
            // thread, and the player is attached when its handle is created, before Load.
            ManualResetEvent loaded = new ManualResetEvent(false);
            Thread ghostThread = new Thread(delegate ()
            {
                try
                {
                    wmpGhost = new WMPGhost(new WMPGhost.WMPGhostLogDelegate(logDlgt), getSettingDlgt);
                    wmpGhost.CurrentItemChanged += new WMPGhost.CurrentItemChangedEventHandler(OnCurrentItemChanged);
                    wmpGhost.PlayStateChanged += new WMPGhost.PlayStateChangedEventHandler(OnPlayStateChanged);
                    wmpGhost.PlaylistCollectionChanged += new WMPGhost.PlaylistCollectionChangedEventHandler(OnPlaylistCollectionChanged);
                    wmpGhost.PlaylistItemsChanged += new WMPGhost.PlaylistItemsChangedEventHandler(OnPlaylistItemsChanged);
                    wmpGhost.MediaCollectionChanged += new WMPGhost.MediaCollectionChangedEventHandler(OnMediaCollectionChanged);
                    wmpGhost.Load += delegate { loaded.Set(); };
                    Application.Run(wmpGhost);
                }
                catch (Exception ex)
                {
                    logDelegate(@"WMP player exception - " + ex.Message, PluginLogCategory.Error);
                    loaded.Set();
                }
            });
            ghostThread.IsBackground = true;
            ghostThread.SetApartmentState(ApartmentState.STA);
            ghostThread.Start();
            loaded.WaitOne(10000);
        }

        public void Close()
        {
            if (wmpGhost != null && wmpGhost.IsHandleCreated)
            {
                wmpGhost.Invoke(new MethodInvoker(delegate
                {
                    wmpGhost.ClosePlayer();
                    wmpGhost.Close();
                }));
            }
        }

        #region Commands -----------------------------------------------------------------------

        public bool RunStandardCommand(int commandID)
        {
            bool ret;

            switch (commandID)
            {
                case CommandID.VOLUME_UP:
                    ret = wmpGhost.IncreaseVolume(GetVolumeStepSize());
                    UpdateVolume();
                    break;

                case CommandID.VOLUME_DOWN:
                    ret = wmpGhost.DecreaseVolume(GetVolumeStepSize());
                    UpdateVolume();
                    break;

                case CommandID.OPEN_WMP:
                    SetAppFlag(DataID.IS_APP_OPENING, ref appOpening, true);
                    ret = OpenWMP();
                    SetAppFlag(DataID.IS_APP_OPENING, ref appOpening, false);
                    RefreshDataSource(DataID.IS_APP_OPEN);
                    break;

                case CommandID.CLOSE_WMP:
                    SetAppFlag(DataID.IS_APP_CLOSING, ref appClosing, true);
                    ret = wmpGhost.RunCommand(commandID);
                    SetAppFlag(DataID.IS_APP_CLOSING, ref appClosing, false);
                    RefreshDataSource(DataID.IS_APP_OPEN);
                    break;

                default:
                    ret = wmpGhost.RunCommand(commandID);
                    break;
            }

            return ret;
        }

        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload)
        {
            if (payload == null || payload.Count == 0) { return false; }

            switch (commandID)
            {
                case CommandID.LOAD_PLAYLIST:
                    return wmpGhost.LoadPlaylist(payload[0].StringData, true);

                case CommandID.PRESET_VOLUME:
                    return SetVolume(payload[0].IntegerData);

                default:
                    return false;
            }
        }

        /// <summary>
        /// Asks for the playlist to load or the volume to preset when such a command is set up.
        /// Null when cancelled or for any other command.
        /// </summary>
        public ExtendedCommand GetExtendedCommand(int commandID)
        {
            ExtendedCommand command = new ExtendedCommand();
            command.Payload = new List<CommandPayload>() { new CommandPayload { IntegerData = wmpGhost.GetVolume() } };

            return EditExtendedCommand(commandID, command);
        }

        /// <summary>
        /// Edits the command's payload and name in place; null when cancelled or for any other command.
        /// </summary>
        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand)
        {
            CommandPayload payload = existingCommand.Payload[0];

            if (commandID == CommandID.LOAD_PLAYLIST)
            {
                SelectItemDialog dlg = new SelectItemDialog(wmpGhost.GetPlaylists(wmpGhost.GetMaxPlaylistItems()));
                dlg.DialogTitle = "Load Playlist";
                dlg.Message = "Select the playlist to load";
                dlg.SelectedItem = payload.StringData;

                if (dlg.ShowDialog() != true || dlg.SelectedItem == null) { return null; }

                payload.StringData = dlg.SelectedItem;
                existingCommand.Name = "Load Playlist - " + payload.StringData;
            }
            else if (commandID == CommandID.PRESET_VOLUME)
            {
                PresetVolumeDialog dlg = new PresetVolumeDialog();
                dlg.Title = "Preset Volume";
                dlg.Volume = payload.IntegerData;

                if (dlg.ShowDialog() != true) { return null; }

                payload.IntegerData = dlg.Volume;
                existingCommand.Name = "Preset Volume - " + payload.IntegerData + "%";
            }
            else
            {
                return null;
            }

            existingCommand.CommandUpdated = true;
            return existingCommand;
        }

        private bool OpenWMP()
        {
            try
            {
                Process.Start(@"wmplayer.exe");
                return true;
            }
            catch (Exception ex)
            {
                logDelegate(@"Open WMP error - " + ex.Message, PluginLogCategory.Error);
                return false;
            }
        }

        private int GetVolumeStepSize()
        {
            int stepSize;
            return int.TryParse(getSettingDelegate("VolumeStepSize"), out stepSize) ? stepSize : 4;
        }

        #endregion Commands --------------------------------------------------------------------

        #region Data sinks ---------------------------------------------------------------------

        public bool SetVolume(int volume)
        {
            bool ret = wmpGhost.SetVolume(volume);
            UpdateVolume();

            return ret;
        }

        public bool SetStringData(int dataID, string data)
        {
            switch (dataID)
            {
                case DataID.PLAYLIST_SINK:
                    return wmpGhost.LoadPlaylist(data, true);

                case DataID.PLAYLIST_ITEMS_SINK:
                    return wmpGhost.SetPlaylistItem(data);

                case DataID.FILE_PLAYLIST_SINK:
                    return wmpGhost.PlayFile(GetFilePlaylistPath(data));

                case DataID.ALBUM_SINK:
                    return wmpGhost.PlayAlbum(data);

                case DataID.PLAYLIST_AND_ITEM_SINK:
                    return LoadPreviewPlaylistAndItem(data);

                case DataID.PREVIEW_PLAYLIST_SINK:
                    return LoadPreview(PlaylistPreviewSource.Playlist, data);

                case DataID.PREVIEW_ALBUMS_SINK:
                    return LoadPreview(PlaylistPreviewSource.Album, data);

                case DataID.PREVIEW_ARTISTS_SINK:
                    return LoadPreview(PlaylistPreviewSource.Artist, data);

                case DataID.PREVIEW_GENRES_SINK:
                    return LoadPreview(PlaylistPreviewSource.Genre, data);

                case DataID.PREVIEW_COMPOSERS_SINK:
                    return LoadPreview(PlaylistPreviewSource.Composer, data);

                case DataID.PREVIEW_FILE_PLAYLIST_SINK:
                    return LoadPreview(PlaylistPreviewSource.FilePlaylist, data);

                default:
                    return false;
            }
        }

        /// <summary>
        /// Lists the items of a playlist, album, artist, genre, composer or playlist file for the
        /// playlist preview source, without loading it.
        /// </summary>
        private bool LoadPreview(PlaylistPreviewSource source, string name)
        {
            previewSource = source;
            previewName = name;

            if (source == PlaylistPreviewSource.FilePlaylist)
            {
                previewItems = PlaylistUtility.GetFilePlaylistItems(GetFilePlaylistPath(name));
            }
            else
            {
                previewItems = wmpGhost.GetTrackNamesForPlaylist(name, source);
            }

            RefreshDataSource(DataID.PLAYLIST_PREVIEW_SOURCE);
            if (source == PlaylistPreviewSource.Artist) { RefreshDataSource(DataID.ARTIST_ALBUM_PREVIEW_SOURCE); }

            return true;
        }

        /// <summary>
        /// Loads the previewed playlist and plays the chosen item of it.
        /// </summary>
        private bool LoadPreviewPlaylistAndItem(string itemName)
        {
            switch (previewSource)
            {
                case PlaylistPreviewSource.FilePlaylist:
                    return wmpGhost.PlayFile(GetFilePlaylistPath(previewName)) && wmpGhost.LoadItemForFilePlaylist(itemName);

                case PlaylistPreviewSource.Playlist:
                    return wmpGhost.LoadPlaylist(previewName, false) && wmpGhost.SetPlaylistItem(itemName);

                default:
                    return wmpGhost.LoadPlaylist(previewSource, previewName, false) && wmpGhost.SetPlaylistItem(itemName);
            }
        }

        private string GetFilePlaylistPath(string fileName)
        {
            return Path.Combine(getSettingDelegate("PlaylistDir") ?? "", fileName);
        }

        #endregion Data sinks ------------------------------------------------------------------

        #region Data sources -------------------------------------------------------------------

        public void RefreshDataSource(int dataID)
        {
            DataSourceEventArgs args = GetDataSource(dataID);
            if (args != null) { dataEventDelegate(args); }
        }

        public void UpdateFilePlaylistNames()
        {
            RefreshDataSource(DataID.FILE_PLAYLIST_SOURCE);
        }

        public void UpdatePlaylistNames()
        {
            RefreshDataSource(DataID.PLAYER_PLAYLIST_SOURCE);
        }

        public void UpdatePlaylistItemNames()
        {
            RefreshDataSource(DataID.PLAYLIST_ITEMS_SOURCE);
        }

        public void RefreshMenusSource()
        {
            RefreshDataSource(DataID.ALBUM_MENU_SOURCE);
            RefreshDataSource(DataID.ARTIST_MENU_SOURCE);
            RefreshDataSource(DataID.GENRE_MENU_SOURCE);
            RefreshDataSource(DataID.COMPOSER_MENU_SOURCE);
        }

        private DataSourceEventArgs GetDataSource(int dataID)
        {
            switch (dataID)
            {
                case DataID.PLAYER_PLAYLIST_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetPlaylists(wmpGhost.GetMaxPlaylistItems()));
                case DataID.PLAYLIST_ITEMS_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetPlaylistItems());
                case DataID.FILE_PLAYLIST_SOURCE:
                    return new DataSourceEventArgs(dataID, GetFilePlaylistNames());
                case DataID.ACTIVE_PLAYLIST_NAME_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetPlaylistName());
                case DataID.PLAYLIST_PREVIEW_SOURCE:
                    return new DataSourceEventArgs(dataID, previewItems);
                case DataID.ARTIST_ALBUM_PREVIEW_SOURCE:
                    return new DataSourceEventArgs(dataID, previewSource == PlaylistPreviewSource.Artist ? wmpGhost.GetAlbumNamesForArtist(previewName) : new List<string>());
                case DataID.ALBUM_MENU_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetAttributeStrings("Album", "audio"));
                case DataID.ARTIST_MENU_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetAttributeStrings("Author", "audio"));
                case DataID.GENRE_MENU_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetAttributeStrings("Genre", "audio"));
                case DataID.COMPOSER_MENU_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetAttributeStrings("Composer", "audio"));

                case DataID.TRACK_NAME_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetTrackName());
                case DataID.ARTIST_NAME_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetArtistName());
                case DataID.TRACK_ARTIST_NAME_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetTrackName() + " - " + wmpGhost.GetArtistName());
                case DataID.ALBUM_NAME_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetAlbumName());
                case DataID.POSITION_IN_PLAYLIST_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetPlayOrderInPlaylist());
                case DataID.BIT_RATE_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetBitRate());
                case DataID.ALBUM_ART_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetAlbumArt());
                case DataID.TRACK_POS_MMSS_SOURCE:
                    return new DataSourceEventArgs(dataID, FormatTime(wmpGhost.GetPlaybackTime()));
                case DataID.REMAINING_TRACK_TIME:
                    return new DataSourceEventArgs(dataID, FormatTime(wmpGhost.GetMediaDuration() - wmpGhost.GetPlaybackTime()));
                case DataID.TRACK_POS_PERCENT_SOURCE:
                    double duration = wmpGhost.GetMediaDuration();
                    return new DataSourceEventArgs(dataID, duration > 0 ? (int)(wmpGhost.GetPlaybackTime() * 100 / duration) : 0);

                case DataID.VOLUME_SOURCE:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetVolume());
                case DataID.VOLUME_TEXT:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetVolume().ToString() + "%");

                case DataID.IS_APP_INSTALLED:
                    return new DataSourceEventArgs(dataID, wmpGhost.GetPlayerMode() != @"Unknown");
                case DataID.IS_APP_OPEN:
                    return new DataSourceEventArgs(dataID, Process.GetProcessesByName(@"wmplayer").Length > 0);
                case DataID.IS_APP_OPENING:
                    return new DataSourceEventArgs(dataID, appOpening);
                case DataID.IS_APP_CLOSING:
                    return new DataSourceEventArgs(dataID, appClosing);
                case DataID.APP_NAME:
                    return new DataSourceEventArgs(dataID, "WMP");

                default:
                    return null;
            }
        }

        /// <summary>
        /// The .m3u and .wpl files of the PlaylistDir setting, by name.
        /// </summary>
        private List<string> GetFilePlaylistNames()
        {
            List<string> names = new List<string>();
            string playlistDir = getSettingDelegate("PlaylistDir");

            if (playlistDir != null && Directory.Exists(playlistDir))
            {
                names = Directory.GetFiles(playlistDir)
                    .Where(f => f.EndsWith(".m3u", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".wpl", StringComparison.OrdinalIgnoreCase))
                    .Select(f => Path.GetFileName(f)).OrderBy(f => f).Take(wmpGhost.GetMaxPlaylistItems()).ToList();
            }

            return names;
        }

        private static string FormatTime(double seconds)
        {
            int time = Math.Max(0, (int)seconds);
            return string.Format("{0:00}:{1:00}", time / 60, time % 60);
        }

        private void UpdateVolume()
        {
            RefreshDataSource(DataID.VOLUME_SOURCE);
            RefreshDataSource(DataID.VOLUME_TEXT);
        }

        private void SetAppFlag(int dataID, ref bool flag, bool value)
        {
            flag = value;
            RefreshDataSource(dataID);
        }

        #endregion Data sources ----------------------------------------------------------------

        #region Player events ------------------------------------------------------------------

        /// <summary>
        /// Playing, paused and stopped reach the host as the plugin's playback events.
        /// </summary>
        private void OnPlayStateChanged(object sender, EventArgs e)
        {
            switch (wmpGhost.PlayState)
            {
                case WMPPlayState.wmppsPlaying:
                    eventDelegate(new PluginEventArgs(EventID.PLAYBACK_STARTED.ToString()));
                    break;

                case WMPPlayState.wmppsPaused:
                    eventDelegate(new PluginEventArgs(EventID.PLAYBACK_PAUSED.ToString()));
                    break;

                case WMPPlayState.wmppsStopped:
                    eventDelegate(new PluginEventArgs(EventID.PLAYBACK_STOPPED.ToString()));
                    break;
            }
        }

        /// <summary>
        /// Passes on the track details the ghost has just read, and the items of its playlist.
        /// </summary>
        private void OnCurrentItemChanged(object sender, EventArgs e)
        {
            dataEventDelegate(new DataSourceEventArgs(DataID.TRACK_NAME_SOURCE, wmpGhost.TrackName));
            dataEventDelegate(new DataSourceEventArgs(DataID.ARTIST_NAME_SOURCE, wmpGhost.ArtistName));
            dataEventDelegate(new DataSourceEventArgs(DataID.TRACK_ARTIST_NAME_SOURCE, wmpGhost.TrackName + " - " + wmpGhost.ArtistName));
            dataEventDelegate(new DataSourceEventArgs(DataID.ALBUM_NAME_SOURCE, wmpGhost.AlbumName));
            dataEventDelegate(new DataSourceEventArgs(DataID.BIT_RATE_SOURCE, wmpGhost.BitRate));
            dataEventDelegate(new DataSourceEventArgs(DataID.POSITION_IN_PLAYLIST_SOURCE, wmpGhost.PlayOrderInPlaylist));
            dataEventDelegate(new DataSourceEventArgs(DataID.ACTIVE_PLAYLIST_NAME_SOURCE, wmpGhost.PlaylistName));
            UpdatePlaylistItemNames();
        }

        private void OnPlaylistCollectionChanged(object sender, EventArgs e)
        {
            UpdatePlaylistNames();
        }

        private void OnPlaylistItemsChanged(object sender, EventArgs e)
        {
            UpdatePlaylistItemNames();
        }

        private void OnMediaCollectionChanged(object sender, EventArgs e)
        {
            RefreshMenusSource();
        }

        #endregion Player events ---------------------------------------------------------------
    }
}
