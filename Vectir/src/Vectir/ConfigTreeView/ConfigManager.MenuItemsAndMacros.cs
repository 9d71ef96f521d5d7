/*
 * Handles menu and macro nodes in the config tree. It edits a profile menu through a dialog and
 * decides whether menu items, macros, delays or repeats may be added to a node. The Can* methods
 * check node type, enabled state, group type and child layout. The Add* methods build new
 * ConfigNode children; most of them set configChanged and notify configNodeAddedDelegate. Each
 * macro gets three group children: start events, stop events and commands. Within a commands
 * group, a single repeat item is kept as the last child, and delays are inserted ahead of it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using RemoteDesigner;
using RemoteDesigner.Menu;
using Vectir.Macros;
using Vectir.ConfigTreeView.Config;
using Vectir.Settings;
using TabItem = System.Windows.Controls.TabItem;

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        public void EditProfileMenu(ConfigNode e)
        {
            MenuConfigDialog menuConfigDialog = null;
            // Menu names are gathered from the node two levels above the edited menu and handed to
            // the dialog.
            List<string> menuNames = configSearch.GetMenuNamesFromProfile(e.ParentNode.ParentNode);

            // The dialog is seeded with the node's existing design when it has one; otherwise the
            // overload without a design is used.
            if (e.RemoteMenuDesign != null)
            {
                menuConfigDialog = new MenuConfigDialog(e.ItemName, menuNames, e.RemoteMenuDesign, null, null);
            }
            else
            {
                menuConfigDialog = new MenuConfigDialog(e.ItemName, menuNames, null, null);
            }

            // Design and name are written back only when the dialog is accepted; cancelling leaves
            // the node and configChanged untouched.
            if (menuConfigDialog.ShowDialog() == true)
            {
                e.RemoteMenuDesign = menuConfigDialog.GetMenuDesign();
                e.ItemName = menuConfigDialog.MenuName;

                // A file-browser menu keeps only its first three sub-nodes. RemoveAt(3) is
                // repeated because later items shift down; with five sub-nodes it runs twice and
                // leaves three.
                if (e.RemoteMenuDesign.MenuType == MenuType.FileBrowser)
                {
                    while (e.SubNodes.Count > 3)
                    {
                        e.SubNodes.RemoveAt(3);
                    }
                }

                configChanged = true;
            }
        }

        //  PROFILE NODE >> (MENU:Leftfront OR MENU:Menu01) >> MENU ITEM

        public bool CanAddProfileMenuItem(ConfigNode e)
        {
            bool canAdd = false;

            // Disabled nodes, and node types other than ProfileMenu and ProfileMenuItem, always
            // yield false.
            if (e.Enabled)
            {
                if (e.NodeType == ConfigNodeType.ProfileMenu)
                {
                    // A menu with exactly five sub-nodes refuses new items when the one at index 3
                    // is a DataBinding node; any other child count allows adding.
                    if (e.SubNodes.Count == 5)
                    {
                        if (e.SubNodes[3].NodeType != ConfigNodeType.DataBinding)
                        {
                            canAdd = true;
                        }
                    }
                    else
                    {
                        canAdd = true;
                    }
                }
                else if (e.NodeType == ConfigNodeType.ProfileMenuItem)
                {
                    // A menu item with exactly two sub-nodes refuses new items when its first
                    // child is a DataBinding node.
                    if (e.SubNodes.Count == 2)
                    {
                        if (e.SubNodes[0].NodeType != ConfigNodeType.DataBinding)
                        {
                            canAdd = true;
                        }
                    }
                    else
                    {
                        canAdd = true;
                    }
                }
            }

            return canAdd;
        }

        public ConfigNode AddProfileMenuItem(ConfigNode e)
        {
            string actionName = GenerateNodeName(e, ConfigNodeType.ProfileMenuItem);
            ConfigNode actionNode = null;

            if (e != null)
            {
                actionNode = new ConfigNode(actionName, ConfigNodeType.ProfileMenuItem, e);
                // The command ID is derived from the newly constructed node, so the node must
                // exist before the ID is assigned.
                actionNode.MenuCommandID = GenerateMenuCmndID(actionNode);
                e.SubNodes.Add(actionNode);

                // The listener is told about the new node here, but this method does not set
                // configChanged.
                if (configNodeAddedDelegate != null)
                {
                    configNodeAddedDelegate(actionNode, true);
                }
            }

            return actionNode;
        }

        //  MACRO
        //      ACTIONS
        //          ACTION

        public ConfigNode AddCommand(ConfigNode e)
        {
            ConfigNode actionNode = null;

            bool foundNode = false;
            int counter = 0;
            // Candidate names Action0, Action1 and so on are probed until no Command child with
            // that name exists. For example, if Action0 and Action1 already exist, the loop
            // settles on Action2.
            while (foundNode == false)
            {
                string actionName = $"Action{counter}";

                if (TryFindNodeInParent(e, actionName, ConfigNodeType.Command) == null)
                {
                    if (e != null)
                    {
                        actionNode = new ConfigNode(actionName, ConfigNodeType.Command, e);
                        e.SubNodes.Add(actionNode);
                        configChanged = true;
                    }
                }
                else
                {
                    counter++;
                    continue;
                }
                // This is reached only once a free name is found, because the taken-name branch
                // jumps back with continue.
                foundNode = true;
            }

            return actionNode;
        }

        public bool CanAddMacro(ConfigNode e)
        {
            bool canAdd = false;

            if (e.Enabled)
            {
                if (e.NodeType == ConfigNodeType.Group)
                {
                    // Macros may be added only under enabled Standard or ProfileKeyCommands
                    // groups.
                    if (e.GroupType == ConfigGroupType.Standard || e.GroupType == ConfigGroupType.ProfileKeyCommands)
                    {
                        canAdd = true;
                    }
                }
            }

            return canAdd;
        }

        public ConfigNode AddMacro(ConfigNode e)
        {
            ConfigNode actionNode = null;

            string actionName = GenerateNodeName(e, ConfigNodeType.Macro);

            if (e != null)
            {
                actionNode = new ConfigNode(actionName, ConfigNodeType.Macro, e);
                // A new macro starts with a CommandEnableDelay of 500.
                actionNode.CommandEnableDelay = 500;
                e.SubNodes.Add(actionNode);

                // The three groups are added in a fixed order: start events, stop events, then
                // commands. Each is tagged with its GroupType so later checks such as CanAddDelay
                // can recognise it.
                ConfigNode startEventsNode = new ConfigNode("Start Events", ConfigNodeType.Group, actionNode);
                startEventsNode.GroupType = ConfigGroupType.MacroStartEvents;
                actionNode.SubNodes.Add(startEventsNode);

                ConfigNode stopEventsNode = new ConfigNode("Stop Events", ConfigNodeType.Group, actionNode);
                stopEventsNode.GroupType = ConfigGroupType.MacroStopEvents;
                actionNode.SubNodes.Add(stopEventsNode);

                ConfigNode commandsNode = new ConfigNode("Commands", ConfigNodeType.Group, actionNode);
                commandsNode.GroupType = ConfigGroupType.MacroCommands;
                actionNode.SubNodes.Add(commandsNode);

                configChanged = true;

                if (configNodeAddedDelegate != null)
                {
                    configNodeAddedDelegate(actionNode, true);
                }
            }

            return actionNode;
        }

        //    ACTION
        //      ACTION ITEMS
        //          ACTION ITEM

        public bool CanAddDelay(ConfigNode e)
        {
            bool canAdd = false;

            if (e.NodeType == ConfigNodeType.Group)
            {
                if (e.Enabled)
                {
                    // Delays are allowed only in an enabled macro commands group. Unlike repeats,
                    // any number of delays may be added.
                    if (e.GroupType == ConfigGroupType.MacroCommands)
                    {
                        canAdd = true;
                    }
                }
            }

            return canAdd;
        }

        public void AddDelay(ConfigNode e)
        {
            if (e.NodeType == ConfigNodeType.Group)
            {
                if (e.GroupType == ConfigGroupType.MacroCommands)
                {
                    DelayDialog psd = new DelayDialog();
                    MainWindow.SetOwnerDebug = 1;

                    if (psd.ShowDialog() == true)
                    {
                        // The node is named after the chosen duration; for example, a 1.5 second
                        // delay becomes "1500 ms.".
                        string repeatActionName = psd.DelayTime.TotalMilliseconds + " ms.";

                        ConfigNode actionGrpNode = new ConfigNode(repeatActionName, ConfigNodeType.MacroItem, e);
                        actionGrpNode.MacroItemType = ConfigMacroItemType.Delay;
                        actionGrpNode.Delay = psd.DelayTime;

                        // This goes through AddToMacroCommandsGroup rather than Add, so a delay
                        // lands before any existing repeat item.
                        AddToMacroCommandsGroup(e, actionGrpNode);

                        configChanged = true;

                        if (configNodeAddedDelegate != null)
                        {
                            configNodeAddedDelegate(actionGrpNode, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A repeat item is appended at the end. Any other item is inserted at Count - 1 when the
        /// group holds a repeat, which relies on the repeat being the last child. For example, [A,
        /// Repeat] becomes [A, Delay, Repeat].
        /// </summary>
        private void AddToMacroCommandsGroup(ConfigNode actionItemParentNode, ConfigNode actionItemNode)
        {
            if (actionItemNode.NodeType == ConfigNodeType.MacroItem)
            {
                if (actionItemNode.MacroItemType == ConfigMacroItemType.Repeat)
                {
                    actionItemParentNode.SubNodes.Add(actionItemNode);
                    return;
                }
            }

            if (ConfigSearch.ContainsRepeat(actionItemParentNode))
            {
                actionItemParentNode.SubNodes.Insert(actionItemParentNode.SubNodes.Count - 1, actionItemNode);
                return;
            }

            actionItemParentNode.SubNodes.Add(actionItemNode);
        }
        
        public bool CanAddRepeat(ConfigNode e)
        {
            bool canAdd = false;

            if (e.NodeType == ConfigNodeType.Group)
            {
                if (e.Enabled)
                {
                    if (e.GroupType == ConfigGroupType.MacroCommands)
                    {
                        // Only one repeat is allowed per commands group, so the option is disabled
                        // once one exists.
                        if (!ConfigSearch.ContainsRepeat(e))
                        {
                            canAdd = true;
                        }
                    }
                }
            }

            return canAdd;
        }

        public void AddRepeat(ConfigNode e)
        {
            if (e.NodeType == ConfigNodeType.Group)
            {
                if (e.GroupType == ConfigGroupType.MacroCommands)
                {
                    // The repeat limit is checked again here and reported to the user, in case
                    // this method is called without CanAddRepeat.
                    if (ConfigSearch.ContainsRepeat(e))
                    {
                        ShowWarningMessage("Only one repeat item permitted per macro.");
                        return;
                    }

                    RepeatDialog psd = new RepeatDialog();
                    MainWindow.SetOwnerDebug = 3;

                    if (psd.ShowDialog() == true)
                    {
                        ConfigNode actionGrpNode = new ConfigNode(psd.RepeatName, ConfigNodeType.MacroItem, e);
                        actionGrpNode.MacroItemType = ConfigMacroItemType.Repeat;
                        actionGrpNode.RepeatCount = psd.RepeatCount;

                        // The repeat is appended directly, which keeps it last;
                        // AddToMacroCommandsGroup depends on that position when inserting later
                        // items.
                        e.SubNodes.Add(actionGrpNode);
                        configChanged = true;

                        if (configNodeAddedDelegate != null)
                        {
                            configNodeAddedDelegate(actionGrpNode, true);
                        }
                    }
                }
            }
        }
    }
}
