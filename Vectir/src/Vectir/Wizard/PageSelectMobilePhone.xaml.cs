/*
 * Builds a wizard page where the user picks a phone model from a drop-down and then sees which
 * client installation routes apply to it. The constructor fills the drop-down with a fixed list of
 * model names. The selected list position is cast straight to PhoneCategory, so the order of that
 * list and the enum's numeric values have to stay in step. A change of selection enables Next,
 * shows a set of instruction blocks common to most models and then shows or hides the
 * model-specific blocks. When the page is activated with nothing selected, Next is disabled and
 * every block is hidden; the Explorer button opens the client folder next to the program.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using Vectir.ControlLib.Controls;

namespace Vectir.Wizard
{
    /// <summary>
    /// Interaction logic for PageSelectMobilePhone.xaml
    /// </summary>
    public partial class PageSelectMobilePhone : WizardPage
    {
        public PageSelectMobilePhone()
        {
            InitializeComponent();
            // This runs after InitializeComponent because the named controls are only assigned by
            // that call. Assigning ItemsSource replaces the combo box's item list with the 18
            // strings, in order.
            comboBxPhones.ItemsSource = getDisplayDevices();
        }

        /// <summary>
        /// Gets the directory which holds the mobile phone client files.
        /// </summary>
        /// <returns>The client directory.</returns>
        private string GetClientDirectory()
        {
            // The folder name is appended with no separator added, so the result is a valid child
            // path only when BaseDirectory already ends in a separator.
            return AppDomain.CurrentDomain.BaseDirectory + "Clients";
        }

        /// <summary>
        /// Returns the Page Title
        /// </summary>
        public override string PageTitle
        {
            // The page title is a fixed string and does not change with the selected phone.
            get { return "Select Installation Method"; }
        }

        /// <summary>
        /// Returns the Page Id
        /// </summary>
        public override WizardPageId PageId
        {
            get { return WizardPageId.SelectPhone; }
        }

        /// <summary>
        /// Returns the phone category currently selected.
        /// </summary>
        public PhoneCategory SelectedPhone
        {
            // The cast keeps the numeric value as it is and checks nothing. For example, picking
            // the sixth entry gives index 5, which becomes whichever PhoneCategory member has
            // value 5. With nothing selected the index is -1, and that value is cast unchanged.
            get { return (PhoneCategory)comboBxPhones.SelectedIndex; }
        }

        /// <summary>
        /// Performs page setup when page is activated.
        /// </summary>
        public override void OnPageActivated()
        {
            // Perform the activation
            if (comboBxPhones.SelectedIndex > -1)
            {
                // An existing selection means the blocks were already set up by the selection
                // handler, so the page keeps that layout and only re-enables Next.
                nextButtonEnabledDelegate(true);
                return;
            }

            // Nothing is selected here, so the header text is cleared and Next is disabled until a
            // choice is made.
            textBlockInstallHdr.Text = "";
            nextButtonEnabledDelegate(false);
            // Every instruction block is collapsed, including the Blackberry, Nokia and Android
            // ones, so the page opens with only the drop-down and its own fixed content showing.
            textBlockInstallHdr.Visibility = Visibility.Collapsed;
            textBlockInstallNowLater.Visibility = Visibility.Collapsed;
            textBlockSetupAppWorldHdr.Visibility = Visibility.Collapsed;
            textBlockSetupAppWorld.Visibility = Visibility.Collapsed;
            textBlockSetupOTAHdr.Visibility = Visibility.Collapsed;
            textBlockSetupOTA.Visibility = Visibility.Collapsed;
            textBlockSetupBtTransferHdr.Visibility = Visibility.Collapsed;
            textBlockSetupBtTransfer.Visibility = Visibility.Collapsed;
            textBlockSetupBtBbTransfer.Visibility = Visibility.Collapsed;
            textBlockSetupNokiaPCSuiteHdr.Visibility = Visibility.Collapsed;
            textBlockSetupNokiaPCSuite.Visibility = Visibility.Collapsed;
            textBlockSetupMemCardHdr.Visibility = Visibility.Collapsed;
            textBlockSetupMemCard.Visibility = Visibility.Collapsed;
            textBlockSetupAndroidMarketHdr.Visibility = Visibility.Collapsed;
            textBlockSetupAndroidMarket.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Called whenever the selection changes within the page.
        /// </summary>
        /// <param name="sender">The object which fired the event.</param>
        /// <param name="e">The event arguments passed to the function</param>
        private void comboBxPhones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any change to the selection counts as a valid choice, so Next is enabled before the
            // category is examined.
            nextButtonEnabledDelegate(true);
            SetVisibility(textBlockInstallHdr, Visibility.Visible);
            SetVisibility(textBlockInstallNowLater, Visibility.Visible);
            // The over-the-air and memory-card blocks are shown first as the default for every
            // model. The switch below can then collapse them again, as the HTC case does with the
            // over-the-air pair.
            SetVisibility(textBlockSetupOTAHdr, Visibility.Visible);
            SetVisibility(textBlockSetupOTA, Visibility.Visible);
            SetVisibility(textBlockSetupMemCardHdr, Visibility.Visible);
            SetVisibility(textBlockSetupMemCard, Visibility.Visible);

            // Each case below sets all nine model-specific blocks, so moving from one category to
            // another leaves nothing visible from the previous choice. The header text is replaced
            // in every case.
            switch (SelectedPhone)
            {
                // All five Blackberry categories share one layout.
                case PhoneCategory.BlackberryBoldCurveTour:
                case PhoneCategory.BlackberryPearl:
                case PhoneCategory.BlackberryStorm:
                case PhoneCategory.Blackberry8800Series:
                case PhoneCategory.BlackberryTorch:
                    // Text is assigned directly here rather than through SetText; both do the same
                    // thing.
                    textBlockInstallHdr.Text = "Supported Mobile Phone - Blackberry";
                    SetVisibility(textBlockSetupAppWorldHdr, Visibility.Visible);
                    SetVisibility(textBlockSetupAppWorld, Visibility.Visible);
                    SetVisibility(textBlockSetupBtTransferHdr, Visibility.Visible);
                    // Blackberry shows its own Bluetooth transfer text under the shared Bluetooth
                    // header, and the general Bluetooth text is hidden in its place.
                    SetVisibility(textBlockSetupBtBbTransfer, Visibility.Visible);
                    SetVisibility(textBlockSetupBtTransfer, Visibility.Collapsed);
                    textBlockSetupNokiaPCSuiteHdr.Visibility = Visibility.Collapsed;
                    SetVisibility(textBlockSetupNokiaPCSuite, Visibility.Collapsed);
                    SetVisibility(textBlockSetupAndroidMarketHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupAndroidMarket, Visibility.Collapsed);
                    break;
                // HTC is the only case that collapses the over-the-air pair shown before the
                // switch. Memory-card instructions stay visible.
                case PhoneCategory.HTC:
                    SetText(textBlockInstallHdr, "Supported Mobile Phone - HTC, Microsoft OS");
                    SetVisibility(textBlockSetupAndroidMarketHdr, Visibility.Visible);
                    SetVisibility(textBlockSetupAndroidMarket, Visibility.Visible);
                    SetVisibility(textBlockSetupBtTransferHdr, Visibility.Visible);
                    SetVisibility(textBlockSetupBtTransfer, Visibility.Visible);
                    textBlockSetupAppWorldHdr.Visibility = Visibility.Collapsed;
                    SetVisibility(textBlockSetupAppWorld, Visibility.Collapsed);
                    // Without these two lines, the over-the-air blocks made visible before the
                    // switch would stay on screen for HTC.
                    SetVisibility(textBlockSetupOTAHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupOTA, Visibility.Collapsed);
                    SetVisibility(textBlockSetupBtBbTransfer, Visibility.Collapsed);
                    SetVisibility(textBlockSetupNokiaPCSuiteHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupNokiaPCSuite, Visibility.Collapsed);
                    break;
                // Direct assignments and SetVisibility calls are mixed in this case and the ones
                // below, with the same effect. The over-the-air blocks shown before the switch are
                // left visible here.
                case PhoneCategory.LG:
                case PhoneCategory.LGTouchScreen:
                    SetText(textBlockInstallHdr, "Supported Mobile Phone - LG");
                    SetVisibility(textBlockSetupAndroidMarketHdr, Visibility.Visible);
                    textBlockSetupAndroidMarket.Visibility = Visibility.Visible;
                    textBlockSetupBtTransferHdr.Visibility = Visibility.Visible;
                    textBlockSetupBtTransfer.Visibility = Visibility.Visible;
                    SetVisibility(textBlockSetupAppWorldHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupAppWorld, Visibility.Collapsed);
                    SetVisibility(textBlockSetupBtBbTransfer, Visibility.Collapsed);
                    SetVisibility(textBlockSetupNokiaPCSuiteHdr, Visibility.Collapsed);
                    textBlockSetupNokiaPCSuite.Visibility = Visibility.Collapsed;
                    break;
                case PhoneCategory.Motorola:
                case PhoneCategory.MotorolaTouchScreen:
                    SetText(textBlockInstallHdr, "Supported Mobile Phone - Motorola");
                    SetVisibility(textBlockSetupAndroidMarketHdr, Visibility.Visible);
                    textBlockSetupAndroidMarket.Visibility = Visibility.Visible;
                    SetVisibility(textBlockSetupBtTransferHdr, Visibility.Visible);
                    SetVisibility(textBlockSetupBtTransfer, Visibility.Visible);
                    textBlockSetupNokiaPCSuiteHdr.Visibility = Visibility.Collapsed;
                    SetVisibility(textBlockSetupNokiaPCSuite, Visibility.Collapsed);
                    SetVisibility(textBlockSetupAppWorldHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupAppWorld, Visibility.Collapsed);
                    SetVisibility(textBlockSetupBtBbTransfer, Visibility.Collapsed);
                    break;
                // Nokia is the only case that shows the PC Suite pair and hides the Android market
                // pair.
                case PhoneCategory.Nokia:
                case PhoneCategory.NokiaTouchScreen:
                    SetText(textBlockInstallHdr, "Supported Mobile Phone - Nokia");
                    SetVisibility(textBlockSetupBtTransferHdr, Visibility.Visible);
                    SetVisibility(textBlockSetupBtTransfer, Visibility.Visible);
                    SetVisibility(textBlockSetupAppWorldHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupAppWorld, Visibility.Collapsed);
                    SetVisibility(textBlockSetupBtBbTransfer, Visibility.Collapsed);
                    // These two lines undo the collapse applied on activation or by an earlier
                    // non-Nokia selection.
                    SetVisibility(textBlockSetupNokiaPCSuiteHdr, Visibility.Visible);
                    SetVisibility(textBlockSetupNokiaPCSuite, Visibility.Visible);
                    SetVisibility(textBlockSetupAndroidMarketHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupAndroidMarket, Visibility.Collapsed);
                    break;
                case PhoneCategory.Samsung:
                case PhoneCategory.SamsungTouchScreen:
                    SetText(textBlockInstallHdr, "Supported Mobile Phone - Samsung Lightning");
                    SetVisibility(textBlockSetupAndroidMarketHdr, Visibility.Visible);
                    SetVisibility(textBlockSetupAndroidMarket, Visibility.Visible);
                    textBlockSetupBtTransferHdr.Visibility = Visibility.Visible;
                    SetVisibility(textBlockSetupBtTransfer, Visibility.Visible);
                    SetVisibility(textBlockSetupAppWorldHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupAppWorld, Visibility.Collapsed);
                    SetVisibility(textBlockSetupBtBbTransfer, Visibility.Collapsed);
                    textBlockSetupNokiaPCSuiteHdr.Visibility = Visibility.Collapsed;
                    SetVisibility(textBlockSetupNokiaPCSuite, Visibility.Collapsed);
                    break;
                case PhoneCategory.SonyEricsson:
                case PhoneCategory.SonyEricssonTouchScreen:
                    SetText(textBlockInstallHdr, "Supported Mobile Phone - Sony Ericsson");
                    SetVisibility(textBlockSetupAndroidMarketHdr, Visibility.Visible);
                    textBlockSetupAndroidMarket.Visibility = Visibility.Visible;
                    SetVisibility(textBlockSetupBtTransferHdr, Visibility.Visible);
                    SetVisibility(textBlockSetupBtTransfer, Visibility.Visible);
                    SetVisibility(textBlockSetupAppWorldHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupAppWorld, Visibility.Collapsed);
                    SetVisibility(textBlockSetupBtBbTransfer, Visibility.Collapsed);
                    textBlockSetupNokiaPCSuiteHdr.Visibility = Visibility.Collapsed;
                    SetVisibility(textBlockSetupNokiaPCSuite, Visibility.Collapsed);
                    break;
                // Both unknown-device entries get the same layout as the LG, Motorola, Samsung and
                // Sony Ericsson cases.
                case PhoneCategory.OtherKeypadPhone:
                case PhoneCategory.OtherTouchScreenPhone:
                    SetText(textBlockInstallHdr, "Supported Mobile Phone - Unknown");
                    SetVisibility(textBlockSetupAndroidMarketHdr, Visibility.Visible);
                    SetVisibility(textBlockSetupAndroidMarket, Visibility.Visible);
                    SetVisibility(textBlockSetupBtTransferHdr, Visibility.Visible);
                    SetVisibility(textBlockSetupBtTransfer, Visibility.Visible);
                    SetVisibility(textBlockSetupAppWorldHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupAppWorld, Visibility.Collapsed);
                    SetVisibility(textBlockSetupBtBbTransfer, Visibility.Collapsed);
                    SetVisibility(textBlockSetupNokiaPCSuiteHdr, Visibility.Collapsed);
                    SetVisibility(textBlockSetupNokiaPCSuite, Visibility.Collapsed);
                    break;
            }
        }

        /// <summary>
        /// Called when the Explorer button is clicked.
        /// </summary>
        /// <param name="sender">The object which fired the event.</param>
        /// <param name="e">The event arguments passed to the function</param>
        private void btnOpenClientDirectory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The folder path is passed to explorer.exe as its argument.
                Process.Start("explorer.exe", GetClientDirectory());
            }
            catch (Exception)
            {
                // Any exception from starting the process is caught here and shown to the user as
                // a warning, so the wizard stays open.
                VectirMessageBoxes.ShowWarning("Unable to open location.");
            }
        }

        #region Utility Methods

        /// <summary>
        /// Sets the text of a text block.
        /// </summary>
        /// <param name="textBlock">The text block to update.</param>
        /// <param name="text">The text to display.</param>
        private static void SetText(TextBlock textBlock, string text)
        {
            // This helper and SetVisibility below are used in the selection handler alongside
            // direct property assignments.
            textBlock.Text = text;
        }

        /// <summary>
        /// Sets the visibility of an element.
        /// </summary>
        /// <param name="element">The element to update.</param>
        /// <param name="visibility">The visibility to apply.</param>
        private static void SetVisibility(UIElement element, Visibility visibility)
        {
            // The parameter type is UIElement, so any element can be passed here, not only text
            // blocks.
            element.Visibility = visibility;
        }

        /// <summary>
        /// Gets the collection of devices which should be displayed in the 
        /// Select Dialog.
        /// </summary>
        /// <returns>The collection of devices which should be displayed.</returns>
        private string[] getDisplayDevices()
        {
            string[] ret;
            // The count must match the highest index assigned below plus one. Index 17 is the
            // last, so the count is 18. A smaller count makes a later assignment throw, and a
            // larger one leaves null entries in the drop-down.
            int numItems = 18;

            ret = new string[numItems];

            // Each array position becomes the combo box index and, through SelectedPhone, the
            // PhoneCategory value used by the switch. Reordering or inserting entries therefore
            // changes which instruction layout each name gets.
            ret[0] = "BlackBerry Bold, Bold 9700 Online Series, Curve, Curve Touch, Curveview, Pearl, Pearl 8220/8230";
            ret[1] = "BlackBerry Bold, Bold 9000 Online Series, Style, Twist";
            ret[2] = "BlackBerry Bold 9780 Online Series";
            ret[3] = "BlackBerry Bold, Curve Tour, Storm";
            ret[4] = "BlackBerry Bold, Tour, Style, Torch";
            ret[5] = "HTC";
            ret[6] = "LG Enlighten (GM750)";
            ret[7] = "LG Etna (GM730)";
            ret[8] = "LG Every Band (GT520)";
            ret[9] = "Motorola A630, A855, C350, C550, E550, E680, A920, A1000, V3820, V66, V525";
            ret[10] = "Motorola PEBL U6";
            ret[11] = "Nokia C3, E2LA, KU990, N70TA, N72, N73, N78, N80, N85, N90, N91, N92, N93TA, N93i, N95, N96, ND75, N6110, N6111, N6120, N6121, N6230, N6120 Classic, N6230i, N6233, N6234, N6131, N6151, N6280, N6281, N60, N6630, N6682, N6290, ND75, N6790, N6710, S60, S60 v3.2";
            ret[12] = "Nokia 600, 700, 701, 603, 500, 6700cl, 8600, 1681, 2690, 3710C, 5233, 5235, 5530, 5630, 6020, 6303, 6303i, 6300, 8600m 8500 Luna, 8800, 8800 Travel, C7, C7 Astound, E5, E63, E71, E72, E7, E75, N702, N78cl, N900, 3510i, 5330, 6210 Navigator, 6720, E52cl,C6-01 ,7373nc, E66, 7500 Prism, E65, N96cl, 6303 Classic,N70, N93, N97, N97m, N81, N82, X6 4GB, X6 8GB, 6650 Protector, 6700 Slide, 7020, 8800 Sapphire Arte, 8210cl, C6-00, E51, E51 Camera Edition , E71X, E71X Messaging Edition, E90 , N71, N76cl, N82cl,N95 8GB, N95 8GB XMAS, N95 8GB US, N95cl,N96 16Gb,N96cl, N97 32GB, N97 32GB AU, N97 32GB SEA, N97 Mini, N97 Mini cMesh,N99, N99Cl, E6-00, X7-00, N8-00, C1-01, C7-00Cl, E7-00cl, E7-00, E6-00c2, 6303 Asburn, 6303 Naples, 5730 XpressMusic";
            ret[13] = "Samsung Eternity 2 (A927)";
            ret[14] = "Samsung i8400 (Galaxy Nexus S)";
            ret[15] = "Sony-Ericsson W910, W950, W960";
            ret[16] = "Other unknown device with a keypad";
            // These last two positions are the catch-all entries that the selection handler shows
            // under the "Unknown" header.
            ret[17] = "Other unknown device with a touchscreen";

            return ret;
        }

        #endregion
    }
}
