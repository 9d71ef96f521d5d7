/*
 * A wizard page for WiFi setup that gives the wizard its title, page id and header image.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;

namespace Vectir.Wizard
{
    public partial class PageWiFiSetup : WizardPage
    {
        public PageWiFiSetup()
        {
            InitializeComponent();
        }

        public override string PageTitle
        {
            get { return "WiFi Setup"; }
        }

        public override WizardPageId PageId
        {
            get { return WizardPageId.WiFiSetup; }
        }

        public override void OnPageActivated()
        {
            // Next is enabled each time this page is activated, through the delegate inherited
            // from WizardPage.
            nextButtonEnabledDelegate(true);
        }

        public override string HeaderImgSrc
        {
            get { return "Images/wizardWiFiSetup.jpg"; }
        }
    }
}
