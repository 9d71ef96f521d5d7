/*
 * Builds and holds the root nodes of the setup tree and answers the tree's selection and
 * double-click actions. Each LoadXxxPlugins call appends one category node (Application, System or
 * Hardware) to SetupNodes, in call order. LoadPlugins fills that category with one node per
 * plugin, and under it the plugin's commands, events, data sources and data sinks, each with an
 * icon read from embedded resources. Adding a root node raises PropertyChanged for "SetupNodes"
 * through the collection handler. The tree control must be handed in through SetupTreeView before
 * any method that casts _setupTree is called.
 */
using System;
using System.Collections.Generic;
using Vectir.SetupTreeView.Setup;
using Vectir.Logs;
using Vectir.Plugins;
using System.Windows;
using System.Drawing;
using System.Reflection;
using Vectir.SetupTreeView;
using System.ComponentModel;
using VectirInterface;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace Vectir.SetupTreeView
{
    /// <summary>
    /// Called with the plugin category and plugin ID of a SetupOption node when its configuration
    /// dialog should open.
    /// </summary>
    public delegate void ShowPluginDlgDelegate(PluginType type, int pluginID);

    /// <summary>
    /// The setup tree manager.
    /// </summary>
    public class SetupManager : INotifyPropertyChanged
    {
        #region Private variable declarations
        /// <summary>
        /// Set by the owner to open plugin dialogs; while it is null, ShowPluginDialog does
        /// nothing.
        /// </summary>
        public ShowPluginDlgDelegate showPluginDlgDelegate;
        /// <summary>
        /// Root category nodes, one per LoadXxxPlugins call; always reached through the SetupNodes
        /// property so its change handler stays attached.
        /// </summary>
        ObservableCollection<SetupNode> _setupNodes;
        object _setupTree; // the SetupTree (typed object: the manager then loads where WPF does not exist)
        /// <summary>
        /// Plain backing field with no change notification; the tree sets it and the copy and
        /// double-click logic reads it.
        /// </summary>
        SetupNode _selectedNode;
        #endregion

        /// <summary>
        /// Setups the manager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SetupManager()
        {
            // Goes through the property setter rather than the field so OnRootCollectionChanged is
            // subscribed from the start.
            SetupNodes = new ObservableCollection<SetupNode>();
        }

        /// <summary>
        /// Raised with "SetupNodes" both when the collection is replaced and when its contents
        /// change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setups the nodes.
        /// </summary>
        /// <value>The setup nodes.</value>
        public ObservableCollection<SetupNode> SetupNodes
        {
            get
            {
                return _setupNodes;
            }
            set
            {
                // Detaching from the old collection keeps later changes to it from still raising
                // PropertyChanged on this manager.
                if (_setupNodes != null)
                {
                    _setupNodes.CollectionChanged -= OnRootCollectionChanged;
                }

                _setupNodes = value;

                // A null assignment is allowed; it leaves no subscription, but ExpandHardwareNode
                // and the Load methods would then throw on the null collection.
                if (value != null)
                {
                    value.CollectionChanged += OnRootCollectionChanged;
                }

                // Replacing the whole collection is announced under the same name as an Add inside
                // it, so bindings refresh either way.
                RaisePropertyChangedEvent("SetupNodes");
            }
        }

        /// <summary>
        /// Expands the hardware node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExpandHardwareNode()
        {
            // Expands each Hardware category root; LoadHardwarePlugins creates one per call, and
            // nothing happens if it has not run.
            foreach (SetupNode node in _setupNodes)
            {
                // Checking both the plugin type and the Category node type matters because plugin,
                // group and item nodes also carry PluginType.Hardware, though only root nodes sit
                // in this collection.
                if (node.TypeOfPlugin == PluginType.Hardware && node.NodeType == SetupNodeType.Category)
                {
                    ((SetupTree)_setupTree).ExpandNode(node);
                }
            }
        }

        /// <summary>
        /// Sets the setup tree view.
        /// </summary>
        /// <value>The setup tree view.</value>
        public SetupTree SetupTreeView
        {
            // Write-only; stored as object and cast back to SetupTree where it is used, so calling
            // those methods before this is set throws on the null reference.
            set
            {
                _setupTree = value;
            }
        }

        /// <summary>
        /// Blocks the setup tree while the setup wizard runs.
        /// </summary>
        public void BeginBlockingMode()
        {
            ((SetupTree)_setupTree).IsEnabled = false;
        }

        /// <summary>
        /// Ends the blocking of the setup tree.
        /// </summary>
        public void EndBlockingMode()
        {
            ((SetupTree)_setupTree).IsEnabled = true;
        }

        /// <summary>
        /// Gets or sets the selected node.
        /// </summary>
        /// <value>The selected node.</value>
        public SetupNode SelectedNode
        {
            get
            {
                return _selectedNode;
            }
            set
            {
                _selectedNode = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can copy selected node.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can copy selected node; otherwise, <c>false</c>.
        /// </value>
        public bool CanCopySelectedNode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only leaf items (commands, events, data sources, data sinks) can be copied;
                // categories, plugin SetupOption nodes, groups and subgroups fall through the
                // switch and give false, as does having no selection.
                bool can = false;

                if (SelectedNode != null)
                {
                    SetupNodeType nodeType = SelectedNode.NodeType;

                    switch (nodeType)
                    {
                        case SetupNodeType.Command:
                        case SetupNodeType.Event:
                        case SetupNodeType.DataSource:
                        case SetupNodeType.DataSink:
                            can = true;
                            break;
                    } 
                }

                return can;
            }
        }

        /// <summary>
        /// Setups the node double clicked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupNodeDoubleClicked()
        {
            // A double-click with nothing selected is ignored.
            if (_selectedNode != null)
            {
                SetupNodeType type = _selectedNode.NodeType;

                switch (type)
                {
                    // Only plugin nodes, which LoadPlugins creates as SetupOption, open a dialog;
                    // every other node type is ignored here.
                    case SetupNodeType.SetupOption:
                        ShowPluginDialog(_selectedNode);
                        break;
                }   
            }
        }

        /// <summary>
        /// Shows the plugin dialog.
        /// </summary>
        /// <param name="node">The node.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowPluginDialog(SetupNode node)
        {
            if (showPluginDlgDelegate != null)
            {
                // Passes the category type and plugin ID stored on the node when LoadPlugins built
                // it.
                showPluginDlgDelegate(node.TypeOfPlugin, node.PluginID);
            }
        }

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="name">Name.</param>
        private void RaisePropertyChangedEvent(String name)
        {
            // Copying the delegate is not done here; the check and the call read the event field
            // twice.
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(name)); }
        }

        /// <summary>
        /// Called when [root collection changed].
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRootCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any change to the root collection, such as a Load method adding a category, is
            // announced as a change of the SetupNodes property.
            RaisePropertyChangedEvent("SetupNodes");
        }

        #region Plugin methods
        /// <summary>
        /// Loads the application plugins.
        /// </summary>
        /// <param name="plugins">The plugins.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadApplicationPlugins(List<PluginWrapper> plugins)
        {
            // Category roots get plugin ID 0; the real plugin IDs sit on the nodes below them.
            SetupNode ioNode = new SetupNode("Application", SetupNodeType.Category, 0, PluginType.Application);
            ioNode.Icon = GetSetupIcon("ApplicationBigIcon.png");

            // A null list still adds an empty Application category to the tree.
            if (plugins != null)
            {
                LoadPlugins(ioNode, plugins, PluginType.Application);
            }

            // The category is added to the root collection only after its whole subtree is built,
            // so one change notification covers it.
            SetupNodes.Add(ioNode);
        }

        /// <summary>
        /// Loads the system plugins.
        /// </summary>
        /// <param name="plugins">The plugins.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadSystemPlugins(List<PluginWrapper> plugins)
        {
            // Same pattern as the Application category: an empty System root is still added when
            // plugins is null.
            SetupNode systemNode = new SetupNode("System", SetupNodeType.Category, 0, PluginType.System);
            systemNode.Icon = GetSetupIcon("SystemBigIcon.png");

            if (plugins != null)
            {
                LoadPlugins(systemNode, plugins, PluginType.System);
            }

            // Roots appear in the order the Load methods are called.
            SetupNodes.Add(systemNode);
        }

        /// <summary>
        /// Loads the hardware plugins.
        /// </summary>
        /// <param name="plugins">The plugins.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadHardwarePlugins(List<PluginWrapper> plugins)
        {
            // Its Category node type with PluginType.Hardware is what ExpandHardwareNode searches
            // for.
            SetupNode hardwareNode = new SetupNode("Hardware", SetupNodeType.Category, 0, PluginType.Hardware);
            hardwareNode.Icon = GetSetupIcon("HardwareBigIcon.png");

            if (plugins != null)
            {
                LoadPlugins(hardwareNode, plugins, PluginType.Hardware);
            }

            SetupNodes.Add(hardwareNode);
        }

        /// <summary>
        /// Loads the general plugins.
        /// </summary>
        /// <param name="plugins">The plugins.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadGeneralPlugins(List<PluginWrapper> plugins)
        {
        }

        /// <summary>
        /// Loads the plugins.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="plugins">The plugins.</param>
        /// <param name="type">The type.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPlugins(SetupNode node, List<PluginWrapper> plugins, PluginType type)
        {
            // For each plugin this builds one SetupOption node and then, for each non-empty kind
            // of item, a Group node ("Commands", "Events", "Data Sources", "Data Sinks"). Named
            // groups become SubGroup nodes under that Group; items of an unnamed group (empty
            // GroupName) are added straight into the Group node.
            SetupNode pluginNode = null;


            foreach (PluginWrapper wrapper in plugins)
            {
                pluginNode = new SetupNode(wrapper.Plugin.PluginName, SetupNodeType.SetupOption, wrapper.Plugin.PluginID, type);
                // The plugin node is attached to the category before its icon and children exist,
                // so the tree sees it even if later steps throw.
                node.SubNodes.Add(pluginNode);

                int i = 0;
                bool retrieved = false;
                // The plugin's Icon getter is tried at most three times: i goes 0, 1, 2 through
                // the test and stops at 3, and the loop also ends at the first success.
                while (i++ < 3 && !retrieved)
                {
                    try
                    {
                        pluginNode.Icon = (Bitmap)wrapper.Plugin.Icon;
                        retrieved = true;
                    }
                    catch (Exception ex)
                    {
                        retrieved = false;
                        // Each failed attempt is logged separately, so one broken icon can produce
                        // up to three error entries.
                        Logger.WriteEntry("Problem retrieving plugin icon for " + wrapper.Plugin.PluginName + ". " + ex.Message, LogCategory.Error);
                    }
                }

                if (!retrieved)
                {
                    // After three failures the generic embedded plugin icon is used instead.
                    pluginNode.Icon = GetSetupIcon("Plugin.png");
                }

                // Command Groups
                if (wrapper.Plugin.CommandGroups != null &&
                    wrapper.Plugin.CommandGroups.Count > 0)
                {
                    SetupNode commandsNode = new SetupNode("Commands", SetupNodeType.Group, wrapper.Plugin.PluginID, type);
                    commandsNode.Icon = GetSetupIcon("CommandsIcon.png");
                    
                    foreach (CommandGroup group in wrapper.Plugin.CommandGroups)
                    {
                        SetupNode groupNode;
                        // An empty name means the group's items go directly under the Commands
                        // node rather than into a SubGroup node.
                        if (group.GroupName.Length > 0)
                        {
                            groupNode = new SetupNode(group.GroupName, SetupNodeType.SubGroup, wrapper.Plugin.PluginID, type);
                            groupNode.Icon = GetSetupIcon("Group.png");
                        }
                        else
                        {
                            // Reusing commandsNode as the target is why the add further down is
                            // guarded by the same name check; without it the node would be added
                            // to itself.
                            groupNode = commandsNode;
                        }

                        foreach (CommandDescriptor cmd in group.Commands)
                        {
                            SetupNode cmdNode = new SetupNode(cmd.Name, SetupNodeType.Command, wrapper.Plugin.PluginID, type);
                            // ItemID, command type, enable delay and description are copied onto
                            // the node so later handlers can work from the node alone.
                            cmdNode.ItemID = cmd.ID;
                            cmdNode.TypeOfCommand = cmd.Type;
                            cmdNode.Icon = GetSetupIcon("CommandIcon.png");
                            cmdNode.EnableDelay = cmd.EnableDelay;
                            cmdNode.ItemDescription = cmd.Description;
                            groupNode.SubNodes.Add(cmdNode);
                        }

                        if (group.GroupName.Length > 0)
                        {
                            commandsNode.SubNodes.Add(groupNode);
                        }
                    }

                    // The Commands node is attached only when CommandGroups is non-null and has at
                    // least one group, though a group with no commands still yields an empty
                    // subgroup.
                    pluginNode.SubNodes.Add(commandsNode);
                }

                // Event Groups
                if (wrapper.Plugin.EventGroups != null &&
                    wrapper.Plugin.EventGroups.Count > 0)
                {
                    SetupNode eventsNode = new SetupNode("Events", SetupNodeType.Group, wrapper.Plugin.PluginID, type);
                    eventsNode.Icon = GetSetupIcon("EventsIcon.png");

                    foreach (EventGroup group in wrapper.Plugin.EventGroups)
                    {
                        SetupNode groupNode;
                        // Same rule as commands: an unnamed event group puts its events directly
                        // under Events.
                        if (group.GroupName.Length > 0)
                        {
                            groupNode = new SetupNode(group.GroupName, SetupNodeType.SubGroup, wrapper.Plugin.PluginID, type);
                            groupNode.Icon = GetSetupIcon("Group.png");
                        }
                        else
                        {
                            groupNode = eventsNode;
                        }

                        foreach (VectirInterface.EventDescriptor evt in group.Events)
                        {
                            // Event nodes store ID and description only; unlike command nodes they
                            // get no command type or enable delay.
                            SetupNode cmdNode = new SetupNode(evt.Name, SetupNodeType.Event, wrapper.Plugin.PluginID, type);
                            cmdNode.ItemID = evt.ID;
                            cmdNode.Icon = GetSetupIcon("EventIcon.png");
                            cmdNode.ItemDescription = evt.Description;
                            groupNode.SubNodes.Add(cmdNode);
                        }

                        if (group.GroupName.Length > 0)
                        {
                            eventsNode.SubNodes.Add(groupNode);
                        }
                    }

                    // Attached after all event groups are processed.
                    pluginNode.SubNodes.Add(eventsNode);
                }

                // Data source Groups
                if (wrapper.Plugin.DataSourceGroups != null &&
                    wrapper.Plugin.DataSourceGroups.Count > 0)
                {
                    SetupNode sourceNode = new SetupNode("Data Sources", SetupNodeType.Group, wrapper.Plugin.PluginID, type);
                    sourceNode.Icon = GetSetupIcon("DataSourcesIcon.png");

                    foreach (DataGroup group in wrapper.Plugin.DataSourceGroups)
                    {
                        SetupNode groupNode;
                        // Unnamed data source groups add their items straight to the Data Sources
                        // node.
                        if (group.GroupName.Length > 0)
                        {
                            groupNode = new SetupNode(group.GroupName, SetupNodeType.SubGroup, wrapper.Plugin.PluginID, type);
                            groupNode.Icon = GetSetupIcon("Group.png");
                        }
                        else
                        {
                            groupNode = sourceNode;
                        }

                        foreach (DataDescriptor data in group.DataList)
                        {
                            SetupNode dataNode = new SetupNode(data.Name, SetupNodeType.DataSource, wrapper.Plugin.PluginID, type);
                            // The descriptor takes the plugin's own TypeOfPlugin, while the node
                            // itself carries the category type passed into LoadPlugins.
                            DataSinkSourceDescriptor dataDesc = new DataSinkSourceDescriptor(wrapper.Plugin.PluginID, wrapper.Plugin.TypeOfPlugin, data.ID, data.DataType, data.Description, wrapper.Plugin.PluginName);
                            dataNode.DataDescriptor = dataDesc;
                            dataNode.Icon = GetSetupIcon("DataSourceIcon.png");
                            dataNode.ItemDescription = data.Description;
                            groupNode.SubNodes.Add(dataNode);
                        }

                        if (group.GroupName.Length > 0)
                        {
                            sourceNode.SubNodes.Add(groupNode);
                        }
                    }

                    // Attached only if DataSourceGroups is non-null and non-empty.
                    pluginNode.SubNodes.Add(sourceNode);
                }

                // Data sink Groups
                if (wrapper.Plugin.DataSinkGroups != null &&
                    wrapper.Plugin.DataSinkGroups.Count > 0)
                {
                    SetupNode sinkNode = new SetupNode("Data Sinks", SetupNodeType.Group, wrapper.Plugin.PluginID, type);
                    sinkNode.Icon = GetSetupIcon("DataSinksIcon.png");

                    foreach (DataGroup group in wrapper.Plugin.DataSinkGroups)
                    {
                        SetupNode groupNode;
                        // Unnamed data sink groups add their items straight to the Data Sinks
                        // node.
                        if (group.GroupName.Length > 0)
                        {
                            groupNode = new SetupNode(group.GroupName, SetupNodeType.SubGroup, wrapper.Plugin.PluginID, type);
                            groupNode.Icon = GetSetupIcon("Group.png");
                        }
                        else
                        {
                            groupNode = sinkNode;
                        }

                        foreach (DataDescriptor data in group.DataList)
                        {
                            // Built the same way as data sources; only the node type DataSink and
                            // the icon differ.
                            SetupNode dataNode = new SetupNode(data.Name, SetupNodeType.DataSink, wrapper.Plugin.PluginID, type);
                            DataSinkSourceDescriptor dataDesc = new DataSinkSourceDescriptor(wrapper.Plugin.PluginID, wrapper.Plugin.TypeOfPlugin, data.ID, data.DataType, data.Description, wrapper.Plugin.PluginName);
                            dataNode.DataDescriptor = dataDesc;
                            dataNode.Icon = GetSetupIcon("DataSinkIcon.png");
                            dataNode.ItemDescription = data.Description;
                            groupNode.SubNodes.Add(dataNode);
                        }

                        if (group.GroupName.Length > 0)
                        {
                            sinkNode.SubNodes.Add(groupNode);
                        }
                    }

                    // Last of the four item kinds, so each plugin's children appear in the order
                    // Commands, Events, Data Sources, Data Sinks.
                    pluginNode.SubNodes.Add(sinkNode);
                }
            }
        }

        /// <summary>
        /// Gets the setup icon.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Bitmap GetSetupIcon(String name)
        {
            // Returns null when the resource cannot be read, so callers may set a null Icon.
            Bitmap icon = null;
            Assembly thisExe = Assembly.GetExecutingAssembly();

            try
            {
                // The resource name is the fixed namespace prefix plus the file name, e.g.
                // "CommandIcon.png" becomes "Vectir.SetupTreeView.Resources.CommandIcon.png"; a
                // missing resource gives a null stream and the Bitmap constructor throws.
                System.IO.Stream file = thisExe.GetManifestResourceStream("Vectir.SetupTreeView.Resources." + name);
                using (Bitmap loaded = new Bitmap(file))
                {
                    // A Bitmap built from a stream needs that stream for its lifetime, so a copy
                    // is made that no longer depends on it before the stream is released.
                    icon = new Bitmap(loaded);
                }
                file.Dispose();
            }
            catch (Exception)
            {
            }

            // Any exception from the lookup or decoding is swallowed, leaving icon null.
            return icon;
        }
        #endregion
    }
}
