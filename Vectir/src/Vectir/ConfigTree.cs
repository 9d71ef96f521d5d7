using System.Collections.Generic;
using Vectir.ConfigTreeView.Config;
using Vectir.ConfigurationTree;

namespace Vectir
{
    /// <summary>
    /// The configuration tree control (left-hand tree of the main window).
    /// </summary>
    public class ConfigTree : TreeViewBase<ConfigNode>
    {
        public override string GetItemKey(ConfigNode item)
        {
            return item.GetHashCode().ToString();
        }

        public override ICollection<ConfigNode> GetChildItems(ConfigNode item)
        {
            return item.SubNodes;
        }

        public override ConfigNode GetParentItem(ConfigNode item)
        {
            return item.ParentNode;
        }
    }
}
