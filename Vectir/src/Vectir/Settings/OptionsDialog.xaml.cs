/*
 * Shows the application's yes/no settings as checkboxes, lets the user change them, and writes
 * them back. The constructor reads each setting through SettingsManager and ticks a box only when
 * the stored value equals VALUE_YES. Each box's Checked/Unchecked handler enables Apply.
 * SaveOptions writes every box back as VALUE_YES or VALUE_NO and disables Apply again. OK saves
 * and closes with a true DialogResult, Cancel closes with false without saving, and Apply saves
 * while leaving the dialog open, so anything applied before Cancel stays stored.
 */
#pragma warning disable 1591

namespace Vectir.Settings {
    #region USING...

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using Vectir.ControlLib.Controls;
    using Vectir.Core;

    #endregion

    #region class Class: OptionsDialog

    /// <summary>
    /// Interaction logic for OptionsDialog.xaml
    /// </summary>
    public partial class OptionsDialog : VectirWindow {

        #region CONSTRUCTOR / DESTRUCTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsDialog"/> class.
        /// </summary>
        public OptionsDialog() {
            // This must run before any checkbox field is touched, because the named controls are
            // only created here.
            this.InitializeComponent();

            // Insert code required on object creation below this point.

            //--- General

            string strVal = SettingsManager.GetApplicationSetting(SettingsManager.SETTING_START_ON_WINDOWS);
            // This is an exact string comparison, so a missing, null or differently cased stored
            // value loads as unchecked.
            if (strVal == SettingsManager.VALUE_YES) {
                this.checkBoxRunOnWinStart.IsChecked = true;
            }
            else {
                this.checkBoxRunOnWinStart.IsChecked = false;
            }

            strVal = SettingsManager.GetApplicationSetting(SettingsManager.SETTING_MINIMISE_TO_SYS_TRAY_ON_CLOSE);
            if (strVal == SettingsManager.VALUE_YES) {
                this.checkBoxMinimiseToSysTrayClose.IsChecked = true;
            }
            else {
                this.checkBoxMinimiseToSysTrayClose.IsChecked = false;
            }

            // Minimise-on-start is read before minimise-to-tray, but the order of these reads has
            // no effect on one another.
            strVal = SettingsManager.GetApplicationSetting(SettingsManager.SETTING_MINIMISE_ON_WINDOWS_START);
            if (strVal == SettingsManager.VALUE_YES) {
                this.checkBoxMinimiseOnWinStart.IsChecked = true;
            }
            else {
                this.checkBoxMinimiseOnWinStart.IsChecked = false;
            }

            strVal = SettingsManager.GetApplicationSetting(SettingsManager.SETTING_MINIMISE_TO_SYS_TRAY);
            if (strVal == SettingsManager.VALUE_YES) {
                this.checkBoxMinimiseToSysTray.IsChecked = true;
            }
            else {
                this.checkBoxMinimiseToSysTray.IsChecked = false;
                // When tray minimising is off, the close-to-tray box keeps its loaded checked
                // state but cannot be edited. This matches what the Unchecked handler for the tray
                // box does later.
                this.checkBoxMinimiseToSysTrayClose.IsEnabled = false;
            }

            strVal = SettingsManager.GetApplicationSetting(SettingsManager.SETTING_SHOW_SPLASH);
            if (strVal == SettingsManager.VALUE_YES) {
                this.checkBoxShowSplash.IsChecked = true;
            }
            else {
                this.checkBoxShowSplash.IsChecked = false;
            }

            strVal = SettingsManager.GetApplicationSetting(SettingsManager.SETTING_AUTO_UPDATE);
            if(strVal == SettingsManager.VALUE_YES)
                this.checkBoxAutoUpdateCheck.IsChecked = true;
            else
                this.checkBoxAutoUpdateCheck.IsChecked = false;

            strVal = SettingsManager.GetApplicationSetting(SettingsManager.SETTING_EVENT_LOGGING);
            if (strVal == SettingsManager.VALUE_YES) {
                this.checkBoxEnableEvents.IsChecked = true;
            }
            else {
                this.checkBoxEnableEvents.IsChecked = false;
            }

            // The language combo is always reset to its first entry, and SaveOptions never stores
            // its selection.
            this.comboBoxLanguage.SelectedIndex = 0;
            // Apply is disabled only after all boxes are loaded, so Checked events raised while
            // setting IsChecked above do not leave it enabled on open.
            this.btnApply.IsEnabled = false;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Each box is treated as two-state: IsChecked is a nullable bool, and .Value throws
        /// InvalidOperationException if it is null. Every setting is rewritten on each call,
        /// whether or not it changed.
        /// </summary>
        void SaveOptions() {
            //--- Save options
            if (this.checkBoxRunOnWinStart.IsChecked.Value == true) {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_START_ON_WINDOWS, SettingsManager.VALUE_YES);
                // Besides storing the flag, launch-on-start is enabled or disabled on every save.
                // For example, pressing Apply and then OK makes this call twice.
                SettingsManager.EnableLaunchOnStart();
            }
            else {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_START_ON_WINDOWS, SettingsManager.VALUE_NO);
                SettingsManager.DisableLaunchOnStart();
            }

