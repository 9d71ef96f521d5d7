/*
 * A serializable node of a configuration tree: each instance holds a name, a node type fixed at
 * construction, a parent link, an observable list of child nodes, and fields whose use depends on
 * the node type (plugin command or event, macro item settings, remote profile and design, menu
 * design, data sink and source links). Setters for the name, macro activity and enabled state, and
 * the profile active-state callback, raise PropertyChanged so bound views refresh. Enabling or
 * disabling a group node hands its items to ConfigUpdate, while GroupEnabled and
 * PreGroupDisabledState keep an item's own state so turning a group back on can restore it. The
 * copy constructor rebuilds a node and, recursively, its whole subtree, picking the type-specific
 * fields to copy by node type. Delegates for stopping a macro and refreshing data sources are
 * bound after construction and are not serialized.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using RemoteDesigner.Menu;
using Vectir.Macros;
using Vectir.Plugins;
using VectirInterface.RemoteProfiles;
using RemoteDesigner.Controls;

namespace Vectir.ConfigTreeView.Config
{
    /// <summary>
    /// The PropertyChanged event and both delegate fields are marked NonSerialized, so after
    /// deserialization they are null until handlers are attached or bound again.
    /// </summary>
    [Serializable]
    public class ConfigNode : INotifyPropertyChanged
    {
        /// <summary>
        /// Receives the node whose data sources should be refreshed; OnProfileActiveStateChanged
        /// passes itself.
        /// </summary>
        public delegate void RefreshDataSourcesDelegate(ConfigNode rmtProfileNode);

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached; the string must match the name a view
        /// binds to.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    	
	/// <summary>
	/// Readonly, so it can be replaced only inside a constructor; the copy constructor does that
	/// before filling it with copies of the original's children.
	/// </summary>
	private readonly ObservableCollection<ConfigNode> subNodes = new ObservableCollection<ConfigNode>();
        private string itemName = string.Empty;
        private ConfigNode parentNode;
        private ConfigNodeType nodeType;
        private ConfigGroupType groupType;
        private PluginCommand pluginCommand = null;
        /// <summary>
        /// Not copied by the copy constructor, which stamps the copy with the current time instead.
        /// </summary>
        private DateTime lastCommandTime;
        private int cmndEnableDelay = 0;
        private PluginEvent pluginEvent;
        private ConfigMacroItemType macroItemType;
        private bool macroItemActive;
        [field: NonSerialized]
        private StopMacroDelegate stopMacroDelegate;
        private TimeSpan delay;
        private int repeatCount;
        [field: NonSerialized]
        private RefreshDataSourcesDelegate refreshDataSourcesDelegate;
        private SerializableMobileControl remoteDesign;
        private MenuDesign menuDesign;
        private RemoteProfile remoteProfile;
        private RemoteProfileType remoteProfileType;
        private DesktopCommandType desktopCommandType;
        private bool remoteProfileActive = false;

        private string dataSinkControlName;
        private string dataSourceControlName;
        private Guid dataSinkControlGUID;
        private Guid dataSourceControlGUID;
        private DataSinkNodeType dataSinkNodeType;
        private Guid profileControlGUID;
        private ProfileDialogType profileDialogType;
        private int menuCommandID;
        private DataSinkLocation dataSinkLocation;
        private Type dataSinkType;
        private DataSourceLocation dataSourceLocation;
        private Type dataSourceType;
        private DataSinkSourceDescriptor dataDescriptor = null;

        /// <summary>
        /// The node's own on/off state, as opposed to groupEnabled, which follows the containing
        /// group.
        /// </summary>
        private bool enabled;
        private bool groupEnabled;
        /// <summary>
        /// Holds the enabled value saved when a group was switched off, so GroupEnabled can decide
        /// whether to turn the node back on.
        /// </summary>
        private bool preGroupDisabledState= false;

        public ObservableCollection<ConfigNode> SubNodes
        {
        	get { return subNodes; }
        }

        public string ItemName {
            get => itemName;
            set {
                itemName = value;
                NotifyPropertyChanged("ItemName");
            }
        }

        public ConfigNode ParentNode {
            get => parentNode;
            set => parentNode = value;
        }

        /// <summary>
        /// Read-only; it is assigned only in the constructors, so a node never changes type.
        /// </summary>
        public ConfigNodeType NodeType => nodeType;

        public ConfigGroupType GroupType {
            get => groupType;
            set => groupType = value;
        }

        public PluginCommand Command {
            get => pluginCommand;
            set => pluginCommand = value;
        }

        public DateTime LastCommandTime {
            get => lastCommandTime;
            set => lastCommandTime = value;
        }

        public int CommandEnableDelay {
            get => cmndEnableDelay;
            set => cmndEnableDelay = value;
        }

        public PluginEvent Event {
            get => pluginEvent;
            set => pluginEvent = value;
        }

        public ConfigMacroItemType MacroItemType {
            get => macroItemType;
            set => macroItemType = value;
        }

        /// <summary>
        /// Two change notifications are raised, so views bound to either name refresh on one
        /// change.
        /// </summary>
        public bool MacroItemActive {
            get => macroItemActive;
            set {
                macroItemActive = value;
                NotifyPropertyChanged("MacroItemIsEnabled");
                NotifyPropertyChanged("MacroItemActive");
            }
        }

        /// <summary>
        /// Yields false when no delegate is bound; otherwise the bound delegate's result.
        /// </summary>
        public bool StopMacro()
        {
            return stopMacroDelegate != null && stopMacroDelegate();
        }

        public void BindStopMacroDelegate(StopMacroDelegate whatever)
        {
            stopMacroDelegate = whatever;
        }

        public TimeSpan Delay {
            get => delay;
            set => delay = value;
        }

        public int RepeatCount {
            get => repeatCount;
            set => repeatCount = value;
        }

        /// <summary>
        /// Read by the copy constructor to hand the same delegate to the new node.
        /// </summary>
        public RefreshDataSourcesDelegate GetRefreshDataSourcesDlgt()
        {
            return refreshDataSourcesDelegate;
        }

        public void BindRefreshDataSrcDelegate(RefreshDataSourcesDelegate del)
        {
            refreshDataSourcesDelegate = del;
        }

        public SerializableMobileControl RemoteDesign {
            get => remoteDesign;
            set => remoteDesign = value;
        }

        public MenuDesign RemoteMenuDesign {
            get => menuDesign;
            set => menuDesign = value;
        }

        /// <summary>
        /// The setter calls BindActiveStateDelegate on the new value, so it must not be null;
        /// afterwards the profile reports activation changes to OnProfileActiveStateChanged on this
        /// node.
        /// </summary>
        public RemoteProfile RmteProfile {
            get => remoteProfile;
            set {
                remoteProfile = value;
                remoteProfile.BindActiveStateDelegate(OnProfileActiveStateChanged);
            }
        }

        public RemoteProfileType RmteProfileType {
            get => remoteProfileType;
            set => remoteProfileType = value;
        }

        public DesktopCommandType DesktopCommand {
            get => desktopCommandType;
            set => desktopCommandType = value;
        }

        /// <summary>
        /// The setter raises no notification; OnProfileActiveStateChanged raises it after
        /// assigning.
        /// </summary>
        public bool RemoteProfileActive {
            get => remoteProfileActive;
            set => remoteProfileActive = value;
        }

        /// <summary>
        /// A data source refresh is requested only when three things hold together: the profile
        /// type is Custom, it has just become active, and a refresh delegate is bound; deactivation
        /// only updates the flag.
        /// </summary>
        private void OnProfileActiveStateChanged(bool isEnabled)
        {
            RemoteProfileActive = isEnabled;
            NotifyPropertyChanged("RemoteProfileActive");
            if (RmteProfileType == RemoteProfileType.Custom && isEnabled && refreshDataSourcesDelegate != null) {
                refreshDataSourcesDelegate(this);
            }
        }

        public string DataSinkControlName {
            get => dataSinkControlName;
            set => dataSinkControlName = value;
        }

        public string DataSourceControlName {
            get => dataSourceControlName;
            set => dataSourceControlName = value;
        }

        public Guid DataSinkControlGUID {
            get => dataSinkControlGUID;
            set => dataSinkControlGUID = value;
        }

        public Guid DataSourceControlGUID {
            get => dataSourceControlGUID;
            set => dataSourceControlGUID = value;
        }

        public DataSinkNodeType DataSinkNodeType {
            get => dataSinkNodeType;
            set => dataSinkNodeType = value;
        }

        public Guid ProfileControlGUID {
            get => profileControlGUID;
            set => profileControlGUID = value;
        }

        public ProfileDialogType ProfileDialogType {
            get => profileDialogType;
            set => profileDialogType = value;
        }

        public int MenuCommandID {
            get => menuCommandID;
            set => menuCommandID = value;
        }

        public DataSinkLocation DataSinkLocation {
            get => dataSinkLocation;
            set => dataSinkLocation = value;
        }

        public Type DataSinkType {
            get => dataSinkType;
            set => dataSinkType = value;
        }

        public DataSourceLocation DataSourceLocation {
            get => dataSourceLocation;
            set => dataSourceLocation = value;
        }

        public Type DataSourceType {
            get => dataSourceType;
            set => dataSourceType = value;
        }

        public DataSinkSourceDescriptor DataDescriptor {
            get => dataDescriptor;
            set => dataDescriptor = value;
        }

        /// <summary>
        /// For a group node the new value is stored first and then pushed to its items through
        /// ConfigUpdate; for other node types it is only stored. The notification comes last in
        /// both cases.
        /// </summary>
        public bool Enabled {
            get => enabled;
            set {
                enabled = value;
                if (nodeType == ConfigNodeType.Group) {
                    if (enabled) {
                        ConfigUpdate.EnableGroupItems(this);
                    }
                    else {
                        ConfigUpdate.DisableGroupItems(this);
                    }
                }
                NotifyPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Turning the group off saves the node's state and clears it; turning it on restores only
        /// a node that was on before. Example: an enabled item gets false (saved state true, item
        /// off), then false again (groupEnabled already false, so saved state stays true), then
        /// true (Enabled becomes true). An item already off when the group went off saves false and
        /// stays off.
        /// </summary>
        public bool GroupEnabled {
            get => groupEnabled;
            set {
                if (value) {
                    // With a saved state of false, turning the group on leaves the node off and
                    // only records groupEnabled.
                    if (preGroupDisabledState) {
                        if (nodeType == ConfigNodeType.Group) {
                            // A group node sets the field directly rather than through Enabled, so
                            // ConfigUpdate is not run for its items here.
                            enabled = true;
                            NotifyPropertyChanged("GroupEnabled");
                        }
                        else {
                            Enabled = true;
                        }
                    }
                }
                else {
                    if (nodeType == ConfigNodeType.Group) {
                        // The group's own state is saved and cleared through the field, bypassing
                        // the ConfigUpdate call in Enabled.
                        preGroupDisabledState = enabled;
                        enabled = false;
                        NotifyPropertyChanged("GroupEnabled");
                    }
                    else {
                        // Reads the old groupEnabled, since the field is updated only at the end;
                        // a repeated disable therefore cannot overwrite the saved state with
                        // false.
                        if (GroupEnabled) {
                            preGroupDisabledState = enabled;
                        }
                        Enabled = false;
                    }
                }
                // Assigned last so the checks above see the value from before this call.
                groupEnabled = value;
            }
        }

        /**
         * when switching from a non-group node to group, save the enabled state in case the node should be reenabled
         * for example, if a group item is disabled and then the group is toggled on/off
         **/
        public bool PreGroupDisabledState
        {
            get => preGroupDisabledState;
            set => preGroupDisabledState = value;
        }

        public override string ToString() {
            return "ConfigNode named: " + itemName;
        }

        /// <summary>
        /// A new node starts enabled, group-enabled and with a saved state of true, so a later
        /// group re-enable turns it on; group nodes default to the Standard group type.
        /// </summary>
        public ConfigNode(string name, ConfigNodeType itemType, ConfigNode parentDataNode) {
            itemName = name;
            nodeType = itemType;
            parentNode = parentDataNode;
            enabled = true;

            preGroupDisabledState = enabled;
            groupEnabled = true;
            
            switch (nodeType)
            {
                case ConfigNodeType.Group:
                    GroupType = ConfigGroupType.Standard;
                    break;
            }
            MacroItemActive = false;
        }

        /// <summary>
        /// Copies the original node with parentDataNode as the new parent, choosing the
        /// type-specific fields to copy by the original's node type; nested command, event,
        /// profile, design, menu and descriptor objects are passed to their constructors rather
        /// than shared.
        /// </summary>
        public ConfigNode(ConfigNode orignlNode, ConfigNode parentDataNode)
        {
            itemName = orignlNode.ItemName;
            nodeType = orignlNode.NodeType;
            parentNode = parentDataNode;
            
            preGroupDisabledState = orignlNode.PreGroupDisabledState;
            
            // Assigned to the field rather than Enabled, so copying a group does not run
            // ConfigUpdate over its items.
            enabled = orignlNode.Enabled;

            switch (NodeType)
            {
                case ConfigNodeType.Group:
                    groupType = orignlNode.GroupType;
                    break;
                case ConfigNodeType.Command:
                    if (orignlNode.Command != null)
                    {
                        pluginCommand = new PluginCommand(orignlNode.Command);
                    }
                    lastCommandTime = DateTime.Now;
                    cmndEnableDelay = orignlNode.CommandEnableDelay;
                    break;
                case ConfigNodeType.Event:
                    if (orignlNode.Event != null)
                    {
                        pluginEvent = new PluginEvent(orignlNode.Event);
                    }
                    break;
                case ConfigNodeType.MacroItem:
                    macroItemType = orignlNode.MacroItemType;
                    delay = orignlNode.Delay;
                    repeatCount = orignlNode.RepeatCount;
                    break;
                case ConfigNodeType.RemoteProfile:
                    if (orignlNode.RmteProfile != null)
                    {
                        // Goes through the RmteProfile setter so the new profile reports to this
                        // copy's callback, not the original's.
                        RmteProfile = new RemoteProfile(orignlNode.RmteProfile, false);
                    }
                    if (orignlNode.RemoteDesign != null)
                    {
                        remoteDesign = new SerializableMobileControl(orignlNode.RemoteDesign);
                    }
                    remoteProfileType = orignlNode.RmteProfileType;
                    // The refresh delegate is shared with the original, not rebuilt.
                    refreshDataSourcesDelegate = orignlNode.GetRefreshDataSourcesDlgt();
                    break;
                case ConfigNodeType.ProfileMenu:
                    if (orignlNode.RemoteMenuDesign != null)
                    {
                        menuDesign = new MenuDesign(orignlNode.RemoteMenuDesign);
                    }
                    break;
                case ConfigNodeType.ProfileMenuItem:
                    menuCommandID = orignlNode.MenuCommandID;
                    break;
                case ConfigNodeType.DesktopCommand:
                    desktopCommandType = orignlNode.DesktopCommand;
                    break;
                // Sink and source nodes share one branch, so both kinds copy every sink and source
                // field.
                case ConfigNodeType.DataSink:
                case ConfigNodeType.DataSource:
                    if (orignlNode.DataDescriptor != null)
                    {
                        dataDescriptor = new DataSinkSourceDescriptor(orignlNode.DataDescriptor);
                    }
                    DataSinkControlName = orignlNode.DataSinkControlName;
                    DataSinkLocation = orignlNode.DataSinkLocation;
                    DataSinkType = orignlNode.DataSinkType;
                    DataSinkControlGUID = orignlNode.DataSinkControlGUID;
                    DataSourceControlName = orignlNode.DataSourceControlName;
                    DataSourceControlGUID = orignlNode.DataSourceControlGUID;
                    DataSourceLocation = orignlNode.DataSourceLocation;
                    DataSourceType = orignlNode.DataSourceType;
                    DataSinkNodeType = orignlNode.DataSinkNodeType;
                    refreshDataSourcesDelegate = orignlNode.GetRefreshDataSourcesDlgt();
                    break;
            }

            // Copies always start with their macro item inactive, whatever the original's state.
            macroItemActive = false;

            // Each child is copied through this constructor with this node as parent, so the whole
            // subtree is duplicated depth-first.
            if (orignlNode.SubNodes != null)
            {
                subNodes = new ObservableCollection<ConfigNode>();
                foreach (var tmpNode in orignlNode.SubNodes) {
                    SubNodes.Add(new ConfigNode(tmpNode, this));
                }
            }

            // These fields are copied for every node type, outside the switch.
            profileControlGUID = orignlNode.ProfileControlGUID;
            ProfileDialogType = orignlNode.ProfileDialogType;
            // Copied through the field, so the GroupEnabled setter's save and restore logic is not
            // triggered during the copy.
            groupEnabled = orignlNode.GroupEnabled;
        }
    }
}
