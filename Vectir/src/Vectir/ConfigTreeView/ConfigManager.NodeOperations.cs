/*
 * Edits, deletes, searches, reorders and enables nodes of the configuration tree, and routes
 * incoming data source events to the menus, plugins and remote profiles bound to them. Top-level
 * nodes live in the manager's own collection, and nested nodes live in their parent's SubNodes, so
 * most methods first choose between the two according to whether a parent exists. Edits,
 * deletions, enabling and event setup set configChanged. Event edits and new event nodes are also
 * reported through configNodeAddedDelegate.
 */
namespace Vectir.ConfigTreeView
{
    using System;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Windows;
    using Config;
    using Events;
    using Vectir.Plugins;
    using Vectir.ControlLib.Controls;
    using VectirInterface;
    using VectirInterface.RemoteProfiles;
    using System.Windows.Controls;
    using Vectir.MessageText;
    using Localization;

    public partial class ConfigManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Lets the user edit the event of a node.
        /// </summary>
        /// <param name="node"><see cref="ConfigNode"/> whose event is edited.</param>
        public void EditEvent(ConfigNode node)
        {
            // Only a node that already holds an event can be edited; otherwise the user is warned
            // and nothing changes.
            if (node.Event == null)
            {
                VectirMessageBoxes.ShowWarning(CoreMessage.EnterEventMessage);
                return;
            }

            EditEventDialog dlg = new EditEventDialog(node.ItemName, node.Event.EventString);

            bool? result = dlg.ShowDialog();

            // The nullable result is compared with true, so both a cancelled dialog and a null
            // result leave the node untouched.
            if (result == true)
            {
                SetItemName(node, GetEventName(dlg));
                node.Event.EventString = dlg.EventCode;

                configChanged = true;
                // The node is reported as changed only when a delegate is attached.
                if (configNodeAddedDelegate != null)
                    configNodeAddedDelegate(node, true);
            }
        }

