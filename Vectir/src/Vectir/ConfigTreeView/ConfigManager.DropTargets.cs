using System.ComponentModel;
using System.Xml.Serialization;
using Vectir.Core;
using Vectir.ConfigTreeView.Config;
using Vectir.ControlLib;
using Vectir.Plugins;
using Vectir.SetupTreeView;
using Vectir.SetupTreeView.Setup;

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        private bool IsDropDataSourceOK(SetupNode setupNode, ConfigNode targ)
        {
            var flag = false;
            ConfigNode node = null;
            if(targ.NodeType == ConfigNodeType.DataBinding && setupNode.NodeType == SetupNodeType.DataSource)
            {
                flag = true;
                foreach(var cnode in targ.SubNodes)
                {
                    if(cnode.NodeType == ConfigNodeType.DataSource)
                    {
                        ShowWarningMessage(string.Empty);
                        flag = false;
                    }
                    else if(cnode.NodeType == ConfigNodeType.DataSink)
                    {
                        node = cnode;
                    }
                }

                if(flag && node != null)
                {
                    if(!IsDataCompatible(GetDataSinkType(node), ((DataSinkSourceDescriptor)setupNode.DataDescriptor).DataType))
                    {
                        flag = false;
                        ShowWarningMessage(string.Empty);
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Checks whether the node can be dropped onto another node.
        /// </summary>
        /// <param name="con"> The configuration node being dragged. </param>
        /// <param name="targ"> The desired drop target node. </param>
        /// <returns> A value indicating whether the drop target is valid. </returns>
        public bool IsDropConfigNodeOk(ConfigNode con, ConfigNode targ)
        {
            var flag = false;
            switch(con.NodeType)
            {
              case ConfigNodeType.Group:
                if(GetGroupDropNode(con, targ) != null)
                {
                    flag = true;
                }

                break;

              case ConfigNodeType.Command:
                if(GetCommandDropNode(con, targ) != null)
                {
                    flag = true;
                }

                break;

              case ConfigNodeType.Event:
                if(GetEventDropNode(con, targ) != null)
                {
                    flag = true;
                }

                break;

              case ConfigNodeType.MacroItem:
                if(GetMacroItemNode(con, targ) != null)
                {
                    flag = true;
                }

                break;

              case ConfigNodeType.ProfileMenu:
                if(GetMenuDropNode(con, targ) != null)
                {
                    flag = true;
                }

                break;

              case ConfigNodeType.Macro:
                if(GetMacroDropNode(con, targ) != null)
                {
                    flag = true;
                }

                break;

              case ConfigNodeType.DataSource:
                if(GetDataSourceDropNode(con, targ) != null)
                {
                    flag = true;
                }

                break;

              case ConfigNodeType.DataSink:
                if(GetDataSinkDropNode(con, targ) != null)
                {
                    flag = true;
                }

                break;

              case ConfigNodeType.RemoteProfile:
                if(GetRemoteProfileDropNode(con, targ) != null)
                {
                    flag = true;
                }

                break;
            }

            return flag;
        }

        private ConfigNode GetMenuDropNode(ConfigNode con, ConfigNode targ)
        {
            var node = (ConfigNode)null;
            if(targ.NodeType == ConfigNodeType.Group && targ.GroupType == ConfigGroupType.ProfileMenus)
            {
                node = targ;
            }

            return node;
        }

        // Determines whether dropping a node on the specified target node is valid.
        //
        // Parameters:
        //   con:
        //     The configuration node being dropped.
        //
        //   targ:
        //     The desired drop target config group.
        //
        // Returns:
        //     The destination node for the drop, if valid; otherwise null.
        private ConfigNode GetEventDropNode(ConfigNode con, ConfigNode targ)
        {
            var node = (ConfigNode)null;

            if(targ.NodeType == ConfigNodeType.Group)
            {
                if((targ.GroupType == ConfigGroupType.MacroStartEvents) || (targ.GroupType == ConfigGroupType.MacroStopEvents))
                {
                    node = targ;
                }
            }
            else if(targ.NodeType == ConfigNodeType.Command)
            {
                node = targ;
            }
            else if(targ.NodeType == ConfigNodeType.LaunchMenuCommand || (targ.NodeType == ConfigNodeType.CloseMenuCommand) || (targ.NodeType == ConfigNodeType.SearchMenuCommand) || (targ.NodeType == ConfigNodeType.CloseProfileCommand) || (targ.NodeType == ConfigNodeType.DesktopCommand))
            {
                if(targ.SubNodes == null || targ.SubNodes.Count == 0)
                {
                    node = targ;
                }
            }
            else if(targ.NodeType == ConfigNodeType.Event)
            {
                node = targ.ParentNode;
            }
            return node;
        }

        /// <summary>
        /// Gets the node which the command should be dropped on.<para />
        /// Returns null if that is not possible.
        /// </summary>
        /// <param name="con">The config node being dragged.</param>
        /// <param name="targ">The desired drop target node.</param>
        /// <returns>The destination node, if dropping is possible; otherwise null.</returns>
        private ConfigNode GetCommandDropNode(ConfigNode con, ConfigNode targ)
        {
            ConfigNode node = null;

            switch(targ.NodeType)
            {
                case ConfigNodeType.Group:
                    if(targ.GroupType == ConfigGroupType.DesktopStandardCommands || targ.GroupType == ConfigGroupType.MacroCommands)
                    {
                        node = targ;
                    }
                    break;

                case ConfigNodeType.Command:
                case ConfigNodeType.MacroItem:
                    node = targ.ParentNode;
                    break;

                case ConfigNodeType.ProfileMenuItem:
                    if(targ.SubNodes != null && targ.SubNodes.Count == 0)
                    {
                        node = targ;
                    }
                    break;
            }
            return node;
        }

        // Determines whether dropping a node on the specified target node is valid.
        //
        // Parameters:
        //   con:
        //     The configuration node being dropped.
        //
        //   targ:
        //     The desired drop target config group.
        //
        // Returns:
        //     The destination node for the drop, if valid; otherwise null.
        private ConfigNode GetRemoteProfileDropNode(ConfigNode con, ConfigNode targ)
        {
            ConfigNode node = null;

            if (targ.NodeType == ConfigNodeType.Group && targ.GroupType == ConfigGroupType.DesktopStandardCommands)
            {
                node = targ;
            }
            return node;
        }

        /// <summary>
        /// Determines whether dropping the node is valid and returns the destination node if so.
        /// </summary>
        /// <param name="con"> The node being dropped. </param>
        /// <param name="targ"> The desired drop target node. </param>
        /// <returns> The destination node, if valid; otherwise null. </returns>
        private ConfigNode GetMacroItemNode(ConfigNode con, ConfigNode targ)
        {
            ConfigNode node = null;

            if (targ.NodeType == ConfigNodeType.Group)
            {
                if (targ.GroupType == ConfigGroupType.MacroCommands)
                {
                    var macroItem = con;
                    if (macroItem.MacroItemType == ConfigMacroItemType.Delay)
                    {
                        node = targ;
                    }
                    else if (macroItem.MacroItemType == ConfigMacroItemType.Repeat && !ContainsRepeatNode(targ))
                    {
                        node = targ;
                    }
                }
            }
            else if ((targ.NodeType == ConfigNodeType.Command || targ.NodeType == ConfigNodeType.MacroItem) && targ.ParentNode.GroupType == ConfigGroupType.MacroCommands)
            {
                var macroItem = con;
                if (macroItem.MacroItemType == ConfigMacroItemType.Delay)
                {
                    node = targ.ParentNode;
                }
                else if (macroItem.MacroItemType == ConfigMacroItemType.Repeat && !ContainsRepeatNode(targ.ParentNode))
                {
                    node = targ.ParentNode;
                }
            }

            return node;
        }

        /// <summary>
        /// Checks whether dropping the macro node onto the target node is allowed.
        /// </summary>
        /// <param name="con"> The node being dragged. </param>
        /// <param name="targ"> The intended destination node. </param>
        /// <returns> The destination node for the drop, if allowed; otherwise null. </returns>
        private ConfigNode GetMacroDropNode(ConfigNode con, ConfigNode targ)
        {
            ConfigNode node = null;

            if (targ.GroupType == ConfigGroupType.DesktopStandardCommands && targ.NodeType == ConfigNodeType.Group)
            {
                node = targ;
            }
            else if (targ.NodeType == ConfigNodeType.Command)
            {
                var targP = targ.ParentNode;
                if (targP != null && targP.NodeType == ConfigNodeType.Group && targP.GroupType == ConfigGroupType.DesktopStandardCommands)
                {
                    node = targP;
                }
            }

            return node;
        }


        private ConfigNode GetDataSourceDropNode(ConfigNode con, ConfigNode targ)
        {
            ConfigNode node = null;

            if (targ.NodeType == ConfigNodeType.DataBinding)
            {
                bool flag = true;
                foreach (ConfigNode cnode in targ.SubNodes)
                {
                    if (cnode.NodeType == ConfigNodeType.DataSource)
                    {
                        flag = false;
                        ShowWarningMessage(string.Empty);
                    }
                }

                if (flag)
                {
                    node = targ;
                }
            }

            return node;
        }
    }
}
