/*
 * Builds a three-tab plugin dialog entirely in code. The status tab has an online/offline label
 * and a read-only log, the settings tab has two LED blink check boxes, and the device info tab has
 * firmware fields. The host pushes state in through DeviceOnline, SetDeviceInfo, UpdateLogText and
 * the TxBlink/RxBlink setters. Toggling a check box enables Apply. Apply, or OK with pending
 * changes, writes both blink settings through the save delegate as "true"/"false" strings and
 * disables Apply again. Cancel asks for confirmation while changes are pending.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Vectir.ControlLib.Controls;
using VectirInterface;
using USBUIRT.Control;

namespace USBUIRT.Dialog
{
    public partial class UsbuirtDialog : PluginDialog
    {
        /// <summary>
        /// Callback the dialog uses to persist a setting as a key/value string pair; ApplyChanges
        /// calls it with the keys "RxBlink" and "TxBlink".
        /// </summary>
        public delegate void SaveDialogSettingDelegate(string key, string value);

        private TabItem statusTab;
        private TabItem settingsTab;
        private TabItem deviceInfoTab;

        private CheckBox checkBxTxBlink;
        private CheckBox checkBxRxBlink;

        /// <summary>
        /// Value labels on the device info tab. They read "Unknown" until SetDeviceInfo fills them,
        /// and they are reset to "Unknown" whenever DeviceOnline is set to false.
        /// </summary>
        private Label lblFWProtocol;
        private Label lblFWVersion;
        private Label lblFWDate;

        private GetSettingDelegate getSettingDelegate;
        private SaveDialogSettingDelegate saveSettingDelegate;

        private Label lblStatus;
        private bool deviceOnline;

        /// <summary>
        /// Read-only log view; UpdateLogText replaces its whole text rather than appending to it.
        /// </summary>
        private TextBox txtBoxLog;

        /// <summary>
        /// saveSettingDlgt is invoked without a null check by ApplyChanges, so it must be non-null
        /// before Apply or OK is used with pending changes.
        /// </summary>
        public UsbuirtDialog(GetSettingDelegate getSettingDlgt, SaveDialogSettingDelegate saveSettingDlgt)
        {
            this.getSettingDelegate = getSettingDlgt;
            this.saveSettingDelegate = saveSettingDlgt;

            this.Title = "USB-UIRT plugin";

            this.PluginName = "USB-UIRT plugin";
            var Executing_Assembly = System.Reflection.Assembly.GetExecutingAssembly();
            Version version = Executing_Assembly.GetName().Version;
            this.PluginVersion = version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString();
            this.BuildDate = USBUIRTPlugin.GetBuildDateTime();
            this.DeveloperName = "Sample Software";
            this.PluginImage = GetPluginImage();
            Hyperlink link1 = new Hyperlink(new System.Windows.Documents.Run ("www.plugin-vendor.example"));
            link1.NavigateUri = new Uri ("http://www.plugin-vendor.example");
            this.Link = link1;

            // The status tab must be built first because it sets DeviceOnline = false, and that
            // setter copes with the device info labels not existing yet, since InitDeviceInfoTab
            // runs last. This call order is also the order in which the tabs appear.
            InitStatusTab();
            InitSettingsTab();
            InitDeviceInfoTab();

            OkButtonClicked += new RoutedEventHandler(Dialog_OkButtonClicked);
            CancelButtonClicked += new RoutedEventHandler(Dialog_CancelButtonClicked);
            ApplyButtonClicked += new RoutedEventHandler(Dialog_ApplyButtonClicked);

            // Starts with no pending changes. A later TxBlink or RxBlink assignment that changes a
            // box raises its Checked/Unchecked handler, which turns Apply back on.
            ApplyButtonEnabled = false;
        }

        #region "Dialog creation"
        private void InitStatusTab()
        {
            statusTab = new TabItem();
            statusTab.Padding = new Thickness(0.0);
            statusTab.Header = "Status";
            PluginTabControl.Items.Add(statusTab);

            Grid statusGrid = new Grid();
            statusTab.Content = statusGrid;
            statusGrid.Margin = new Thickness(10);

            // Row 0 (30 px) holds the status label and row 1 is a 10 px gap. Row 2 has no fixed
            // height, so it takes the remaining space for the log.
            RowDefinition statusRow1 = new RowDefinition();
            statusRow1.Height = new GridLength(30.0);
            RowDefinition statusRow2 = new RowDefinition();
            statusRow2.Height = new GridLength(10.0);
            RowDefinition statusRow3 = new RowDefinition();

            statusGrid.RowDefinitions.Add(statusRow1);
            statusGrid.RowDefinitions.Add(statusRow2);
            statusGrid.RowDefinitions.Add(statusRow3);

            lblStatus = new Label();
            lblStatus.FontWeight = System.Windows.FontWeights.Bold;
            lblStatus.FontSize = 14.0;
            lblStatus.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            lblStatus.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            lblStatus.Margin = new Thickness(10, 0, 0, 0);
            statusGrid.Children.Add(lblStatus);
            Grid.SetRow(lblStatus, 0);
            // Sets the initial "Offline" text. The device info labels are still null at this
            // point, which the setter checks for.
            DeviceOnline = false;

            txtBoxLog = new TextBox();
            txtBoxLog.TextWrapping = System.Windows.TextWrapping.Wrap;
            txtBoxLog.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
            txtBoxLog.IsReadOnly = true;
            Grid.SetRow(txtBoxLog, 2);
            statusGrid.Children.Add(txtBoxLog);

        }

        private void InitSettingsTab()
        {
            settingsTab = new TabItem();
            settingsTab.Padding = new Thickness(0.0);
            settingsTab.Header = "Settings";
            PluginTabControl.Items.Add(settingsTab);

            Grid settingsGrid = new Grid();
            settingsTab.Content = settingsGrid;
            settingsGrid.Margin = new Thickness(10);

            // Row 0 (30 px) holds the heading and row 1 is a 5 px gap. Rows 2 and 3 hold the
            // transmit and receive boxes.
            RowDefinition settingsRow1 = new RowDefinition();
            settingsRow1.Height = new GridLength(30.0);
            RowDefinition settingsRow2 = new RowDefinition();
            settingsRow2.Height = new GridLength(5.0);
            RowDefinition settingsRow3 = new RowDefinition();
            settingsRow3.Height = new GridLength(20.0);
            RowDefinition settingsRow4 = new RowDefinition();
            settingsRow4.Height = new GridLength(30.0);

            settingsGrid.RowDefinitions.Add(settingsRow1);
            settingsGrid.RowDefinitions.Add(settingsRow2);
            settingsGrid.RowDefinitions.Add(settingsRow3);
            settingsGrid.RowDefinitions.Add(settingsRow4);

            Label label = new Label();
            label.FontWeight = System.Windows.FontWeights.Bold;
            label.FontSize = 14.0;
            label.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            label.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            label.Margin = new Thickness(10, 0, 0, 0);
            label.Content = "LED settings";
            settingsGrid.Children.Add(label);
            Grid.SetRow(lblStatus, 0);

            checkBxTxBlink = new CheckBox();
            checkBxTxBlink.Content = "Blink on transmit";
            checkBxTxBlink.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            checkBxTxBlink.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            checkBxTxBlink.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            checkBxTxBlink.Margin = new Thickness(20, 0, 0, 0);
            // Checked and Unchecked handlers only mark the dialog dirty; the box states themselves
            // are read when ApplyChanges runs.
            checkBxTxBlink.Checked += new RoutedEventHandler(checkBxTxBlink_Checked);
            checkBxTxBlink.Unchecked += new RoutedEventHandler(checkBxTxBlink_Unchecked);
            settingsGrid.Children.Add(checkBxTxBlink);
            Grid.SetRow(checkBxTxBlink, 2);

            checkBxRxBlink = new CheckBox();
            checkBxRxBlink.Content = "Blink on receive";
            checkBxRxBlink.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            checkBxRxBlink.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            checkBxRxBlink.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            checkBxRxBlink.Margin = new Thickness(20, 0, 0, 0);
            checkBxRxBlink.Checked += new RoutedEventHandler(checkBxRxBlink_Checked);
            checkBxRxBlink.Unchecked += new RoutedEventHandler(checkBxRxBlink_Unchecked);
            settingsGrid.Children.Add(checkBxRxBlink);
            Grid.SetRow(checkBxRxBlink, 3);

        }

        private void InitDeviceInfoTab()
        {
            deviceInfoTab = new TabItem();
            deviceInfoTab.Padding = new Thickness(0.0);
            deviceInfoTab.Header = "Device Info";
            PluginTabControl.Items.Add(deviceInfoTab);

            Grid deviceInfoGrid = new Grid();
            deviceInfoTab.Content = deviceInfoGrid;
            deviceInfoGrid.Margin = new Thickness(10);

            // Three 30 px rows hold one firmware field each. Column 0 (160 px) has right-aligned
            // captions and column 1 takes the rest for left-aligned values, so captions and values
            // meet at the column boundary.
            RowDefinition rowDef1 = new RowDefinition();
            rowDef1.Height = new GridLength(30);
            RowDefinition rowDef2 = new RowDefinition();
            rowDef2.Height = new GridLength(30);
            RowDefinition rowDef3 = new RowDefinition();
            rowDef3.Height = new GridLength(30);

            deviceInfoGrid.RowDefinitions.Add(rowDef1);
            deviceInfoGrid.RowDefinitions.Add(rowDef2);
            deviceInfoGrid.RowDefinitions.Add(rowDef3);

            ColumnDefinition colDef1 = new ColumnDefinition();
            colDef1.Width = new GridLength(160);
            ColumnDefinition colDef2 = new ColumnDefinition();

            deviceInfoGrid.ColumnDefinitions.Add(colDef1);
            deviceInfoGrid.ColumnDefinitions.Add(colDef2);

            Label lbl1 = new Label();
            lbl1.FontWeight = System.Windows.FontWeights.Bold;
            lbl1.FontSize = 11.0;
            lbl1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            lbl1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            lbl1.Content = "Firmware protocol version:";
            deviceInfoGrid.Children.Add(lbl1);
            Grid.SetRow(lbl1, 0);
            Grid.SetColumn(lbl1, 0);

            lblFWProtocol = new Label();
            lblFWProtocol.FontWeight = System.Windows.FontWeights.Normal;
            lblFWProtocol.FontSize = 11.0;
            lblFWProtocol.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            lblFWProtocol.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            lblFWProtocol.Content = "Unknown";
            lblFWProtocol.Margin = new Thickness(10, 0, 0, 0);
            deviceInfoGrid.Children.Add(lblFWProtocol);
            Grid.SetRow(lblFWProtocol, 0);
            Grid.SetColumn(lblFWProtocol, 1);

            Label lbl2 = new Label();
            lbl2.FontWeight = System.Windows.FontWeights.Bold;
            lbl2.FontSize = 11.0;
            lbl2.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            lbl2.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            lbl2.Content = "Firmware version:";
            deviceInfoGrid.Children.Add(lbl2);
            Grid.SetRow(lbl2, 1);
            Grid.SetColumn(lbl2, 0);

            lblFWVersion = new Label();
            lblFWVersion.FontWeight = System.Windows.FontWeights.Normal;
            lblFWVersion.FontSize = 11.0;
            lblFWVersion.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            lblFWVersion.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            lblFWVersion.Content = "Unknown";
            lblFWVersion.Margin = new Thickness(10, 0, 0, 0);
            deviceInfoGrid.Children.Add(lblFWVersion);
            Grid.SetRow(lblFWVersion, 1);
            Grid.SetColumn(lblFWVersion, 1);

            Label lbl3 = new Label();
            lbl3.FontWeight = System.Windows.FontWeights.Bold;
            lbl3.FontSize = 11.0;
            lbl3.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            lbl3.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            lbl3.Content = "Firmware date:";
            deviceInfoGrid.Children.Add(lbl3);
            Grid.SetRow(lbl3, 2);
            Grid.SetColumn(lbl3, 0);

            lblFWDate = new Label();
            lblFWDate.FontWeight = System.Windows.FontWeights.Normal;
            lblFWDate.FontSize = 11.0;
            lblFWDate.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            lblFWDate.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            lblFWDate.Content = "Unknown";
            lblFWDate.Margin = new Thickness(10, 0, 0, 0);
            deviceInfoGrid.Children.Add(lblFWDate);
            Grid.SetRow(lblFWDate, 2);
            Grid.SetColumn(lblFWDate, 1);

        }
        #endregion

        #region "Public methods"
        /// <summary>
        /// info must not be null, and its three strings are shown as given with no formatting.
        /// Setting DeviceOnline to false afterwards puts all three labels back to "Unknown".
        /// </summary>
        public void SetDeviceInfo(DeviceInfo info)
        {
            lblFWProtocol.Content = info.FWProtocol;
            lblFWVersion.Content = info.FWVersion;
            lblFWDate.Content = info.FWDate;
        }
        #endregion

        #region "Public properties"
        /// <summary>
        /// Write-only. Setting false also resets the firmware labels, so details of a disconnected
        /// device are not left on screen. The null checks cover the call made from InitStatusTab
        /// before InitDeviceInfoTab has created those labels.
        /// </summary>
        public bool DeviceOnline
        {
            set
            {
                deviceOnline = value;
                if (deviceOnline)
                {
                    lblStatus.Content = "Online";
                }
                else
                {
                    lblStatus.Content = "Offline";
                    if (lblFWProtocol != null)
                        lblFWProtocol.Content = "Unknown";
                    if (lblFWVersion != null)
                        lblFWVersion.Content = "Unknown";
                    if (lblFWDate != null)
                        lblFWDate.Content = "Unknown";

                }
            }
        }

        /// <summary>
        /// Replaces the whole log text, then scrolls to the last line using ScrollToLine's
        /// zero-based index, e.g. three lines scroll to index 2. WPF reports -1 for LineCount when
        /// layout is not yet available, and the &gt; 0 check skips scrolling in that case.
        /// </summary>
        public void UpdateLogText(string text)
        {
            txtBoxLog.Text = text;
            if(txtBoxLog.LineCount > 0)
                txtBoxLog.ScrollToLine(txtBoxLog.LineCount - 1);
        }

        /// <summary>
        /// Write-only. Assigning a value different from the box's current state raises its Checked
        /// or Unchecked handler and so enables Apply.
        /// </summary>
        public Boolean TxBlink
        {
            set
            {
                checkBxTxBlink.IsChecked = value;
            }
        }

        public Boolean RxBlink
        {
            set
            {
                checkBxRxBlink.IsChecked = value;
            }
        }
        #endregion

        #region "Dialog messages"
        /// <summary>
        /// OK saves only when there are pending changes, then closes in either case.
        /// </summary>
        void Dialog_OkButtonClicked(object sender, RoutedEventArgs e)
        {
            if (ApplyButtonEnabled)
                ApplyChanges();
            this.Close();
        }

        /// <summary>
        /// With pending changes, Yes discards them and closes with a false result, while No leaves
        /// the dialog open with the changes intact. Without pending changes it closes directly.
        /// </summary>
        void Dialog_CancelButtonClicked(object sender, RoutedEventArgs e)
        {
            if (ApplyButtonEnabled)
            {
                if (VectirMessageBoxes.ShowWarningYesNo("There are unsaved changes on the dialog. Are you sure you wish to cancel?") == MessageBoxResult.Yes)
                {
                    this.DialogResult = false;
                    this.Close();
                }
            }
            else
                this.Close();
        }

        void Dialog_ApplyButtonClicked(object sender, RoutedEventArgs e)
        {
            ApplyChanges();
        }

        /// <summary>
        /// Writes both settings every time, whichever box changed, as the strings "true" or
        /// "false". IsChecked.Value is available here because the boxes are two-state and the
        /// setters assign plain bools.
        /// </summary>
        private void ApplyChanges()
        {
            if (checkBxRxBlink.IsChecked.Value == true)
                saveSettingDelegate("RxBlink", "true");
            else
                saveSettingDelegate("RxBlink", "false");

            if (checkBxTxBlink.IsChecked.Value == true)
                saveSettingDelegate("TxBlink", "true");
            else
                saveSettingDelegate("TxBlink", "false");

            // Clears the dirty state so that OK skips saving and Cancel closes without asking.
            ApplyButtonEnabled = false;
        }

        /// <summary>
        /// Any toggle marks the dialog dirty; toggling a box back to its saved value does not clear
        /// that state.
        /// </summary>
        void checkBxTxBlink_Checked(object sender, RoutedEventArgs e)
        {
            ApplyButtonEnabled = true;
        }

        void checkBxTxBlink_Unchecked(object sender, RoutedEventArgs e)
        {
            ApplyButtonEnabled = true;
        }

        void checkBxRxBlink_Checked(object sender, RoutedEventArgs e)
        {
            ApplyButtonEnabled = true;
        }

        void checkBxRxBlink_Unchecked(object sender, RoutedEventArgs e)
        {
            ApplyButtonEnabled = true;
        }

        #endregion

        #region "Private methods"
        /// <summary>
        /// Loads the embedded PNG by its manifest name, which is the default namespace plus the
        /// file name. If the name does not match, the stream is null and the Bitmap constructor
        /// throws. The stream is not disposed because a GDI+ Bitmap needs its source stream open
        /// for its whole lifetime.
        /// </summary>
        private System.Drawing.Bitmap GetPluginImage()
        {

            System.Reflection.Assembly Executing_Assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var imageStream = Executing_Assembly.GetManifestResourceStream(@"USBUIRT.icon-64x64.png");
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(imageStream);
            return image;
        }
        #endregion
    }
}
