/*
 * Builds the plugin's settings dialog: the header details, plus an Options tab for the volume
 * step, a menu size limit with its item count, and a playlist directory. Settings are read and
 * written only through the two delegates passed to the constructor, under the keys VolumeStepSize,
 * MaxPlaylistItems, LimitMenuItems and PlaylistDir. Editing any control enables Apply, which acts
 * as the unsaved-changes flag: Cancel asks for confirmation while it is set, and ApplyChanges
 * clears it only once validation passes and the values are saved. OK and Apply both run
 * ApplyChanges, and OK closes the dialog only if it succeeds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Reflection;
using System.IO;
using System.Windows.Documents;
using Vectir.ControlLib.Controls;
using WMPLib;


namespace WMPPlugin
{
    public class WMPDialog : PluginDialog
    {
        private TabItem optionsTab;
        private Label lblPlaylistDir;
        private CheckBox checkBoxMenuLimit;
        private TextBox txtBxPlaylistItems;
        /// <summary>
        /// Holds the volume step. MaxLength 2 allows two characters, and ApplyChanges rejects
        /// anything outside 1 to 10.
        /// </summary>
        private NumberOnlyTextBox txtBxVolumeStep;
        /// <summary>
        /// Every read in this class treats a null result from this delegate as an unset key.
        /// </summary>
        private VectirInterface.GetSettingDelegate getSettingDelegate;
        /// <summary>
        /// Persists one key/value pair. Every value is a string, with the check box stored as
        /// "true" or "false".
        /// </summary>
        private SaveDialogSettingDelegate saveSettingDelegate;


        
        public delegate void SaveDialogSettingDelegate(String key, String value);



        /// <summary>
        /// Both delegates are stored before InitOptionsTab runs, because that method reads settings
        /// and may write defaults through them.
        /// </summary>
        public WMPDialog(VectirInterface.GetSettingDelegate getSettingDlgt, SaveDialogSettingDelegate saveSettingDlgt)
        {
            getSettingDelegate = getSettingDlgt;
            saveSettingDelegate = saveSettingDlgt;
           
            this.Title = "Windows Media Player plugin";

            this.PluginName = "Windows Media Player plugin";

            Assembly netAssm = Assembly.GetExecutingAssembly();
            Version ver = netAssm.GetName().Version;
            String verss = ver.Major.ToString() + "." + ver.Minor.ToString() + "." + ver.Build.ToString();
            this.PluginVersion = verss;
            this.BuildDate = WMP.GetBuildDateTime();
            this.DeveloperName = "Zenrimex Technology";

            this.PluginImage = GetPluginImage();

            //set the link
            Hyperlink hypLink = new Hyperlink(new Run("www.remote-vendor.example"));
            hypLink.NavigateUri = new Uri("http://www.remote-vendor.example");
            this.Link = hypLink;


            // Must come after the delegate assignments. It also adds the Options tab to
            // PluginTabControl.
            InitOptionsTab();

            this.OkButtonClicked += new RoutedEventHandler(WMPDialog_OkButtonClicked);
            this.CancelButtonClicked += new RoutedEventHandler(WMPDialog_CancelButtonClicked);
            this.ApplyButtonClicked += new RoutedEventHandler(WMPDialog_ApplyButtonClicked);

            // InitOptionsTab sets the text and check state after attaching its change handlers,
            // and that turns Apply on. Clearing it here means a freshly opened dialog starts with
            // no unsaved changes.
            this.ApplyButtonEnabled = false;
            this.ApplyButtonEnabled = false;
        }



        /// <summary>
        /// Initialised the options tab
        /// </summary>
        private void InitOptionsTab()
        {
            optionsTab = new TabItem();
            optionsTab.Padding = new Thickness(0);
            optionsTab.Header = "Options";
            this.PluginTabControl.Items.Add(optionsTab);

            Grid grid = new Grid();
            grid.Margin = new Thickness(20);

            // Twelve fixed-height rows hold headings, controls and spacers; row 1 is a 1-pixel
            // gap, and rows 3 and 7 are 10-pixel gaps. The rows used below are 0 volume heading, 2
            // step size, 4 menus heading, 5 check box, 6 max items, 8 playlist heading, 9 types
            // note, 10 button and 11 directory label.
            RowDefinition rowDef1 = new RowDefinition();
            rowDef1.Height = new GridLength(20);
            RowDefinition rowDef2 = new RowDefinition();
            rowDef2.Height = new GridLength(1);
            RowDefinition rowDef3 = new RowDefinition();
            rowDef3.Height = new GridLength(25);
            RowDefinition rowDef4 = new RowDefinition();
            rowDef4.Height = new GridLength(10);
            RowDefinition rowDef5 = new RowDefinition();
            rowDef5.Height = new GridLength(25);

            RowDefinition rowDef6 = new RowDefinition();
            rowDef6.Height = new GridLength(25);
            RowDefinition rowDef7 = new RowDefinition();
            rowDef7.Height = new GridLength(20);
            RowDefinition rowDef8 = new RowDefinition();
            rowDef8.Height = new GridLength(10);
            RowDefinition rowDef9 = new RowDefinition();
            rowDef9.Height = new GridLength(25);
            RowDefinition rowDef10 = new RowDefinition();
            rowDef10.Height = new GridLength(20);

            RowDefinition rowDef11 = new RowDefinition();
            rowDef11.Height = new GridLength(25);
            RowDefinition rowDef12 = new RowDefinition();
            rowDef12.Height = new GridLength(20);


            grid.RowDefinitions.Add(rowDef1);
            grid.RowDefinitions.Add(rowDef2);
            grid.RowDefinitions.Add(rowDef3);
            grid.RowDefinitions.Add(rowDef4);
            grid.RowDefinitions.Add(rowDef5);
            grid.RowDefinitions.Add(rowDef6);
            grid.RowDefinitions.Add(rowDef7);
            grid.RowDefinitions.Add(rowDef8);
            grid.RowDefinitions.Add(rowDef9);
            grid.RowDefinitions.Add(rowDef10);
            grid.RowDefinitions.Add(rowDef11);
            grid.RowDefinitions.Add(rowDef12);

            optionsTab.Content = grid;

            // The first column is fixed at 120 so the labels line up. The second column has no
            // width set, so it takes the default star sizing and fills the remaining width.
            ColumnDefinition colDef1 = new ColumnDefinition();
            colDef1.Width = new GridLength(120);
            ColumnDefinition colDef2 = new ColumnDefinition();
            

            grid.ColumnDefinitions.Add(colDef1);
            grid.ColumnDefinitions.Add(colDef2);

            //volume options
            TextBlock tbVolumeTitle = new TextBlock();
            tbVolumeTitle.FontSize = 12;
            tbVolumeTitle.FontWeight = FontWeights.Bold;
            tbVolumeTitle.VerticalAlignment = VerticalAlignment.Center;
            tbVolumeTitle.HorizontalAlignment = HorizontalAlignment.Left;
            tbVolumeTitle.Margin = new Thickness(0);
            tbVolumeTitle.Text = "Volume";
            grid.Children.Add(tbVolumeTitle);
            Grid.SetRow(tbVolumeTitle, 0);
            Grid.SetColumnSpan(tbVolumeTitle, 2);

            //volume step controls
            TextBlock tbVolumeStepSize = new TextBlock();
            tbVolumeStepSize.FontSize = 12;
            tbVolumeStepSize.FontWeight = FontWeights.Normal;
            tbVolumeStepSize.VerticalAlignment = VerticalAlignment.Center;
            tbVolumeStepSize.HorizontalAlignment = HorizontalAlignment.Left;
            tbVolumeStepSize.Margin = new Thickness(10, 0, 0, 0);
            tbVolumeStepSize.Text = "Volume step size:";
            grid.Children.Add(tbVolumeStepSize);
            Grid.SetRow(tbVolumeStepSize, 2);
            Grid.SetColumnSpan(tbVolumeStepSize, 1);

            txtBxVolumeStep = new NumberOnlyTextBox();
            txtBxVolumeStep.Width = 40;
            txtBxVolumeStep.VerticalAlignment = VerticalAlignment.Center;
            txtBxVolumeStep.HorizontalAlignment = HorizontalAlignment.Left;
            // This handler only marks the dialog as changed; validation waits for ApplyChanges.
            txtBxVolumeStep.TextChanged += new TextChangedEventHandler(txtBxVolumeStep_TextChanged);
            txtBxVolumeStep.MaxLength = 2;

            TextBlock tbVolumeStepSizeLimits = new TextBlock();
            tbVolumeStepSizeLimits.FontSize = 12;
            tbVolumeStepSizeLimits.FontWeight = FontWeights.Normal;
            tbVolumeStepSizeLimits.VerticalAlignment = VerticalAlignment.Center;
            tbVolumeStepSizeLimits.HorizontalAlignment = HorizontalAlignment.Left;
            tbVolumeStepSizeLimits.Margin = new Thickness(6, 0, 0, 0);
            tbVolumeStepSizeLimits.Text = "(1-10)";

            StackPanel sp1 = new StackPanel();
            sp1.Orientation = Orientation.Horizontal;
            sp1.VerticalAlignment = VerticalAlignment.Center;
            sp1.HorizontalAlignment = HorizontalAlignment.Left;
            sp1.Children.Add(txtBxVolumeStep);
            sp1.Children.Add(tbVolumeStepSizeLimits);
            grid.Children.Add(sp1);
            Grid.SetRow(sp1, 2);
            Grid.SetColumn(sp1, 2);

            //menu options
            TextBlock tbMenuOptions = new TextBlock();
            tbMenuOptions.FontSize = 12;
            tbMenuOptions.FontWeight = FontWeights.Bold;
            tbMenuOptions.VerticalAlignment = VerticalAlignment.Center;
            tbMenuOptions.HorizontalAlignment = HorizontalAlignment.Left;
            tbMenuOptions.Margin = new Thickness(0);
            tbMenuOptions.Text = "Menus";
            grid.Children.Add(tbMenuOptions);
            Grid.SetRow(tbMenuOptions, 4);
            Grid.SetColumnSpan(tbMenuOptions, 2);

            //menu limit check box
            checkBoxMenuLimit = new CheckBox();
            checkBoxMenuLimit.VerticalAlignment = VerticalAlignment.Center;
            checkBoxMenuLimit.Margin = new Thickness(10, 0, 0, 0);
            checkBoxMenuLimit.Content = "Limit menu size (enable if menus load slowly or timeout)";
            // This default is overwritten by the stored setting at the end of the method. The
            // handlers are attached after this line, so this assignment does not enable Apply.
            checkBoxMenuLimit.IsChecked = true;
            checkBoxMenuLimit.Checked += new RoutedEventHandler(CheckBoxMenuLimit_Checked);
            checkBoxMenuLimit.Unchecked += new RoutedEventHandler(CheckBoxMenuLimit_UnChecked);
            grid.Children.Add(checkBoxMenuLimit);
            Grid.SetRow(checkBoxMenuLimit, 5);
            Grid.SetColumnSpan(checkBoxMenuLimit, 2);

            //playlist items
            TextBlock tbPlaylistItems = new TextBlock();
            tbPlaylistItems.FontSize = 12;
            tbPlaylistItems.FontWeight = FontWeights.Normal;
            tbPlaylistItems.VerticalAlignment = VerticalAlignment.Center;
            tbPlaylistItems.HorizontalAlignment = HorizontalAlignment.Left;
            tbPlaylistItems.Margin = new Thickness(10, 0, 0, 0);
            tbPlaylistItems.Text = "Max menu items:";

            txtBxPlaylistItems = new NumberOnlyTextBox();
            txtBxPlaylistItems.Width = 50;
            txtBxPlaylistItems.VerticalAlignment = VerticalAlignment.Center;
            txtBxPlaylistItems.HorizontalAlignment = HorizontalAlignment.Left;
            // Shares the volume box's handler, which only enables Apply, so edits here also count
            // as unsaved changes.
            txtBxPlaylistItems.TextChanged += new TextChangedEventHandler(txtBxVolumeStep_TextChanged);
            // Four characters allow values up to 9999.
            txtBxPlaylistItems.MaxLength = 4;
            txtBxPlaylistItems.Margin = new Thickness(16, 0, 0, 0);

            StackPanel spMaxItems = new StackPanel();
            spMaxItems.Orientation = Orientation.Horizontal;
            spMaxItems.VerticalAlignment = VerticalAlignment.Center;
            spMaxItems.HorizontalAlignment = HorizontalAlignment.Left;
            spMaxItems.Children.Add(tbPlaylistItems);
            spMaxItems.Children.Add(txtBxPlaylistItems);
            grid.Children.Add(spMaxItems);
            Grid.SetRow(spMaxItems, 6);
            Grid.SetColumnSpan(spMaxItems, 2);

            //playlist directory
            TextBlock tbPlaylistDir = new TextBlock();
            tbPlaylistDir.FontSize = 12;
            tbPlaylistDir.FontWeight = FontWeights.Bold;
            tbPlaylistDir.VerticalAlignment = VerticalAlignment.Center;
            tbPlaylistDir.HorizontalAlignment = HorizontalAlignment.Left;
            tbPlaylistDir.Margin = new Thickness(0);
            tbPlaylistDir.Text = "Playlist directory";
            grid.Children.Add(tbPlaylistDir);
            Grid.SetRow(tbPlaylistDir, 8);
            Grid.SetColumnSpan(tbPlaylistDir, 2);

            Label playlistTypes = new Label();
            playlistTypes.FontSize = 12;
            playlistTypes.Content = "Supported types: m3u, wpl";
            playlistTypes.HorizontalAlignment = HorizontalAlignment.Left;
            playlistTypes.VerticalAlignment = VerticalAlignment.Center;
            playlistTypes.Margin = new Thickness(6, 0, 0, 0);
            grid.Children.Add(playlistTypes);
            Grid.SetRow(playlistTypes, 9);
            Grid.SetColumnSpan(playlistTypes, 2);

            //playlist directory set button
            System.Windows.Controls.Button setPlaylistDirButton = new System.Windows.Controls.Button();
            setPlaylistDirButton.Width = 120;
            setPlaylistDirButton.Content = "Set directory";
            setPlaylistDirButton.Margin = new Thickness(6, 0, 0, 0);
            setPlaylistDirButton.VerticalAlignment = VerticalAlignment.Center;
            setPlaylistDirButton.HorizontalAlignment = HorizontalAlignment.Left;
            setPlaylistDirButton.Click += new RoutedEventHandler(btnSetPlaylistDir_Click);
            grid.Children.Add(setPlaylistDirButton);
            Grid.SetRow(setPlaylistDirButton, 10);
            Grid.SetColumnSpan(setPlaylistDirButton, 2);

            //playlist directory label
            lblPlaylistDir = new Label();
            lblPlaylistDir.FontSize = 12;
            lblPlaylistDir.HorizontalAlignment = HorizontalAlignment.Left;
            lblPlaylistDir.VerticalAlignment = VerticalAlignment.Center;
            lblPlaylistDir.Margin = new Thickness(6, 0, 0, 0);
            grid.Children.Add(lblPlaylistDir);
            Grid.SetRow(lblPlaylistDir, 11);
            Grid.SetColumnSpan(lblPlaylistDir, 2);

                       

            
            //read in options
            //read in the volume step size
            String settingStr = getSettingDelegate("VolumeStepSize");
            // A missing value is written back as the default 4 at once, so the store holds it even
            // if the dialog is then cancelled.
            if (settingStr == null)
            {
                //set the default value
                saveSettingDelegate("VolumeStepSize", "4");
                settingStr = "4";
            }
            txtBxVolumeStep.Text = settingStr;
            String volumeStepStr = settingStr;


            //read in max number of playlist items
            settingStr = getSettingDelegate("MaxPlaylistItems");
            // Uses the same pattern as the volume step, with a default of 512 that is saved
            // immediately.
            if (settingStr == null)
            {
                //set the default value
                settingStr = "512";
                saveSettingDelegate("MaxPlaylistItems", settingStr);
            }
            txtBxPlaylistItems.Text = settingStr;

            //read in the playlist directory
            settingStr = getSettingDelegate("PlaylistDir");
            // No default is stored for the directory; the placeholder text is only displayed.
            if (settingStr == null)
            {
                lblPlaylistDir.Content = "No playlist directory is set";
            }
            else
            {
                lblPlaylistDir.Content = settingStr;
            }

            //set the check box
            settingStr = getSettingDelegate("LimitMenuItems");
            // Only the exact string "true" turns the limit on. A missing or different value clears
            // the check box and disables the item count. For example, a null setting unchecks the
            // box that was set to true above, which raises Unchecked and enables Apply.
            if (settingStr == "true") txtBxPlaylistItems.IsEnabled = true;
            else txtBxPlaylistItems.IsEnabled = false;
            checkBoxMenuLimit.IsChecked = settingStr=="true";
            txtBxVolumeStep.Text = volumeStepStr;
        }

        /// <summary>
        /// Handles both number boxes, and marks the dialog as changed without looking at the text.
        /// </summary>
        private void txtBxVolumeStep_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ApplyButtonEnabled = true;
        }

        /// <summary>
        /// Turning the limit on makes the item count editable again.
        /// </summary>
        private void CheckBoxMenuLimit_Checked(object sender, RoutedEventArgs e)
        {
            if (checkBoxMenuLimit.IsChecked == true)
            {
                this.ApplyButtonEnabled = true;
                txtBxPlaylistItems.IsEnabled = true;
            }
        }

        /// <summary>
        /// While the box is unchecked the count field is disabled, but ApplyChanges still validates
        /// and saves its value.
        /// </summary>
        private void CheckBoxMenuLimit_UnChecked(object sender, RoutedEventArgs e)
        {
            if (checkBoxMenuLimit.IsChecked == false)
            {
                this.ApplyButtonEnabled = true;
                txtBxPlaylistItems.IsEnabled = false;
            }
        }

        /// <summary>
        /// Only updates the label and enables Apply. ApplyChanges saves the directory later, so
        /// Cancel discards a folder picked here.
        /// </summary>
        private void btnSetPlaylistDir_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderDialog.ShowNewFolderButton = false;
            folderDialog.RootFolder = Environment.SpecialFolder.MyComputer;

            // Reads the stored value, not the label, so a folder that was picked but not yet
            // applied is not preselected next time.
            String playlistDir = getSettingDelegate("PlaylistDir");
            //set default selected folder if a playlist folder has already been set
            if (playlistDir != null)
            {
                // A stored path that no longer exists leaves SelectedPath at the dialog's default.
                if (Directory.Exists(playlistDir))
                {
                    folderDialog.SelectedPath = playlistDir;
                }
            }
            else
            {
                folderDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            }
            folderDialog.Description = "Select the directory that holds your playlists:";
            
            // If the folder dialog is dismissed any other way, the label and Apply state are left
            // unchanged.
            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                lblPlaylistDir.Content = folderDialog.SelectedPath;
                this.ApplyButtonEnabled = true;
            }
        }


       


        /// <summary>
        /// Hnadles the OK button
        /// </summary>
        private void WMPDialog_OkButtonClicked(object sender, RoutedEventArgs e)
        {
            // When validation fails the dialog stays open; the warning has already told the user
            // which value to correct.
            if (ApplyChanges())
            {
                this.DialogResult = true;
                this.Close();
            }
        }


        /// <summary>
        /// Handles the cancel button
        /// </summary>
        private void WMPDialog_CancelButtonClicked(object sender, RoutedEventArgs e)
        {
            //ask confirmation of cancel is changes have not been applied
            if (this.ApplyButtonEnabled == true)
            {
                MessageBoxResult result = Vectir.ControlLib.Controls.VectirMessageBoxes.ShowWarningYesNo("There are unsaved changes on the dialog. Are you sure you wish to cancel?");
                if (result == MessageBoxResult.Yes)
                {
                    this.DialogResult = false;
                    this.Close();
                }
                else
                {
                    //do nothing - back to dialog
                }
            }
            else
            {
                this.Close();
            }
            
        }

        /// <summary>
        /// Handles the apply button 
        /// </summary>
        private void WMPDialog_ApplyButtonClicked(object sender, RoutedEventArgs e)
        {
            // The result is ignored. On failure a warning has already been shown, and Apply stays
            // enabled.
            ApplyChanges();
        }


        /// <summary>
        /// Applies the options protected
        /// </summary>
        private bool ApplyChanges()
        {
            // Checks the volume step first, and checks the item count only if the step passed, so
            // each call shows at most one warning. The numeric settings are saved only when both
            // pass; then Apply is disabled and true is returned.
            bool success = true;

            //check the volume step size
            int value;
            if (txtBxVolumeStep.Text.Length == 0)
            {
                success = false;
                value = 0;
            }
            else
            {
                // TryParse leaves value at 0 when parsing fails, so non-numeric text is caught by
                // the range check below. For example, "0" and "abc" give 0 and fail, "11" fails,
                // and "7" passes.
                int.TryParse(txtBxVolumeStep.Text, out value);
            }

            if (value > 10 || value < 1 || success == false)
            {
                Vectir.ControlLib.Controls.VectirMessageBoxes.ShowWarning("Please enter a volume step size between 1 and 10");
                success = false;
            }

            //read in the playlist directory
            if (lblPlaylistDir.Content != null && lblPlaylistDir.Content.ToString().Length > 0 && lblPlaylistDir.Content.ToString() != "No playlist directory is set")
            {
                // The directory is written before the numeric checks, whatever their outcome,
                // unless the label still shows the placeholder.
                saveSettingDelegate("PlaylistDir", lblPlaylistDir.Content.ToString());
            }
          


            int plItems = 0;
            // Skipped when the volume step has already failed, so only one warning appears.
            if (success)
            {
                if (txtBxPlaylistItems.Text.Length == 0)
                {
                    success = false;
                    plItems = 0;
                }
                else
                {
                    // For example, "0", "0000" and non-numeric text all leave 0 and fail, while
                    // "512" passes. The only upper limit is the four-character box.
                    int.TryParse(txtBxPlaylistItems.Text, out plItems);
                }

                if (plItems < 1 || success == false)
                {
                    Vectir.ControlLib.Controls.VectirMessageBoxes.ShowWarning("Please enter a value greater than 0 for 'Max playlist data source items'");
                    success = false;
                }
            }

            if (success == true)
            {                
                // Values are saved in parsed form, so an entry of "07" is stored as "7".
                saveSettingDelegate("VolumeStepSize", value.ToString());
                saveSettingDelegate("MaxPlaylistItems", plItems.ToString());

                // IsChecked is a nullable bool, and only true saves "true".
                if (checkBoxMenuLimit.IsChecked == true)
                {
                    saveSettingDelegate("LimitMenuItems", "true");
                    
                }
                else
                {
                    saveSettingDelegate("LimitMenuItems", "false");
                }

                this.ApplyButtonEnabled = false;
            }

            return success;
        }


        /// <summary>
        /// Gets the plugin image (local resource)
        /// </summary>
        private System.Drawing.Bitmap GetPluginImage()
        {
            //read the image from the DLL resources
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // The name must match the embedded resource exactly.
            Stream myStream = myAssembly.GetManifestResourceStream("WMPPlugin.WMP_logo.png");
            System.Drawing.Bitmap bmp;
            using (System.Drawing.Bitmap src = new System.Drawing.Bitmap(myStream))
            {
                // The image is copied into a new Bitmap so it no longer depends on the stream
                // disposed below. GDI+ otherwise needs a stream-based bitmap's stream to stay
                // open.
                bmp = new System.Drawing.Bitmap(src);
            }
            myStream.Dispose();
            return bmp;
        }




        


    }
}
