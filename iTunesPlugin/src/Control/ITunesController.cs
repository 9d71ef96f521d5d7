using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using iTunesLib;
using Vectir.ControlLib.Controls;
using VectirInterface;

using iTunesPlugin.Commands;
using iTunesPlugin.DataSinkSource;
using iTunesPlugin.Events;

namespace iTunesPlugin.Control
{
    /// <summary>
    /// Drives iTunes through its COM API: runs the plugin's commands, serves its data sources and sinks
    /// and raises its playback events.
    /// </summary>
    public class ITunesController
    {
        #region Delegates

        public delegate void ITunesLogDelegate(string mssg, PluginLogCategory category);
        public delegate void ITunesEventDelegate(PluginEventArgs eventArgs);
        public delegate void ITunesDataEventDelegate(DataSourceEventArgs eventArgs);

        #endregion Delegates

        #region Private Data

        // The playlist that albums, artists and previews are played from.
        private const string VectirPlaylistName = "Vectir Playlist";

        private ITunesLogDelegate itunesLogDelegate;
        private ITunesEventDelegate itunesEventDelegate;
        private ITunesDataEventDelegate itunesDataDelegate;
        private GetSettingDelegate getSettingDelegate;

        private iTunesApp app;
        private iTunesLibrary library;

        private bool appInstalled;
        private bool appOpening;
        private bool appClosing;

        private PlaylistPreviewSource previewSource;
        private string previewName;
        private List<string> previewItems = new List<string>();

        #endregion Private Data

        #region Controller Lifetime

        public ITunesController(ITunesLogDelegate logDelegate, ITunesEventDelegate eventDelegate, ITunesDataEventDelegate dataDelegate, GetSettingDelegate getSettingDlgt)
        {
            itunesLogDelegate = logDelegate;
            itunesEventDelegate = eventDelegate;
            itunesDataDelegate = dataDelegate;
            getSettingDelegate = getSettingDlgt;

            library = new iTunesLibrary(logDelegate);
            CheckITunes();
        }

        public void CloseController()
        {
            ReleaseITunes();
        }

        /// <summary>
        /// Connects to iTunes (starting it if needed) when there is no connection yet.
        /// </summary>
        private bool CheckITunes()
        {
            if (app == null)
            {
                appOpening = true;
                try
                {
                    app = new iTunesApp();
                    app.OnPlayerPlayEvent += new _IiTunesEvents_OnPlayerPlayEventEventHandler(app_OnPlayerPlayEvent);
                    app.OnPlayerStopEvent += new _IiTunesEvents_OnPlayerStopEventEventHandler(app_OnPlayerStopEvent);
                    library.SetiTunesApp(app);
                    appInstalled = true;
                }
                catch (Exception e)
                {
                    app = null;
                    itunesLogDelegate("iTunes could not be started - " + e.Message, PluginLogCategory.Warning);
                }
                appOpening = false;
            }

            return app != null;
        }

        private void ReleaseITunes()
        {
            if (app != null)
            {
                app.OnPlayerPlayEvent -= new _IiTunesEvents_OnPlayerPlayEventEventHandler(app_OnPlayerPlayEvent);
                app.OnPlayerStopEvent -= new _IiTunesEvents_OnPlayerStopEventEventHandler(app_OnPlayerStopEvent);
                library.SetiTunesApp(null);

                if (Marshal.IsComObject(app))
                    Marshal.ReleaseComObject(app);
                app = null;
            }
        }

        private void QuitITunes()
        {
            appClosing = true;
            app.Quit();
            ReleaseITunes();
            appClosing = false;
        }

        #endregion Controller Lifetime

        #region Commands

        public ExtendedCommand GetExtendedCommand(int commandID)
        {
            CommandPayload payload = new CommandPayload();
            string name = ShowCommandDialog(commandID, payload);

            if (name == null)
                return null;

            return new ExtendedCommand { Name = name, Payload = new List<CommandPayload> { payload } };
        }

        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand)
        {
            string name = ShowCommandDialog(commandID, existingCommand.Payload[0]);

            if (name != null)
            {
                existingCommand.Name = name;
                existingCommand.CommandUpdated = true;
            }

            return existingCommand;
        }

