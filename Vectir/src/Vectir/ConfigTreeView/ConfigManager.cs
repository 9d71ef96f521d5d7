/*
 * Holds the in-memory configuration tree, tracks root-level changes to it, and builds remote
 * profiles on request. The ConfigNodes setter moves a collection-changed subscription from the old
 * collection to the new one, so root edits set configChanged and raise a property-changed
 * notification. GetRemoteProfile finds a profile node by name, refreshes its application status
 * flags by asking the stored plugin manager for the data bound to that profile, then builds the
 * profile under a lock that is only tried, never waited on. Failures are logged and reported to
 * the main window, and the next success reports how long recovery took.
 */
using Localization;
using MacroScheduling;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using Vectir.ConfigTreeView.Config;
using Vectir.Logs;
using Vectir.Plugins;
using VectirInterface;
using VectirInterface.RemoteProfiles;

namespace Vectir.ConfigTreeView {
    /**
	 * @brief	Manager, handles config updates from interested sources.
	 *
	 * @date	7/8/2012
	 */
    public partial class ConfigManager : INotifyPropertyChanged {
        private string dataBasePath;
        /// <summary>
        /// Set to true whenever the root collection changes; nothing in this file clears it.
        /// </summary>
        private bool configChanged;
        private Timer autoSaveTmr;
        private static int BACKUP_PERIOD;
        private ConfigSearch.SearchCompleteDelegate eventSearchDelegate;
        private IPluginManager iPluginManager;
        private object setDataLock;
        private object configSaveLock;
        /// <summary>
        /// Guards GetRemoteProfileInternal; it is taken with TryEnter, so a concurrent request gets
        /// no profile instead of waiting.
        /// </summary>
        private object getRemoteProfileLock;
        /// <summary>
        /// Set when the lock is busy and appended to the error report on a failed profile load.
        /// </summary>
        private string getRemoteProfileDebug;
        private int profileRenderDebug;
        /// <summary>
        /// Static, so the failure state and its time are shared by every ConfigManager instance;
        /// the time lets the next success report how long the failure lasted.
        /// </summary>
        private static bool lastProfileLoadFail;
        private static DateTime lastProfileLoadDateTime;
        // When config nodes are added, update the connections
        private ConfigNodeAddedDelegate configNodeAddedDelegate;
        private bool dataBaseLoadedOk;
        private string databaseError;
        private ConfigSearch configSearch;
        /// <summary>
        /// Created in the constructor and handed to InitializePluginHost together with the plugin
        /// manager.
        /// </summary>
        private MacroScheduler macroMngr;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigManager() {
            // The three lock objects only exist after these two initialization calls return.
            InitializeStartup();

            InitializeManager(this);

            setDataLock = new object();

            configSaveLock = new object();

            getRemoteProfileLock = new object();

            // The application path and the fixed suffix are joined by plain concatenation, with no
            // separator added here.
            dataBasePath = GetApplicationPath() + EmbeddedBlockVerifier.GetString(2684);

            macroMngr = new MacroScheduler();

        }

        // If the database load failed, this has details
        public bool DataBaseLoadedOk { [MethodImpl(MethodImplOptions.NoInlining)]
        get {
                return dataBaseLoadedOk;
            }
        }

        // Database error string - can be null if no neer
        public string DatabaseError { [MethodImpl(MethodImplOptions.NoInlining)]
        get {
                return databaseError;
            }
        }

        // Registers plugin manager iface 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPluginManagerInterface(IPluginManager pluginManager) {
            iPluginManager = pluginManager;
            // Calling this again replaces the stored interface and repeats host initialization
            // with the same macro scheduler.
            InitializePluginHost(macroMngr, pluginManager);
        }

        // registers a delegate for when a node is added, to tell other parts of the UI (ie, connections
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BindConfigNodeAddedDelegate(ConfigNodeAddedDelegate cnad) {
            // Only one delegate is held; a later call replaces the earlier one.
            configNodeAddedDelegate = cnad;
        }

        // provides access to the config stored in memory. 
        private ObservableCollection<ConfigNode> configNodes;

        public ObservableCollection<ConfigNode> ConfigNodes { [MethodImpl(MethodImplOptions.NoInlining)]
        get {
                return configNodes;
            }[MethodImpl(MethodImplOptions.NoInlining)]
        set {
                // Unhooking the old collection stops it from marking the config changed after it
                // is replaced. Assigning the same collection unhooks then rehooks it, leaving one
                // subscription; assigning null leaves none. The notification is raised in every
                // case.
                if (configNodes != null) {
                    configNodes.CollectionChanged -= OnRootCollectionChanged;
                }

                this.configNodes = value;

                if (value != null) {
                    value.CollectionChanged += OnRootCollectionChanged;
                }

                RaisePropertyChangedEvent(EmbeddedBlockVerifier.GetString(2688));
            }
        }

