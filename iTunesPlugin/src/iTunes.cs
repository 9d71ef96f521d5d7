/*
 * Implements the host's IVectir plugin interface for iTunes by wrapping an ITunesController. The
 * host binds the setting delegates first, then calls Initialise, which writes default settings and
 * builds the controller with callbacks that route its logs, plugin events and data events back
 * through this class to the host's subscribers. Commands, integer and string data writes, and
 * refresh requests are forwarded to that controller, and most forwarders check that it exists
 * before calling it. Command, event and data group lists are built from static lists grouped by
 * name, and settings changed in the dialog are saved through the host's save delegate.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Reflection;

using System.IO;

using System.Windows;

using VectirInterface;
using VectirInterface.RemoteProfiles;

using iTunesPlugin.DataSinkSource;
using iTunesPlugin.Control;
using iTunesPlugin.Commands;
using iTunesPlugin.Events;

namespace iTunesPlugin
{
    public class iTunes : IVectir
    {
        #region Private Data

        /// <summary>
        /// Delegates behind the four custom events below; their add and remove accessors change
        /// them while holding a lock on this instance.
        /// </summary>
        private PluginEventHandler pluginEventHandler;
        private DataSourceEventHandler dataEventHandler;
        private PluginLogEventHandler pluginLogEventHandler;
        private PluginRemoteDeviceEventHandler pluginRemoteDeviceEventHandler;

        /// <summary>
        /// Settings access supplied by the host through the Bind methods; Initialise and
        /// ShowPluginDialog call these directly, so they must be bound before either runs.
        /// </summary>
        private GetSettingDelegate getSettingDelegate;
        private SaveSettingDelegate saveSettingDelegate;
        private DeleteSettingDelegate deleteSettingDelegate;

        private GetMessageTranslationDelegate getTranslationDelegate;

        /// <summary>
        /// Created in Initialise and null until then; the command and data methods test for null
        /// before forwarding to it.
        /// </summary>
        private ITunesController iTunesController;

        #endregion Private Data

        #region Plugin Lifetime

        /// <summary>
        /// Order matters here: missing settings are written first and the controller is created
        /// last, so any setting it reads through getSettingDelegate already has a value.
        /// </summary>
        public void Initialise()
        {
            ITunesController.ITunesLogDelegate logDelegate = new ITunesController.ITunesLogDelegate(ITunesLogMessage);
            ITunesController.ITunesEventDelegate eventDelegate = new ITunesController.ITunesEventDelegate(OnITunesEvent);
            ITunesController.ITunesDataEventDelegate dataDelegate = new ITunesController.ITunesDataEventDelegate(OnITunesDataEvent);

            // A null result means the key was never stored, and only then is the default written,
            // so a value the user saved is kept; a stored "8" stays 8, while a missing key becomes
            // "4".
            string initValue = getSettingDelegate("VolumeStepSize");
            if (initValue == null)
            {
                saveSettingDelegate("VolumeStepSize", "4");
            }

            // The playlist item cap follows the same rule, defaulting to 512.
            initValue = getSettingDelegate("MaxPlaylistItems");
            if (initValue == null)
            {
                saveSettingDelegate("MaxPlaylistItems", "512");
            }

            // The three delegates send controller log messages, plugin events and data events to
            // the private handlers at the end of this class.
            iTunesController = new ITunesController(logDelegate, eventDelegate, dataDelegate, getSettingDelegate);
        }

        /// <summary>
        /// If Initialise never ran the controller is null and nothing is closed.
        /// </summary>
        public void ClosePlugin()
        {
            if (iTunesController != null)
            {
                iTunesController.CloseController();
            }
        }

        public void EnablePlugin()
        {
        }

        public void DisablePlugin()
        {
        }

        #endregion Plugin Lifetime

        #region Plugin Details

        public PluginType TypeOfPlugin
        {
            get
            {
                return PluginType.Application;
            }
        }

        public string PluginName
        {
            get
            {
                return "iTunes";
            }
        }

        public string Author
        {
            get
            {
                return "Zenrimex Technology";
            }
        }

        public DateTime ReleaseDate
        {
            get
            {
                // Not a fixed value: it is the last write time of the plugin assembly file, so
                // rebuilding the file changes it.
                return GetBuildDateTime();
            }
        }

        public int PluginID
        {
            get
            {
                return 10003;
            }
        }

        public Image Icon
        {
            get
            {
                // Every read creates a new Bitmap from the embedded PNG resource, so each caller
                // receives its own image.
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                Stream s = currentAssembly.GetManifestResourceStream("iTunesPlugin.Resources.iTunes16x16.png");
                Bitmap icon;
                // A Bitmap built from a stream needs that stream open for its lifetime; copying it
                // into a second Bitmap lets both the loaded bitmap and the stream be disposed
                // here.
                using (Bitmap loaded = new System.Drawing.Bitmap(s))
                {
                    icon = new System.Drawing.Bitmap(loaded);
                }
                s.Dispose();
                return icon;
            }
        }

        public void OnRemoteDeviceEvent(RemoteDeviceEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Shows the settings dialog modally; edits are saved through OnDialogSettingChanged as the
        /// dialog makes them.
        /// </summary>
        public void ShowPluginDialog()
        {
            ITunesDialog.SaveDialogSettingDelegate dialogDelegate = new ITunesDialog.SaveDialogSettingDelegate(OnDialogSettingChanged);

            ITunesDialog dialog = new ITunesDialog(getSettingDelegate, dialogDelegate);
            // Read before the dialog opens so a change can be detected afterwards; "512" before
            // and "256" after triggers the refreshes below, while an unchanged cap does not.
            string currentMaxItems = getSettingDelegate("MaxPlaylistItems");
            dialog.ShowDialog();
            string newMaxItems = getSettingDelegate("MaxPlaylistItems");

            // Only a change to the playlist item cap, with a controller present, requests the
            // playlist, playlist item and menu refreshes; changes to other settings trigger none.
            if (currentMaxItems != newMaxItems && iTunesController != null)
            {
                iTunesController.RefreshPlaylistsAsync();
                iTunesController.RefreshPlaylistItemsAsync();
                iTunesController.RefreshMenusAsync();
            }
        }

        #endregion Plugin Details
        
        #region Binding functions

        /// <summary>
        /// The host injects settings access through these methods; get and save must be bound
        /// before Initialise, which uses them at once.
        /// </summary>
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
        }
        
        #endregion Binding functions

        #region Commands

        /// <summary>
        /// Builds a new list of four named command groups on each read.
        /// </summary>
        public List<CommandGroup> CommandGroups
        {
            get
            {
                List<CommandGroup> commands = new List<CommandGroup>();

                commands.Add(new CommandGroup { GroupName = "Playback", Commands = CommandLists.PlaybackCommands });
                commands.Add(new CommandGroup { GroupName = "Volume", Commands = CommandLists.VolumeCommands });
                commands.Add(new CommandGroup { GroupName = "Playlist", Commands = CommandLists.PlaylistCommands });
                commands.Add(new CommandGroup { GroupName = "Window", Commands = CommandLists.WindowCommands });

                return commands;
            }
        }

        /// <summary>
        /// Both extended-command methods return null until Initialise has created the controller.
        /// </summary>
        public ExtendedCommand GetExtendedCommand(int commandID)
        {
            if (iTunesController != null)
            {
                return iTunesController.GetExtendedCommand(commandID);
            }

            return null;
        }

        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand)
        {
            if (iTunesController != null)
            {
                return iTunesController.EditExtendedCommand(commandID, existingCommand);
            }
            return null;
        }

        /// <summary>
        /// Without a controller the &amp;&amp; short-circuits, so the command is reported as not
        /// run and nothing is called.
        /// </summary>
        public bool RunStandardCommand(int commandID)
        {
            return (iTunesController != null && iTunesController.RunStandardCommand(commandID));
        }

        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload)
        {
            return (iTunesController != null && iTunesController.RunExtendedCommand(commandID, payload));
        }

        #endregion Commands

        #region Events

        public List<EventGroup> EventGroups
        {
            get
            {
                return EventList.EventGroupList;
            }
        }

        #endregion Events

        #region Event Handling

        /// <summary>
        /// All four events use the same pattern: subscription changes are made while holding a lock
        /// on this instance, so concurrent add and remove calls do not lose handlers.
        /// </summary>
        public event PluginEventHandler PluginEvent
        {
            add
            {
                lock (this)
                {
                    pluginEventHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    pluginEventHandler -= value;
                }
            }
        }

        public event DataSourceEventHandler DataSourceEvent
        {
            add
            {
                lock (this)
                {
                    dataEventHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    dataEventHandler -= value;
                }
            }
        }

        public event PluginLogEventHandler PluginLogEvent
        {
            add
            {
                lock (this)
                {
                    pluginLogEventHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    pluginLogEventHandler -= value;
                }
            }
        }

        public event PluginRemoteDeviceEventHandler PluginRemoteDeviceEvent
        {
            add
            {
                lock (this)
                {
                    pluginRemoteDeviceEventHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    pluginRemoteDeviceEventHandler -= value;
                }
            }
        }

        #endregion Event Handling

        #region Data Sources and Sinks

        /// <summary>
        /// Four source groups are rebuilt on every read; DataSinkGroups below exposes only volume
        /// and playlist groups as writable.
        /// </summary>
        public List<DataGroup> DataSourceGroups
        {
            get
            {
                List<DataGroup> sources = new List<DataGroup>();

                sources.Add(new DataGroup { GroupName = "Track", DataList = DataLists.TrackDataSources });
                sources.Add(new DataGroup { GroupName = "Playlist", DataList = DataLists.PlaylistDataSources });
                sources.Add(new DataGroup { GroupName = "Volume", DataList = DataLists.VolumeDataSources });
                sources.Add(new DataGroup { GroupName = "Application", DataList = DataLists.ApplicationDataSources });

                return sources;
            }
        }

        public List<DataGroup> DataSinkGroups
        {
            get
            {
                List<DataGroup> sinks = new List<DataGroup>();

                sinks.Add(new DataGroup { GroupName = "Volume", DataList = DataLists.VolumeDataSinks });
                sinks.Add(new DataGroup { GroupName = "Playlist", DataList = DataLists.PlaylistDataSinks });

                return sinks;
            }
        }

        /// <summary>
        /// Returns true whether or not a controller exists to carry out the refresh.
        /// </summary>
        public bool RefreshDataSource(int dataID)
        {
            if(iTunesController != null)
            {
                iTunesController.RefreshDataSource(dataID);
            }

            return true;
        }

        /// <summary>
        /// Boolean, integer-list, string-list and object writes are accepted without action and
        /// report true; only image writes report false.
        /// </summary>
        public bool SetBooleanData(int dataID, bool data)
        {
            return true;
        }

        /// <summary>
        /// Only VOLUME_LEVEL is handled: for example, writing 50 to it passes 50 to SetVolume and
        /// returns that call's result, while any other ID, or a missing controller, returns false.
        /// </summary>
        public bool SetIntegerData(int dataID, int data)
        {
            bool success = true;

            if (iTunesController != null)
            {
                switch (dataID)
                {
                    case DataID.VOLUME_LEVEL:
                        success = iTunesController.SetVolume(data);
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
        /// Each recognised ID calls the matching controller Load method with the raw string; a
        /// false result is logged as a warning, but the method returns true in every case, and
        /// unrecognised IDs are ignored.
        /// </summary>
        public bool SetStringData(int dataID, string data)
        {
            switch (dataID)
            {
                // SELECT cases load the named playlist, item, album or artist; the PREVIEW cases
                // further down call the matching preview loaders.
                case DataID.SELECT_PLAYLIST:
                    if (!iTunesController.LoadITunesPlaylist(data))
                    {
                        ITunesLogMessage("iTunes plugin failed to load playlist '" + data + "'.", PluginLogCategory.Warning);
                    }
                    break;

                case DataID.SELECT_PLAYLIST_ITEM:
                     if (!iTunesController.LoadPlaylistItem(data))
                     {
                        ITunesLogMessage("iTunes plugin failed to load item '" + data + "'.", PluginLogCategory.Warning);
                     }
                    break;

                case DataID.SELECT_ALBUM:
                    if (!iTunesController.LoadAlbum(data))
                    {
                        ITunesLogMessage("iTunes plugin failed to load album '" + data + "'.", PluginLogCategory.Warning);
                    }
                    break;

                case DataID.SELECT_ARTIST:
                    if (!iTunesController.LoadArtist(data))
                    {
                        ITunesLogMessage("iTunes plugin failed to load artist '" + data + "'.", PluginLogCategory.Warning);
                    }
                    break;

                // This preview ID goes to LoadPreviewPlaylistAndItem, which receives the whole
                // string in one call.
                case DataID.PREVIEW_PLAYLIST_ITEM:
                    if (!iTunesController.LoadPreviewPlaylistAndItem(data))
                    {
                        ITunesLogMessage("iTunes plugin failed to load playlist preview item'" + data + "'.", PluginLogCategory.Warning);
                    }
                    break;

                case DataID.PREVIEW_PLAYLIST:
                    if (!iTunesController.LoadPlaylistPreview(data))
                    {
                        ITunesLogMessage("iTunes plugin failed to load playlist preview '" + data + "'.", PluginLogCategory.Warning);
                    }
                    break;

                case DataID.PREVIEW_ALBUM:
                    if (!iTunesController.LoadAlbumPreview(data))
                    {
                        ITunesLogMessage("iTunes plugin failed to load album preview '" + data + "'.", PluginLogCategory.Warning);
                    }
                    break;

                case DataID.PREVIEW_ARTIST:
                    if (!iTunesController.LoadArtistPreview(data))
                    {
                        ITunesLogMessage("iTunes plugin failed to load artist preview '" + data + "'.", PluginLogCategory.Warning);
                    }
                    break;

                case DataID.PREVIEW_COMPOSER:
                    if (!iTunesController.LoadComposerPreview(data))
                    {
                        ITunesLogMessage("iTunes plugin failed to load composer preview '" + data + "'.", PluginLogCategory.Warning);
                    }
                    break;

                case DataID.PREVIEW_GENRE:
                    if (!iTunesController.LoadGenrePreview(data))
                    {
                        ITunesLogMessage("iTunes plugin failed to load genre preview '" + data + "'.", PluginLogCategory.Warning);
                    }
                    break;

                default:
                    break;
            }

            return true;
        }

        public bool SetStringList(int dataID, List<string> data)
        {
            return true;
        }

        public bool SetImageData(int dataID, Image data)
        {
            return false;
        }

        public bool SetObjectData(int dataID, object dataObj)
        {
            return true;
        }

        #endregion Data Sources and Sinks

        #region Remote Profiles
        /// <summary>
        /// Remote profile delegates are accepted but not stored.
        /// </summary>
        public void BindGetProfileNamesDelegate(RemoteProfile.GetProfileNamesDelegate dlgt)
        {
        }
        public void BindGetProfileDetailsDelegate(RemoteProfile.GetProfileDetailsDelegate dlgt)
        {
        }
        public void BindGetProfileDelegate(RemoteProfile.GetProfileDelegate dlgt)
        {
        }
        public void BindGetProfileDelegateL(RemoteProfile.GetProfileDelegateL dlgt)
        {
        }
        #endregion Remote Profiles

        #region Private Functions

        /// <summary>
        /// Controller callbacks are forwarded to the host's subscribers with this plugin as the
        /// sender.
        /// </summary>
        private void OnITunesEvent(PluginEventArgs eventArgs)
        {
            pluginEventHandler(this, eventArgs);
        }

        private void OnITunesDataEvent(DataSourceEventArgs eventArgs)
        {
            dataEventHandler(this, eventArgs);
        }

        /// <summary>
        /// Wraps the text and category in PluginLogEventArgs and raises PluginLogEvent;
        /// SetStringData uses this to report failed loads.
        /// </summary>
        private void ITunesLogMessage(string mssg, PluginLogCategory category)
        {
            PluginLogEventArgs eventArgs = new PluginLogEventArgs(mssg,category);
            pluginLogEventHandler(this, eventArgs);
        }

        /// <summary>
        /// Public and static so ReleaseDate can call it; File.GetLastWriteTime returns the time in
        /// local time.
        /// </summary>
        public static DateTime GetBuildDateTime()
        {
            return System.IO.File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Dialog edits go straight to the host's save delegate, so ShowPluginDialog reads the new
        /// MaxPlaylistItems through getSettingDelegate once the dialog closes.
        /// </summary>
        private void OnDialogSettingChanged(string key, string value)
        {
            this.saveSettingDelegate(key, value);
        }

        #endregion Private Functions
    }
}
