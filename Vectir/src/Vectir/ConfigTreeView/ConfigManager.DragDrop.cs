/*
 * Moves and copies nodes within the configuration tree during drag and drop. Setup items dropped
 * onto a config node become new config nodes; existing config nodes are detached from their
 * current list and re-attached under a target. For each node type, a resolver picks the node that
 * receives the drop, or null to refuse it. After a successful attach, the configNodeAddedDelegate
 * callback is raised when it is set. Nodes with no parent live in the root configNodes collection,
 * so detaching reads from that collection or from the parent's SubNodes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using Localization;
using Vectir.Plugins;
using Vectir.SetupTreeView;

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Accepts a data sink only on a DataBinding node that has no DataSink child yet. A warning
        /// is shown once for each existing DataSink child found, and null is returned, so a binding
        /// keeps at most one sink. Any other target type also yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Config.ConfigNode GetDataSinkDropNode(Config.ConfigNode currentNode, Config.ConfigNode dropTargetNode)
        {
            Config.ConfigNode droptarget = null;

            if (dropTargetNode.NodeType == ConfigNodeType.DataBinding)
            {
                bool noDataSink = true;

                foreach (Config.ConfigNode node in dropTargetNode.SubNodes)
                {
                    if (node.NodeType == ConfigNodeType.DataSink)
                    {
                        noDataSink = false;
                        ShowWarningMessage(EmbeddedBlockVerifier.GetString(3472));
                    }
                }

                if (noDataSink)
                {
                    droptarget = dropTargetNode;
                }
            }

            return droptarget;
        }

        /// <summary>
        /// Only standard groups may be moved to the root level; DropConfigNode(node) depends on
        /// this check before detaching anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsParentGroupDropOk(Config.ConfigNode currentNode)
        {
            bool ret = false;
            if (currentNode.NodeType == ConfigNodeType.Group && currentNode.GroupType == ConfigGroupType.Standard)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Returns the group that should receive a dragged group, or null. Groups of the three
        /// macro kinds can never be moved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Config.ConfigNode GetGroupDropNode(Config.ConfigNode currentNode, Config.ConfigNode dropTargetNode)
        {
            Config.ConfigNode droptarget = null;

            if (currentNode.GroupType == ConfigGroupType.MacroCommands
                || currentNode.GroupType == ConfigGroupType.MacroStartEvents
                || currentNode.GroupType == ConfigGroupType.MacroStopEvents)
            {
                return droptarget;
            }

            switch (dropTargetNode.NodeType)
            {
                // Dropping onto a group nests the dragged group inside it, which is allowed only
                // between standard groups and only when IsNodeChildOfParent(currentNode,
                // dropTargetNode) is false.
                case ConfigNodeType.Group:
                    if (currentNode.GroupType == ConfigGroupType.Standard
                        && dropTargetNode.GroupType == ConfigGroupType.Standard
                        && !IsNodeChildOfParent(currentNode, dropTargetNode))
                    {
                        droptarget = dropTargetNode;
                    }
                    break;
                // Dropping onto a command or macro makes the dragged group a sibling of that item.
                // The item's own parent is returned, and DropConfigNode then inserts the group
                // right after the item.
                case ConfigNodeType.Command:
                case ConfigNodeType.Macro:
                    Config.ConfigNode parentNode = dropTargetNode.ParentNode as Config.ConfigNode;

                    if (parentNode == null)
                        break;

                    if (parentNode.NodeType != ConfigNodeType.Group || parentNode.GroupType != ConfigGroupType.Standard)
                        break;

                    // The drop is refused when the item already sits inside the dragged group,
                    // because that group cannot become its own parent.
                    if (dropTargetNode.ParentNode == currentNode)
                        break;

                    droptarget = parentNode;
                    break;
                default:
                    break;
            }

            return droptarget;
        }

        /// <summary>
        /// Builds a new config node from a setup node and attaches it under targetNode. The result
        /// only reports whether IsDropSetupNodeOk allowed the drop. It stays true when no node is
        /// built, for example for an unhandled setup node type or an extended command the plugin
        /// manager cannot find.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DropSetupNode(SetupTreeView.Setup.SetupNode node, Config.ConfigNode targetNode, bool isCopySource)
        {
            //the returned bool indicates if the drop is ok to change the dropeffects
            bool ret = IsDropSetupNodeOk(node, targetNode);

            if (!ret)
                return ret;

            string profileName;
            Config.ConfigNode configNode = null;

            // Only command names get this prefix. For a plugin named Media and an item named Play,
            // the node is called Media.Play, while events and data items keep the bare item name.
            profileName = iPluginManager.GetPluginName(node.TypeOfPlugin, node.PluginID) + ".";

            switch (node.NodeType)
            {
                case SetupNodeType.Event:
                    configNode = new Config.ConfigNode(node.ItemName, ConfigNodeType.Event, targetNode);
                    configNode.Event = new Vectir.Plugins.PluginEvent(GetSetupPluginId(node), GetSetupItemId(node).ToString(), node.ItemName, VectirInterface.PluginEventType.Standard);
                    break;
                case SetupNodeType.DataSink:
                    configNode = new Config.ConfigNode(node.ItemName, ConfigNodeType.DataSink, targetNode);
                    configNode.DataSinkLocation = DataSinkLocation.Plugin;
                    configNode.DataDescriptor = node.DataDescriptor;
                    // The sink type is derived from the setup node's data descriptor, so a sink
                    // gets the same data type as the plugin item it came from.
                    SetDataSinkType(configNode, node.DataDescriptor.DataType);
                    break;
                case SetupNodeType.DataSource:
                    configNode = new Config.ConfigNode(node.ItemName, ConfigNodeType.DataSource, targetNode);
                    configNode.DataDescriptor = node.DataDescriptor;
                    configNode.DataSourceLocation = DataSourceLocation.Plugin;
                    break;
                case SetupNodeType.Command:
                    configNode = new Config.ConfigNode(profileName + node.ItemName, ConfigNodeType.Command, targetNode);
                    SetNodeCommand(configNode, new Vectir.Plugins.PluginCommand(GetSetupPluginId(node), GetSetupItemId(node), GetSetupPluginType(node), GetSetupCommandType(node), default(VectirInterface.ContextMenuCommandType)));
                    SetCommandEnableDelay(configNode, GetSetupEnableDelay(node));

                    // For extended commands, the payload and display name come from the plugin
                    // manager's extended command. If that lookup returns null, configNode is
                    // cleared and nothing is added.
                    if (GetSetupCommandType(node) == VectirInterface.CommandType.Extended)
                    {
                        var extCommand = iPluginManager.GetExtendedCommand(GetSetupPluginType(node), GetSetupPluginId(node), GetSetupItemId(node));

                        if (extCommand != null)
                        {
                            GetCommand(configNode).Payload = extCommand.Payload;
                            SetItemName(configNode, profileName + GetCommandName(extCommand));
                        }
                        else
                        {
                            configNode = null;
                        }
                    }
                    break;
                default:
                    break;
            }

            if (configNode == null)
                return ret;

            // Commands dropped into a MacroCommands group go through AddToMacroCommandsGroup
            // instead of a plain append.
            if (node.NodeType == SetupNodeType.Command && targetNode.GroupType == ConfigGroupType.MacroCommands)
            {
                AddToMacroCommandsGroup(targetNode, configNode);
            }
            else
            {
                targetNode.SubNodes.Add(configNode);
            }

            // Marks the configuration as modified; this happens only when a node was actually
            // added.
            configChanged = true;

            if (configNodeAddedDelegate != null)
            {
                configNodeAddedDelegate(configNode, isCopySource);
            }

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DropConfigNode(Config.ConfigNode node, Config.ConfigNode dropTargetNode)
        {
            bool ret = false;

            ObservableCollection<Config.ConfigNode> dropOLC;

            Config.ConfigNode targetNode = null;

            if (node.ParentNode == null)
            {
                dropOLC = configNodes;
            }
            else
            {
                dropOLC = node.ParentNode.SubNodes;
            }

            // Collection.Remove takes out only the first match. If the node is still present
            // afterwards, it was listed more than once, and an error is shown.
            if (dropOLC.Contains(node))
            {
                dropOLC.Remove(node);

                if (dropOLC.Contains(node))
                {
                    ShowErrorMessage(EmbeddedBlockVerifier.GetString(3480));
                }
            }

            switch (node.NodeType)
            {
                case ConfigNodeType.MacroItem:
                    targetNode = GetMacroItemNode(node, dropTargetNode);
                    break;
                case ConfigNodeType.RemoteProfile:
                    targetNode = GetRemoteProfileDropNode(node, dropTargetNode);
                    break;
                case ConfigNodeType.DataSink:
                    targetNode = GetDataSinkDropNode(node, dropTargetNode);
                    break;
                case ConfigNodeType.Macro:
                    targetNode = GetMacroDropNode(node, dropTargetNode);
                    break;
                case ConfigNodeType.Group:
                    targetNode = GetGroupDropNode(node, dropTargetNode);
                    break;
                case ConfigNodeType.ProfileMenu:
                    targetNode = GetMenuDropNode(node, dropTargetNode);
                    break;
                case ConfigNodeType.DataSource:
                    targetNode = GetDataSourceDropNode(node, dropTargetNode);
                    break;
                case ConfigNodeType.Command:
                    targetNode = GetCommandDropNode(node, dropTargetNode);
                    break;
                case ConfigNodeType.Event:
                    targetNode = GetEventDropNode(node, dropTargetNode);
                    break;
                default:
                    break;
            }

            if (targetNode == null)
                return ret;

            // Exceptions raised while re-parenting or inserting are shown as an error message, and
            // the method then returns false.
            try
            {
                if (node != null)
                {
                    // The parent link is set before the node enters the target's SubNodes.
                    node.ParentNode = targetNode;

                    //fix command and subnode command disabled state
                    if (targetNode.NodeType == ConfigNodeType.Group && !targetNode.Enabled)
                    {
                        // When the moved node is already a disabled group, it is only marked
                        // disabled. Any other node also has its subtree disabled through
                        // ConfigUpdate.DisableGroupItems, so nothing inside an off group stays
                        // active.
                        bool div = true;
                        if (node.NodeType == ConfigNodeType.Group && !node.Enabled)
                        {
                            div = false;
                        }
                        SetNodeGroupEnabled(node, false);
                        if (div)
                        {
                            SetNodeGroupEnabled(node, false);
                            if (node.SubNodes != null)
                                ConfigUpdate.DisableGroupItems(node);
                        }
                    }
                    else if (targetNode.NodeType == ConfigNodeType.Group)
                    {
                        // A disabled node moved into an enabled group takes on that group's
                        // enabled state, and its children are re-enabled with it.
                        if (!IsGroupEnabled(node))
                        {
                            SetNodeGroupEnabled(node, IsGroupEnabled(targetNode));
                            if (node.SubNodes != null)
                            {
                                EnableNodeGroupItems(node);
                            }
                        }
                        // Commands placed in a MacroCommands group have all their direct subnodes
                        // disabled.
                        if (node.NodeType == ConfigNodeType.Command && targetNode.GroupType == ConfigGroupType.MacroCommands && node.SubNodes != null)
                        {
                            foreach (Config.ConfigNode subNode in node.SubNodes)
                            {
                                SetNodeEnabled(subNode, false);
                            }
                        }
                    }

                    //add to parent
                    if (targetNode == dropTargetNode)
                    {
                        if (targetNode.GroupType == ConfigGroupType.MacroCommands)
                        {
                            AddToMacroCommandsGroup(targetNode, node);
                        }
                        else
                        {
                            targetNode.SubNodes.Add(node);
                        }

                    }
                    else
                    {
                        // The node is inserted just after the drop target. For a target at index 2
                        // in a list of 4, dropIndex is 3. If the target is not found, the node
                        // goes first at index 0.
                        int dropIndex = 0;

                        if (targetNode.SubNodes.Contains(dropTargetNode))
                        {
                            dropIndex = targetNode.SubNodes.IndexOf(dropTargetNode) + 1;
                        }

                        // When the insert point is the end of a MacroCommands group, adding goes
                        // through AddToMacroCommandsGroup, the same path as an append.
                        if (dropIndex == targetNode.SubNodes.Count && targetNode.GroupType == ConfigGroupType.MacroCommands)
                        {
                            AddToMacroCommandsGroup(targetNode, node);
                        }
                        else
                        {
                            targetNode.SubNodes.Insert(dropIndex, node);
                        }
                    }

                    ret = true;

                }
            }
            catch (Exception e)
            {
                ShowErrorMessage(e.Message);
            }

            if (node == null)
                return ret;

            // The callback receives true as its second argument here, the same flag DropSetupNode
            // passes as isCopySource.
            if (configNodeAddedDelegate != null)
            {
                configNodeAddedDelegate(node, true);
            }

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DropConfigNode(Config.ConfigNode node)
        {
            bool ret = false;

            ObservableCollection<Config.ConfigNode> dropOLC;

            if (!IsParentGroupDropOk(node))
                return ret;

            if (node.ParentNode == null)
            {
                dropOLC = configNodes;
            }
            else
            {
                dropOLC = node.ParentNode.SubNodes;
            }

            if (dropOLC.Contains(node))
            {
                dropOLC.Remove(node);

                // As in the other overload, a node still present after Remove was listed more than
                // once.
                if (dropOLC.Contains(node))
                {
                    ShowErrorMessage(EmbeddedBlockVerifier.GetString(3484));
                }
            }

            // Root nodes are kept with a null parent, which is how other methods tell them apart
            // from nested nodes.
            node.ParentNode = null;

            configNodes.Add(node);

            if (configNodeAddedDelegate != null)
            {
                configNodeAddedDelegate(node, true);
            }

            // Success is judged by the node actually being in the root collection after the add
            // and the callback.
            if (configNodes.Contains(node))
                ret = true;

            return ret;
        }
    }
}
