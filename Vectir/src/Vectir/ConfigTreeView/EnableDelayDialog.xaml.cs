using System.Windows;
using Vectir.ControlLib.Controls;

namespace Vectir.ConfigTreeView
{
    /// <summary>
    /// Edits the enable delay of a command: the milliseconds in which it does not run again.
    /// </summary>
    public partial class EnableDelayDialog : VectirWindow
    {
        public EnableDelayDialog(int enableDelay)
        {
            PrepareDialog(this);
            InitializeComponent();
            textBoxDelay.Text = enableDelay.ToString();
        }

        public int EnableDelay { get; private set; }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            int delay;
            if (!int.TryParse(textBoxDelay.Text, out delay) || delay < 0)
            {
                VectirMessageBoxes.ShowWarning("Enter the delay in milliseconds.");
                return;
            }
            EnableDelay = delay;
            DialogResult = true;
        }
    }
}
