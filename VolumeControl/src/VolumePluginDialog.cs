/*
 * Shows a plugin settings dialog with an Options tab holding two step-size text boxes, one for
 * master volume and one for wave volume. The host supplies two delegates: one reads stored
 * settings and the other writes them. The constructor stores both delegates before it builds the
 * tab, because building the tab loads each value through the read delegate and saves a default of
 * "4" when nothing is stored. Key filtering lets only digits and editing keys through, and any
 * text change enables Apply. Ok and Apply both run the same validation, which saves only when both
 * values are 1 to 10; Ok also closes the dialog.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Vectir.ControlLib.Controls;
using System.Windows.Documents;
using System.Resources;
using System.IO;
using System.Reflection;


namespace VolumeControl
{
    /// <summary>
    /// Adds an Options tab to the host's plugin dialog and keeps the master and wave step sizes in
    /// sync with the host's setting store.
    /// </summary>
    public class VolumePluginDialog : PluginDialog
    {
        /// <summary>
        /// The tab and both text boxes are created in BuildUserInterface. The text boxes are read
        /// again when the settings are saved. The slider and text block fields are declared but
        /// never assigned here.
        /// </summary>
        public TabItem optionsTab;
        public Slider accelSlider;
        public TextBlock accelText;
        public TextBox txtBxMasterStep;
        public TextBox txtBxWaveStepSize;

        /// <summary>
        /// Set only by the constructor and called during BuildUserInterface, so they are non-null
        /// before any setting is read or written.
        /// </summary>
        public VectirInterface.GetSettingDelegate   getSettingDelegate;
        public SaveDialogSettingDelegate            saveSettingDelegate;
        public delegate void SaveDialogSettingDelegate(string key, string value);

        /// <summary>
        /// Both delegates must be valid when this runs, because BuildUserInterface calls them
        /// immediately to load or seed the two settings.
        /// </summary>
        public VolumePluginDialog(VectirInterface.GetSettingDelegate getSettingDlgt, SaveDialogSettingDelegate saveSettingDlgt)
        {
            // These must be assigned before BuildUserInterface runs, since it calls both
            // delegates.
            getSettingDelegate              = getSettingDlgt;
            saveSettingDelegate             = saveSettingDlgt;


            this.Title                      = "Volume Control Plugin";
            this.PluginName                 = "Volume Control Plugin";
            this.PluginVersion              = "2.0.0";
            // The build date is the last write time of the running assembly's file, not a fixed
            // value.
            this.BuildDate                  = File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
            this.DeveloperName              = "Example Software";
            this.PluginImage                = VolumeControlImg();
            Hyperlink link                  = new Hyperlink(new Run("www.plugin-vendor.example"));
            link.NavigateUri                = new Uri("http://www.plugin-vendor.example");
            this.Link                       = link;
            this.ResizeMode                 = System.Windows.ResizeMode.NoResize;

            // Builds the tab and loads the text box values. Setting those values raises
            // TextChanged, which turns Apply on.
            BuildUserInterface();

            this.ShowApplyButton            = true;

            // The base dialog raises these events, and each is routed to the matching save or
            // close logic below.
            OkButtonClicked                 += OkClicked;
            CancelButtonClicked             += CancelClicked;
            ApplyButtonClicked              += ApplyClicked;

            // Must come after BuildUserInterface. Loading the stored values fired TextChanged and
            // enabled Apply, so the button is reset to off until the user actually edits
            // something.
            this.ApplyButtonEnabled         = false;
        }

        /// <summary>
        /// Lays out the Options grid, then fills both text boxes from the stored settings. Any
        /// setting that is missing is first saved as "4".
        /// </summary>
        private void BuildUserInterface()
        {
            optionsTab                      = new TabItem();
            optionsTab.Padding              = new Thickness(0);
            optionsTab.Header               = "Options";
            PluginTabControl.Items.Add(optionsTab);


            Grid optionsGrid                = new Grid();
            optionsGrid.Margin              = new Thickness(20);

            // Row 0 holds the heading, row 1 is a spacer, row 2 is master and row 3 is wave. The
            // final row has no height set, so it takes up the remaining space.
            RowDefinition prefixRow         = new RowDefinition();
            prefixRow.Height                = new GridLength(20);
            RowDefinition gapRow            = new RowDefinition();
            gapRow.Height                   = new GridLength(10);
            RowDefinition accelRow          = new RowDefinition();
            accelRow.Height                 = new GridLength(30);
            RowDefinition buttonsRow        = new RowDefinition();
            buttonsRow.Height               = new GridLength(30);
            RowDefinition bottomRow         = new RowDefinition();

            optionsGrid.RowDefinitions.Add(prefixRow);
            optionsGrid.RowDefinitions.Add(gapRow);
            optionsGrid.RowDefinitions.Add(accelRow);
            optionsGrid.RowDefinitions.Add(buttonsRow);
            optionsGrid.RowDefinitions.Add(bottomRow);

            optionsTab.Content              = optionsGrid;

            // The first column is fixed at 120 pixels for the labels. The second column has no
            // width set and takes the rest.
            ColumnDefinition col1           = new ColumnDefinition();
            col1.Width                      = new GridLength(120);
            ColumnDefinition col2           = new ColumnDefinition();

            optionsGrid.ColumnDefinitions.Add(col1);
            optionsGrid.ColumnDefinitions.Add(col2);

            TextBlock label                 = new TextBlock();
            label.FontSize                  = 12;
            label.FontWeight                = FontWeights.Bold;
            label.VerticalAlignment         = VerticalAlignment.Center;
            label.HorizontalAlignment       = HorizontalAlignment.Left;
            label.Margin                    = new Thickness(0);
            label.Text                      = "Volume step size";

            optionsGrid.Children.Add(label);
            Grid.SetRow(label, 0);
            Grid.SetColumnSpan(label, 2);


            TextBlock masterLbl             = new TextBlock();
            masterLbl.FontSize              = 12;
            masterLbl.FontWeight            = FontWeights.Normal;
            masterLbl.VerticalAlignment     = VerticalAlignment.Center;
            masterLbl.HorizontalAlignment   = HorizontalAlignment.Left;
            masterLbl.Margin                = new Thickness(0);
            masterLbl.Text                  = "Master volume:";

            optionsGrid.Children.Add(masterLbl);
            Grid.SetRow(masterLbl, 2);
            Grid.SetColumnSpan(masterLbl, 1);

            txtBxMasterStep                 = new TextBox();
            txtBxMasterStep.Width            = 40;
            txtBxMasterStep.VerticalAlignment   = VerticalAlignment.Center;
            txtBxMasterStep.HorizontalAlignment = HorizontalAlignment.Left;
            // Both text boxes share one key filter, so digits typed without modifiers and plain
            // editing keys are the only keystrokes that get through.
            txtBxMasterStep.PreviewKeyDown  += PreviewKeyDown;
            txtBxMasterStep.TextChanged     += new TextChangedEventHandler(OnMasterTextChanged);
            // Two characters allow "10" but also "0", "00" or "99". The 1 to 10 range is enforced
            // only when saving.
            txtBxMasterStep.MaxLength       = 2;


            TextBlock masterRangeLbl        = new TextBlock();
            masterRangeLbl.FontSize          = 12;
            masterRangeLbl.FontWeight        = FontWeights.Normal;
            masterRangeLbl.VerticalAlignment = VerticalAlignment.Center;
            masterRangeLbl.HorizontalAlignment = HorizontalAlignment.Left;
            masterRangeLbl.Margin            = new Thickness(6, 0, 0, 0);
            masterRangeLbl.Text              = "(1-10)";

           
            StackPanel masterPanel             = new StackPanel();
            masterPanel.Orientation          = Orientation.Horizontal;
            masterPanel.VerticalAlignment    = VerticalAlignment.Center;
            masterPanel.HorizontalAlignment = HorizontalAlignment.Left;
            masterPanel.Children.Add(txtBxMasterStep);
            masterPanel.Children.Add(masterRangeLbl);
            

            optionsGrid.Children.Add(masterPanel);
            Grid.SetRow(masterPanel, 2);
            Grid.SetColumn(masterPanel, 2);


            TextBlock waveLbl               = new TextBlock();
            waveLbl.FontSize                = 12;
            waveLbl.FontWeight              = FontWeights.Normal;
            waveLbl.VerticalAlignment       = VerticalAlignment.Center;
            waveLbl.HorizontalAlignment     = HorizontalAlignment.Left;
            waveLbl.Margin                  = new Thickness(0);
            waveLbl.Text                    = "Wave volume:";

            optionsGrid.Children.Add(waveLbl);
            Grid.SetRow(waveLbl, 3);
            Grid.SetColumnSpan(waveLbl, 1);

            txtBxWaveStepSize               = new TextBox();
            txtBxWaveStepSize.Width         = 40;
            txtBxWaveStepSize.VerticalAlignment = VerticalAlignment.Center;
            txtBxWaveStepSize.HorizontalAlignment = HorizontalAlignment.Left;
            txtBxWaveStepSize.PreviewKeyDown    += PreviewKeyDown;
            txtBxWaveStepSize.TextChanged       += new TextChangedEventHandler(OnWaveTextChanged);
            txtBxWaveStepSize.MaxLength         = 2;


            TextBlock waveRangeLbl          = new TextBlock();
            waveRangeLbl.FontSize          = 12;
            waveRangeLbl.FontWeight        = FontWeights.Normal;
            waveRangeLbl.VerticalAlignment = VerticalAlignment.Center;
            waveRangeLbl.HorizontalAlignment = HorizontalAlignment.Left;
            waveRangeLbl.Margin            = new Thickness(6, 0, 0, 0);
            waveRangeLbl.Text              = "(1-10)";
           
            StackPanel wavePanel             = new StackPanel();
            wavePanel.Orientation          = Orientation.Horizontal;
            wavePanel.VerticalAlignment    = VerticalAlignment.Center;
            wavePanel.HorizontalAlignment  = HorizontalAlignment.Left;
            wavePanel.Children.Add(txtBxWaveStepSize);
            wavePanel.Children.Add(waveRangeLbl);


            optionsGrid.Children.Add(wavePanel);
            Grid.SetRow(wavePanel, 3);
            Grid.SetColumn(wavePanel, 2);

            // Do last so that dialog portions are available
            string masterSetting    = getSettingDelegate("MasterStepSize");
          
            // A null result means the host has no stored value. The default is written straight
            // back, so the host has it even if the dialog is cancelled.
            if (masterSetting == null)
            {
                saveSettingDelegate("MasterStepSize", "4");
                masterSetting = "4";
            }
            // Assigning Text here raises OnMasterTextChanged, which enables Apply; the constructor
            // turns it off again.
            txtBxMasterStep.Text = masterSetting;

            string waveSetting      = getSettingDelegate("WaveStepSize");

            if (waveSetting == null)
            {
                // Same seeding as for master: a missing wave setting is stored and shown as "4".
                saveSettingDelegate("WaveStepSize", "4");
                waveSetting = "4";
            }
            txtBxWaveStepSize.Text = waveSetting;
        }


        //-----------------------------------------------------------------------
        // Validate and store
        //-----------------------------------------------------------------------
        private bool SaveDialogSettings()
        {
            // One variable is reused for both parses. The master value is checked before the wave
            // text is parsed again into it.
            int settingValue;
            // Stays true only if both checks pass and both values are saved. Any warning path sets
            // it to false.
            bool retval = true;


            if (txtBxMasterStep.Text.Length != 0)
            {
                // The TryParse result is ignored. A failed parse leaves 0, which the range check
                // below rejects. For example, "07" parses to 7 and is saved as the text "07".
                int.TryParse(txtBxMasterStep.Text, out settingValue);
                if (settingValue <= 10 && settingValue >= 1)
                {
                    if (txtBxWaveStepSize.Text.Length != 0)
                    {
                        int.TryParse(txtBxWaveStepSize.Text, out settingValue);
                        if (settingValue <= 10 && settingValue >= 1)
                        {
                            // Both settings are saved together and only after both are valid. If
                            // either check fails, nothing is saved, not even the valid master
                            // value.
                            saveSettingDelegate("MasterStepSize", txtBxMasterStep.Text);
                            saveSettingDelegate("WaveStepSize", txtBxWaveStepSize.Text);
                            // Apply is turned off only after a successful save, so after a failure
                            // it stays enabled for another try.
                            this.ApplyButtonEnabled = false;
                        }
                        else
                        {
                            // The wave warning shows both for a value out of range and, just
                            // below, for an empty box.
                            VectirMessageBoxes.ShowWarning("Please enter a wave volume step size between 1 and 10");
                            retval = false;
                        }
                    }
                    else
                    {
                        VectirMessageBoxes.ShowWarning("Please enter a wave volume step size between 1 and 10");
                        retval = false;
                    }
                }
                else
                {
                    // A master value that is empty, out of range or unparsable stops validation
                    // before the wave box is checked.
                    VectirMessageBoxes.ShowWarning("Please enter a master volume step size between 1 and 10");
                    retval = false;
                }
            }
            else
            {
                VectirMessageBoxes.ShowWarning("Please enter a master volume step size between 1 and 10");
                retval = false;
            }
            return retval;
        }

        //-----------------------------------------------------------------------
        // Don't allow alpha input
        //-----------------------------------------------------------------------
        private void PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // These digit keys are contiguous values in the Key enumeration, so a range check
            // finds the top-row digits and the keypad digits.
            bool isKeyboardNumber = ((e.Key >= Key.D0 && e.Key <= Key.D9) ? true : false);
            bool isKeypadNumber = ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ? true : false);

            if (isKeyboardNumber || isKeypadNumber)
            {
                // No modifiers for digits
                if (Keyboard.Modifiers != ModifierKeys.None)
                {
                    // Marking a modified digit as handled swallows it. Shift plus a top-row digit
                    // would otherwise type a symbol into the box.
                    e.Handled = true;
                    return;
                }
            }

            // Navigation and editing keys are allowed with no modifier or with Shift alone, so
            // Shift+arrow selection works. Control combinations fall through to the final line and
            // are blocked.
            if ((Keyboard.Modifiers == ModifierKeys.None) ||
                (Keyboard.Modifiers == ModifierKeys.Shift))
            {
                if (e.Key == Key.Back     ||
                    e.Key == Key.Delete   ||
                    e.Key == Key.Insert   ||
                    e.Key == Key.Down     ||
                    e.Key == Key.Left     ||
                    e.Key == Key.Right    ||
                    e.Key == Key.Up       ||
                    e.Key == Key.Tab      ||
                    e.Key == Key.Next     ||
                    e.Key == Key.Prior    ||
                    e.Key == Key.Enter    ||
                    e.Key == Key.Return   ||
                    e.Key == Key.Escape   ||
                    e.Key == Key.Home     ||
                    e.Key == Key.End)
                {
                    // Returning here leaves Handled false, so the text box processes the key
                    // normally.
                    return;
                }
            }

            // At this point every modified digit has already been swallowed, so only an unmodified
            // digit passes. Any other key, such as letters, punctuation or Ctrl+V, is marked
            // handled and swallowed.
            e.Handled = !isKeyboardNumber && !isKeypadNumber;
        }

        private void OnMasterTextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit enables Apply, even one that restores the saved value.
            this.ApplyButtonEnabled = true;
        }


        private void OnWaveTextChanged(object sender, TextChangedEventArgs e)
        {
            this.ApplyButtonEnabled = true;
        }


        //=============================================================
        // the following three capture the button click events from 
        // the Plugin Dialog base class and save the plugin settings
        // through the save setting delegate
        /// <summary>
        /// Fires when user clicks "Ok"
        /// Saves the settings and closes the dialog if they are valid.
        /// </summary>
        void OkClicked(object sender, RoutedEventArgs e)
        {
            // If validation fails, the warning has already been shown, and the dialog stays open
            // with the user's input intact.
            if (SaveDialogSettings() == true)
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// Fires when user cancels.
        /// </summary>
        void CancelClicked(object sender, RoutedEventArgs e)
        {
            // Closes without saving, so the values saved earlier through Apply or the defaults are
            // kept.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Fires when user clicks "Apply" in the dialog
        /// </summary>
        void ApplyClicked(object sender, RoutedEventArgs e)
        {
            // The result is not used here. Apply saves whatever validates and leaves the dialog
            // open either way.
            SaveDialogSettings();
        }

        //-----------------------------------------------------------------------
        // Load image from resource
        //-----------------------------------------------------------------------
        private System.Drawing.Bitmap VolumeControlImg()
        {
            // Loads the dialog's image from the resource set "VolumeControl.ResourceImg" embedded
            // in this assembly.
            Assembly winAssembly = Assembly.GetExecutingAssembly();
            ResourceManager tmpRm = new ResourceManager("VolumeControl.ResourceImg", winAssembly);
            // The object is cast to a Bitmap, so the resource must be stored as an image. An
            // object of any other type would make the cast throw.
            return (System.Drawing.Bitmap)tmpRm.GetObject("Speaker48x48");
        }
    }
}
