using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Vectir.ConfigurationTree;
using Vectir.SetupTreeView.Setup;



namespace Vectir
{
    public class SetupTree : TreeViewBase<SetupNode>
    {

        public override string GetItemKey(SetupNode item)
        {
            return item.GetHashCode().ToString();
        }

        public override System.Collections.Generic.ICollection<SetupNode> GetChildItems(SetupNode item)
        {
            return item.SubNodes;
        }

        public override SetupNode GetParentItem(SetupNode item)
        {
            return item.ParentNode;
        }

        public void ExpandNode(SetupNode item)
        {
            TreeViewItem node = TryFindNode(item);
            if (node == null)
            {
                return;
            }
            node.IsExpanded = true;
        }

    }
}
