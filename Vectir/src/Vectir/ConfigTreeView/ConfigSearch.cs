/*
 * Walks a tree of ConfigNode objects to find nodes by type, name, event, plugin ID or data
 * descriptor, starting from the collection passed to the constructor or from a node a caller
 * supplies. Most public searches create a result list and hand it to a private recursive helper.
 * Each helper treats a null node as the top-level collection; otherwise it descends into that
 * node's SubNodes, skipping nodes whose SubNodes is null. Other methods scan only one level below
 * a given node, or climb ParentNode links upward. FindEventNodes stores its callback and result
 * list in fields before searching, and IsChildInParent keeps its found flag in a static field
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Vectir.ConfigTreeView.Config;
using VectirInterface;
using Vectir.Plugins;

namespace Vectir.ConfigTreeView
{
    /// <summary>
    /// Nothing is indexed ahead of time: each search rescans the tree as it stands when the method
    /// is called.
    /// </summary>
    public class ConfigSearch
    {
        /// <summary>
        /// Top-level nodes of the tree; searches start here when their node argument is null. Only
        /// the reference is stored, so later additions or removals in this collection are seen by
        /// later searches.
        /// </summary>
        private ObservableCollection<ConfigNode> _configNodeCollection;
        /// <summary>
        /// Callback set by FindEventNodes and invoked synchronously at the end of that same call,
        /// on the caller's thread.
        /// </summary>
        private SearchCompleteDelegate _searchCompleteDelegate;

        /// <summary>
        /// Result list for FindEventNodes. It is replaced with a new list on each call and
        /// SearchNodes appends to it, so a list handed to an earlier callback is not changed by a
        /// later search.
        /// </summary>
        private List<ConfigNode> _enabledEventNodes;

        /// <summary>
        /// Found flag for IsChildInParent. It is static so the static recursive helper can set it
        /// at any depth and every level can return it. IsChildInParent resets it to false before
        /// each check.
        /// </summary>
        private static bool _isChildFound;

        /// <summary>
        /// Signature of the callback FindEventNodes invokes with its matches, together with the
        /// event type that was passed in, unchanged.
        /// </summary>
        public delegate void SearchCompleteDelegate(List<ConfigNode> nodes, RemoteProfileEventType profileEventType);
        public delegate void DataSourceSearchCompleteDelegate(List<ConfigNode> nodes, DataSourceDataWrapper dataWrapper);

        /// <summary>
        /// Takes the collection of top-level nodes that every null-rooted search begins from.
        /// </summary>
        public ConfigSearch(ObservableCollection<ConfigNode> pConfigNodes)
        {
            this._configNodeCollection = pConfigNodes;
        }

        /// <summary>
        /// Collects every Event node anywhere in the tree whose EventString and PluginID both
        /// match, then calls the callback once before returning. The callback receives an empty
        /// list when nothing matched. profileEventType plays no part in the search and is only
        /// passed on to the callback.
        /// </summary>
        public void FindEventNodes(string eventString, int pluginId, RemoteProfileEventType profileEventType, SearchCompleteDelegate searchCompleteDelegate)
        {
            _searchCompleteDelegate = searchCompleteDelegate;

            _enabledEventNodes = new List<ConfigNode>();

            // A null node makes SearchNodes start from the top-level collection rather than from a
            // subtree.
            SearchNodes(null, eventString, pluginId);

            _searchCompleteDelegate(_enabledEventNodes, profileEventType);
        }

        /// <summary>
        /// Depth-first walk that appends matches to _enabledEventNodes, so that field must be set
        /// before it runs. A matching Event node is added and its children are not searched. A
        /// non-matching Event node, or a node of any other type, is searched below when it has
        /// SubNodes.
        /// </summary>
        private void SearchNodes(ConfigNode node, string eventString, int pluginId)
        {
            ObservableCollection<ConfigNode> rootNodes = node == null ? this._configNodeCollection : node.SubNodes;
            // The enumerator is driven by hand and disposed in the finally block, as a foreach
            // loop would do.
            IEnumerator<ConfigNode> enumerator = rootNodes.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    ConfigNode current = enumerator.Current;

                    if (current.NodeType == ConfigNodeType.Event)
                    {
                        // Both values must match: an event with the right string but from another
                        // plugin is not added. The == comparison on strings is ordinal and
                        // case-sensitive.
                        if (current.Event.EventString == eventString
                            && current.Event.PluginID == pluginId)
                        {
                            this._enabledEventNodes.Add(current);
                        }
                        else
                        {
                            // Event nodes can have children, so a non-matching event is still
                            // searched below. For example, an event with string A above a child
                            // event with string B yields the child when searching for B.
                            if (current.SubNodes != null)
                            {
                                this.SearchNodes(current, eventString, pluginId);
                            }
                        }
                    }
                    else
                    {
                        if (current.SubNodes != null)
                        {
                            this.SearchNodes(current, eventString, pluginId);
                        }
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
        }

        /// <summary>
        /// Returns the first enabled node, in depth-first order, whose ItemName equals profileName,
        /// or null. NodeType is not checked, so any enabled node with that name counts.
        /// </summary>
        public ConfigNode GetRemoteProfileNode(string profileName)
        {
            return this.GetNodeByProfileName(null, profileName);
        }

        /// <summary>
        /// A disabled node is skipped together with its whole subtree, so a profile under a
        /// disabled group is not found.
        /// </summary>
        private ConfigNode GetNodeByProfileName(ConfigNode node, string profileName)
        {
            ObservableCollection<ConfigNode> rootNodes = node == null ? this._configNodeCollection : node.SubNodes;
            ConfigNode result = null;
            foreach (ConfigNode current in rootNodes)
            {
                // Stops after the first hit, whether that hit came from this level or from a
                // recursive call on an earlier sibling. A recursive call that returns null lets
                // the loop continue.
                if (result != null)
                {
                    break;
                }
                if (current.Enabled)
                {
                    // String == is ordinal and case-sensitive, so "Media" does not match "media".
                    if (current.ItemName == profileName)
                    {
                        result = current;
                    }
                    else if (current.SubNodes != null)
                    {
                        result = this.GetNodeByProfileName(current, profileName);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Lists the ItemName of each enabled RemoteProfile node in tree order. The list is empty
        /// when there are none.
        /// </summary>
        public List<string> GetEnabledRemoteProfileNames()
        {
            List<string> profileNames = new List<string>();
            GetNodesByProfileEnabled(null, profileNames);
            return profileNames;
        }

        /// <summary>
        /// Disabled nodes and everything under them are skipped. A RemoteProfile node is not
        /// searched below, so a profile nested inside another profile is not listed.
        /// </summary>
        private void GetNodesByProfileEnabled(ConfigNode node, List<string> profileNames)
        {
            ObservableCollection<ConfigNode> rootNodes = node == null ? this._configNodeCollection : node.SubNodes;
            foreach (ConfigNode subNode in rootNodes)
            {
                if(subNode.Enabled)
                {
                    if (subNode.NodeType == ConfigNodeType.RemoteProfile)
                    {
                        profileNames.Add(subNode.ItemName);
                    }
                    else
                    {
                        if (subNode.SubNodes != null)
                            this.GetNodesByProfileEnabled(subNode, profileNames);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetEnabledRemoteProfileNames, this ignores Enabled and returns RemoteProfile
        /// nodes whether they are enabled or not.
        /// </summary>
        public List<ConfigNode> GetAllRemoteProfileNodes()
        {
            List<ConfigNode> profileNodes = new List<ConfigNode>();
            this.GetAllRemoteProfileNodes(null, profileNodes);
            return profileNodes;
        }

        /// <summary>
        /// Searches only below the given group, so the group itself is not added even if it is a
        /// RemoteProfile node. Returns an empty list when the group has no SubNodes.
        /// </summary>
        public List<ConfigNode> GetRemoteProfilesInGroup(ConfigNode remoteProfileGroup)
        {
            List<ConfigNode> profileNodes = new List<ConfigNode>();
            if (remoteProfileGroup.SubNodes != null)
            {
                GetAllRemoteProfileNodes(remoteProfileGroup, profileNodes);
            }

            return profileNodes;
        }

        /// <summary>
        /// Shared by both public overloads: a null node starts from the top-level collection.
        /// Recursion stops at each RemoteProfile node, so profiles inside profiles are not
        /// collected.
        /// </summary>
        private void GetAllRemoteProfileNodes(ConfigNode node, List<ConfigNode> profileNodes)
        {
            ObservableCollection<ConfigNode> rootNodes = node == null ? this._configNodeCollection : node.SubNodes;
            foreach (ConfigNode subNode in rootNodes)
            {
                if(subNode.NodeType == ConfigNodeType.RemoteProfile)
                {
                    profileNodes.Add(subNode);
                }
                else
                {
                    if (subNode.SubNodes != null)
                        this.GetAllRemoteProfileNodes(subNode, profileNodes);
                }
            }
        }

        /// <summary>
        /// Returns the DataSource node of each DataBinding whose DataSink child carries the given
        /// plugin ID and data ID, in tree order.
        /// </summary>
        public List<ConfigNode> FindDatasourcesForDataSink(int pluginID, int datasinkID)
        {
            List<ConfigNode> profileNodes = new List<ConfigNode>();
            this.GetDataSourcesForDataSink(pluginID, datasinkID, null, profileNodes);
            return profileNodes;
        }

        /// <summary>
        /// A DataBinding node is examined only one level down and never recursed into. Only nodes
        /// of other types are descended.
        /// </summary>
        private void GetDataSourcesForDataSink(int pluginID, int datasinkID, ConfigNode node, List<ConfigNode> profileNodes)
        {
            ObservableCollection<ConfigNode> rootNodes = node == null ? this._configNodeCollection : node.SubNodes;

            foreach (ConfigNode subNode in rootNodes)
            {
                if (subNode.NodeType == ConfigNodeType.DataBinding)
                {
                    bool foundSink = false;
                    ConfigNode dataSourceNode = null;

                    if (subNode.SubNodes != null)
                    {
                        // Scans all children of one binding. For example, a binding with children
                        // [DataSink plugin 3 id 7, DataSource X] searched with (3, 7) yields X,
                        // while (3, 8) yields nothing.
                        foreach (ConfigNode bindingNode in subNode.SubNodes)
                        {
                            if (bindingNode.NodeType == ConfigNodeType.DataSink)
                            {
                                if (bindingNode.DataDescriptor != null)
                                {
                                    if (bindingNode.DataDescriptor.PluginID == pluginID && bindingNode.DataDescriptor.DataID == datasinkID)
                                    {
                                        foundSink = true;
                                    }
                                }
                            }
                            else if (bindingNode.NodeType == ConfigNodeType.DataSource)
                            {
                                // If a binding holds more than one DataSource with a descriptor,
                                // the last one in child order is kept.
                                if (bindingNode.DataDescriptor != null)
                                {
                                    dataSourceNode = bindingNode;
                                }
                            }
                        }

                        // Child order does not matter here: the sink may come before or after the
                        // source.
                        if (foundSink && dataSourceNode != null)
                        {
                            profileNodes.Add(dataSourceNode);
                        }
                    }
                }
                else
                {
                    if (subNode.SubNodes != null)
                        this.GetDataSourcesForDataSink(pluginID, datasinkID, subNode, profileNodes);
                }
            }
        }

        /// <summary>
        /// Looks only at direct children of profileNode. A Custom profile matches the
        /// ProfileKeyCommands group and a Desktop profile matches the DesktopStandardCommands
        /// group; any other profile type returns null. If several children match, the last one is
        /// returned.
        /// </summary>
        public ConfigNode GetProfileKeyCommandsFolder(ConfigNode profileNode, RemoteProfileType profileType)
        {
            ConfigNode result = null;
            foreach (ConfigNode current in profileNode.SubNodes)
            {
                if (profileType == RemoteProfileType.Custom)
                {
                    if (current.GroupType == ConfigGroupType.ProfileKeyCommands)
                    {
                        result = current;
                    }
                }
                else if (profileType == RemoteProfileType.Desktop)
                {
                    if (current.GroupType == ConfigGroupType.DesktopStandardCommands)
                    {
                        result = current;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Retrieves the CloseProfile command node for the specified profile node.
        /// </summary>
        public ConfigNode GetCloseProfileCommand(ConfigNode profileNode)
        {
            // Scans direct children only. If more than one child matches, the last is returned; if
            // none does, the result is null.
            ConfigNode result = null;
            foreach (ConfigNode current in profileNode.SubNodes)
            {
                if (current.NodeType == ConfigNodeType.CloseProfileCommand)
                {
                    result = current;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a number from the EventString of the profile node's only child when that child is
        /// an Event. Returns 65535 when there are no SubNodes, when there is more than one child,
        /// when the child is not an Event, or when its event or string is null. For example, "27"
        /// gives 27, while int.Parse throws FormatException for a string such as "12a".
        /// </summary>
        public int GetCloseProfileKeyCommand(ConfigNode profileNode)
        {
            int result = 65535;
            if (profileNode.SubNodes != null)
            {
                if (profileNode.SubNodes.Count == 1)
                {
                    if (profileNode.SubNodes[0].NodeType == ConfigNodeType.Event)
                    {
                        if (profileNode.SubNodes[0].Event != null)
                        {
                            // The cast to PluginEvent throws InvalidCastException when Event holds
                            // some other type.
                            if (((PluginEvent)profileNode.SubNodes[0].Event).EventString != null)
                            {
                                result = int.Parse(((PluginEvent)profileNode.SubNodes[0].Event).EventString);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Retrieves the ProfileMenus group within the profile node.
        /// </summary>
        public ConfigNode GetProfileMenusfolder(ConfigNode profileNode)
        {
            // Matches on GroupType alone, among direct children only. The last match is returned,
            // or null when there is none.
            ConfigNode result = null;
            foreach (ConfigNode current in profileNode.SubNodes)
            {
                if (current.GroupType == ConfigGroupType.ProfileMenus)
                {
                    result = current;
                }
            }
            return result;
        }

        /// <summary>
        /// Same pattern as GetProfileMenusfolder, applied to the ProfileDataBindings group: direct
        /// children only, last match wins, null if none.
        /// </summary>
        public ConfigNode GetDataBindingsFolder(ConfigNode profileNode)
        {
            ConfigNode result = null;
            foreach (ConfigNode current in profileNode.SubNodes)
            {
                if (current.GroupType == ConfigGroupType.ProfileDataBindings)
                {
                    result = current;
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the ProfileMenu child of parentFolder named menuName, then searches that menu for
        /// the command. Returns null when the folder has no SubNodes or no menu with that name.
        /// </summary>
        public ConfigNode FindMenuCommandInFolder(ConfigNode parentFolder,
            string menuName, string menuCommandName, int menuCommandID)
        {
            ConfigNode profileMenuNode = null;
            if (parentFolder.SubNodes != null)
            {
                IEnumerator<ConfigNode> enumerator = parentFolder.SubNodes.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ConfigNode current = enumerator.Current;
                        // The loop does not stop on a match, so when two menus share a name the
                        // later one is used.
                        if (current.ItemName == menuName)
                        {
                            if (current.NodeType == ConfigNodeType.ProfileMenu)
                            {
                                profileMenuNode = current;
                            }
                        }
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }

            if (profileMenuNode != null)
                return FindMenuCommandInMenu(profileMenuNode, menuCommandName, menuCommandID);

            return null;
        }

        /// <summary>
        /// Seeks a menu command based on its name and its command ID. Returns the node for the menu command, or null if
        /// not found.
        /// </summary>
        public ConfigNode FindMenuCommandInMenu(ConfigNode menuNode, string menuItemName, int menuItemID)
        {
            // Searches depth-first. A ProfileMenuItem that does not match is searched below, and
            // the first match found ends the loop at every level. Name and ID must both match.
            // Children of other node types are neither matched nor searched. menuNode.SubNodes
            // must not be null.
            ConfigNode enumeratedNode = null;
            ConfigNode menuCommand = null;

            IEnumerator<ConfigNode> enumerator = menuNode.SubNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    enumeratedNode = enumerator.Current;
                    if (enumeratedNode.NodeType == ConfigNodeType.ProfileMenuItem)
                    {
                        if (enumeratedNode.ItemName == menuItemName && enumeratedNode.MenuCommandID == menuItemID)
                        {
                            menuCommand = enumeratedNode;
                        }
                        else
                        {
                            if (enumeratedNode.SubNodes != null)
                            {
                                menuCommand = this.FindMenuCommandInMenu(enumeratedNode, menuItemName, menuItemID);
                            }
                        }
                    }

                    // Checked after every child so that a hit from the recursive call also stops
                    // this level. Without the break, a later sibling's recursive call returning
                    // null would overwrite the hit.
                    if (menuCommand != null)
                    {
                        break;
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }

            return menuCommand;
        }

        /// <summary>
        /// Returns the Event nodes below node whose EventString matches, whatever their plugin ID.
        /// The list is empty when node has no SubNodes.
        /// </summary>
        public List<ConfigNode> GetEventNodesFromGroup(ConfigNode node, string eventString)
        {
            List<ConfigNode> eventNodes = new List<ConfigNode>();
            if (node.SubNodes != null)
            {
                this.GetEventNodesFromGroup(node, eventNodes, eventString);
            }
            return eventNodes;
        }

        /// <summary>
        /// Looks two levels up: the result is true only when the data source's parent's parent is a
        /// ProfileMenu node.
        /// </summary>
        public bool IsDataSourceMenuBound(ConfigNode dataSourceNode)
        {
            bool result = false;

            ConfigNode parentNode = dataSourceNode.ParentNode;
            if (parentNode.ParentNode.NodeType == ConfigNodeType.ProfileMenu)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Same two-level check as IsDataSourceMenuBound, but true when the parent's parent is a
        /// ProfileMenuItem.
        /// </summary>
        public bool IsDataSourceSubMenuBound(ConfigNode dataSourceNode)
        {
            bool result = false;

            ConfigNode parentNode = dataSourceNode.ParentNode;
            if (parentNode.ParentNode.NodeType == ConfigNodeType.ProfileMenuItem)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Looks at direct children only and returns the last DataSource child. Returns null when
        /// there is none or when SubNodes is null.
        /// </summary>
        public ConfigNode GetDataSourceFromBinding(ConfigNode bindingNode)
        {
            ConfigNode result = null;
            if (bindingNode.SubNodes != null)
            {
                IEnumerator<ConfigNode> enumerator = bindingNode.SubNodes.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    ConfigNode current = enumerator.Current;
                    if (current.NodeType == ConfigNodeType.DataSource)
                    {
                        result = current;
                    }
                }

                enumerator.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Looks at direct children only and returns the last DataSink child. Returns null when
        /// there is none or when SubNodes is null.
        /// </summary>
        public ConfigNode GetDataSinkFromBinding(ConfigNode bindingNode)
        {
            ConfigNode result = null;
            if (bindingNode.SubNodes != null)
            {
                IEnumerator<ConfigNode> enumerator = bindingNode.SubNodes.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    ConfigNode current = enumerator.Current;
                    if (current.NodeType == ConfigNodeType.DataSink)
                    {
                        result = current;
                    }
                }
                enumerator.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Returns each direct child of the folder that has a DataBinding among its own children.
        /// The inner loop does not stop after a hit, so a child with two DataBinding children is
        /// added twice.
        /// </summary>
        public List<ConfigNode> FindDataBoundMenusInFolder(ConfigNode menuFolderNode)
        {
            List<ConfigNode> list = new List<ConfigNode>();
            foreach (ConfigNode current in menuFolderNode.SubNodes)
            {
                if (current.SubNodes != null)
                {
                    foreach (ConfigNode subNode in current.SubNodes)
                    {
                        if (subNode.NodeType == ConfigNodeType.DataBinding)
                        {
                            list.Add(current);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Collects ProfileMenuItem nodes, at any depth under ProfileMenu and ProfileMenuItem
        /// nodes, that directly contain a DataBinding. menuFolderNode.SubNodes must not be null.
        /// </summary>
        public List<ConfigNode> FindDataBoundMenuItemsInFolder(ConfigNode menuFolderNode)
        {
            List<ConfigNode> dataBoundMenuItems = new List<ConfigNode>();
            GetDataBoundMenuItems(menuFolderNode, dataBoundMenuItems);
            return dataBoundMenuItems;
        }

        /// <summary>
        /// Recursion follows only ProfileMenu and ProfileMenuItem children. Nodes of other types
        /// are neither searched nor added.
        /// </summary>
        private void GetDataBoundMenuItems(ConfigNode node, List<ConfigNode> dataBoundMenuItems)
        {
            foreach (ConfigNode subNode in node.SubNodes)
            {
                if (subNode.NodeType == ConfigNodeType.DataBinding)
                {
                    // A binding placed directly on a ProfileMenu is skipped; only bindings whose
                    // parent is a menu item count. An item with two bindings is added twice.
                    if (subNode.ParentNode.NodeType == ConfigNodeType.ProfileMenuItem)
                    {
                        dataBoundMenuItems.Add(subNode.ParentNode);
                    }
                }
                else
                {
                    if (subNode.NodeType == ConfigNodeType.ProfileMenuItem)
                    {
                        if (subNode.SubNodes != null)
                        {
                            GetDataBoundMenuItems(subNode, dataBoundMenuItems);
                        }
                    }
                    else if(subNode.NodeType == ConfigNodeType.ProfileMenu)
                    {
                        if (subNode.SubNodes != null)
                        {
                            GetDataBoundMenuItems(subNode, dataBoundMenuItems);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same descent rule as SearchNodes, except that an Event node is never searched
        /// below, whether or not it matched.
        /// </summary>
        private void GetEventNodesFromGroup(ConfigNode node, List<ConfigNode> eventNodes, string eventString)
        {
            foreach (ConfigNode current in node.SubNodes)
            {
                if (current.NodeType == ConfigNodeType.Event)
                {
                    if (current.Event.EventString == eventString)
                    {
                        eventNodes.Add(current);
                    }
                }
                else
                {
                    if (current.SubNodes != null)
                        this.GetEventNodesFromGroup(current, eventNodes, eventString);
                }
            }
        }

        /// <summary>
        /// Returns every ProfileMenuItem below the given node in depth-first order, each parent
        /// before its children. The list is empty when the node has no SubNodes.
        /// </summary>
        public List<ConfigNode> GetMenuItemNodes(ConfigNode profileMenuNode)
        {
            List<ConfigNode> menuItemNodes = new List<ConfigNode>();
            if (profileMenuNode.SubNodes != null)
            {
                this.GetMenuItemNodes(profileMenuNode, menuItemNodes);
            }
            return menuItemNodes;
        }

        /// <summary>
        /// Unlike most helpers here, a matched node is also searched below, so nested submenu items
        /// are included. Nodes of other types are passed through rather than ending the recursion.
        /// </summary>
        private void GetMenuItemNodes(ConfigNode node, List<ConfigNode> menuItemNodes)
        {
            foreach (ConfigNode subNode in node.SubNodes)
            {
                if (subNode.NodeType == ConfigNodeType.ProfileMenuItem)
                {
                    menuItemNodes.Add(subNode);
                    if (subNode.SubNodes != null)
                    {
                        this.GetMenuItemNodes(subNode, menuItemNodes);
                    }
                }
                else
                {
                    if (subNode.SubNodes != null)
                        this.GetMenuItemNodes(subNode, menuItemNodes);
                }
            }
        }

        /// <summary>
        /// Returns a list of all PRofile dialog nodes in a profile config node (needed for project imports).
        /// </summary>
        public List<ConfigNode> GetProfileDialogNodes(ConfigNode profileNode)
        {
            // Looks exactly two levels down: first Group children of type ProfileDialogs or
            // DesktopDialogs, then ProfileDialog nodes directly inside them. Dialogs nested any
            // deeper are not found.
            List<ConfigNode> dialogs = new List<ConfigNode>();
            foreach (ConfigNode subNode in profileNode.SubNodes)
            {
                if (subNode.NodeType == ConfigNodeType.Group
                    && (subNode.GroupType == ConfigGroupType.ProfileDialogs || subNode.GroupType == ConfigGroupType.DesktopDialogs))
                {
                    foreach(var menuNode in subNode.SubNodes)
                    {
                        if (menuNode.NodeType == ConfigNodeType.ProfileDialog)
                            dialogs.Add(menuNode);
                    }
                }
            }
            return dialogs;
        }

        /// <summary>
        /// Returns a list of all Profile menu nodes in a profile config node (needed for project imports).
        /// </summary>
        public List<ConfigNode> GetProfileMenuNodes(ConfigNode profileNode)
        {
            // Works like GetProfileDialogNodes but for the ProfileMenus group only. Submenus
            // nested inside a menu are not returned.
            List<ConfigNode> menus = new List<ConfigNode>();
            foreach (ConfigNode subNode in profileNode.SubNodes)
            {
                if (subNode.NodeType == ConfigNodeType.Group && subNode.GroupType == ConfigGroupType.ProfileMenus)
                {
                    foreach (ConfigNode menuNode in subNode.SubNodes)
                    {
                        if (menuNode.NodeType == ConfigNodeType.ProfileMenu)
                            menus.Add(menuNode);
                    }
                }
            }
            return menus;
        }

        /// <summary>
        /// Gets a list of the menu names in a profile (returns a list of strings).
        /// </summary>
        public List<string> GetMenuNamesFromProfile(ConfigNode profileNode)
        {
            List<string> profileMenuNames = new List<string>();
            // Names come out in the same order in which GetProfileMenuNodes returns the menus, and
            // duplicate names are kept.
            List<ConfigNode> profileMenuNodes = this.GetProfileMenuNodes(profileNode);

            foreach (ConfigNode menuNode in profileMenuNodes)
            {
                profileMenuNames.Add(menuNode.ItemName);
            }

            return profileMenuNames;
        }

        /// <summary>
        /// Treats each direct child of the folder as a binding and takes its DataSink children. The
        /// child itself is not checked for type.
        /// </summary>
        public List<ConfigNode> GetDataSinksFromBindingsFolder(ConfigNode bindingsFolder)
        {
            List<ConfigNode> dataSinks = new List<ConfigNode>();
            if (bindingsFolder.SubNodes != null)
            {
                foreach (ConfigNode subNode in bindingsFolder.SubNodes)
                {
                    if (subNode.SubNodes != null)
                    {
                        foreach (ConfigNode bindingNode in subNode.SubNodes)
                        {
                            if (bindingNode.NodeType == ConfigNodeType.DataSink)
                            {
                                dataSinks.Add(bindingNode);
                            }
                        }
                    }
                }
            }

            return dataSinks;
        }

        /// <summary>
        /// Static counterpart of GetDataSinksFromBindingsFolder that collects DataSource children
        /// instead. It uses no instance state, so it can be called without a ConfigSearch.
        /// </summary>
        public static List<ConfigNode> GetDataSourcesFromBindingsFolder(ConfigNode bindingsFolder)
        {
            List<ConfigNode> dataSources = new List<ConfigNode>();
            if (bindingsFolder.SubNodes != null)
            {
                foreach (ConfigNode subNode in bindingsFolder.SubNodes)
                {
                    if (subNode.SubNodes != null)
                    {
                        foreach (ConfigNode bindingNode in subNode.SubNodes)
                        {
                            if (bindingNode.NodeType == ConfigNodeType.DataSource)
                            {
                                dataSources.Add(bindingNode);
                            }
                        }
                    }
                }
            }
            return dataSources;
        }

        /// <summary>
        /// Searches the whole tree for DataSource nodes that match the wrapper. The matching rule
        /// depends on RemoteProfileDataSource.
        /// </summary>
        public List<ConfigNode> FindDataSourceNodes(DataSourceDataWrapper dataWrapper)
        {
            List<ConfigNode> dataSourceSearchResults = new List<ConfigNode>();
            FindDataSourceInBindings(null, dataWrapper, dataSourceSearchResults);
            return dataSourceSearchResults;
        }

        /// <summary>
        /// A DataSource node with a descriptor ends the descent at that point. Any other node,
        /// including a DataSource with no descriptor, is searched below when it has SubNodes.
        /// </summary>
        private void FindDataSourceInBindings(ConfigNode node, DataSourceDataWrapper desiredDataSource, List<ConfigNode> dataSourceSearchResults)
        {
            ObservableCollection<ConfigNode> profileNodes = node == null ? this._configNodeCollection : node.SubNodes;

            foreach (ConfigNode profileNode in profileNodes)
            {
                if (profileNode.NodeType == ConfigNodeType.DataSource && profileNode.DataDescriptor != null)
                {
                    // Remote-profile sources match on DataID and profile name and ignore the
                    // plugin ID; other sources match on plugin ID and DataID. For example, a
                    // wrapper with DataID 5 and profile name P matches a source with DataID 5 and
                    // profile P from any plugin.
                    if (desiredDataSource.RemoteProfileDataSource)
                    {
                        if (profileNode.DataDescriptor.DataID == desiredDataSource.DataID &&
                            profileNode.DataDescriptor.RemoteProfileName == desiredDataSource.RemoteProfileName)
                        {
                            dataSourceSearchResults.Add(profileNode);
                        }
                    }
                    else
                    {
                        if (profileNode.DataDescriptor.PluginID == desiredDataSource.PluginID &&
                            profileNode.DataDescriptor.DataID == desiredDataSource.DataID)
                        {
                            dataSourceSearchResults.Add(profileNode);
                        }
                    }
                }
                else
                {
                    if (profileNode.SubNodes != null)
                        this.FindDataSourceInBindings(profileNode, desiredDataSource, dataSourceSearchResults);
                }
            }
        }

        /// <summary>
        /// When wantsDSLOnly is true, only bindings with exactly two children are returned; when it
        /// is false, every DataBinding below the group is returned. The list is empty when the
        /// group has no SubNodes.
        /// </summary>
        public List<ConfigNode> FindDataBindingNodesInGroup(ConfigNode parentGroupNode, bool wantsDSLOnly)
        {
            List<ConfigNode> dataBindingSearchResults = new List<ConfigNode>();
            if (parentGroupNode.SubNodes != null)
            {
                this.FindDataBindingNodesInGroup(parentGroupNode, dataBindingSearchResults, wantsDSLOnly);
            }

            return dataBindingSearchResults;
        }

        private void FindDataBindingNodesInGroup(ConfigNode node, List<ConfigNode> dataBindingSearchResults, bool wantsDSLOnly)
        {
            foreach (ConfigNode subNode in node.SubNodes)
            {
                if (subNode.NodeType == ConfigNodeType.DataBinding)
                {
                    // With wantsDSLOnly true, a binding that has null SubNodes, or one or three
                    // children, fails both branches and is skipped.
                    if (wantsDSLOnly && subNode.SubNodes != null)
                    {
                        if (subNode.SubNodes.Count == 2)
                        {
                            dataBindingSearchResults.Add(subNode);
                        }
                    }
                    else if (!wantsDSLOnly)
                    {
                        dataBindingSearchResults.Add(subNode);
                    }
                }
                else
                {
                    // Binding nodes are not searched below; nodes of every other type are.
                    if (subNode.SubNodes != null)
                        this.FindDataBindingNodesInGroup(subNode, dataBindingSearchResults, wantsDSLOnly);
                }
            }
        }

        /// <summary>
        /// Returns the nearest parent node that has the ConfigNodeType.ProfileMenu type. It's used in order to fetch the
        /// parent menu node for a profile menu structure.
        /// </summary>
        public ConfigNode GetParentMenuNode(ConfigNode configNode)
        {
            // Climbs ParentNode links starting at the node's parent, so the node itself is never
            // returned even when it is a ProfileMenu. Returns null when the root is reached with
            // no ProfileMenu above.
            ConfigNode node = null;
            while (true)
            {
                ConfigNode parentNode = configNode.ParentNode;
                if (parentNode == null)
                {
                    break;
                }
                if (parentNode.NodeType == ConfigNodeType.ProfileMenu)
                {
                    node = parentNode;
                    break;
                }
                configNode = parentNode;
            }
            return node;
        }

        /// <summary>
        /// Returns the nearest parent node in the node tree that has the ConfigNodeType.RemoteProfile type.
        /// </summary>
        public ConfigNode GetParentProfileNode(ConfigNode configNode)
        {
            // Climbs ParentNode links starting at the node's parent, and configNode must have a
            // parent because that parent's type is read first. The climb ends with null at a node
            // whose ParentNode is null, once that node's own type has been checked.
            ConfigNode node = null;
            while (true)
            {
                ConfigNode parentNode = configNode.ParentNode;

                if (parentNode.NodeType == ConfigNodeType.RemoteProfile)
                {
                    node = parentNode;
                    break;
                }

                // The top-level node's type is checked before this test, so a RemoteProfile at the
                // top of the tree is still found.
                if (parentNode.ParentNode == null)
                {
                    break;
                }

                configNode = parentNode;
            }
            return node;
        }

        /// <summary>
        /// Returns a string list containing the names of all folders that lead to the specified configNode.
        /// </summary>
        public List<string> GetSubMenuTree(ConfigNode configNode)
        {
            // Builds the path of names from just below the nearest ProfileMenu ancestor down to
            // configNode. Names are collected leaf-first and then reversed, so for Menu > Sub >
            // Item, calling it on Item returns [Sub, Item].
            List<string> list = new List<string>();
            list.Add(configNode.ItemName);
            ConfigNode currentNode = configNode.ParentNode;
            while (currentNode.NodeType != ConfigNodeType.ProfileMenu)
            {
                // If no ProfileMenu lies above, the climb stops at the top-level node without
                // adding that node's name.
                if (currentNode.ParentNode == null)
                {
                    break;
                }
                list.Add(currentNode.ItemName);
                currentNode = currentNode.ParentNode;
            }
            list.Reverse();
            return list;
        }


        /// <summary>
        /// Recursive method that checks down the depth of sub-menu items.
        /// </summary>
        public static bool IsChildInParent(ConfigNode parentNode, ConfigNode childNode)
        {
            // Resets the shared flag before the walk; without this reset, a true left over from an
            // earlier call would be returned.
            _isChildFound = false;
            return IsChildInParentInternal(parentNode, childNode);
        }

        /// <summary>
        /// Walks all of parentNode's subtree depth-first, comparing each node with childNode using
        /// ==. The recursive call's return value is ignored because the result travels through
        /// _isChildFound, and the loop keeps going after a match. parentNode.SubNodes must not be
        /// null.
        /// </summary>
        private static bool IsChildInParentInternal(ConfigNode parentNode, ConfigNode childNode)
        {
            IEnumerator<ConfigNode> enumerator = parentNode.SubNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ConfigNode current = enumerator.Current;
                    if (current == childNode)
                    {
                        _isChildFound = true;
                    }
                    else if (current.SubNodes != null)
                    {
                        IsChildInParentInternal(current, childNode);
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            return _isChildFound;
        }

        /// <summary>
        /// Returns true when any direct child of e is a MacroItem whose MacroItemType is Repeat.
        /// Nested children are not checked, and e.SubNodes must not be null.
        /// </summary>
        public static bool ContainsRepeat(ConfigNode e)
        {
            bool result = false;
            IEnumerator<ConfigNode> enumerator = e.SubNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ConfigNode current = enumerator.Current;
                    if (current.NodeType == ConfigNodeType.MacroItem)
                    {
                        if (current.MacroItemType == ConfigMacroItemType.Repeat)
                        {
                            result = true;
                        }
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            return result;
        }
    }
}
