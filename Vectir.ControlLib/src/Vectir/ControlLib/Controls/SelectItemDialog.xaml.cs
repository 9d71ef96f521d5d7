/*
 * A dialog that lists strings for the user to pick one. OK is enabled only while a list item is
 * selected, and OK or Cancel sets DialogResult and closes the window. The caller reads the choice
 * back through SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Vectir.ControlLib.Controls
{
    /// <summary>
    /// Interaction logic for SelectItemDialog.xaml
    /// </summary>
    public partial class SelectItemDialog : VectirWindow
    {
        public SelectItemDialog()
        {
            InitializeComponent();
            // OK starts disabled; the selection handler enables it only while an item is selected.
            btnOk.IsEnabled = false;
        }

        public SelectItemDialog(List<string> items)
        {
            InitializeComponent();
            btnOk.IsEnabled = false;
            listBoxItems.ItemsSource = items;
            if (items.Count>0)
            {
                // Preselecting the first item means SelectedItem returns it if the user does not
                // change the choice. An empty list leaves nothing selected.
                listBoxItems.SelectedIndex = 0;
            }
        }

        public string DialogTitle
        {
            set { Title = value; }
        }

        public string Message
        {
            set { lblMessage.Content = value; }
        }

        public List<string> Items
        {
            set { listBoxItems.ItemsSource = value; }
        }

        public string SelectedItem
        {
            get
            {
                // An index of -1 means nothing is selected, so the getter returns null.
                if (listBoxItems.SelectedIndex >= 0)
                {
                    return listBoxItems.Items[listBoxItems.SelectedIndex].ToString();
                }
                return null;
            }
            set
            {
                // A value that is not in the list is ignored, and the current selection stays.
                if (listBoxItems.Items.Contains(value))
                {
                    listBoxItems.SelectedIndex = listBoxItems.Items.IndexOf(value);
                }
            }
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The caller sees false as the dialog result.
            DialogResult = false;
            Close();
        }

        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        void listBoxItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps OK enabled only while an item is selected.
            btnOk.IsEnabled = listBoxItems.SelectedIndex >= 0;
        }
    }
}