        /// <summary>
        /// Asks for the playlist or the volume level of an extended command and stores it in the payload.
        /// Returns the command's name, or null when cancelled.
        /// </summary>
        private string ShowCommandDialog(int commandID, CommandPayload payload)
        {
            string name = null;

            if (commandID == CommandID.LOAD_PLAYLIST)
            {
                List<string> playlists = new List<string>();
                if (CheckITunes())
                    playlists = library.GetPlaylists().Select(p => p.Name).ToList();

                SelectItemDialog dialog = new SelectItemDialog(playlists);
                dialog.DialogTitle = "Load Playlist";
                dialog.Message = "Select the iTunes playlist to load:";
                dialog.SelectedItem = payload.StringData;

                if (dialog.ShowDialog() == true && dialog.SelectedItem != null)
                {
                    payload.StringData = dialog.SelectedItem;
                    name = "Load Playlist - " + payload.StringData;
                }
            }
            else if (commandID == CommandID.PRESET_VOLUME)
            {
                PresetVolumeDialog dialog = new PresetVolumeDialog();
                dialog.Volume = payload.IntegerData;

                if (dialog.ShowDialog() == true)
                {
                    payload.IntegerData = dialog.Volume;
                    name = "Preset Volume - " + payload.IntegerData + "%";
                }
            }

            return name;
        }

