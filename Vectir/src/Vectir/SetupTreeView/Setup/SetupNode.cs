using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using Vectir.Plugins;
using VectirInterface;

namespace Vectir.SetupTreeView.Setup
{
    /// <summary>
    /// A node of the setup tree: a plugin category, a plugin, a group, or one of a plugin's
    /// commands, events, data sources and data sinks.
    /// </summary>
    public class SetupNode
    {
        private readonly ObservableCollection<SetupNode> subNodes = new ObservableCollection<SetupNode>();

        public SetupNode(string name, SetupNodeType nodeType, int pluginID, PluginType typeOfPlugin)
        {
            ItemName = name;
            NodeType = nodeType;
            PluginID = pluginID;
            TypeOfPlugin = typeOfPlugin;
            subNodes.CollectionChanged += OnSubNodesChanged;
        }

        public ObservableCollection<SetupNode> SubNodes
        {
            get { return subNodes; }
        }

        public SetupNode ParentNode { get; private set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public SetupNodeType NodeType { get; private set; }

        public PluginType TypeOfPlugin { get; private set; }

        public int PluginID { get; private set; }

        public int ItemID { get; set; }

        public CommandType TypeOfCommand { get; set; }

        public int EnableDelay { get; set; }

        public DataSinkSourceDescriptor DataDescriptor { get; set; }

        public Bitmap Icon { get; set; }

        private void OnSubNodesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (SetupNode node in e.NewItems)
                {
                    node.ParentNode = this;
                }
            }
        }
    }
}
