/*
 * Shows a welcome window whose only code-behind behaviour is closing itself when its OK button is
 * clicked.
 */
using Vectir.ControlLib.Controls;
using System.Windows;

namespace Vectir
{
    /// <summary>
    /// Interaction logic for WelcomeWindow.xaml
    /// </summary>
    public partial class WelcomeWindow : VectirWindow
    {
        public WelcomeWindow()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
