#region using

using System;
using System.Text;
using Microsoft.Win32;
using System.Windows;
using System.ComponentModel;
using System.Runtime.Remoting;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Media.Animation;
using System.Management.Instrumentation;

using Vectir.Plugins;

#endregion

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        #region Remote Binding Method

        private void BindRemoteProfileDelegates()
        {
            List<Config.ConfigNode> remoteProfiles = configSearch.GetAllRemoteProfileNodes();

            foreach (Config.ConfigNode remoteProfile in remoteProfiles)
            {
                BindRefreshDataSources(remoteProfile, new Config.ConfigNode.RefreshDataSourcesDelegate(OnRefreshDataSources));
            }
        }

        #endregion                

        #region Delete

        public bool CanDeleteItem(Config.ConfigNode e)
        {
            bool retVal = true;

            //Only standard groups can be deleted
            if (e.NodeType == ConfigNodeType.Group)
            {
                if (e.GroupType != ConfigGroupType.Standard)
                {
                    retVal = false;
                }
            }

            if (e.NodeType == ConfigNodeType.LaunchMenuCommand ||
                e.NodeType == ConfigNodeType.CloseMenuCommand ||
                e.NodeType == ConfigNodeType.SearchMenuCommand ||
                e.NodeType == ConfigNodeType.DesktopCommand ||
                e.NodeType == ConfigNodeType.CloseProfileCommand)
            {
                retVal = false;
            }
            else if (e.NodeType == ConfigNodeType.ProfileDialog)
            {
                if (GetGroupType(GetParentNode(e)) == ConfigGroupType.DesktopDialogs)
                {
                    retVal = false;
                }
            }

            if (e.NodeType == ConfigNodeType.DataSink)
            {
                switch (GetDataSinkLocation(e))
                {
                    case DataSinkLocation.RemoteProfile:
                        retVal = false;
                        break;
                    default:
                        break;
                }
            }
            else if (e.NodeType == ConfigNodeType.DataSource)
            {
                switch (GetDataSourceLocation(e))
                {
                    case DataSourceLocation.RemoteProfile:
                        retVal = false;
                        break;
                    default:
                        break;
                }
            }
            else if (e.NodeType == ConfigNodeType.DataBinding)
            {
                switch (GetGroupType(GetParentNode(e)))
                {
                    case ConfigGroupType.ProfileDataBindings:
                        retVal = false;
                        break;
                    case ConfigGroupType.ProfileFixedDatabindings:
                        //No data bindings are deletable
                        retVal = false;
                        break;
                    default:
                        break;
                }
            }

            return retVal;
        }

        #endregion

        #region Rename
        public bool CanRenameItem(Config.ConfigNode e)
        {
            bool retVal = true;

            //Only standard groups can be renamed
            if (e.NodeType == ConfigNodeType.Group)
            {
                if (e.GroupType != ConfigGroupType.Standard)
                {
                    retVal = false;
                }
            }

            if (e.NodeType == ConfigNodeType.ProfileDialog)
            {
                retVal = false;
            }
            else if (e.NodeType == ConfigNodeType.DataBinding)
            {
                switch (GetGroupType(GetParentNode(e)))
                {
                    case ConfigGroupType.ProfileDataBindings:
                        retVal = false;
                        break;
                    case ConfigGroupType.ProfileFixedDatabindings:
                        retVal = false;
                        break;
                    default:
                        break;
                }
            }

            return retVal;
        }
        #endregion

        #region EnableDelay

        public bool CanEditEnableDelay(Config.ConfigNode e)
        {
            bool retVal = false;

            if (e.NodeType == ConfigNodeType.Command)
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        public void EditEnableDelay(Config.ConfigNode e)
        {
            EnableDelayDialog macroDurationDlg = new EnableDelayDialog(e.CommandEnableDelay);
            MainWindow.SetOwnerDebug = 1;
            Nullable<bool> dlgResult = macroDurationDlg.ShowDialog();

            if(dlgResult.HasValue && dlgResult.Value == true)
            {
                e.CommandEnableDelay = macroDurationDlg.EnableDelay;                                                  

                configChanged = true;

                if (configNodeAddedDelegate != null)
                {
                    configNodeAddedDelegate(e, true);
                }
            }
        }

        #endregion

        #region Rename        

        public void RenameItem(Config.ConfigNode e)
        {
            CheckEditedNodeNameDelegate checkNodeName = new CheckEditedNodeNameDelegate(CheckNodeName);

            RenameDialog renameDialog = new RenameDialog(e, checkNodeName);
            MainWindow.SetOwnerDebug = 2;

            Nullable<bool> dlgResult = renameDialog.ShowDialog();

            if (dlgResult.HasValue && dlgResult.Value == true)
            {
                if (e.NodeType != ConfigNodeType.RemoteProfile ||
                    GetRemoteProfileType(e) != RemoteProfileType.Custom)
                {
                    e.ItemName = renameDialog.ItemName;
                }
                else
                {
                    RenameRemoteProfile(e, renameDialog.ItemName);
                }
            }
        }

        private void RenameRemoteProfile(Config.ConfigNode profileNode, string newName)
        {
            profileNode.ItemName = newName;

            //Update the name in the DataSinkSource
            foreach (Config.ConfigNode node in profileNode.SubNodes)
            {
                if (node.GroupType == ConfigGroupType.ProfileDataBindings)
                {
                    List<Config.ConfigNode> 
                        dataSources = ConfigSearch.GetDataSourcesFromBindingsFolder(node);
                    if (dataSources != null)
                    {
                        foreach (Config.ConfigNode dataSource in dataSources)
                        {
                            if (GetDataSourceLocation(dataSource) == DataSourceLocation.RemoteProfile)
                            {
                                GetDataDescriptorOfNode(dataSource).RemoteProfileName = profileNode.ItemName;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region Add Group

        public bool CanAddGroup(Config.ConfigNode e)
        {
            bool retVal = false;

            if (e != null)
            {
                if (IsNodeEnabled(e) &&
                    e.NodeType == ConfigNodeType.Group && 
                    e.GroupType == ConfigGroupType.Standard)
                {
                    retVal = true;
                }
            }
            else
            {
                retVal = true;
            }

            return retVal;
        }

        public void AddGroup()
        {
            Config.ConfigNode newGroup = null;

            newGroup = CreateGroup(newGroup);

            //Add to the Schema node
            if (newGroup != null)
            {
                ConfigNodes.Add(newGroup);

                configChanged = true;

                //And notify the treeview
                if (configNodeAddedDelegate != null)
                {
                    configNodeAddedDelegate(newGroup, true);
                }
            }
        }

        public void AddGroup(Config.ConfigNode e)
        {
            Config.ConfigNode newChildGroup = null;

            newChildGroup = CreateGroup(e);

            if (newChildGroup != null)
            {
                e.SubNodes.Add(newChildGroup);

                configChanged = true;

                if (configNodeAddedDelegate != null)
                {
                    configNodeAddedDelegate(newChildGroup, true);
                }
            }
        }

        Config.ConfigNode CreateGroup(Config.ConfigNode e)
        {
            string newGroupName = Properties.GlobalResources.GetString("t_NewGroup");
            Config.ConfigNode newGroup = null;
            bool nameIsUnique = false;
            int i = 0;

            //Find a name that is not used yet
            while (!nameIsUnique)
            {
                nameIsUnique = true;

                if (TryFindNodeInParent(e, newGroupName, ConfigNodeType.Group) != null)
                {
                    newGroupName = String.Format(Properties.GlobalResources.GetString("t_NamePlus"), i);
                    nameIsUnique = false;
                }

                i++;
            }

            newGroup = null;

            if (e == null)
            {
                //top level configuration
                newGroup = new Config.ConfigNode(newGroupName, ConfigNodeType.Group, null);
            }
            else
            {
                newGroup = new Config.ConfigNode(newGroupName, ConfigNodeType.Group, e);
            }

            newGroup.GroupType = ConfigGroupType.Standard;

            return newGroup;
        }

        #endregion

        #region Start / Stop Macro

        public bool CanStartMacro(Config.ConfigNode e)
        {
            bool retVal = false;

            if (e.NodeType == ConfigNodeType.Macro)
            {
                if (e.Enabled && !IsMacroItemActive(e))
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        public bool CanStopMacro(Config.ConfigNode e)
        {
            bool retVal = false;

            if (e.NodeType == ConfigNodeType.Macro)
            {
                if (IsNodeEnabled(e) && IsMacroItemActive(e))
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        public void StopMacro(Config.ConfigNode e)
        {
            if (e.NodeType == ConfigNodeType.Macro)
            {
                StopMacroNode(e);
            }
        }

        public void StartMacro(Config.ConfigNode e)
        {
            if (CanStartMacro(e))
            {
                macroMngr.StartMacro(e);
            }
        }
        #endregion
    }
}
