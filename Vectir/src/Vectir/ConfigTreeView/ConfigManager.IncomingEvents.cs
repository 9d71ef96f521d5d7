/*
 * Routes incoming plugin events into the configuration tree. Events that are not remote-profile
 * events go to a search that reports back through a cached completion delegate. Remote-profile
 * events are first matched to a profile node by name. Key events are then resolved inside that
 * profile's key-command folder, while menu events either update data bindings or run a matching
 * menu command. If no key folder is found, a diagnostic text is assembled, shown on the UI thread
 * and reported as an error. CanEnableItem separately decides whether a node may be switched on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using VectirInterface;
using Vectir.ConfigTreeView.Config;
using System.Windows;
using System.Windows.Controls;
using Vectir.Logs;
using Vectir.Plugins;
using Localization;

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        #region Events

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void NewEvent(PluginEvent e)
        {
            // Any event type other than RemoteProfile is looked up by event string and plugin ID
            // alone, so the default RemoteProfileEventType is passed in place of a profile event
            // type.
            if (e.EventType != VectirInterface.PluginEventType.RemoteProfile)
            {
                // The completion delegate is built on the first such event and reused for every
                // later one, rather than being allocated per event.
                if (eventSearchDelegate == null)
                    eventSearchDelegate = new ConfigSearch.SearchCompleteDelegate(OnEventSearchComplete);

                FindEventNodes2(configSearch, e.EventString, e.PluginID, default(VectirInterface.RemoteProfileEventType), eventSearchDelegate);
                return;
            }

            // Remote-profile events are resolved by profile name; when no node matches, an error
            // is logged and the event is dropped.
            ConfigNode profileNode = GetRemoteProfileNodeByName(configSearch, e.ProfileName);

            if (profileNode == null)
            {
                WriteLogEntry(EmbeddedBlockVerifier.GetString(3296) + e.ProfileName + EmbeddedBlockVerifier.GetString(3300), LogCategory.Error);
                return;
            }

            // Key and KeyReleased take the same path, and the event type itself is passed on to
            // OnEventSearchComplete.
            if (e.ProfileEventType == VectirInterface.RemoteProfileEventType.Key || e.ProfileEventType == VectirInterface.RemoteProfileEventType.KeyReleased)
            {
                bool found = false;

                // Only Custom and Desktop profiles get a folder lookup; any other profile type
                // leaves found false and falls through to the diagnostic below.
                if (GetRemoteProfileType(profileNode) == RemoteProfileType.Custom)
                {
                    ConfigNode customFolder = (ConfigNode)GetProfileKeyCommandsFolder2(configSearch, profileNode, RemoteProfileType.Custom);

                    if (customFolder != null)
                    {
                        found = true;
                        // Matches are handed straight to OnEventSearchComplete, the same handler
                        // the delegate uses on the non-profile path.
                        List<ConfigNode> nodes = configSearch.GetEventNodesFromGroup(customFolder, e.EventString);
                        OnEventSearchComplete(nodes, e.ProfileEventType);
                    }
                }
                else if (GetRemoteProfileType(profileNode) == RemoteProfileType.Desktop)
                {
                    ConfigNode desktopFolder = (ConfigNode)GetProfileKeyCommandsFolder2(configSearch, profileNode, RemoteProfileType.Desktop);

                    if (desktopFolder != null)
                    {
                        found = true;
                        List<ConfigNode> nodes = configSearch.GetEventNodesFromGroup(desktopFolder, e.EventString);
                        OnEventSearchComplete(nodes, e.ProfileEventType);
                    }
                }

                if (found)
                    return;

                // Two texts are built side by side: errorText goes to ReportErrorMessage and
                // infoText is shown to the user. Both collect the profile type, profile name, node
                // item name, sub-node count and each sub-node's group type.
                string errorText = EmbeddedBlockVerifier.GetString(3304);
                string infoText = EmbeddedBlockVerifier.GetString(3308);
                infoText += EmbeddedBlockVerifier.GetString(3312);

                if (GetRemoteProfileType(profileNode) == RemoteProfileType.Custom)
                {
                    errorText += EmbeddedBlockVerifier.GetString(3316);
                    infoText += EmbeddedBlockVerifier.GetString(3320);
                }
                else if (GetRemoteProfileType(profileNode) == RemoteProfileType.Desktop)
                {
                    errorText += EmbeddedBlockVerifier.GetString(3324);
                    infoText += EmbeddedBlockVerifier.GetString(3328);
                }

                errorText += e.ProfileName + EmbeddedBlockVerifier.GetString(3332);
                infoText += EmbeddedBlockVerifier.GetString(3336) + e.ProfileName + EmbeddedBlockVerifier.GetString(3340);
                errorText += GetNodeItemName(profileNode) + EmbeddedBlockVerifier.GetString(3344);
                infoText += EmbeddedBlockVerifier.GetString(3348) + GetNodeItemName(profileNode) + EmbeddedBlockVerifier.GetString(3352);

                if (profileNode.SubNodes != null)
                {
                    errorText += EmbeddedBlockVerifier.GetString(3356) + profileNode.SubNodes.Count.ToString() + EmbeddedBlockVerifier.GetString(3360);
                    infoText += EmbeddedBlockVerifier.GetString(3364) + profileNode.SubNodes.Count.ToString() + EmbeddedBlockVerifier.GetString(3368);
                    infoText += EmbeddedBlockVerifier.GetString(3372);

                    foreach (ConfigNode subNode in profileNode.SubNodes)
                    {
                        // The error text takes the group type from GetGroupType, while the info
                        // text reads the GroupType property directly.
                        errorText += GetGroupType(subNode).ToString() + EmbeddedBlockVerifier.GetString(3376);
                        infoText += subNode.GroupType.ToString() + EmbeddedBlockVerifier.GetString(3380);
                    }
                }
                else
                {
                    errorText += EmbeddedBlockVerifier.GetString(3384);
                    infoText += EmbeddedBlockVerifier.GetString(3388);
                }

                // This is set when any sub-node has the ProfileKeyCommands group type. It
                // separates a profile with no such folder from one whose folder exists but was not
                // returned by the lookup.
                bool foundActionCommands = false;

                if (profileNode.SubNodes != null)
                {
                    foreach (ConfigNode subNode in profileNode.SubNodes)
                    {
                        if (subNode.GroupType == ConfigGroupType.ProfileKeyCommands)
                        {
                            foundActionCommands = true;
                        }
                    }
                }

                if (foundActionCommands)
                {
                    errorText += EmbeddedBlockVerifier.GetString(3400);
                    infoText += EmbeddedBlockVerifier.GetString(3404);
                }
                else
                {
                    errorText += EmbeddedBlockVerifier.GetString(3392);
                    infoText += EmbeddedBlockVerifier.GetString(3396);
                }

                infoText += EmbeddedBlockVerifier.GetString(3408);

                ShowMessageOnUIThread(infoText);
                ReportErrorMessage(errorText);
            }
            else if (e.ProfileEventType == VectirInterface.RemoteProfileEventType.Menu)
            {
                // A menu event needs both a menu name and an event string; if either is null, the
                // event is ignored silently.
                if (e.MenuName == null)
                    return;

                if (e.EventString == null)
                    return;

                ConfigNode menusFolder = (ConfigNode)GetProfileMenusFolder(configSearch, profileNode);
                // For menu events the event string carries the menu item index as text.
                int menuItemIndex = ParseInt(e.EventString);
                bool menuFound = false;

                // First pass: every data-bound item whose index equals the parsed index has the
                // binding on its first sub-node set to MenuItemName. For example, two items with
                // index 2 and an event string of "2" are both updated.
                List<ConfigNode> menuItems = configSearch.FindDataBoundMenuItemsInFolder(menusFolder);

                foreach (ConfigNode menuItem in menuItems)
                {
                    if (GetMenuItemIndex(menuItem) == menuItemIndex)
                    {
                        SetMenuItemDataBinding(menuItem.SubNodes[0], e.MenuItemName);
                        menuFound = true;
                    }
                }

                // Fallback: data-bound menus are matched by item name. If several menus share that
                // name, the last one in the list wins, because menuNode keeps being overwritten.
                // That menu's binding lives at sub-node index 3.
                if (menuFound == false)
                {
                    ConfigNode menuNode = null;
                    List<ConfigNode> menus = configSearch.FindDataBoundMenusInFolder(menusFolder);

                    foreach (ConfigNode menu in menus)
                    {
                        if (GetNodeItemName(menu) == e.MenuName)
                        {
                            menuNode = menu;
                        }
                    }

                    if (menuNode != null)
                    {
                        SetMenuItemDataBinding(menuNode.SubNodes[3], e.MenuItemName);
                        menuFound = true;
                    }
                }

                // Any binding update ends the handling, so a menu command runs only when no
                // data-bound item or menu matched.
                if (menuFound)
                    return;

                ConfigNode configNode = (ConfigNode)FindMenuCommandInFolder2(configSearch, menusFolder, e.MenuName, e.MenuItemName, menuItemIndex);

                if (configNode == null || configNode.SubNodes == null)
                    return;

                if (configNode.SubNodes.Count <= 0)
                    return;

                // Only the first sub-node of the found command is considered, and it runs only if
                // CheckCommand accepts it.
                ConfigNode subNode = configNode.SubNodes[0];

                if (CheckCommand(subNode))
                {
                    RunCommand(subNode, e.ProfileEventType);
                }
            }
        }

        /// <summary>
        /// Scans the node's children for a DataSink and a DataSource; if there are several of
        /// either, the last one found is used. It does nothing unless both exist, the sink has a
        /// data descriptor and the sink is enabled. It then sends itemValue, tagged with the
        /// source's DataID, to the plugin addressed by the sink's PluginID, DataID and
        /// TypeOfPlugin.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetMenuItemDataBinding(ConfigNode configNode, string itemValue)
        {
            ConfigNode currentDataSinkNode = null;
            ConfigNode sourceDataSinkNode = null;

            if (configNode.SubNodes != null)
            {
                foreach (ConfigNode subNode in configNode.SubNodes)
                {
                    if (subNode.NodeType == ConfigNodeType.DataSink)
                    {
                        currentDataSinkNode = subNode;
                    }
                    else if (subNode.NodeType == ConfigNodeType.DataSource)
                    {
                        sourceDataSinkNode = subNode;
                    }
                }
            }

            if (currentDataSinkNode == null || sourceDataSinkNode == null)
                return;

            if (currentDataSinkNode.DataDescriptor == null)
                return;

            if (IsNodeEnabled(currentDataSinkNode) == false)
                return;

            DataSourceDataWrapper dataSourceDataWrapper = new DataSourceDataWrapper(sourceDataSinkNode.DataDescriptor.DataID, itemValue);
            iPluginManager.SetData(dataSourceDataWrapper, currentDataSinkNode.DataDescriptor.PluginID, currentDataSinkNode.DataDescriptor.DataID, currentDataSinkNode.DataDescriptor.TypeOfPlugin);
        }

        /// <summary>
        /// A node may be enabled only when it is currently disabled but its group is enabled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CanEnableItem(ConfigNode configNode)
        {
            bool canEnable = false;

            if (IsNodeEnabled(configNode) == false && IsGroupEnabled(configNode) == true)
            {
                canEnable = true;
            }

            // This overrides the rule above: an event node under a command node for which
            // IsMacroParent holds can never be enabled.
            if (configNode.NodeType == ConfigNodeType.Event && configNode.ParentNode.NodeType == ConfigNodeType.Command && IsMacroParent(configNode))
            {
                canEnable = false;
            }

            return canEnable;
        }

        #endregion
    }
}
