/*
 * Presents version results for PC, mobile Bluetooth and mobile WiFi clients, each as a header
 * label and a release-notes text block inside one stack panel. Callers fill these through
 * write-only properties and strip unwanted sections with the Hide methods before showing. They
 * then read the outcome from DialogResult, set by the OK or Cancel handler. Hiding removes
 * elements from the panel, so they stay gone for the life of this window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Vectir.ControlLib.Controls;

namespace Vectir.VersionCheck
{
    /// <summary>
    /// Interaction logic for NewVersionDialog.xaml
    /// </summary>
    public partial class NewVersionDialog : VectirWindow
    {
        public NewVersionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Headers go into Label content and the matching release-notes properties set TextBlock
        /// text; none can be read back.
        /// </summary>
        public string MobileBtHeader
        {
            set { this.lblBtMobileHeader.Content = value; }
        }

        public string MobileBtReleaseNotes
        {
            set { this.txtBlockBtMobileVers.Text = value; }
        }

        public string MobileWiFiHeader
        {
            set { this.lblWiFiMobileHeader.Content = value; }
        }

        public string MobileWiFiReleaseNotes
        {
            set { this.txtBlockWiFiMobileVers.Text = value; }
        }

        public string PcHeader
        {
            set { this.lblPcHeader.Content = value; }
        }

        public string PcReleaseNotes
        {
            set { this.txtBlockPcVers.Text = value; }
        }

        /// <summary>
        /// Each element is removed only if it is still in the panel, so calling this more than once
        /// leaves the panel unchanged.
        /// </summary>
        public void HideMobileBtDetails()
        {
            if (this.stackPanelResults.Children.Contains(this.lblBtMobileHeader))
            {
                this.stackPanelResults.Children.Remove(this.lblBtMobileHeader);
            }

            if (this.stackPanelResults.Children.Contains(this.txtBlockBtMobileVers))
            {
                this.stackPanelResults.Children.Remove(this.txtBlockBtMobileVers);
            }
        }

        public void HideMobileWiFiDetails()
        {
            if (this.stackPanelResults.Children.Contains(this.lblWiFiMobileHeader))
            {
                this.stackPanelResults.Children.Remove(this.lblWiFiMobileHeader);
            }

            if (this.stackPanelResults.Children.Contains(this.txtBlockWiFiMobileVers))
            {
                this.stackPanelResults.Children.Remove(this.txtBlockWiFiMobileVers);
            }
        }

        public void HidePCDetails()
        {
            if (this.stackPanelResults.Children.Contains(this.lblPcHeader))
            {
                this.stackPanelResults.Children.Remove(this.lblPcHeader);
            }

            if (this.stackPanelResults.Children.Contains(this.txtBlockPcVers))
            {
                this.stackPanelResults.Children.Remove(this.txtBlockPcVers);
            }
        }

        /// <summary>
        /// Removes the cancel button from the button panel, so its click handler can no longer be
        /// reached through it.
        /// </summary>
        public void HideCancelButton()
        {
            this.stackPanelButtons.Children.Remove(this.btnCancel);
        }

        /// <summary>
        /// Reports acceptance to the code that showed the dialog, then closes it.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
