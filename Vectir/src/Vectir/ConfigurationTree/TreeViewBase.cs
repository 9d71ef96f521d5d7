using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Vectir.ConfigurationTree
{
    public delegate void RoutedTreeItemEventHandler<T>(object sender, RoutedTreeItemEventArgs<T> e) where T : class;

    /// <summary>
    /// The old and the new selected item of a <see cref="TreeViewBase{T}"/>.
    /// </summary>
    public class RoutedTreeItemEventArgs<T> : RoutedEventArgs where T : class
    {
        public RoutedTreeItemEventArgs(T oldItem, T newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public T OldItem { get; private set; }

        public T NewItem { get; private set; }
    }

    /// <summary>
    /// A tree view over a tree of items of type T: the derived tree tells how an item is keyed and
    /// where its children and its parent are; this class finds the tree node of an item and selects it.
    /// </summary>
    public abstract class TreeViewBase<T> : TreeView where T : class
    {
        public abstract string GetItemKey(T item);

        public abstract ICollection<T> GetChildItems(T item);

        public abstract T GetParentItem(T item);

        public new event RoutedTreeItemEventHandler<T> SelectedItemChanged;

        public new T SelectedItem
        {
            get { return base.SelectedItem as T; }
            set
            {
                TreeViewItem node = TryFindNode(value);
                if (node != null)
                {
                    node.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Whether the tree, or an element in it, holds the logical focus of its focus scope
        /// (it keeps it while a menu holds the keyboard focus).
        /// </summary>
        public bool ContainsFocus
        {
            get
            {
                Visual focused = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(this)) as Visual;
                return focused != null && (focused == this || IsAncestorOf(focused));
            }
        }

        /// <summary>
        /// Finds the tree node that shows the item, expanding its parents on the way.
        /// </summary>
        public TreeViewItem TryFindNode(T item)
        {
            if (item == null)
            {
                return null;
            }
            T parent = GetParentItem(item);
            ItemsControl container = this;
            IEnumerable siblings = Items;
            if (parent != null)
            {
                TreeViewItem parentNode = TryFindNode(parent);
                if (parentNode == null)
                {
                    return null;
                }
                parentNode.IsExpanded = true;
                parentNode.UpdateLayout();
                container = parentNode;
                siblings = GetChildItems(parent);
            }
            string key = GetItemKey(item);
            foreach (object sibling in siblings)
            {
                T candidate = sibling as T;
                if (candidate != null && GetItemKey(candidate) == key)
                {
                    return container.ItemContainerGenerator.ContainerFromItem(sibling) as TreeViewItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the tree node at a point of this tree, or null where there is none.
        /// </summary>
        public TreeViewItem TryFindNode(Point position)
        {
            DependencyObject element = InputHitTest(position) as DependencyObject;
            while (element != null && !(element is TreeViewItem))
            {
                element = VisualTreeHelper.GetParent(element);
            }
            return element as TreeViewItem;
        }

        /// <summary>
        /// Rebuilds the tree's nodes, leaving the selected node selected and the expanded nodes open.
        /// </summary>
        public void Refresh()
        {
            T selected = SelectedItem;
            List<T> expanded = new List<T>();
            CollectExpandedItems(this, expanded);
            Items.Refresh();
            UpdateLayout();
            foreach (T item in expanded)
            {
                TreeViewItem node = TryFindNode(item);
                if (node != null)
                {
                    node.IsExpanded = true;
                }
            }
            SelectedItem = selected;
        }

        /// <summary>
        /// Adds the items of the expanded nodes under a container, parents before their children.
        /// </summary>
        private static void CollectExpandedItems(ItemsControl container, List<T> expanded)
        {
            foreach (object item in container.Items)
            {
                TreeViewItem node = container.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (node != null && node.IsExpanded && item is T)
                {
                    expanded.Add((T)item);
                    CollectExpandedItems(node, expanded);
                }
            }
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new RoutedTreeItemEventArgs<T>(e.OldValue as T, e.NewValue as T));
            }
        }
    }
}