        /// <summary>
        /// Reports whether any ancestor of the node is a Macro node. The node's own type is not
        /// checked, because the walk moves to the parent before testing. A null node or a top-level
        /// node gives false.
        /// </summary>
        public bool IsMacroParent(ConfigNode node)
        {
            bool res = false;

            while (node != null)
            {
                if (node.ParentNode == null)
                    break;

                // Example: for the chain Macro → Group → Command, starting at Command visits Group
                // and then Macro, and returns true.
                node = node.ParentNode;

                if (node.NodeType == ConfigNodeType.Macro)
                {
                    res = true;
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// Deletes a node.
        /// </summary>
        /// <param name="node"><see cref="ConfigNode"/> to delete.</param>
        public void DeleteNode(ConfigNode node)
        {
            // Profile dialog nodes are refused outright, before the confirmation prompt is shown.
            if (node.NodeType == ConfigNodeType.ProfileDialog)
            {
                VectirMessageBoxes.ShowWarning(CoreMessage.CannotDeleteProfileDialogMessage);
                return;
            }

            // Any answer other than Yes, including closing the box, cancels the deletion.
            if (ConfirmWarningYesNo(string.Concat(UI_Text.Manager.DeleteWarning, node.ItemName, CoreMessage.ThisCannotBeUndoneMessage)) != MessageBoxResult.Yes)
                return;

            ConfigNode parentNode = node.ParentNode;

            // A node without a parent sits in the top-level collection. Removing the node also
            // removes its whole subtree from the tree.
            if (parentNode == null)
            {
                ConfigNodes.Remove(node);
            }
            else
            {
                parentNode.SubNodes.Remove(node);
            }

            configChanged = true;
        }

        /// <summary>
        /// Searches the entire tree, starting from the top-level collection.
        /// </summary>
        public ConfigNode TryFindNodeByName(string name)
        {
            return TryFindNodeByName(null, name);
        }

        /// <summary>
        /// Searches depth-first in pre-order and returns the first node whose name matches exactly,
        /// or null. A null parent means the search starts at the top-level nodes.
        /// </summary>
        public ConfigNode TryFindNodeByName(ConfigNode parent, string name)
        {
            ObservableCollection<ConfigNode> configNodes = parent != null ? parent.SubNodes : this.configNodes;

            foreach (var node in configNodes)
            {
                if (node.ItemName == name)
                    return node;

                // The node's subtree is searched before its later siblings, so a match deep under
                // the first child wins over a match among the later top-level nodes.
                var found = TryFindNodeByName(node, name);

                if (found != null)
                    return found;
            }

            return null;
        }

        /// <summary>
        /// Tries to find a configuration node by name and nodetype in the parent node.
        /// </summary>
        /// <param name="parent"><see cref="ConfigNode"/> to start search at.</param>
        /// <param name="name">Name of the node to find.</param>
        /// <param name="nodeType">Type of the node to find.</param>
        /// <returns>The last matching node, or null if none matches.</returns>
        public ConfigNode TryFindNodeInParent(ConfigNode parent, string name, ConfigNodeType nodeType)
        {
            // Only the direct children are checked, with no recursion, unlike TryFindNodeByName.
            ObservableCollection<ConfigNode> configNodes = parent != null ? parent.SubNodes : this.configNodes;
           
            ConfigNode result = null;

            foreach (var node in configNodes)
            {
                if (node.ItemName == name && node.NodeType == nodeType)
                {
                    // The loop does not stop at a match. If two children share the name and type,
                    // the later one is returned.
                    result = node;
                }
            }

            return result;
        }

        /// <summary>
        /// Occurs when a new data source event is detected.
        /// </summary>
        /// <param name="dataWrapper"><see cref="VectirInterface.DataSourceDataWrapper"/> containing information about the data source event.</param>
        public void NewDataSourceEvent(DataSourceDataWrapper dataWrapper)
        {
            // The search result is passed straight on to the dispatch step below.
            List<ConfigNode> nodes = configSearch.FindDataSourceNodes(dataWrapper);

            OnDataSourceSearchComplete(nodes, dataWrapper);
        }

        /// <summary>
        /// Occurs when data source search returns with results.
        /// </summary>
        /// <param name="nodes">List of <see cref="ConfigNode"/> containing the found data source data.</param>
        /// <param name="dataWrapper"><see cref="VectirInterface.DataSourceDataWrapper"/> containing information about the data source event.</param>
        public void OnDataSourceSearchComplete(List<ConfigNode> nodes, DataSourceDataWrapper dataWrapper)
        {
            // Nothing is dispatched unless the verifier call succeeds and the search returned a
            // list.
            if (EmbeddedBlockVerifier.VerifyEmbeddedBlock(344) && nodes != null)
            {
                foreach (ConfigNode cfgNode in nodes)
                {
                    // Disabled source nodes are skipped. Each enabled one is handled in exactly
                    // one of three ways: as menu-bound, as sub-menu-bound, or through its sibling
                    // data sinks.
                    if (cfgNode.Enabled)
                    {
                        if (configSearch.IsDataSourceMenuBound(cfgNode))
                        {
                            // For a menu-bound source, the menu name is taken from the
                            // grandparent. The profile node is taken from four levels up and is
                            // assumed to exist at that depth.
                            string menuName = cfgNode.ParentNode.ParentNode.ItemName;
                            ConfigNode parentNode = cfgNode.ParentNode.ParentNode.ParentNode.ParentNode;

                            if (parentNode.RmteProfile != null)
                            {
                                parentNode.RmteProfile.SetDataBoundMenuItems(menuName, dataWrapper.StringList);
                            }
                        }
                        else if (configSearch.IsDataSourceSubMenuBound(cfgNode))
                        {
                            // For a sub-menu-bound source, the search helper supplies the menu,
                            // the sub-menu path and the owning profile, rather than fixed parent
                            // hops.
                            string menuName = configSearch.GetParentMenuNode(cfgNode).ItemName;
                            List<string> subList = configSearch.GetSubMenuTree(cfgNode.ParentNode.ParentNode);
                            ConfigNode parentNode = configSearch.GetParentProfileNode(cfgNode);

                            if (parentNode.RmteProfile != null)
                            {
                                parentNode.RmteProfile.SetDataBoundSubMenuItems(menuName, subList, dataWrapper.StringList);
                            }
                        }
                        else
                        {
                            // In the remaining case, the data goes to every enabled DataSink among
                            // the source node's siblings, that is, the other children of its
                            // parent.
                            foreach (ConfigNode dataSink in cfgNode.ParentNode.SubNodes)
                            {
                                if (dataSink.NodeType == ConfigNodeType.DataSink && dataSink.Enabled == true)
                                {
                                    if (dataSink.DataSinkLocation == DataSinkLocation.Plugin)
                                    {
                                        // A plugin sink without a data descriptor is skipped
                                        // silently.
                                        if (dataSink.DataDescriptor != null)
                                            iPluginManager.SetData(dataWrapper, dataSink.DataDescriptor.PluginID,
                                                dataSink.DataDescriptor.DataID, dataSink.DataDescriptor.TypeOfPlugin);
                                    }
                                    else if (dataSink.DataSinkLocation == DataSinkLocation.RemoteProfile)
                                    {
                                        // For a remote-profile sink, the node three levels up must
                                        // be a RemoteProfile that has a loaded profile; otherwise
                                        // the data is dropped.
                                        ConfigNode parentNode = dataSink.ParentNode.ParentNode.ParentNode;
                                        if (parentNode.NodeType == ConfigNodeType.RemoteProfile && parentNode.RmteProfile != null)
                                            {
                                                parentNode.RmteProfile.SetDataSink(dataWrapper, dataSink.DataSinkControlName);
                                            }
                                    
                                    }
                                }
                            }                                    
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a set up event to the selected node and binds navigation or close keys where the node requires it.
        /// </summary>
        /// <param name="pluginEvent">The event.</param>
        /// <param name="eventName">Name of the new event node.</param>
        public void OnEventSetup(PluginEvent pluginEvent, string eventName)
        {
            // Returns early unless the verifier call succeeds, and does nothing when no node is
            // selected.
            if (!EmbeddedBlockVerifier.VerifyEmbeddedBlock(348))
                return;

            if (SelectedCfgNode == null)
                return;

            ConfigNode selectedNode = SelectedCfgNode;

            if (selectedNode == null)
                return;

            // The new event node is created with the selected node as its parent, and is also
            // added to that node's SubNodes, so both links agree.
            ConfigNode eventNode = new ConfigNode(eventName, ConfigNodeType.Event, selectedNode);

            eventNode.Event = pluginEvent;

            selectedNode.SubNodes.Add(eventNode);

            if (selectedNode.NodeType == ConfigNodeType.DesktopCommand)
            {
                // Navigation keys are bound only for desktop commands that sit directly in a
                // DesktopNavCommands group. The profile is read from that group's parent.
                if (selectedNode.ParentNode.GroupType == ConfigGroupType.DesktopNavCommands)
                {
                    ConfigNode groupNode = selectedNode.ParentNode;
                    RemoteProfile profile = groupNode.ParentNode.RmteProfile;

                    if (profile != null)
                    {
                        // The key code is parsed from the event's string.
                        int key = ParseInt(pluginEvent.EventString);

                        ConfigNode navNode = selectedNode.ParentNode.ParentNode;

                        // The group's position under its parent decides which key slot is bound.
                        // Index 1 selects the second slot, and any other index selects the first.
                        bool isSecond = navNode.SubNodes.IndexOf(selectedNode.ParentNode) == 1;

                        BindNavigationKey(selectedNode, profile, key, isSecond);
                    }
                }
            }
            else if (selectedNode.NodeType == ConfigNodeType.CloseProfileCommand)
            {
                // For a close command, the parsed key becomes the close key of the profile held by
                // the command's parent.
                RemoteProfile profile = selectedNode.ParentNode.RmteProfile;
                if (profile != null)
                {
                    profile.CloseProfileKey = ParseInt(pluginEvent.EventString);
                }
            }

            // The node is added and reported even when no key was bound.
            configChanged = true;

            configNodeAddedDelegate(eventNode, true);
        }

        /// <summary>
        /// Occurs when a profile should be enabled.
        /// </summary>
        /// <param name="node">Node to enable.</param>
        public void EnableNode(ConfigNode node)
        {
            // The enabled flag is applied through SetNodeEnabled, and then the configuration is
            // marked as changed.
            SetNodeEnabled(node, true);

            configChanged = true;
        }

        /// <summary>
        /// Occurs when a profile should be disabled.
        /// </summary>
        /// <param name="node">Node to disable.</param>
        public void DisableNode(ConfigNode node)
        {
            // Mirrors EnableNode with false.
            SetNodeEnabled(node, false);

            configChanged = true;
        }

        /// <summary>
        /// Moves a profile up in place.
        /// </summary>
        /// <param name="node">Node to move.</param>
        public void MoveItemUp(ConfigNode node)
        {
            ObservableCollection <ConfigNode> nodes; 

            // The sibling list is the top-level collection for a root node, and the parent's
            // SubNodes otherwise.
            if (node.ParentNode == null)
                nodes = configNodes;
            else
                nodes = node.ParentNode.SubNodes;

            Int32 index = nodes.IndexOf(node);

            // Example: a node at index 3 moves to index 2. A node already first (index 0) or not
            // found (-1) stays put, since Move is called only for positive indexes.
            if (index > 0)
                nodes.Move(index, index - 1);
        }
    }
}
