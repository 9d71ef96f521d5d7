/*
 * Keeps a profile's data bindings in step with the controls in its remote design, and adds profile
 * menus through a dialog. AddDataBindingsFromDesign runs the same three steps twice, once for data
 * sinks and once for data sources: it drops bindings whose control GUID is gone from the design,
 * renames surviving bindings from the control's properties, and creates a binding for each control
 * that has none. Each binding node is the parent of one sink or source node, so the code reaches
 * the binding through ParentNode. AddProfileMenu shows MenuConfigDialog, builds a menu node with
 * three command children and reports it through configNodeAddedDelegate.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Vectir.ConfigTreeView.Config;
using Vectir.Plugins;
using RemoteDesigner.Controls;
using RemoteDesigner;


namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Needs profileNode.RemoteDesign to be non-null, since Children is read on it directly.
        /// When Children is null both passes are skipped and the folder is left unchanged. Only
        /// nodes whose location is RemoteProfile are removed or renamed; other bindings in the
        /// folder are never touched.
        /// </summary>
        private void AddDataBindingsFromDesign(ConfigNode profileNode, ConfigNode bindingsFolder)
        {
            SerializableMobileControl design = null;
            List<SerializableMobileControl> sinkControls;
            List<ConfigNode> sinkNodes;

            design = profileNode.RemoteDesign;

            if (design.Children != null)
            {
                // Sink controls are collected from the whole design object, while source controls
                // below are collected from its Children list.
                sinkControls = SerializableMobileControl.GetDataSinkControls(design);
                // The list is taken once, so bindings removed in the first loop stay in it; their
                // GUIDs match no current control, so the second loop passes over them.
                sinkNodes = configSearch.GetDataSinksFromBindingsFolder(bindingsFolder);

                foreach (ConfigNode sinkNode in sinkNodes)
                {
                    if (sinkNode.DataSinkLocation == DataSinkLocation.RemoteProfile)
                    {
                        bool controlStillExists = false;
                        foreach (SerializableMobileControl designControl in sinkControls)
                        {
                            // The loop does not stop at the first match; a single matching control
                            // is enough to keep the binding.
                            if (designControl.ControlGUID == sinkNode.DataSinkControlGUID)
                            {
                                controlStillExists = true;
                            }
                        }

                        if (!controlStillExists)
                        {
                            // The sink node's parent is its binding, so removing the binding from
                            // its own parent drops the sink node along with it.
                            ConfigNode staleBinding = sinkNode.ParentNode;
                            ConfigNode staleBindingFolder = staleBinding.ParentNode;
                            staleBindingFolder.SubNodes.Remove(staleBinding);
                        }
                    }
                }

                foreach (SerializableMobileControl sinkControl in sinkControls)
                {
                    bool bindingExists = false;
                    foreach (ConfigNode existingSinkNode in sinkNodes)
                    {
                        if (existingSinkNode.DataSinkLocation == DataSinkLocation.RemoteProfile && existingSinkNode.DataSinkControlGUID == sinkControl.ControlGUID)
                        {
                            bindingExists = true;
                            foreach (MobilePropertyDescriptor property in sinkControl.Properties)
                            {
                                // Existing sink bindings are renamed from the property whose ID is
                                // DataSink, while new ones below take their name from
                                // MobileControlDataBindingName. For example, a value of "Volume"
                                // names the sink node "Volume" and its binding "Volume" plus the
                                // folder suffix.
                                if (property.ID == Resources.ResourceElements.DataSink)
                                {
                                    existingSinkNode.DataSinkControlName = property.Value.ToString();
                                    existingSinkNode.ItemName = property.Value.ToString();
                                    existingSinkNode.ParentNode.ItemName = property.Value.ToString() + Resources.ResourceElements.DataBindingsFolderSuffix;
                                }
                            }
                        }
                    }

                    // A control gets a new binding only when no RemoteProfile sink node carries
                    // its GUID.
                    if (!bindingExists)
                    {
                        ConfigNode newBinding = AddDataBinding(bindingsFolder);
                        // If no property has the name ID, the sink node and control name stay
                        // empty strings and the binding keeps the name AddDataBinding gave it.
                        string nodeName = "";
                        string controlName = "";

                        foreach (MobilePropertyDescriptor nameProperty in sinkControl.Properties)
                        {
                            if (nameProperty.ID == Resources.ResourceElements.MobileControlDataBindingName)
                            {
                                newBinding.ItemName = nameProperty.Value.ToString() + Resources.ResourceElements.DataBindingsFolderSuffix;
                                controlName = nameProperty.Value.ToString();
                                nodeName = controlName;
                            }
                        }

                        // The node is created with newBinding as its parent and also added to
                        // newBinding's SubNodes. It is not added to sinkNodes, which this loop
                        // uses only for GUID matching.
                        ConfigNode newSinkNode = new ConfigNode(nodeName, ConfigNodeType.DataSink, newBinding);
                        newSinkNode.DataSinkLocation = DataSinkLocation.RemoteProfile;
                        newSinkNode.DataSinkType = sinkControl.DataSinkDataType;
                        newSinkNode.DataSinkControlName = controlName;
                        newSinkNode.DataSinkControlGUID = sinkControl.ControlGUID;
                        newBinding.SubNodes.Add(newSinkNode);
                    }
                }
            }

            if (design.Children != null)
            {
                List<SerializableMobileControl> sourceControls = SerializableMobileControl.GetDataSourceControls(design.Children);
                List<ConfigNode> sourceNodes = ConfigSearch.GetDataSourcesFromBindingsFolder(bindingsFolder);

                foreach (ConfigNode sourceNode in sourceNodes)
                {
                    // Same removal rule as for sinks: a RemoteProfile source whose control GUID is
                    // absent from sourceControls loses its whole binding.
                    if (sourceNode.DataSourceLocation == DataSourceLocation.RemoteProfile)
                    {
                        bool sourceControlStillExists = false;
                        foreach (SerializableMobileControl designSourceControl in sourceControls)
                        {
                            if (designSourceControl.ControlGUID == sourceNode.DataSourceControlGUID)
                            {
                                sourceControlStillExists = true;
                            }
                        }

                        if (!sourceControlStillExists)
                        {
                            ConfigNode staleSourceBinding = sourceNode.ParentNode;
                            ConfigNode staleSourceBindingFolder = staleSourceBinding.ParentNode;
                            staleSourceBindingFolder.SubNodes.Remove(staleSourceBinding);
                        }
                    }
                }

                foreach (SerializableMobileControl sourceControl in sourceControls)
                {
                    bool sourceBindingExists = false;
                    foreach (ConfigNode existingSourceNode in sourceNodes)
                    {
                        if (existingSourceNode.DataSourceLocation == DataSourceLocation.RemoteProfile)
                        {
                            if (existingSourceNode.DataSourceControlGUID == sourceControl.ControlGUID)
                            {
                                sourceBindingExists = true;

                                foreach (MobilePropertyDescriptor sourceProperty in sourceControl.Properties)
                                {
                                    // Surviving source bindings are renamed from the
                                    // MultipleDataSourceValue property, while new source bindings
                                    // below are named from the DataSource property.
                                    if (sourceProperty.ID == Resources.ResourceElements.MultipleDataSourceValue)
                                    {
                                        existingSourceNode.DataSourceControlName = sourceProperty.Value.ToString();
                                        existingSourceNode.ItemName = sourceProperty.Value.ToString();
                                        existingSourceNode.ParentNode.ItemName = sourceProperty.Value.ToString() + Resources.ResourceElements.DataBindingsFolderSuffix;
                                    }
                                }
                            }
                        }
                    }

                    if (!sourceBindingExists)
                    {
                        ConfigNode newSourceBinding = AddDataBinding(bindingsFolder);
                        string sourceNodeName = "";
                        string sourceControlName = "";

                        foreach (MobilePropertyDescriptor sourceNameProperty in sourceControl.Properties)
                        {
                            // When several properties share this ID, the last one in the list
                            // decides the names.
                            if (sourceNameProperty.ID == Resources.ResourceElements.DataSource)
                            {
                                newSourceBinding.ItemName = sourceNameProperty.Value.ToString() + Resources.ResourceElements.DataBindingsFolderSuffix;
                                sourceControlName = sourceNameProperty.Value.ToString();
                                sourceNodeName = sourceControlName;
                            }
                        }
                        ConfigNode newSourceNode = new ConfigNode(sourceNodeName, ConfigNodeType.DataSource, newSourceBinding);
                        newSourceNode.DataSourceLocation = DataSourceLocation.RemoteProfile;
                        newSourceNode.DataSourceType = sourceControl.DataSourceDataType;
                        // The ID is chosen from the source nodes gathered so far, which is why
                        // each new node is appended to sourceNodes below.
                        int dataId = ConfigUtility.GenerateDataSourceDataID(sourceNodes);
                        // The descriptor joins the new data ID and the control's data type with
                        // the owning profile's name and ID, so profileNode.RmteProfile must be
                        // non-null here.
                        newSourceNode.DataDescriptor = new Plugins.DataSinkSourceDescriptor(dataId, sourceControl.DataSourceDataType, profileNode.ItemName, profileNode.RmteProfile.ID);
                        newSourceNode.DataSourceControlName = sourceControlName;
                        newSourceNode.DataSourceControlGUID = sourceControl.ControlGUID;
                        newSourceBinding.SubNodes.Add(newSourceNode);
                        // Adding the node here means the next GenerateDataSourceDataID call in
                        // this loop takes it into account when picking an ID for the next new
                        // source.
                        sourceNodes.Add(newSourceNode);
                    }
                }
            }
        }

        /// <summary>
        /// True only for an enabled Group node whose group type is ProfileMenus; disabled nodes and
        /// any other node type give false.
        /// </summary>
        public bool CanAddProfileMenu(ConfigNode node)
        {
            bool canAdd = false;
            if (node.Enabled && node.NodeType == ConfigNodeType.Group)
            {
                if (node.GroupType == ConfigGroupType.ProfileMenus)
                {
                    canAdd = true;
                }
            }

            return canAdd;
        }

        /// <summary>
        /// Same test as CanAddProfileMenu, but the group type must be Standard.
        /// </summary>
        public bool CanAddRemoteProfile(ConfigNode node)
        {
            bool canAdd = false;
            if (node.Enabled && node.NodeType == ConfigNodeType.Group)
            {
                if (node.GroupType == ConfigGroupType.Standard)
                {
                    canAdd = true;
                }
            }
            return canAdd;
        }

        /// <summary>
        /// Returns the new menu node, or null when the dialog is not confirmed;
        /// menusFolder.ParentNode is read before the dialog opens.
        /// </summary>
        public ConfigNode AddProfileMenu(ConfigNode menusFolder)
        {
                string menuName = GenerateNodeName(menusFolder, ConfigNodeType.ProfileMenu);
                // Names of the menus already in the parent profile go to the dialog together with
                // the generated default name.
                List<string> existingMenuNames = configSearch.GetMenuNamesFromProfile(menusFolder.ParentNode);
                MenuConfigDialog dialog;
                dialog = new MenuConfigDialog(menuName, existingMenuNames, null, null);
                ConfigNode menuNode = null;

                // ShowDialog returns a nullable bool, so both false and null fall through and the
                // method returns null without changing the tree.
                bool? dialogResult = dialog.ShowDialog();
                if (dialogResult == true && menusFolder != null)
                {
                    menuName = dialog.MenuName;
                    menuNode = new ConfigNode(menuName, ConfigNodeType.ProfileMenu, menusFolder);

                    // Everything set below is applied to the design object the dialog returns.
                    menuNode.RemoteMenuDesign = dialog.GetMenuDesign();

                    // A null or empty back message both end up as the resource default.
                    if (menuNode.RemoteMenuDesign.BackMessage == null)
                    {
                        menuNode.RemoteMenuDesign.BackMessage = Resources.ResourceElements.DefaultBackMessage;
                    }
                    else if (menuNode.RemoteMenuDesign.BackMessage.Length == 0)
                    {
                        menuNode.RemoteMenuDesign.BackMessage = Resources.ResourceElements.DefaultBackMessage;
                    }

                    // The search message only gets null replaced with an empty string; an empty
                    // message entered in the dialog is left as it is.
                    if (menuNode.RemoteMenuDesign.SearchMessage == null)
                    {
                        menuNode.RemoteMenuDesign.SearchMessage = "";
                    }

                    // The menu is attached to the folder first, then receives its launch, close
                    // and search command nodes in that order.
                    menusFolder.SubNodes.Add(menuNode);

                    ConfigNode launchCommand = new ConfigNode(Resources.ResourceElements.LaunchCommand, ConfigNodeType.LaunchMenuCommand, menuNode);
                    menuNode.SubNodes.Add(launchCommand);

                    ConfigNode closeCommand = new ConfigNode(Resources.ResourceElements.CloseCommand, ConfigNodeType.CloseMenuCommand, menuNode);
                    menuNode.SubNodes.Add(closeCommand);

                    ConfigNode searchCommand = new ConfigNode(Resources.ResourceElements.SearchCommand, ConfigNodeType.SearchMenuCommand, menuNode);
                    menuNode.SubNodes.Add(searchCommand);

                    // The listener is called only after the menu and all three command children
                    // are in place, so it sees the complete subtree.
                    if (configNodeAddedDelegate != null)
                    {
                        configNodeAddedDelegate(menuNode, true);
                    }
                }

                return menuNode;
        }
    }
}

#pragma warning restore 1591
