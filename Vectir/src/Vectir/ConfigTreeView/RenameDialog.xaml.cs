/*
 * Modal rename box for a config node. The constructor preloads the node's current name and caps
 * its length, and loading focuses and selects that text. The rename button rejects blank input,
 * then asks the caller-supplied delegate to approve the trimmed name before closing with a true
 * result. ItemName returns the same trimmed text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Vectir.ControlLib.Controls;
using Vectir.ConfigTreeView.Config;

namespace Vectir.ConfigTreeView
{
    /// <summary>
    /// Interaction logic for RenameDialog.xaml
    /// </summary>
    public partial class RenameDialog : VectirWindow
    {
        private CheckEditedNodeNameDelegate editedNodeNameDelegate;
        private ConfigNode editedNode;

        public RenameDialog(ConfigNode node, CheckEditedNodeNameDelegate editedNodeNameDelegate)
        {
            this.editedNodeNameDelegate = editedNodeNameDelegate;
            this.editedNode = node;
            InitializeComponent();
            this.textBoxName.Text = node.ItemName;
            // The length cap applies only to typing into the box; the preloaded name is set just
            // before and is not cut by it.
            this.textBoxName.MaxLength = global::FormatThresholds.ThresholdValues.MaxStandardNameLength;
        }

        public string ItemName
        {
            get { return this.textBoxName.Text.Trim(); }
        }

        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input such as "   " trims to length 0 and is rejected here.
            if (this.textBoxName.Text.Trim().Length <= 0)
            {
                MessageBox.Show("The Name cannot be empty.");
                return;
            }

            // If the delegate returns false, the dialog stays open and this class shows no message
            // of its own.
            if (!this.editedNodeNameDelegate(this.editedNode, this.textBoxName.Text.Trim()))
            {
                return;
            }
            
            this.DialogResult = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.textBoxName.Focus();
            this.textBoxName.SelectAll();
        }
    }
}
