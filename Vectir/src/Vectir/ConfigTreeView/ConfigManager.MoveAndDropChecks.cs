/*
 * Decides whether a config tree node may move up or down among its siblings, moves a node down,
 * and decides whether a setup tree node may be dropped onto a config node. The sibling list is the
 * parent's SubNodes, or the top-level configNodes list when the node has no parent. Both move
 * checks start from the node's position and then veto fixed command nodes, non-standard groups and
 * data bindings under profile menus. The drop check switches on the target's node type and group
 * type, and hands data binding targets to separate sink and source checks.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Vectir.Plugins;
using Vectir.SetupTreeView;
using Vectir.SetupTreeView.Setup;
using Vectir.ConfigTreeView.Config;

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns true only when the node has an earlier sibling and no type rule forbids moving
        /// it. An exception inside the checks is reported and the method returns whatever isOK held
        /// at that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanMoveItemUp(ConfigNode e)
        {
            bool isOK = false;
            ObservableCollection<ConfigNode> subNodes = null;
            // Records how far the checks got, so the error message names the stage where an
            // exception was thrown.
            int step = 0;
            try
            {
                if (e.ParentNode != null)
                {
                    subNodes = e.ParentNode.SubNodes;
                }
                else
                {
                    subNodes = this.configNodes;
                }

                step = 1;
                // IndexOf gives -1 for a node missing from the list, so a missing node and a first
                // node both fail this test.
                int index = subNodes.IndexOf(e);
                if (index > 0)
                {
                    isOK = true;
                }

                step = 2;
                // These command and dialog nodes are fixed in place, whatever their index.
                if (e.NodeType == ConfigNodeType.DesktopCommand
                    || e.NodeType == ConfigNodeType.CloseProfileCommand
                    || e.NodeType == ConfigNodeType.LaunchMenuCommand
                    || e.NodeType == ConfigNodeType.CloseMenuCommand
                    || e.NodeType == ConfigNodeType.SearchMenuCommand
                    || e.NodeType == ConfigNodeType.ProfileDialog)
                {
                    isOK = false;
                }
                else if (e.NodeType == ConfigNodeType.Group && e.GroupType != ConfigGroupType.Standard)
                {
                    isOK = false;
                }

                step = 3;
                // A profile menu item is blocked when its menu has the layout that carries a data
                // binding in a set slot. For example, a ProfileMenu with 5 children whose child 3
                // is a DataBinding blocks every menu item under it. A ProfileMenuItem with exactly
                // 2 children whose child 0 is a DataBinding blocks the same way.
                if (e.NodeType == ConfigNodeType.ProfileMenuItem)
                {
                    step = 4;
                    ConfigNode parentNode = e.ParentNode;
                    if (parentNode.NodeType == ConfigNodeType.ProfileMenu && parentNode.SubNodes.Count == 5)
                    {
                        step = 5;
                        if (parentNode.SubNodes[3].NodeType == ConfigNodeType.DataBinding)
                        {
                            isOK = false;
                        }
                    }
                    else if (parentNode.NodeType == ConfigNodeType.ProfileMenuItem && parentNode.SubNodes.Count == 2)
                    {
                        step = 6;
                        if (parentNode.SubNodes[0].NodeType == ConfigNodeType.DataBinding)
                        {
                            isOK = false;
                        }
                    }
                }

                step = 7;
                // Data bindings under a profile menu or a profile menu item stay where they are.
                if (e.NodeType == ConfigNodeType.DataBinding)
                {
                    step = 8;
                    if (e.ParentNode.NodeType == ConfigNodeType.ProfileMenu
                        || e.ParentNode.NodeType == ConfigNodeType.ProfileMenuItem)
                    {
                        isOK = false;
                    }
                }
            }
            catch (Exception)
            {
                // Step -1 marks a failure that happened before a sibling list was chosen.
                if (subNodes == null)
                {
                    step = -1;
                }
                ReportErrorMessage("CanMoveItemUp Else Condition:\t" + step.ToString());
            }
            return isOK;
        }

        /// <summary>
        /// Moves the node one place later in its sibling list with ObservableCollection.Move, which
        /// raises one move notification. The last sibling is left where it is, and no node type
        /// rules are applied here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveItemDown(ConfigNode e)
        {
            ObservableCollection<ConfigNode> subNodes = null;
            if (e.ParentNode != null)
            {
                subNodes = e.ParentNode.SubNodes;
            }
            else
            {
                subNodes = this.configNodes;
            }

            int index = subNodes.IndexOf(e);
            if (index < subNodes.Count - 1)
            {
                subNodes.Move(index, (index + 1));
            }
        }

        /// <summary>
        /// Follows CanMoveItemUp, but checks for a later sibling and has no profile menu item rule
        /// or step tracking. Here the sibling list is chosen outside the try block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanMoveItemDown(ConfigNode e)
        {
            bool isOK = false;
            ObservableCollection<ConfigNode> subNodes = null;
            if (e.ParentNode != null)
            {
                subNodes = e.ParentNode.SubNodes;
            }
            else
            {
                subNodes = this.configNodes;
            }

            try
            {
                int index = subNodes.IndexOf(e);
                // With 3 siblings, index 2 gives 2 < 2, so the last node cannot move down.
                if (index < subNodes.Count - 1)
                {
                    isOK = true;
                }

                if (e.NodeType == ConfigNodeType.DesktopCommand
                    || e.NodeType == ConfigNodeType.CloseProfileCommand
                    || e.NodeType == ConfigNodeType.LaunchMenuCommand
                    || e.NodeType == ConfigNodeType.CloseMenuCommand
                    || e.NodeType == ConfigNodeType.SearchMenuCommand
                    || e.NodeType == ConfigNodeType.ProfileDialog)
                {
                    isOK = false;
                }
                else if (e.NodeType == ConfigNodeType.Group && e.GroupType != ConfigGroupType.Standard)
                {
                    isOK = false;
                }

                if (e.NodeType == ConfigNodeType.DataBinding)
                {
                    if (e.ParentNode.NodeType == ConfigNodeType.ProfileMenu
                        || e.ParentNode.NodeType == ConfigNodeType.ProfileMenuItem)
                    {
                        isOK = false;
                    }
                }
            }
            catch (Exception)
            {
                ReportErrorMessage("CanMoveItemDown failed.");
            }
            return isOK;
        }

        /// <summary>
        /// Returns true when a setup node of the dragged type is accepted by the target config
        /// node. Any pairing not listed below is rejected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDropSetupNodeOk(SetupNode e, ConfigNode configNode)
        {
            bool isOK = false;
            switch (configNode.NodeType)
            {
                case ConfigNodeType.ProfileMenuItem:
                    if (e.NodeType == SetupNodeType.Command)
                    {
                        isOK = true;
                        // A null SubNodes list counts as having no sub items. When sub items
                        // exist, the user is warned and the drop is refused.
                        if (configNode.SubNodes != null && configNode.SubNodes.Count > 0)
                        {
                            ShowWarningMessage("A command can only be dropped on a menu item without sub items.");
                            isOK = false;
                        }
                    }
                    break;
                case ConfigNodeType.Command:
                    if (e.NodeType == SetupNodeType.Event)
                    {
                        isOK = true;
                    }
                    break;
                // For data binding targets, a sink or a source goes to its own check, which can
                // refuse it. Other setup node types are rejected.
                case ConfigNodeType.DataBinding:
                    if (e.NodeType == SetupNodeType.DataSink)
                    {
                        isOK = IsDropDataSinkOK(e, configNode);
                    }
                    else if (e.NodeType == SetupNodeType.DataSource)
                    {
                        isOK = IsDropDataSourceOK(e, configNode);
                    }
                    break;
                // Macro command groups accept only commands, and macro start and stop event groups
                // accept only events. Standard, profile key and desktop standard groups accept
                // commands and data sources. Any other group type is rejected.
                case ConfigNodeType.Group:
                    switch (configNode.GroupType)
                    {
                        case ConfigGroupType.MacroCommands:
                            if (e.NodeType == SetupNodeType.Command)
                            {
                                isOK = true;
                            }
                            break;
                        case ConfigGroupType.MacroStartEvents:
                        case ConfigGroupType.MacroStopEvents:
                            if (e.NodeType == SetupNodeType.Event)
                            {
                                isOK = true;
                            }
                            break;
                        case ConfigGroupType.Standard:
                        case ConfigGroupType.ProfileKeyCommands:
                        case ConfigGroupType.DesktopStandardCommands:
                            if (e.NodeType == SetupNodeType.Command)
                            {
                                isOK = true;
                            }
                            else if (e.NodeType == SetupNodeType.DataSource)
                            {
                                isOK = true;
                            }
                            break;
                    }
                    break;
                // Targets such as profile menus or fixed command nodes accept no drops.
                default:
                    break;
            }
            return isOK;
        }

        /// <summary>
        /// Accepts a data sink on a data binding that has no sink yet. If the binding already holds
        /// a source, the sink's data type must also be compatible with the source's data type. The
        /// user is warned whenever the sink is refused.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDropDataSinkOK(SetupNode e, ConfigNode configNode)
        {
            bool isOK = false;
            if (configNode.NodeType == ConfigNodeType.DataBinding && e.NodeType == SetupNodeType.DataSink)
            {
                isOK = true;
                ConfigNode dataSourceNode = null;
                // The loop does not stop at the first sink, so the warning repeats once for each
                // existing sink. When several sources are present, the last one found is the one
                // compared.
                foreach (ConfigNode subNode in configNode.SubNodes)
                {
                    if (subNode.NodeType == ConfigNodeType.DataSink)
                    {
                        ShowWarningMessage("Data Sink Already Exists");
                        isOK = false;
                    }
                    else if (subNode.NodeType == ConfigNodeType.DataSource)
                    {
                        dataSourceNode = subNode;
                    }
                }

                // With no source present there is nothing to compare, so the sink is accepted.
                // Both descriptors are cast to DataSinkSourceDescriptor to read their DataType.
                if (isOK && dataSourceNode != null)
                {
                    if (!IsDataCompatible(((DataSinkSourceDescriptor)GetSetupDataDescriptor(e)).DataType,
                        ((DataSinkSourceDescriptor)GetDataDescriptorOfNode(dataSourceNode)).DataType))
                    {
                        isOK = false;
                        ShowWarningMessage("The data types of the data sink and the data source do not match.");
                    }
                }
            }
            else
            {
                // Reached only when the target is not a data binding or the dragged node is not a
                // sink. IsDropSetupNodeOk never calls it in that case.
                ShowMessage("DataSink Else, This probably shouldn't happen:\t");
            }
            return isOK;
        }
    }
}
