using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Vectir.Resources;

namespace Vectir.Wizard
{
    /// <summary>
    /// Interaction logic for PageIRSetup.xaml
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public partial class PageIRSetup : WizardPage
    {
        public PageIRSetup()
        {
            InitializeComponent();
        }

        #region PAGE CONTROL METHODS

        /// <summary>
        /// Gets the page id.
        /// </summary>
        public override WizardPageId PageId
        {
            get { return WizardPageId.IRSetup; }
        }

        /// <summary>
        /// Gets the page title.
        /// </summary>
        /// <value>The page title.</value>
        public override string PageTitle
        {
            get { return WizardPageTitles.IRSetup; }
        }

        /// <summary>
        /// Gets the header image source.
        /// </summary>
        /// <value>The header img src.</value>
        public override string HeaderImgSrc
        {
            get { return "clock_setup.jpg"; }
        }

        /// <summary>
        /// Is envoked when page is activated
        /// </summary>
        public override void OnPageActivated()
        {
            nextButtonEnabledDelegate(true);
        }
        #endregion
    }
}
