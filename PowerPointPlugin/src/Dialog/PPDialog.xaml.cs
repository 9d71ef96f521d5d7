/*
 * Builds the plugin's settings dialog in code: it fills in the plugin info and adds an Options tab
 * for choosing the presentation directory. The current directory is read through the host's
 * get-setting delegate and written back through the save-setting delegate. The
 * presentationDirChanged flag and ApplyButtonEnabled form shared state. A confirmed folder pick
 * sets both, ApplyChanges clears both, and Cancel checks ApplyButtonEnabled to decide whether to
 * warn about unsaved changes. The constructor must store the delegates before InitOptionsTab runs,
 * because that method reads the stored path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using Vectir.ControlLib.Controls;

using VectirInterface;

namespace PowerPointPlugin.Dialog
{
    /// <summary>
    /// Interaction logic for PPDialog.xaml
    /// </summary>
    public partial class PPDialog : PluginDialog
    {
        private TabItem optionsTab;
        private TextBlock presentationPath;
        private Button btnSetPath;

        private VectirInterface.GetSettingDelegate getSettingDelegate;
        private VectirInterface.SaveSettingDelegate saveSettingDelegate;

        /// <summary>
        /// True only between a confirmed folder pick and the next ApplyChanges; it decides whether
        /// anything gets saved.
        /// </summary>
        private bool presentationDirChanged;

        public PPDialog(VectirInterface.GetSettingDelegate getSettingDlgt, VectirInterface.SaveSettingDelegate saveSettingDlgt,
            bool ppAvailable)
        {
            // Stored first because InitOptionsTab calls getSettingDelegate; invoking it while
            // still null would throw NullReferenceException.
            this.getSettingDelegate = getSettingDlgt;
            this.saveSettingDelegate = saveSettingDlgt;


            this.Title = "PowerPoint plugin";
            this.PluginName = "PowerPoint plugin";
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            System.Version version = asm.GetName().Version;

            this.PluginVersion = version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString();
            // Taken from the assembly file's last-write time on disk, so copying or touching the
            // DLL changes the date shown.
            this.BuildDate = PluginInterface.GetBuildDateTime();
            this.DeveloperName = "Zenrimex Technology";
            Hyperlink link = new System.Windows.Documents.Hyperlink(new Run("www.remote-vendor.example"));
            link.NavigateUri = new Uri("http://www.remote-vendor.example");
            this.Link = link;
            this.PluginImage = this.GetPluginImage();

            // ppAvailable comes from the registry check in PluginInterface; the dialog still opens
            // without PowerPoint and only shows this notice.
            if (!ppAvailable)
            {
                this.CustomInfo = "PowerPoint could not be detected!";
            }

            InitOptionsTab();
            presentationDirChanged = false;
            // Events
            this.OkButtonClicked += PPDialog_OkButtonClicked;
            this.CancelButtonClicked += PPDialog_CancelButtonClicked;
            this.ApplyButtonClicked += PPDialog_ApplyButtonClicked;

            // Starts disabled so that closing an untouched dialog with Cancel does not prompt.
            this.ApplyButtonEnabled = false;
            
        }

        /// <summary>
        /// Preselects the stored directory only if it still exists on disk; a stored path that is
        /// gone leaves the picker's default. A null setting selects the My Computer folder path
        /// instead.
        /// </summary>
        private void btnSetPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.Description = "Select a folder that holds your PowerPoint presentations:";
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
            string currentDir = getSettingDelegate("PresentationPath");

            if (currentDir != null)
            {
                if (Directory.Exists(currentDir))
                {
                    folderBrowserDialog.SelectedPath = currentDir;
                }
            }
            else
            {
                folderBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            }
            
            // Only a confirmed pick marks a change; the label text is updated for display, and
            // nothing is saved until ApplyChanges runs.
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                presentationDirChanged = true;
                this.ApplyButtonEnabled = true;
                presentationPath.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// With no pending change, ApplyChanges only resets the flags, so OK then behaves like a
        /// plain close.
        /// </summary>
        private void PPDialog_OkButtonClicked(object sender, RoutedEventArgs e)
        {
            ApplyChanges();
            this.Close();
        }

        /// <summary>
        /// Apply being enabled means a picked directory is unsaved. Answering No keeps the dialog
        /// open with the change still pending.
        /// </summary>
        private void PPDialog_CancelButtonClicked(object sender, RoutedEventArgs e)
        {
            if (this.ApplyButtonEnabled)
            {
                if (VectirMessageBoxes.ShowWarningYesNo("There are unsaved changes on the dialog. Are you sure you wish to cancel?") == MessageBoxResult.Yes)
                {
                    DialogResult = false;
                    Close();
                }
            }
            else 
            {
                this.Close();
            }
        }

        private void PPDialog_ApplyButtonClicked(object sender, RoutedEventArgs e)
        {
            ApplyChanges();
        }

        /// <summary>
        /// Saves the trimmed label text only when a folder was picked, then clears both flags
        /// whatever happened. This means a second Apply writes nothing until another pick. The "Not
        /// set" placeholder can never be saved, because the flag is only set after a pick replaces
        /// the text.
        /// </summary>
        private void ApplyChanges()
        {
            if (presentationDirChanged)
            {
                saveSettingDelegate("PresentationPath", presentationPath.Text.Trim());
                
            }

            presentationDirChanged = false;
            this.ApplyButtonEnabled = false;
        }

        /// <summary>
        /// Lays out a 4-row, 2-column grid with row heights 10, 20, 20 and 30 and a 200-wide first
        /// column. Row 0 is only spacing. The label goes in row 1, the path text spans both columns
        /// of row 2, and the button sits in row 3.
        /// </summary>
        private void InitOptionsTab()
        {
            optionsTab = new TabItem();
            optionsTab.Padding = new Thickness(0);
            optionsTab.Header = "Options";
            PluginTabControl.Items.Add(optionsTab);

            Grid grid = new Grid();
            optionsTab.Content = grid;

            grid.Margin = new Thickness(10);

            RowDefinition row1 = new RowDefinition();
            row1.Height = new GridLength(10);

            RowDefinition row2 = new RowDefinition();
            row2.Height = new GridLength(20);

            RowDefinition row3 = new RowDefinition();
            row3.Height = new GridLength(20);

            RowDefinition row4 = new RowDefinition();
            row4.Height = new GridLength(30);

            grid.RowDefinitions.Add(row1);
            grid.RowDefinitions.Add(row2);
            grid.RowDefinitions.Add(row3);
            grid.RowDefinitions.Add(row4);

            ColumnDefinition col1 = new ColumnDefinition();
            col1.Width = new GridLength(200);

            ColumnDefinition col2 = new ColumnDefinition();

            grid.ColumnDefinitions.Add(col1);
            grid.ColumnDefinitions.Add(col2);

            TextBlock label = new TextBlock();
            label.FontSize = 12;
            label.FontWeight = FontWeights.Bold;
            label.VerticalAlignment = VerticalAlignment.Center;
            label.HorizontalAlignment = HorizontalAlignment.Left;
            label.Text = "Presentation directory";

            grid.Children.Add(label);

            Grid.SetRow(label, 1);
            Grid.SetColumn(label, 0);

            presentationPath = new TextBlock();
            presentationPath.FontSize = 10;
            presentationPath.Margin = new Thickness(10,0,0,0);
            presentationPath.FontWeight = FontWeights.Normal;
            presentationPath.VerticalAlignment = VerticalAlignment.Center;
            presentationPath.HorizontalAlignment = HorizontalAlignment.Left;
            presentationPath.TextWrapping = TextWrapping.Wrap;

            // A null setting means no directory has been chosen yet, so a placeholder is shown
            // instead.
            string presDir = getSettingDelegate("PresentationPath");
            if (presDir == null)
            {
                presentationPath.Text = "Not set";
            }
            else {
                presentationPath.Text = presDir;
            }
            
            grid.Children.Add(presentationPath);

            Grid.SetRow(presentationPath, 2);
            // Spans both columns so that long paths can wrap across the full width rather than the
            // 200-wide first column.
            Grid.SetColumnSpan(presentationPath, 2);

            btnSetPath = new Button();
            btnSetPath.Content = "Set directory";
            btnSetPath.Width = 120;
            btnSetPath.VerticalAlignment = VerticalAlignment.Center;
            btnSetPath.HorizontalAlignment = HorizontalAlignment.Left;
            btnSetPath.Margin = new Thickness(10, 0, 0, 0);

            btnSetPath.Click += btnSetPath_Click;

            grid.Children.Add(btnSetPath);

            Grid.SetRow(btnSetPath, 3);
        }
        /// <summary>
        /// Loads the logo from an embedded resource whose manifest name must match the project's
        /// default namespace plus the file name. If the name does not match,
        /// GetManifestResourceStream returns null and the Bitmap constructor throws.
        /// </summary>
        private System.Drawing.Bitmap GetPluginImage() {
             System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            Stream imageStream = asm.GetManifestResourceStream("PowerPointPlugin.logo_powerpoint.png");
            System.Drawing.Bitmap pluginImage = new System.Drawing.Bitmap(imageStream);
            return pluginImage;
        }
    }
}