        public bool RunStandardCommand(int commandID)
        {
            if (!CheckITunes())
                return false;

            bool success = true;

            try
            {
                switch (commandID)
                {
                    case CommandID.PLAY_PAUSE:
                        app.PlayPause();
                        break;
                    case CommandID.PLAY:
                        app.Play();
                        break;
                    case CommandID.PAUSE:
                        app.Pause();
                        break;
                    case CommandID.STOP:
                        app.Stop();
                        break;
                    case CommandID.NEXT_TRACK:
                        app.NextTrack();
                        break;
                    case CommandID.PREVIOUS_TRACK:
                        app.PreviousTrack();
                        break;
                    case CommandID.FWD_10S:
                        app.PlayerPosition = Math.Min(app.PlayerPosition + 10, app.CurrentTrack.Duration);
                        break;
                    case CommandID.BACK_10S:
                        app.PlayerPosition = Math.Max(app.PlayerPosition - 10, 0);
                        break;
                    case CommandID.TOGGLE_SHUFFLE:
                        app.CurrentPlaylist.Shuffle = !app.CurrentPlaylist.Shuffle;
                        break;
                    case CommandID.TOGGLE_REPEAT:
                        app.CurrentPlaylist.SongRepeat = app.CurrentPlaylist.SongRepeat == ITPlaylistRepeatMode.ITPlaylistRepeatModeOff ?
                            ITPlaylistRepeatMode.ITPlaylistRepeatModeAll : ITPlaylistRepeatMode.ITPlaylistRepeatModeOff;
                        break;
                    case CommandID.NEXT_PLAYLIST:
                        success = ChangePlaylist(1);
                        break;
                    case CommandID.PREVIOUS_PLAYLIST:
                        success = ChangePlaylist(-1);
                        break;
                    case CommandID.VOLUME_UP:
                        success = SetVolume(Math.Min(app.SoundVolume + int.Parse(getSettingDelegate("VolumeStepSize")), 100));
                        break;
                    case CommandID.VOLUME_DOWN:
                        success = SetVolume(Math.Max(app.SoundVolume - int.Parse(getSettingDelegate("VolumeStepSize")), 0));
                        break;
                    case CommandID.MUTE:
                        app.Mute = !app.Mute;
                        break;
                    case CommandID.WINDOW_MIN_RESTORE:
                        app.BrowserWindow.Minimized = !app.BrowserWindow.Minimized;
                        break;
                    case CommandID.WINDOW_MAX_RESTORE:
                        app.BrowserWindow.Maximized = !app.BrowserWindow.Maximized;
                        break;
                    case CommandID.FULL_SCREEN_ON_OFF:
                        app.FullScreenVisuals = !app.FullScreenVisuals;
                        break;
                    case CommandID.CLOSE_ITUNES:
                        QuitITunes();
                        break;
                    default:
                        success = false;
                        break;
                }
            }
            catch (Exception e)
            {
                itunesLogDelegate("iTunes command " + commandID + " failed - " + e.Message, PluginLogCategory.Error);
                success = false;
            }

            return success;
        }

        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload)
        {
            switch (commandID)
            {
                case CommandID.LOAD_PLAYLIST:
                    return LoadITunesPlaylist(payload[0].StringData);
                case CommandID.PRESET_VOLUME:
                    return CheckITunes() && SetVolume(payload[0].IntegerData);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Plays the playlist after (or before) the current one, going round at the ends.
        /// </summary>
        private bool ChangePlaylist(int step)
        {
            List<IITPlaylist> playlists = library.GetPlaylists();

            if (playlists.Count == 0)
                return false;

            int index = 0;
            if (app.CurrentPlaylist != null)
            {
                index = playlists.FindIndex(p => p.Name == app.CurrentPlaylist.Name);
                index = index < 0 ? 0 : (index + step + playlists.Count) % playlists.Count;
            }

            playlists[index].PlayFirstTrack();
            return true;
        }

        #endregion Commands

        #region Data Sources

        public void RefreshPlaylistsAsync()
        {
            RefreshDataSourcesAsync(DataID.PLAYER_PLAYLIST_SOURCE);
        }

        public void RefreshPlaylistItemsAsync()
        {
            RefreshDataSourcesAsync(DataID.PLAYLIST_ITEMS_SOURCE, DataID.PLAYLIST_PREVIEW_SOURCE);
        }

        public void RefreshMenusAsync()
        {
            RefreshDataSourcesAsync(DataID.ALBUM_MENU_SOURCE, DataID.ARTIST_MENU_SOURCE, DataID.GENRE_MENU_SOURCE, DataID.COMPOSER_MENU_SOURCE);
        }

        private void RefreshDataSourcesAsync(params int[] dataIDs)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                foreach (int dataID in dataIDs)
                    RefreshDataSource(dataID);
            });
        }

        public void RefreshDataSource(int dataID)
        {
            try
            {
                switch (dataID)
                {
                    case DataID.IS_APP_INSTALLED:
                        SendData(new DataSourceEventArgs(dataID, appInstalled));
                        break;
                    case DataID.IS_APP_OPEN:
                        SendData(new DataSourceEventArgs(dataID, app != null));
                        break;
                    case DataID.IS_APP_OPENING:
                        SendData(new DataSourceEventArgs(dataID, appOpening));
                        break;
                    case DataID.IS_APP_CLOSING:
                        SendData(new DataSourceEventArgs(dataID, appClosing));
                        break;
                    case DataID.APP_NAME:
                        SendData(new DataSourceEventArgs(dataID, "iTunes"));
                        break;
                    case DataID.PLAYLIST_PREVIEW_SOURCE:
                        SendList(dataID, previewItems);
                        break;
                    default:
                        // The player's sources need iTunes, but don't start it.
                        if (app != null)
                            RefreshPlayerSource(dataID);
                        break;
                }
            }
            catch (Exception e)
            {
                itunesLogDelegate("iTunes data source " + dataID + " failed - " + e.Message, PluginLogCategory.Error);
            }
        }

        private void RefreshPlayerSource(int dataID)
        {
            IITPlaylist playlist = app.CurrentPlaylist;

            switch (dataID)
            {
                case DataID.PLAYER_PLAYLIST_SOURCE:
                    SendList(dataID, library.GetPlaylists().Select(p => p.Name));
                    return;
                case DataID.PLAYLIST_ITEMS_SOURCE:
                    SendList(dataID, playlist == null ? new List<string>() : playlist.Tracks.Cast<IITTrack>().Select(t => t.Name));
                    return;
                case DataID.ACTIVE_PLAYLIST_NAME_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, playlist == null ? "" : playlist.Name));
                    return;
                case DataID.ALBUM_MENU_SOURCE:
                    SendList(dataID, GetLibraryValues(t => t.Album));
                    return;
                case DataID.ARTIST_MENU_SOURCE:
                    SendList(dataID, GetLibraryValues(t => t.Artist));
                    return;
                case DataID.GENRE_MENU_SOURCE:
                    SendList(dataID, GetLibraryValues(t => t.Genre));
                    return;
                case DataID.COMPOSER_MENU_SOURCE:
                    SendList(dataID, GetLibraryValues(t => t.Composer));
                    return;
                case DataID.VOLUME_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, app.SoundVolume));
                    return;
                case DataID.VOLUME_TEXT:
                    SendData(new DataSourceEventArgs(dataID, app.SoundVolume + "%"));
                    return;
            }

            // The track's sources, when there is a current track.
            IITTrack track = app.CurrentTrack;
            if (track == null)
                return;

            switch (dataID)
            {
                case DataID.TRACK_POS_MMSS_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, FormatTime(app.PlayerPosition)));
                    break;
                case DataID.TRACK_POS_PERCENT_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, track.Duration > 0 ? app.PlayerPosition * 100 / track.Duration : 0));
                    break;
                case DataID.REMAINING_TRACK_TIME:
                    SendData(new DataSourceEventArgs(dataID, FormatTime(track.Duration - app.PlayerPosition)));
                    break;
                case DataID.TRACK_NAME_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, track.Name));
                    break;
                case DataID.ARTIST_NAME_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, track.Artist));
                    break;
                case DataID.TRACK_ARTIST_NAME_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, track.Name + " - " + track.Artist));
                    break;
                case DataID.ALBUM_NAME_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, track.Album));
                    break;
                case DataID.POSITION_IN_PLAYLIST_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, track.Index + " of " + playlist.Tracks.Count + " in " + playlist.Name));
                    break;
                case DataID.BIT_RATE_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, track.BitRate + " kbps"));
                    break;
                case DataID.ALBUM_ART_SOURCE:
                    SendData(new DataSourceEventArgs(dataID, GetAlbumArt(track)));
                    break;
            }
        }

        private void SendData(DataSourceEventArgs eventArgs)
        {
            itunesDataDelegate(eventArgs);
        }

        /// <summary>
        /// Sends a list, cut to the MaxPlaylistItems setting.
        /// </summary>
        private void SendList(int dataID, IEnumerable<string> items)
        {
            int maxItems = int.Parse(getSettingDelegate("MaxPlaylistItems"));
            SendData(new DataSourceEventArgs(dataID, items.Take(maxItems).ToList()));
        }

        private List<string> GetLibraryValues(Func<IITTrack, string> field)
        {
            return app.LibraryPlaylist.Tracks.Cast<IITTrack>().Select(field).Where(v => !string.IsNullOrEmpty(v)).Distinct().OrderBy(v => v).ToList();
        }

        private static string FormatTime(int seconds)
        {
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }

        /// <summary>
        /// The track's first artwork, or null when it has none.
        /// </summary>
        private Image GetAlbumArt(IITTrack track)
        {
            if (track.Artwork.Count == 0)
                return null;

            string tempDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Vectir", "Temp");
            Directory.CreateDirectory(tempDir);
            string artFile = Path.Combine(tempDir, "iTunesArt");
            track.Artwork[1].SaveArtworkToFile(artFile);

            using (Image art = Image.FromFile(artFile))
            {
                return new Bitmap(art);
            }
        }

        #endregion Data Sources

        #region Data Sinks

        public bool SetVolume(int volume)
        {
            if (app == null || volume < 0 || volume > 100)
                return false;

            app.SoundVolume = volume;
            RefreshDataSource(DataID.VOLUME_SOURCE);
            RefreshDataSource(DataID.VOLUME_TEXT);
            return true;
        }

        public bool LoadITunesPlaylist(string name)
        {
            return CheckITunes() && PlayTrack(library.GetPlaylist(name), null);
        }

        public bool LoadPlaylistItem(string name)
        {
            return CheckITunes() && PlayTrack(app.CurrentPlaylist, name);
        }

        public bool LoadAlbum(string name)
        {
            return CheckITunes() && PlayTracks(PlaylistPreviewSource.Album, name, null);
        }

        public bool LoadArtist(string name)
        {
            return CheckITunes() && PlayTracks(PlaylistPreviewSource.Artist, name, null);
        }

        /// <summary>
        /// Plays an item of the list last previewed, from its playlist or from the library.
        /// </summary>
        public bool LoadPreviewPlaylistAndItem(string name)
        {
            if (!CheckITunes() || previewName == null)
                return false;

            if (previewSource == PlaylistPreviewSource.Playlist)
                return PlayTrack(library.GetPlaylist(previewName), name);

            return PlayTracks(previewSource, previewName, name);
        }

        public bool LoadPlaylistPreview(string name)
        {
            return CheckITunes() && LoadPreview(PlaylistPreviewSource.Playlist, name, library.GetTrackNamesForPlaylist(name));
        }

        public bool LoadAlbumPreview(string name)
        {
            return CheckITunes() && LoadPreview(PlaylistPreviewSource.Album, name, library.GetTrackNamesForField(name, ITPlaylistSearchField.ITPlaylistSearchFieldAlbums));
        }

        public bool LoadArtistPreview(string name)
        {
            return CheckITunes() && LoadPreview(PlaylistPreviewSource.Artist, name, library.GetTrackNamesForField(name, ITPlaylistSearchField.ITPlaylistSearchFieldArtists));
        }

        public bool LoadComposerPreview(string name)
        {
            return CheckITunes() && LoadPreview(PlaylistPreviewSource.Composer, name, library.GetTrackNamesForField(name, ITPlaylistSearchField.ITPlaylistSearchFieldComposers));
        }

        public bool LoadGenrePreview(string name)
        {
            return CheckITunes() && LoadPreview(PlaylistPreviewSource.Genre, name, library.GetTrackNamesForGenre(name));
        }

        /// <summary>
        /// Keeps the previewed list and sends it to the playlist preview source. False when it is empty.
        /// </summary>
        private bool LoadPreview(PlaylistPreviewSource source, string name, List<string> items)
        {
            previewSource = source;
            previewName = name;
            previewItems = items;
            RefreshDataSource(DataID.PLAYLIST_PREVIEW_SOURCE);
            return items.Count > 0;
        }

        /// <summary>
        /// Plays the named track of the playlist, or its first track when no name is given.
        /// </summary>
        private bool PlayTrack(IITPlaylist playlist, string name)
        {
            if (playlist == null)
                return false;

            if (name == null)
            {
                playlist.PlayFirstTrack();
                return playlist.Tracks.Count > 0;
            }

            foreach (IITTrack track in playlist.Tracks)
            {
                if (track.Name == name)
                {
                    track.Play();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Fills the Vectir playlist with the library's tracks of an album, artist, genre or composer and plays it.
        /// </summary>
        private bool PlayTracks(PlaylistPreviewSource source, string name, string trackName)
        {
            List<IITTrack> tracks = app.LibraryPlaylist.Tracks.Cast<IITTrack>().Where(t => GetField(t, source) == name).ToList();

            if (tracks.Count == 0)
                return false;

            IITUserPlaylist oldPlaylist = library.GetPlaylist(VectirPlaylistName) as IITUserPlaylist;
            if (oldPlaylist != null)
            {
                app.Stop();
                oldPlaylist.Delete();
            }

            IITUserPlaylist playlist = (IITUserPlaylist)app.CreatePlaylist(VectirPlaylistName);
            foreach (IITTrack track in tracks)
            {
                object trackObject = track;
                playlist.AddTrack(ref trackObject);
            }

            return PlayTrack(playlist, trackName);
        }

        private static string GetField(IITTrack track, PlaylistPreviewSource source)
        {
            switch (source)
            {
                case PlaylistPreviewSource.Album:
                    return track.Album;
                case PlaylistPreviewSource.Artist:
                    return track.Artist;
                case PlaylistPreviewSource.Genre:
                    return track.Genre;
                default:
                    return track.Composer;
            }
        }

        #endregion Data Sinks

        #region iTunes Events

        private void app_OnPlayerPlayEvent(object iTrack)
        {
            itunesEventDelegate(new PluginEventArgs(EventID.PLAYBACK_STARTED.ToString()));

            foreach (int dataID in new int[] { DataID.TRACK_NAME_SOURCE, DataID.ARTIST_NAME_SOURCE, DataID.TRACK_ARTIST_NAME_SOURCE,
                DataID.ALBUM_NAME_SOURCE, DataID.POSITION_IN_PLAYLIST_SOURCE, DataID.BIT_RATE_SOURCE, DataID.ACTIVE_PLAYLIST_NAME_SOURCE })
            {
                RefreshDataSource(dataID);
            }
        }

        // iTunes stops on pause too; a stop goes back to the start of the track.
        private void app_OnPlayerStopEvent(object iTrack)
        {
            int eventID = app != null && app.PlayerPosition > 0 ? EventID.PLAYBACK_PAUSED : EventID.PLAYBACK_STOPPED;
            itunesEventDelegate(new PluginEventArgs(eventID.ToString()));
        }

        #endregion iTunes Events
    }
}
