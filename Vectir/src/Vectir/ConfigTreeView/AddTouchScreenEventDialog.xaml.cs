/*
 * Lets the user pick one name from the given button names and confirm or cancel. The caller shows
 * it as a dialog, then reads SelectedButton, using DialogResult (true for OK, false for Cancel) to
 * decide whether the choice counts.
 */
using Vectir.ControlLib.Controls;
using System.Windows;
using System.Collections.Generic;

namespace Vectir.ConfigTreeView
{
    /// <summary>
    /// Interaction logic for AddTouchScreenEventDialog.xaml
    /// </summary>
    public partial class AddTouchScreenEventDialog : VectirWindow
    {
        public AddTouchScreenEventDialog(List<string> buttonNames)
        {
            InitializeComponent();

            foreach (var buttonName in buttonNames)
            {
                listBoxButtons.Items.Add(buttonName);
            }

            // Preselecting the first entry means OK returns a name without a click. An empty list
            // leaves SelectedIndex at -1.
            if (buttonNames.Count > 0)
            {
                listBoxButtons.SelectedIndex = 0;
            }
        }

        public string SelectedButton
        {
            get
            {
                // Returns null when nothing is selected, for example when an empty list was passed
                // in.
                if (listBoxButtons.SelectedIndex < 0)
                {
                    return null;
                }
                return listBoxButtons.Items[listBoxButtons.SelectedIndex].ToString();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }
    }
}