        private ConfigNode selectedNode;

        public ConfigNode SelectedCfgNode { [MethodImpl(MethodImplOptions.NoInlining)]
        get {
                return selectedNode;
            }[MethodImpl(MethodImplOptions.NoInlining)]
        set {
                // Unlike ConfigNodes, this setter raises no property-changed notification.
                selectedNode = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnRootCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
            // Only the root collection is watched, so changes inside a node's own subnodes do not
            // reach this handler.
            RaisePropertyChangedEvent(EmbeddedBlockVerifier.GetString(2692));
            configChanged = true;
        }

        private PropertyChangedEventHandler propertyChangedHandler;

        // used to notify then config is in a ready state
        public event PropertyChangedEventHandler PropertyChanged {
            // Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
            // cannot lose a handler while the delegate is combined or removed.
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            add {
                propertyChangedHandler = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedHandler, value);
            }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            remove {
                propertyChangedHandler = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedHandler, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaisePropertyChangedEvent(string eventName) {
            if (propertyChangedHandler != null) {
                propertyChangedHandler(this, new PropertyChangedEventArgs(eventName));
            }
        }

        // Get a list of all current profiles
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetProfileNames() {
            // Delegates to the search helper, which returns only enabled remote profiles.
            return configSearch.GetEnabledRemoteProfileNames();
        }

        /**
		 * @brief	Sets profile application status.
		 *
		 * @date	12/8/2012
		 *
		 * @param	node	The node.
		 */
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetProfileAppStatus(ConfigNode node) {
            // Defaults until the live status is known
            node.RmteProfile.ApplicationName = EmbeddedBlockVerifier.GetString(2696);
            // These defaults stay in place for desktop profiles and for any flag that has no
            // binding or receives no returned value.
            SetApplicationInstalled(node.RmteProfile, true);
            SetApplicationOpen(node.RmteProfile, true);
            SetApplicationOpening(node.RmteProfile, false);
            SetApplicationClosing(node.RmteProfile, false);

            // Desktop profiles have no application status to query
            if (node.RmteProfileType == RemoteProfileType.Desktop) {
                return;
            }

            // generate a list of the sink source descriptors we need to get
            List<DataLocator> dataLocator = new List<DataLocator>();

            // Only the first subnode of the profile's data bindings folder is scanned; each of its
            // subnodes is a binding whose source and sink are resolved.
            ConfigNode descNode = GetDataBindingsFolderOf(configSearch, node).SubNodes[0];

            DataSinkSourceDescriptor dssdAppInstalled = null;
            DataSinkSourceDescriptor dssdAppClosing = null;
            DataSinkSourceDescriptor dssdAppName = null;
            DataSinkSourceDescriptor dssdAppOpen = null;
            DataSinkSourceDescriptor dssdAppOpening = null;

            foreach (ConfigNode sub in descNode.SubNodes) {
                ConfigNode lookup = (ConfigNode)GetDataSourceOfBinding(configSearch, sub);
                ConfigNode sink = (ConfigNode)GetDataSinkOfBinding(configSearch, sub);

                // A binding missing either its source or its sink is skipped entirely and adds no
                // locator.
                if (lookup != null && sink != null) {
                    DataLocator dl = new DataLocator();
                    dl.DataID = lookup.DataDescriptor.DataID;
                    dl.PluginID = lookup.DataDescriptor.PluginID;

                    // The sink type decides which status flag the source's descriptor will feed.
                    // Other sink types still add a locator but feed no flag, and if two bindings
                    // share a sink type the later one wins.
                    DataSinkNodeType dsnt = GetDataSinkNodeType(sink);
                    switch (dsnt) {
                        case DataSinkNodeType.AppOpening:
                            dssdAppOpening = GetDataDescriptorOfNode(lookup);
                            break;
                        case DataSinkNodeType.AppOpen:
                            dssdAppOpen = GetDataDescriptorOfNode(lookup);
                            break;
                        case DataSinkNodeType.AppClosing:
                            dssdAppClosing = GetDataDescriptorOfNode(lookup);
                            break;
                        case DataSinkNodeType.AppName:
                            dssdAppName = GetDataDescriptorOfNode(lookup);
                            break;
                        case DataSinkNodeType.AppInstalled:
                            dssdAppInstalled = GetDataDescriptorOfNode(lookup);
                            break;
                    } // switch

                    dataLocator.Add(dl);
                } // lookup
            } // foreach

            // ignore if no data locators
            if (dataLocator.Count > 0) {
                // Starting from an empty list means the loop below has nothing to process when
                // GetData throws.
                List<DataSourceDataWrapper> result = new List<DataSourceDataWrapper>();
                
                try {
                    // If the plugin is unavailable, installed becomes false and the other flags
                    // keep their defaults.
                    result = iPluginManager.GetData(dataLocator);
                } catch (PluginUnavailableException) {
                    SetApplicationInstalled(node.RmteProfile, false);
                } // tyr

                // process these..
                foreach (DataSourceDataWrapper value in result) {
                    // Values are matched by DataID alone, and the five checks are independent.
                    // Example: a value whose DataID equals dssdAppOpen.DataID and whose boolean is
                    // false sets open to false.
                    if (dssdAppInstalled != null && GetWrapperDataId(value) == dssdAppInstalled.DataID) {
                        SetApplicationInstalled(node.RmteProfile, GetWrapperBooleanData(value));
                    }

                    if (dssdAppClosing != null && GetWrapperDataId(value) == dssdAppClosing.DataID) {
                        SetApplicationClosing(node.RmteProfile, GetWrapperBooleanData(value));
                    }

                    if (dssdAppName != null && GetWrapperDataId(value) == dssdAppName.DataID) {
                        SetApplicationName(node.RmteProfile, GetWrapperStringData(value));
                    }

                    if (dssdAppOpen != null && GetWrapperDataId(value) == dssdAppOpen.DataID) {
                        SetApplicationOpen(node.RmteProfile, GetWrapperBooleanData(value));
                    }

                    if (dssdAppOpening != null && GetWrapperDataId(value) == dssdAppOpening.DataID) {
                        SetApplicationOpening(node.RmteProfile, GetWrapperBooleanData(value));
                    }
                } // foreach
            } // count
        }

        // Gets a remoteprofile from a backing config node
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RemoteProfile GetRemoteProfile(string name, Size size, Version clientVersion) {
            RemoteProfile rp = null;
            ConfigNode configNode = null;
            string errorDetails = null;

            // A null name is logged and rejected before any lookup.
            if (name == null) {
                Logger.WriteEntry(EmbeddedBlockVerifier.GetString(2736), LogCategory.Error);
                return (null);
            }

            Logger.WriteEntry(name + EmbeddedBlockVerifier.GetString(2700), LogCategory.General);

            // An unknown name logs an error and returns null before any status query.
            configNode = (ConfigNode)GetRemoteProfileNodeByName(configSearch, name);

            if (configNode == null) {
                Logger.WriteEntry(name + EmbeddedBlockVerifier.GetString(2732), LogCategory.Error);
                return (null);
            }

            // Status is refreshed before the lock is tried, so it runs even when the build below
            // is skipped.
            SetProfileAppStatus(configNode);

            // We lock this code path, so we dont get multiple requests overwiting the connections.
            if (Monitor.TryEnter(getRemoteProfileLock)) {
                rp = GetRemoteProfileInternal(configNode, size, clientVersion);
                Monitor.Exit(getRemoteProfileLock);
            } else {
                getRemoteProfileDebug = EmbeddedBlockVerifier.GetString(2704);
            }

            if (rp == null) {
                // Recording the failure and its time lets the next successful load report the
                // recovery delay.
                lastProfileLoadFail = true;
                lastProfileLoadDateTime = DateTime.Now;

                // The report is built by concatenation from the name, the requested size, the last
                // busy-lock message and the render counter.
                errorDetails = name + EmbeddedBlockVerifier.GetString(2708);
                Logger.WriteEntry(name + EmbeddedBlockVerifier.GetString(2712), LogCategory.Error);
                errorDetails = errorDetails + size.ToString() + EmbeddedBlockVerifier.GetString(2716);
                errorDetails = errorDetails + getRemoteProfileDebug + EmbeddedBlockVerifier.GetString(2720);
                errorDetails = errorDetails + profileRenderDebug.ToString();

                MainWindow.ReportError(errorDetails);
                return (rp);
            }

            // The first success after a failure clears the flag and reports the elapsed
            // milliseconds; a success 2.5 seconds after the failure reports 2500.
            if (lastProfileLoadFail) {
                lastProfileLoadFail = false;
                TimeSpan t = DateTime.Now - lastProfileLoadDateTime;
                MainWindow.ReportError(EmbeddedBlockVerifier.GetString(2724) + name + EmbeddedBlockVerifier.GetString(2728) + t.TotalMilliseconds.ToString());
            }

            return rp;
        }
    }
}
