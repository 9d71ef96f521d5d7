namespace Vectir.Wizard
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PageSelectControlMode.xaml
    /// </summary>
    public partial class PageSelectControlMode : WizardPage
    {
        public PageSelectControlMode()
        {
            InitializeComponent();
        }

        public override string PageTitle
        {
            get { return Properties.Resources.Wizard_SelectControlMode; }
        }

        public override WizardPageId PageId
        {
            get { return WizardPageId.SelectControlMode;}
        }

        public override void OnPageActivated()
        {
            UpdateNextButton();
        }

        private void UpdateNextButton()
        {
            bool nextButtonEnabled = false;

            nextButtonEnabled |= chkBxIrRemote.IsChecked.Value;
            nextButtonEnabled |= chkBxWiFiRemote.IsChecked.Value;
            nextButtonEnabled |= chkBxBtRemote.IsChecked.Value;

            nextButtonEnabledDelegate(nextButtonEnabled);
        }
        public bool BluetoothEnabled { get { return chkBxBtRemote.IsChecked.Value;} }
        public bool WiFiEnabled { get { return chkBxWiFiRemote.IsChecked.Value; } }
        public bool IREnabled { get { return chkBxIrRemote.IsChecked.Value; } }

        private void chkBx_Checked(object sender, RoutedEventArgs e)
        {
            UpdateNextButton();
        }

        private void chkBx_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateNextButton();
        }
    }
}
