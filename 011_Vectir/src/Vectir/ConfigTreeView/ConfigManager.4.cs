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
        private void AddDataBindingsFromDesign(ConfigNode e, ConfigNode ap)
        {
            SerializableMobileControl aq = null;
            List<SerializableMobileControl> ar;
            List<ConfigNode> @as;

            aq = (SerializableMobileControl)e.RemoteDesign;

            if (aq.Children != null)
            {
                ar = SerializableMobileControl.GetDataSinkControls(aq);
                @as = configSearch.GetDataSinksFromBindingsFolder(ap);

                foreach (ConfigNode at in @as)
                {
                    if (at.DataSinkLocation == DataSinkLocation.RemoteProfile)
                    {
                        bool au = false;
                        foreach (SerializableMobileControl av in ar)
                        {
                            if (av.ControlGUID == at.DataSinkControlGUID)
                            {
                                au = true;
                            }
                        }

                        if (!au)
                        {
                            ConfigNode aw = (ConfigNode)at.ParentNode;
                            ConfigNode ax = (ConfigNode)aw.ParentNode;
                            ax.SubNodes.Remove(aw);
                        }
                    }
                }

                foreach (SerializableMobileControl ay in ar)
                {
                    bool az = false;
                    foreach (ConfigNode ba in @as)
                    {
                        if (ba.DataSinkLocation == DataSinkLocation.RemoteProfile && ba.DataSinkControlGUID == ay.ControlGUID)
                        {
                            az = true;
                            foreach (MobilePropertyDescriptor bb in ay.Properties)
                            {
                                if (bb.ID == Resources.ResourceElements.DataSink)
                                {
                                    ba.DataSinkControlName = bb.Value.ToString();
                                    ba.ItemName = bb.Value.ToString();
                                    ((ConfigNode)ba.ParentNode).ItemName = bb.Value.ToString() + Resources.ResourceElements.DataBindingsFolderSuffix;
                                }
                            }
                        }
                    }

                    if (!az)
                    {
                        ConfigNode bc = AddDataBinding(ap);
                        string bd = "";
                        string be = "";

                        foreach (MobilePropertyDescriptor bf in ay.Properties)
                        {
                            if (bf.ID == Resources.ResourceElements.MobileControlDataBindingName)
                            {
                                bc.ItemName = bf.Value.ToString() + Resources.ResourceElements.DataBindingsFolderSuffix;
                                be = bf.Value.ToString();
                                bd = be;
                            }
                        }

                        ConfigNode bg = new ConfigNode(bd, ConfigNodeType.DataSink, bc);
                        bg.DataSinkLocation = DataSinkLocation.RemoteProfile;
                        bg.DataSinkType = ay.DataSinkDataType;
                        bg.DataSinkControlName = be;
                        bg.DataSinkControlGUID = ay.ControlGUID;
                        bc.SubNodes.Add(bg);
                    }
                }
            }

            if (aq.Children != null)
            {
                List<SerializableMobileControl> bh = SerializableMobileControl.GetDataSourceControls(aq.Children);
                List<ConfigNode> bi = ConfigSearch.GetDataSourcesFromBindingsFolder(ap);

                foreach (ConfigNode bj in bi)
                {
                    if (bj.DataSourceLocation == DataSourceLocation.RemoteProfile)
                    {
                        bool bk = false;
                        foreach (SerializableMobileControl bl in bh)
                        {
                            if (bl.ControlGUID == bj.DataSourceControlGUID)
                            {
                                bk = true;
                            }
                        }

                        if (!bk)
                        {
                            ConfigNode bm = (ConfigNode)bj.ParentNode;
                            ConfigNode bn = (ConfigNode)bm.ParentNode;
                            bn.SubNodes.Remove(bm);
                        }
                    }
                }

                foreach (SerializableMobileControl bo in bh)
                {
                    bool bp = false;
                    foreach (ConfigNode bq in bi)
                    {
                        if (bq.DataSourceLocation == DataSourceLocation.RemoteProfile)
                        {
                            if (bq.DataSourceControlGUID == bo.ControlGUID)
                            {
                                bp = true;

                                foreach (MobilePropertyDescriptor br in bo.Properties)
                                {
                                    if (br.ID == Resources.ResourceElements.MultipleDataSourceValue)
                                    {
                                        bq.DataSourceControlName = br.Value.ToString();
                                        bq.ItemName = br.Value.ToString();
                                        ((ConfigNode)bq.ParentNode).ItemName = br.Value.ToString() + Resources.ResourceElements.DataBindingsFolderSuffix;
                                    }
                                }
                            }
                        }
                    }

                    if (!bp)
                    {
                        ConfigNode bs = AddDataBinding(ap);
                        string bt = "";
                        string bu = "";

                        foreach (MobilePropertyDescriptor bv in bo.Properties)
                        {
                            if (bv.ID == Resources.ResourceElements.DataSource)
                            {
                                bs.ItemName = bv.Value.ToString() + Resources.ResourceElements.DataBindingsFolderSuffix;
                                bu = bv.Value.ToString();
                                bt = bu;
                            }
                        }
                        ConfigNode bw = new ConfigNode(bt, ConfigNodeType.DataSource, bs);
                        bw.DataSourceLocation = DataSourceLocation.RemoteProfile;
                        bw.DataSourceType = bo.DataSourceDataType;
                        int bx = ConfigUtility.GenerateDataSourceDataID(bi);
                        bw.DataDescriptor = new Plugins.DataSinkSourceDescriptor(bx, bo.DataSourceDataType, e.ItemName, e.RmteProfile.ID);
                        bw.DataSourceControlName = bu;
                        bw.DataSourceControlGUID = bo.ControlGUID;
                        bs.SubNodes.Add(bw);
                        bi.Add(bw);
                    }
                }
            }
        }

        public bool CanAddProfileMenu(ConfigNode e)
        {
            bool ap = false;
            if (e.Enabled && e.NodeType == ConfigNodeType.Group)
            {
                if (e.GroupType == ConfigGroupType.ProfileMenus)
                {
                    ap = true;
                }
            }

            return ap;
        }

        public bool CanAddRemoteProfile(ConfigNode e)
        {
            bool ap = false;
            if (e.Enabled && e.NodeType == ConfigNodeType.Group)
            {
                if (e.GroupType == ConfigGroupType.Standard)
                {
                    ap = true;
                }
            }
            return ap;
        }

        public ConfigNode AddProfileMenu(ConfigNode e)
        {
                string ap = GenerateNodeName(e, ConfigNodeType.ProfileMenu);
                List<string> aq = configSearch.GetMenuNamesFromProfile((ConfigNode)e.ParentNode);
                MenuConfigDialog ar;
                ar = new MenuConfigDialog(ap, aq, null, null);
                ConfigNode @as = null;

                bool? at = ar.ShowDialog();
                if (at == true && e != null)
                {
                    ap = ar.MenuName;
                    @as = new ConfigNode(ap, ConfigNodeType.ProfileMenu, e);

                    @as.RemoteMenuDesign = ar.GetMenuDesign();

                    if (@as.RemoteMenuDesign.BackMessage == null)
                    {
                        @as.RemoteMenuDesign.BackMessage = Resources.ResourceElements.DefaultBackMessage;
                    }
                    else if (@as.RemoteMenuDesign.BackMessage.Length == 0)
                    {
                        @as.RemoteMenuDesign.BackMessage = Resources.ResourceElements.DefaultBackMessage;
                    }

                    if (@as.RemoteMenuDesign.SearchMessage == null)
                    {
                        @as.RemoteMenuDesign.SearchMessage = "";
                    }

                    e.SubNodes.Add(@as);

                    ConfigNode au = new ConfigNode(Resources.ResourceElements.LaunchCommand, ConfigNodeType.LaunchMenuCommand, @as);
                    @as.SubNodes.Add(au);

                    ConfigNode av = new ConfigNode(Resources.ResourceElements.CloseCommand, ConfigNodeType.CloseMenuCommand, @as);
                    @as.SubNodes.Add(av);

                    ConfigNode aw = new ConfigNode(Resources.ResourceElements.SearchCommand, ConfigNodeType.SearchMenuCommand, @as);
                    @as.SubNodes.Add(aw);

                    if (configNodeAddedDelegate != null)
                    {
                        configNodeAddedDelegate(@as, true);
                    }
                }

                return @as;
        }
    }
}

#pragma warning restore 1591
