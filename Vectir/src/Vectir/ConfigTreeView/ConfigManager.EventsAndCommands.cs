/*
 * Decides which child nodes (data bindings, events, touch-screen events) a config tree node may
 * take, adds them, and sends remote profile events on to enabled commands and macros. The Can*
 * methods gate the matching Add* methods. AddTouchScreenEvent gathers button values from the
 * profile's remote design, lets the user pick one in a dialog, and hands a PluginEvent to
 * OnEventSetup. OnEventSearchComplete maps each matched event node to its owning command or macro,
 * throttles it through CheckCommand's last-run time, then runs the command or starts the macro.
 * Several methods first call EmbeddedBlockVerifier.VerifyEmbeddedBlock and behave differently when
 * it returns false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Localization;
using RemoteDesigner.Controls;
using Vectir.ConfigTreeView.Config;
using Vectir.Logs;
using Vectir.Plugins;
using VectirInterface;

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        /// <summary>
        /// True for enabled ProfileDataBindings groups, for profile menus with exactly three sub
        /// nodes, and for menu items with no sub nodes, where a null SubNodes list counts as empty.
        /// </summary>
        public bool CanAddDataBinding(ConfigNode e)
        {
            if (e.NodeType == ConfigNodeType.Group && IsNodeEnabled(e))
            {
                return e.GroupType == ConfigGroupType.ProfileDataBindings;
            }

            if (e.NodeType == ConfigNodeType.ProfileMenu)
            {
                return e.SubNodes.Count == 3;
            }

            if (e.NodeType == ConfigNodeType.ProfileMenuItem)
            {
                return e.SubNodes == null || e.SubNodes.Count == 0;
            }

            return false;
        }

        public ConfigNode AddDataBinding(ConfigNode e)
        {
            // The new node gets a name generated from the parent and node type, and receives the
            // parent in its constructor as well as being added to the parent's SubNodes below.
            var node = new ConfigNode(GenerateNodeName(e, ConfigNodeType.DataBinding), ConfigNodeType.DataBinding, e);

            e.SubNodes.Add(node);

            // Sets the shared configChanged flag so the rest of the manager sees the tree as
            // modified.
            configChanged = true;

            if (configNodeAddedDelegate != null)
            {
                configNodeAddedDelegate(node, true);
            }

            return node;
        }

        public bool CanAddEvent(ConfigNode e)
        {
            // When verification fails, the node type is ignored and any node without sub nodes
            // accepts an event.
            if (!EmbeddedBlockVerifier.VerifyEmbeddedBlock(304))
            {
                return e.SubNodes == null || e.SubNodes.Count == 0;
            }

            // common commands
            if (e.NodeType == ConfigNodeType.Command
                || e.NodeType == ConfigNodeType.LaunchMenuCommand
                || e.NodeType == ConfigNodeType.CloseMenuCommand
                || e.NodeType == ConfigNodeType.SearchMenuCommand)
            {
                // Command-type nodes accept events unless IsMacroParent reports true for them.
                return !IsMacroParent(e);
            }

            if (e.NodeType == ConfigNodeType.DesktopCommand || e.NodeType == ConfigNodeType.CloseProfileCommand)
            {
                return e.SubNodes == null || e.SubNodes.Count == 0;
            }

            if (e.NodeType == ConfigNodeType.Group)
            {
                // Groups accept events only when they hold macro start or macro stop events.
                return e.GroupType == ConfigGroupType.MacroStartEvents || e.GroupType == ConfigGroupType.MacroStopEvents;
            }

            return false;
        }

        /// <summary>
        /// Needs CanAddEvent to pass, a profile ancestor, and at least one touch-screen button in
        /// that profile's remote design.
        /// </summary>
        public bool CanAddTouchScreenEvent(ConfigNode e)
        {
            if (!CanAddEvent(e))
            {
                return false;
            }

            ConfigNode profileNode = FindProfileParentNode(e);

            if (profileNode == null)
            {
                return false;
            }

            if (GetNodeRemoteDesign(profileNode).Children == null)
            {
                return false;
            }

            List<SerializableMobileControl> list = new List<SerializableMobileControl>();

            ConfigUtility.GetTouchScreenButtons(list, GetNodeRemoteDesign(profileNode).Children);

            return list.Count > 0;
        }

        public void AddTouchScreenEvent(ConfigNode e)
        {
            // If verification fails, the method does nothing and shows no dialog.
            if (EmbeddedBlockVerifier.VerifyEmbeddedBlock(308))
            {
                ConfigNode configNode = FindProfileParentNode(e);

                List<SerializableMobileControl> list = new List<SerializableMobileControl>();

                ConfigUtility.GetTouchScreenButtons(list, GetNodeRemoteDesign(configNode).Children);

                var items2 = new List<string>();

                // items2 collects the value of each property whose ID equals a fixed string; the
                // position later found in items2 is used directly as an index into list.
                foreach (SerializableMobileControl serializableMobileControl in list)
                {
                    foreach (RemoteDesigner.Controls.MobilePropertyDescriptor mobilePropertyDescriptor in serializableMobileControl.Properties)
                    {
                        if (mobilePropertyDescriptor.ID == EmbeddedBlockVerifier.GetString(3276))
                        {
                            items2.Add(mobilePropertyDescriptor.Value.ToString());
                        }
                    }
                }

                var dialog = new AddTouchScreenEventDialog(items2);

                var windowResults = dialog.ShowDialog();

                // ShowDialog returns a nullable bool, so a null or false result, such as a cancel,
                // ends the method.
                if (windowResults != null && windowResults == true)
                {
                    // IndexOf returns the first match, so with duplicate button values the
                    // earliest button in the list is picked; an unknown value gives -1 and the
                    // method returns.
                    var selectedIndex = items2.IndexOf(GetSelectedButton(dialog));

                    if (selectedIndex < 0)
                    {
                        return;
                    }

                    SerializableMobileControl button = list[selectedIndex];

                    // Stays null when no property matches; when several match, the last one wins.
                    string description = null;

                    foreach (RemoteDesigner.Controls.MobilePropertyDescriptor mobilePropertyDescriptor in button.Properties)
                    {
                        if (mobilePropertyDescriptor.ID == EmbeddedBlockVerifier.GetString(3280))
                        {
                            description = mobilePropertyDescriptor.Value.ToString();
                        }
                    }

                    var eventArgs = new PluginEvent(0, description, EmbeddedBlockVerifier.GetString(3284), PluginEventType.RemoteProfile);

                    OnEventSetup(eventArgs, GetSelectedButton(dialog));
                }
            }
        }

        public void OnEventSearchComplete(List<ConfigNode> nodes, RemoteProfileEventType e)
        {
            if (!EmbeddedBlockVerifier.VerifyEmbeddedBlock(312))
            {
                return;
            }

            foreach (ConfigNode configNode in nodes)
            {
                // Disabled nodes and nodes under launch, close or search menu commands are
                // skipped.
                if (configNode.Enabled && configNode.ParentNode.NodeType != ConfigNodeType.LaunchMenuCommand && configNode.ParentNode.NodeType != ConfigNodeType.CloseMenuCommand && configNode.ParentNode.NodeType != ConfigNodeType.SearchMenuCommand)
                {
                    ConfigNode configNode2 = null;
                    var flag = false;
                    // flag is the direct case: the event sits under an enabled Command, and
                    // configNode2 becomes that command.
                    if (configNode.ParentNode.NodeType == ConfigNodeType.Command && configNode.ParentNode.Enabled)
                    {
                        flag = true;
                        configNode2 = configNode.ParentNode;
                    }
                    // flag2 is the macro case: configNode2 becomes the grandparent macro, a
                    // disabled macro clears flag2, and flag3 marks events from a MacroStopEvents
                    // group.
                    var flag2 = IsMacroParent(configNode);
                    var flag3 = false;
                    if (flag2)
                    {
                        configNode2 = configNode.ParentNode.ParentNode;
                        if (!configNode2.Enabled)
                        {
                            flag2 = false;
                        }
                        else if (configNode.ParentNode.GroupType == ConfigGroupType.MacroStopEvents)
                        {
                            flag3 = true;
                        }
                    }
                    if (flag || flag2)
                    {
                        // Profile events always pass. Other start events go through CheckCommand's
                        // throttle, and stop events only refresh the macro: for example, a stop
                        // event of a non-Profile type leaves flag4 false, so nothing runs.
                        var flag4 = false;
                        if (e == RemoteProfileEventType.Profile)
                        {
                            flag4 = true;
                        }
                        else if (!flag3)
                        {
                            flag4 = CheckCommand(configNode2);
                        }
                        else if (e != RemoteProfileEventType.Profile)
                        {
                            macroMngr.RefreshMacro(configNode2);
                        }
                        if (flag4)
                        {
                            if (flag)
                            {
                                RunCommand(configNode2, e);
                            }
                            else if (flag2 && e != RemoteProfileEventType.Profile)
                            {
                                macroMngr.StartMacro(configNode2);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for disabled nodes without touching the timestamp. Otherwise it stores now
        /// as the last run time even when rejecting, so repeated calls push the window forward:
        /// with a 500 ms delay and a last run at 0, a call at 300 is rejected and moves the time to
        /// 300, and a call at 900 (600 ms later) passes.
        /// </summary>
        private bool CheckCommand(ConfigNode e)
        {
            if (e.Enabled)
            {
                DateTime nowDate = DateTime.Now;

                TimeSpan timeDifference = nowDate.Subtract(GetLastCommandTime(e));

                double milliseconds = timeDifference.TotalMilliseconds;

                SetLastCommandTime(e, nowDate);

                // A gap exactly equal to the delay still counts as too soon.
                if (milliseconds <= GetCommandEnableDelay(e))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        private void RunCommand(ConfigNode e, RemoteProfileEventType profileEventType)
        {
            // Profile events are not logged; other events log the node's item name between two
            // fixed strings under the Command category.
            if (profileEventType != RemoteProfileEventType.Profile)
            {
                WriteLogEntry(EmbeddedBlockVerifier.GetString(3288) + GetNodeItemName(e) + EmbeddedBlockVerifier.GetString(3292), LogCategory.Command);
            }

            // Execution is handed to the plugin manager along with the event type.
            iPluginManager.RunCommand(GetCommand(e), profileEventType);
        }
    }
}