            if(this.checkBoxMinimiseOnWinStart.IsChecked.Value == true)
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_MINIMISE_ON_WINDOWS_START, SettingsManager.VALUE_YES);
            else
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_MINIMISE_ON_WINDOWS_START, SettingsManager.VALUE_NO);

            if (this.checkBoxMinimiseToSysTray.IsChecked.Value == true) {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_MINIMISE_TO_SYS_TRAY, SettingsManager.VALUE_YES);
            }
            else {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_MINIMISE_TO_SYS_TRAY, SettingsManager.VALUE_NO);
            }

            // This box is saved even while it is disabled, so its last checked state is stored
            // even when tray minimising is off.
            if (this.checkBoxMinimiseToSysTrayClose.IsChecked.Value == true) {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_MINIMISE_TO_SYS_TRAY_ON_CLOSE, SettingsManager.VALUE_YES);
            }
            else {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_MINIMISE_TO_SYS_TRAY_ON_CLOSE, SettingsManager.VALUE_NO);
            }

            if (this.checkBoxShowSplash.IsChecked.Value == true) {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_SHOW_SPLASH, SettingsManager.VALUE_YES);
            }
            else {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_SHOW_SPLASH, SettingsManager.VALUE_NO);
            }

            if(this.checkBoxAutoUpdateCheck.IsChecked.Value == true)
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_AUTO_UPDATE, SettingsManager.VALUE_YES);
            else
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_AUTO_UPDATE, SettingsManager.VALUE_NO);

            if (this.checkBoxEnableEvents.IsChecked.Value == true) {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_EVENT_LOGGING, SettingsManager.VALUE_YES);
            }
            else {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_EVENT_LOGGING, SettingsManager.VALUE_NO);
            }

            // With everything written, Apply is disabled so it again means there are unsaved
            // changes.
            this.btnApply.IsEnabled = false;
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// The save runs before DialogResult is set, so the caller sees true only after every
        /// setting has been written.
        /// </summary>
        void btnOK_Click(object sender, RoutedEventArgs e) {
            this.SaveOptions();

            //--- Finalise
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Nothing is reverted here, so settings already stored by Apply remain in effect after a
        /// Cancel.
        /// </summary>
        void btnCancel_Click(object sender, RoutedEventArgs e) {
            //--- Close
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Unchecking tray minimising locks the close-to-tray box without clearing it, so its value
        /// is still saved as shown.
        /// </summary>
        void checkBoxMinimiseToSysTray_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
            this.checkBoxMinimiseToSysTrayClose.IsEnabled = false;
        }

        /// <summary>
        /// Re-checking tray minimising makes the close-to-tray box editable again, with the state
        /// it had kept.
        /// </summary>
        void checkBoxMinimiseToSysTray_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
            this.checkBoxMinimiseToSysTrayClose.IsEnabled = true;
        }

        /// <summary>
        /// From here on, each remaining handler only marks the dialog as having unsaved changes.
        /// None of them writes a setting on its own.
        /// </summary>
        void checkBoxMinimiseToSysTrayClose_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        void checkBoxMinimiseToSysTrayClose_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        void checkBoxAutoUpdateCheck_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        void checkBoxAutoUpdateCheck_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        void checkBoxShowSplash_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        void checkBoxShowSplash_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        void checkBoxRunOnWinStart_Checked(object sender, RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        void checkBoxRunOnWinStart_Unchecked(object sender, RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        void checkBoxMinimiseOnWinStart_Checked(object sender, RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        void checkBoxMinimiseOnWinStart_Unchecked(object sender, RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        /// <summary>
        /// Apply goes through the same SaveOptions path as OK but keeps the dialog open and leaves
        /// DialogResult untouched.
        /// </summary>
        void btnApply_Click(object sender, RoutedEventArgs e) {
            this.SaveOptions();
        }

        void checkBoxEnableEvents_Checked(object sender, RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        /// <summary>
        /// Events logging, like every other setting, is stored only when Apply or OK calls
        /// SaveOptions.
        /// </summary>
        void checkBoxEnableEvents_Unchecked(object sender, RoutedEventArgs e) {
            this.btnApply.IsEnabled = true;
        }

        #endregion
    }
    #endregion
}
