/*
 * Shows a modal message dialog that can offer a purchase link, key entry through an activation
 * window, and optional close and trial buttons. The static ShowMessage entry point builds the
 * dialog with a localized string looked up by number. If showing it on the calling thread throws,
 * it retries synchronously through the application dispatcher. The buy handlers open a looked-up
 * address with Process.Start and report any failure in an error box.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using Vectir.ControlLib.Controls;

namespace Vectir
{
    /// <summary>
    /// Interaction logic for ILDialog.xaml
    /// </summary>
    public partial class ILDialog : VectirWindow
    {
        public ILDialog(String message, Boolean closeBtnVisible, Boolean trialBtnVisible)
        {
            PrepareDialog(this);
            InitializeComponent();
            // Buttons are removed from the panel rather than hidden, so the remaining buttons
            // close up the gap.
            if (!closeBtnVisible)
            {
                stackPanelButtons.Children.Remove(btnCancel);
            }
            if (!trialBtnVisible)
            {
                stackPanelButtons.Children.Remove(btnTrial);
            }
            txtBlockMessage.Text = message;
        }

        /// <summary>
        /// The signature matches the constructor, so the dispatcher can pass the three arguments
        /// straight through.
        /// </summary>
        private delegate void DialogOpener(String message, Boolean closeBtnVisible, Boolean trialBtnVisible);

        public static void ShowMessage(String message)
        {
            string message_mStr = Localization.EmbeddedBlockVerifier.GetString(2660);
            // Any exception from building or showing the dialog sets this flag and triggers the
            // dispatcher retry. An example is WPF's cross-thread access error when called from a
            // worker thread. An exception thrown by the retry itself reaches the caller.
            Boolean exception = false;
            try
            {
                new ILDialog(message_mStr, true, false).ShowDialog();
            }
            catch (Exception)
            {
                exception = true;
            }

            if (exception)
            {
                DialogOpener h = new DialogOpener(ShowMessageHandlerFunction);
                // Invoke blocks until the dialog closes on the UI thread, so ShowMessage returns
                // only after the user dismisses it, on either path.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, h, message_mStr, true, false);
            }
        }

        private static void ShowMessageHandlerFunction(String message, Boolean closeBtnVisible, Boolean trialBtnVisible)
        {
            new ILDialog(message, closeBtnVisible, trialBtnVisible).ShowDialog();
        }

        private void btnBuyNow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If starting the process fails, the localized error is shown and the dialog still
                // closes afterwards.
                Process.Start(Localization.EmbeddedBlockVerifier.GetString(2664));
            }
            catch (Exception)
            {
                string errorMessage = Localization.EmbeddedBlockVerifier.GetString(2668);
                VectirMessageBoxes.ShowError(errorMessage);
            }
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnTrial_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            VectirMessageBoxes.WarningBeep();
        }

        /// <summary>
        /// Works like the other buy handler, except this dialog stays open afterwards.
        /// </summary>
        private void btnBuyNow_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(Localization.EmbeddedBlockVerifier.GetString(2672));
            }
            catch (Exception)
            {
                string errorMessage = Localization.EmbeddedBlockVerifier.GetString(2676);
                VectirMessageBoxes.ShowError(errorMessage);
            }
        }

        private void btnEnterKey_Click_1(object sender, RoutedEventArgs e)
        {
            ActivationWindow w = new ActivationWindow();
            Nullable<bool> retValue = w.ShowDialog();
            // Only a true result from the activation window closes this dialog, so cancelling key
            // entry leaves the message showing.
            if (retValue.Value)
            {
                this.Close();
            }
        }
    }
}
