/*
 * Builds the plugin's settings dialog in code on top of PluginDialog. The constructor fills in the
 * about details, then builds an Options tab with two numeric boxes. Their values are loaded
 * through the get delegate, and defaults of 4 and 512 are written back when a setting is missing.
 * Any edit enables Apply, and ApplyButtonEnabled doubles as the unsaved-changes flag. Apply and OK
 * validate both values and save them through the save delegate, with OK closing only on success;
 * Cancel asks for confirmation while changes are unsaved.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Vectir.ControlLib.Controls;
using VectirInterface;

namespace iTunesPlugin
{
    /// <summary>
    /// Interaction logic for ITunesDialog.xaml
    /// </summary>
    public partial class ITunesDialog : PluginDialog
    {
        private TabItem optionsTab;

        private NumberOnlyTextBox txtBxVolumeStep;
        private NumberOnlyTextBox txtBxPlaylistItems;

        /// <summary>
        /// Reads a setting by key; the code treats a null result as "not yet stored".
        /// </summary>
        private GetSettingDelegate getSettingDelegate;
        /// <summary>
        /// Called both when InitOptionsTab writes defaults and when ApplyChanges saves valid input.
        /// </summary>
        private SaveDialogSettingDelegate saveSettingDelegate;

        // Delegates
        public delegate void SaveDialogSettingDelegate(string key, string value);

        public ITunesDialog(GetSettingDelegate getSettingDlgt, SaveDialogSettingDelegate saveSettingDlgt)
        {
            getSettingDelegate = getSettingDlgt;
            saveSettingDelegate = saveSettingDlgt;

            Title = "iTunes plugin";
            PluginName = "iTunes plugin";

            Assembly currentAssem = Assembly.GetExecutingAssembly();
            Version version = currentAssem.GetName().Version;
            PluginVersion = version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString();
            BuildDate = iTunes.GetBuildDateTime();
            DeveloperName = "Zenrimex Technology";

            PluginImage = GetPluginImage();

            Hyperlink visitWebsiteLink = new Hyperlink(new Run("www.remote-control.example"));
            visitWebsiteLink.NavigateUri = new Uri("http://www.remote-control.example");
            Link = visitWebsiteLink;

            // This must run after both delegates are assigned, because building the tab reads
            // settings and may save defaults.
            InitOptionsTab();

            OkButtonClicked += new RoutedEventHandler(ITunesDialog_OkButtonClicked);
            CancelButtonClicked += new RoutedEventHandler(ITunesDialog_CancelButtonClicked);
            ApplyButtonClicked += new RoutedEventHandler(ITunesDialog_ApplyButtonClicked);

            // Setting the text boxes' Text in InitOptionsTab raises TextChanged, which turns Apply
            // on. Resetting it here stops the dialog from opening as if it had unsaved changes,
            // which would make Cancel prompt straight away.
            ApplyButtonEnabled = false;
        }

        private void InitOptionsTab()
        {
            optionsTab = new TabItem();
            optionsTab.Padding = new Thickness(0);
            optionsTab.Header = "Options";
            PluginTabControl.Items.Add(optionsTab);

            // Rows 0 and 4 hold the Volume and Playlists headings, and rows 2 and 5 hold their
            // inputs. The small fixed-height rows between them act as spacing.
            Grid grid = new Grid();
            grid.Margin = new Thickness(20);

            // Grid Rows
            RowDefinition row0 = new RowDefinition();
            row0.Height = new GridLength(20);

            RowDefinition row1 = new RowDefinition();
            row1.Height = new GridLength(1);

            RowDefinition row2 = new RowDefinition();
            row2.Height = new GridLength(30);

            RowDefinition row3 = new RowDefinition();
            row3.Height = new GridLength(10);

            RowDefinition row4 = new RowDefinition();
            row4.Height = new GridLength(25);

            RowDefinition row5 = new RowDefinition();
            row5.Height = new GridLength(20);

            RowDefinition row6 = new RowDefinition();
            row6.Height = new GridLength(30);

            RowDefinition row7 = new RowDefinition();
            row7.Height = new GridLength(20);

            grid.RowDefinitions.Add(row0);
            grid.RowDefinitions.Add(row1);
            grid.RowDefinitions.Add(row2);
            grid.RowDefinitions.Add(row3);
            grid.RowDefinitions.Add(row4);
            grid.RowDefinitions.Add(row5);
            grid.RowDefinitions.Add(row6);
            grid.RowDefinitions.Add(row7);

            optionsTab.Content = grid;

            //Grid Columns
            ColumnDefinition col0 = new ColumnDefinition();
            // The first column is a fixed 120 px for labels, and the second keeps the default star
            // width and takes the remaining space.
            col0.Width = new GridLength(120);

            ColumnDefinition col1 = new ColumnDefinition();

            grid.ColumnDefinitions.Add(col0);
            grid.ColumnDefinitions.Add(col1);

            // *** Options Tab ***
            // Volume section
            TextBlock volumeField = new TextBlock();
            volumeField.FontSize = 12;
            volumeField.FontWeight = FontWeights.Bold;
            volumeField.VerticalAlignment = VerticalAlignment.Center;
            volumeField.HorizontalAlignment = HorizontalAlignment.Left;
            volumeField.Margin = new Thickness(0);
            volumeField.Text = "Volume";
            grid.Children.Add(volumeField);
            Grid.SetRow(volumeField, 0);
            Grid.SetColumnSpan(volumeField, 2);

            TextBlock volumeStepSizeField = new TextBlock();
            volumeStepSizeField.FontSize = 12;
            volumeStepSizeField.FontWeight = FontWeights.Normal;
            volumeStepSizeField.VerticalAlignment = VerticalAlignment.Center;
            volumeStepSizeField.HorizontalAlignment = HorizontalAlignment.Left;
            volumeStepSizeField.Margin = new Thickness(10, 0, 0, 0);
            volumeStepSizeField.Text = "Volume step size:";
            grid.Children.Add(volumeStepSizeField);
            Grid.SetRow(volumeStepSizeField, 2);
            Grid.SetColumnSpan(volumeStepSizeField, 1);

            //Edit Box
            txtBxVolumeStep = new NumberOnlyTextBox();
            txtBxVolumeStep.Width = 40;
            txtBxVolumeStep.VerticalAlignment = VerticalAlignment.Center;
            txtBxVolumeStep.HorizontalAlignment = HorizontalAlignment.Left;
            txtBxVolumeStep.TextChanged += new TextChangedEventHandler(txtBxVolumeStep_TextChanged);
            // Two digits allow values up to 99; the 1–10 range is enforced only in ApplyChanges.
            txtBxVolumeStep.MaxLength = 2;

            TextBlock rangeField = new TextBlock();
            rangeField.FontSize = 12;
            rangeField.FontWeight = FontWeights.Normal;
            rangeField.VerticalAlignment = VerticalAlignment.Center;
            rangeField.HorizontalAlignment = HorizontalAlignment.Left;
            rangeField.Margin = new Thickness(6, 0, 0, 0);
            rangeField.Text = "(1-10)";

            StackPanel sp = new StackPanel();
            sp.Orientation = Orientation.Horizontal;
            sp.VerticalAlignment = VerticalAlignment.Center;
            sp.HorizontalAlignment = HorizontalAlignment.Left;
            sp.Children.Add(txtBxVolumeStep);
            sp.Children.Add(rangeField);
            grid.Children.Add(sp);
            Grid.SetRow(sp, 2);
            Grid.SetColumn(sp, 2);

            // Playlist section
            TextBlock playlistField = new TextBlock();
            playlistField.FontSize = 12;
            playlistField.FontWeight = FontWeights.Bold;
            playlistField.VerticalAlignment = VerticalAlignment.Center;
            playlistField.HorizontalAlignment = HorizontalAlignment.Left;
            playlistField.Margin = new Thickness(0);
            playlistField.Text = "Playlists";
            grid.Children.Add(playlistField);
            Grid.SetRow(playlistField, 4);
            Grid.SetColumnSpan(playlistField, 2);

            TextBlock playlistItemsField = new TextBlock();
            playlistItemsField.FontSize = 12;
            playlistItemsField.FontWeight = FontWeights.Normal;
            playlistItemsField.VerticalAlignment = VerticalAlignment.Center;
            playlistItemsField.HorizontalAlignment = HorizontalAlignment.Left;
            playlistItemsField.Margin = new Thickness(10, 0, 0, 0);
            playlistItemsField.Text = "Max playlist data source items:";

            //Edit Box
            txtBxPlaylistItems = new NumberOnlyTextBox();
            txtBxPlaylistItems.Width = 50;
            txtBxPlaylistItems.VerticalAlignment = VerticalAlignment.Center;
            txtBxPlaylistItems.HorizontalAlignment = HorizontalAlignment.Left;
            // Both boxes share this handler, which only marks the dialog as having unsaved
            // changes.
            txtBxPlaylistItems.TextChanged += new TextChangedEventHandler(txtBxVolumeStep_TextChanged);
            // Four digits cap the entry at 9999.
            txtBxPlaylistItems.MaxLength = 4;
            txtBxPlaylistItems.Margin = new Thickness(16, 0, 0, 0);

            StackPanel sp2 = new StackPanel();
            sp2.Orientation = Orientation.Horizontal;
            sp2.VerticalAlignment = VerticalAlignment.Center;
            sp2.HorizontalAlignment = HorizontalAlignment.Left;
            sp2.Children.Add(playlistItemsField);
            sp2.Children.Add(txtBxPlaylistItems);
            grid.Children.Add(sp2);
            Grid.SetRow(sp2, 5);
            // The label and box share one StackPanel spanning both columns, so this row does not
            // follow the 120 px label column.
            Grid.SetColumnSpan(sp2, 2);

            //Setup data
            string volumeStepSetting = getSettingDelegate("VolumeStepSize");
            if (volumeStepSetting == null)
            {
                volumeStepSetting = "4";
                saveSettingDelegate("VolumeStepSize", volumeStepSetting);
            }
            txtBxVolumeStep.Text = volumeStepSetting;

            string playlistItemSetting = getSettingDelegate("MaxPlaylistItems");
            if (playlistItemSetting == null)
            {
                playlistItemSetting = "512";
                saveSettingDelegate("MaxPlaylistItems", playlistItemSetting);
            }
            txtBxPlaylistItems.Text = playlistItemSetting;            

            txtBxVolumeStep.Text = volumeStepSetting;        
        }

        private void txtBxVolumeStep_TextChanged(object sender, TextChangedEventArgs e)
        {                        
            // Any edit, even typing back the saved value, counts as an unsaved change until
            // ApplyChanges succeeds.
            ApplyButtonEnabled = true;
        }

        void ITunesDialog_OkButtonClicked(object sender, RoutedEventArgs e)
        {
            // If validation fails, a warning has already been shown and the dialog stays open.
            if (ApplyChanges())
                Close();
        }

        void ITunesDialog_CancelButtonClicked(object sender, RoutedEventArgs e)
        {
            // If the apply button is enabled, we have unsaved information
            if (ApplyButtonEnabled)
            {
                // Ask user if sure, else keep open
                if (VectirMessageBoxes.ShowWarningYesNo("There are unsaved changes on the dialog. Are you sure you wish to cancel?") == MessageBoxResult.Yes)
                {
                    // DialogResult is set only when the user confirms discarding changes; the
                    // plain close below leaves it untouched.
                    DialogResult = false;
                    Close();
                }
            }                
            else
            {
                Close();
            }
        }

        void ITunesDialog_ApplyButtonClicked(object sender, RoutedEventArgs e)
        {
            ApplyChanges();
        }

        /// <summary>
        /// Validates the volume step first and checks the playlist item count only if that passes,
        /// so at most one warning is shown per call. A failed TryParse leaves 0, which then fails
        /// the range check. Settings are saved as the parsed integers, so "04" is stored as "4".
        /// </summary>
        private bool ApplyChanges()
        {
            bool valid = true;

            // Check volume step size
            int volStepValue = 0;
            if (txtBxVolumeStep.Text.Length == 0)
                valid = false;
            else
                int.TryParse(txtBxVolumeStep.Text, out volStepValue);
            
            // Empty text has already cleared valid, so it reaches this warning even though
            // volStepValue is still 0.
            if (volStepValue > 10 || volStepValue < 1 || valid == false)
            {
                VectirMessageBoxes.ShowWarning("Please enter a volume step size between 1 and 10");
                valid = false;
            }

            // Check Max Playlist data entries
            int maxPlaylistItemsValue =0;
            if (valid)
            {
                if (txtBxPlaylistItems.Text.Length == 0)
                    valid = false;
                else
                    int.TryParse(txtBxPlaylistItems.Text, out maxPlaylistItemsValue);

                // Only the lower bound is checked; the upper bound comes from the box's MaxLength
                // of 4.
                if (maxPlaylistItemsValue < 1 || valid == false)
                {
                    VectirMessageBoxes.ShowWarning("Please enter a value greater than 0 for 'Max playlist data source items'");
                    valid = false;
                }
            }
                        
            if (valid)
            {
                // Save our settings                                
                saveSettingDelegate("VolumeStepSize", volStepValue.ToString());
                // Both settings are written together and only when both are valid, so a half-valid
                // dialog saves nothing.
                saveSettingDelegate("MaxPlaylistItems", maxPlaylistItemsValue.ToString());

                // Clearing the flag lets Cancel close without prompting after a successful apply.
                ApplyButtonEnabled = false;
            }            

            return valid;
        }

        private System.Drawing.Bitmap GetPluginImage()
        {
            Assembly currentAssem = Assembly.GetExecutingAssembly();
            // The image is read from an embedded resource, so the resource name must match the
            // project's default namespace and the file's path.
            System.IO.Stream myStream = currentAssem.GetManifestResourceStream("iTunesPlugin.Resources.iTunes48x48.png");
            System.Drawing.Bitmap image;
            // A GDI+ bitmap built from a stream needs that stream for its lifetime, so a copy is
            // made. This lets the source bitmap and the stream be released here.
            using (System.Drawing.Bitmap source = new System.Drawing.Bitmap(myStream))
                image = new System.Drawing.Bitmap(source);
            myStream.Dispose();
            return image;
        }
    }
}
