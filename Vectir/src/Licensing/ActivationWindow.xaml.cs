using System.Windows;
using Vectir.ControlLib.Controls;

namespace Vectir
{
    /// <summary>
    /// Takes a licence key and has the activation server activate it for this machine. The dialog
    /// result is true once the licence is in force.
    /// </summary>
    public partial class ActivationWindow : VectirWindow
    {
        public ActivationWindow()
        {
            PrepareDialog(this);
            InitializeComponent();
            textBoxMachineCode.Text = LicenseChecker.MachineCode;
        }

        private void btnActivate_Click(object sender, RoutedEventArgs e)
        {
            string key = textBoxKey.Text.Trim();
            if (key.Length == 0)
            {
                VectirMessageBoxes.ShowWarning("Please enter your licence key.");
                return;
            }
            if (!LicenseChecker.Activate(key))
            {
                VectirMessageBoxes.ShowError("The licence key could not be activated.");
                return;
            }
            DialogResult = true;
        }
    }
}
