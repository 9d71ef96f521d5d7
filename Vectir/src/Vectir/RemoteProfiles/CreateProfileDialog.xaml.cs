using System.Windows;
using Vectir.ControlLib.Controls;

namespace Vectir.RemoteProfiles
{
    /// <summary>
    /// Asks which kind of remote profile to create: a custom (designed) one or a desktop one.
    /// </summary>
    public partial class CreateProfileDialog : VectirWindow
    {
        public CreateProfileDialog()
        {
            PrepareDialog(this);
            InitializeComponent();
        }

        public bool CustomProfileSelected
        {
            get { return radioBtnCustom.IsChecked == true; }
        }

        public bool DesktopProfileSelected
        {
            get { return radioBtnDesktop.IsChecked == true; }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
