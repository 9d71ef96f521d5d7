/*
 * Builds a borderless plugin dialog in code: a tab control holding an About tab, with a bottom row
 * of Ok, Cancel and Apply buttons in the same grid cell. The constructor gives the window the
 * active window as owner, calls PrepareDialog, then creates every control, so all the setters
 * below rely on that build having run. Callers fill the About rows and button captions through
 * write-only properties. Button clicks are only forwarded to public events; the dialog never
 * closes itself or sets a result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Drawing;

namespace Vectir.ControlLib.Controls
{
    /// <summary>
    /// A preset window for plugin dialogs.
    /// </summary>
    public class PluginDialog : VectirWindow
    {
        private const int BUTTON_WIDTH = 75;
        private const int BUTTON_HEIGHT = 23;
        /// <summary>
        /// Margin around each button; the button row's outer margin is twice this.
        /// </summary>
        private const int BUTTON_PADDING = 2;

        # region Controls

        private System.Windows.Controls.TabControl mainTabControl;
        private StackPanel stackButtons;
        private System.Windows.Controls.TabItem tabAbout;
        private Grid gridMain;
        private Grid gridAbout;
        private System.Windows.Controls.Image imgIcon;
        private System.Windows.Controls.TextBlock txtPluginName;
        private System.Windows.Controls.TextBlock txtDeveloperName;
        private System.Windows.Controls.TextBlock txtPluginVersion;
        private System.Windows.Controls.TextBlock txtPluginType;
        private System.Windows.Controls.TextBlock txtLink;
        private System.Windows.Documents.Hyperlink lnkSite;
        private System.Windows.Controls.TextBlock txtCustomInfo;
        private System.Windows.Controls.Button btnCancel;
        private System.Windows.Controls.Button btnApply;
        private System.Windows.Controls.Button btnOk;

        # endregion

        # region Constructors

        public PluginDialog()
            : base()
        {
            // The owner must be set for the CenterOwner startup location chosen in
            // InitializeComponent to take effect.
            Window w = Vectir.ControlLib.Utility.UI.GetActiveWindow();
            this.Owner = w;

            PrepareDialog(this);
            InitializeComponent();
        }

        /// <summary>
        /// The tab control's 34-unit bottom margin leaves a strip for the bottom-aligned button
        /// row. Buttons are added Apply, Cancel, Ok, and with right-to-left flow the first child
        /// sits rightmost, so they read Ok, Cancel, Apply from left to right. The About grid has a
        /// 60 header row (icon and name), an empty 20 spacer, five 35 rows filled in order
        /// (developer, version, build date, link, custom info), and a last row taking the rest.
        /// </summary>
        public void InitializeComponent()
        {
            this.MaximiseButtonVisible = false;
            this.MinimiseButtonVisible = false;

            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.ShowInTaskbar = false;

            this.Width = 350;
            this.Height = 350;

            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            this.gridMain = new Grid();
            this.AddChild(this.gridMain);

            this.mainTabControl = new System.Windows.Controls.TabControl();
            this.mainTabControl.Margin = new Thickness(0, 0, 0, 34);
            this.gridMain.Children.Add(mainTabControl);

            this.stackButtons = new StackPanel();
            this.stackButtons.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            this.stackButtons.Orientation = System.Windows.Controls.Orientation.Horizontal;
            this.stackButtons.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            this.stackButtons.Margin = new Thickness(BUTTON_PADDING * 2);
            this.gridMain.Children.Add(stackButtons);

            this.btnApply = new System.Windows.Controls.Button();
            this.btnApply.Margin = new Thickness(BUTTON_PADDING);
            this.btnApply.Content = "Apply";
            this.btnApply.Width = BUTTON_WIDTH;
            this.stackButtons.Children.Add(btnApply);
            btnApply.Click += new RoutedEventHandler(btnApply_Click);

            this.btnCancel = new System.Windows.Controls.Button();
            this.btnCancel.Margin = new Thickness(BUTTON_PADDING);
            this.btnCancel.Content = "Cancel";
            this.btnCancel.Width = BUTTON_WIDTH;
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            this.stackButtons.Children.Add(btnCancel);

            this.btnOk = new System.Windows.Controls.Button();
            this.btnOk.Margin = new Thickness(BUTTON_PADDING);
            this.btnOk.Content = "Ok";
            this.btnOk.Width = BUTTON_WIDTH;
            btnOk.Click += new RoutedEventHandler(btnOk_Click);
            this.stackButtons.Children.Add(btnOk);

            this.gridAbout = new Grid();
            this.gridAbout.Margin = new Thickness(10);

            RowDefinition row1 = new RowDefinition(); row1.Height = new System.Windows.GridLength(60);
            RowDefinition row2 = new RowDefinition(); row2.Height = new System.Windows.GridLength(20);
            RowDefinition row3 = new RowDefinition(); row3.Height = new System.Windows.GridLength(35);
            RowDefinition row4 = new RowDefinition(); row4.Height = new System.Windows.GridLength(35);
            RowDefinition row5 = new RowDefinition(); row5.Height = new System.Windows.GridLength(35);
            RowDefinition row6 = new RowDefinition(); row6.Height = new System.Windows.GridLength(35);
            RowDefinition row7 = new RowDefinition(); row7.Height = new System.Windows.GridLength(35);
            RowDefinition row8 = new RowDefinition();

            gridAbout.RowDefinitions.Add(row1);
            gridAbout.RowDefinitions.Add(row2);
            gridAbout.RowDefinitions.Add(row3);
            gridAbout.RowDefinitions.Add(row4);
            gridAbout.RowDefinitions.Add(row5);
            gridAbout.RowDefinitions.Add(row6);
            gridAbout.RowDefinitions.Add(row7);
            gridAbout.RowDefinitions.Add(row8);

            // about tab
            this.imgIcon = new System.Windows.Controls.Image();
            this.imgIcon.Margin = new Thickness(10, 0, 20, 0);
            this.imgIcon.Width = 48;
            this.imgIcon.Height = 48;
            imgIcon.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            imgIcon.VerticalAlignment = VerticalAlignment.Center;

            this.txtPluginName = new System.Windows.Controls.TextBlock();
            this.txtPluginName.FontSize = 14;
            this.txtPluginName.FontWeight = System.Windows.FontWeights.Bold;
            this.txtPluginName.TextWrapping = System.Windows.TextWrapping.WrapWithOverflow;
            this.txtPluginName.TextAlignment = System.Windows.TextAlignment.Left;
            txtPluginName.VerticalAlignment = VerticalAlignment.Center;

            StackPanel stackHeader = new StackPanel();
            stackHeader.Orientation = System.Windows.Controls.Orientation.Horizontal;
            stackHeader.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            stackHeader.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            stackHeader.Margin = new Thickness(10, 0, 10, 0);
            stackHeader.Children.Add(imgIcon);
            stackHeader.Children.Add(txtPluginName);

            this.gridAbout.Children.Add(stackHeader);
            System.Windows.Controls.Grid.SetRow(stackHeader, 0);

            this.txtDeveloperName = new System.Windows.Controls.TextBlock();
            this.txtDeveloperName.FontSize = 12;
            txtDeveloperName.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            this.txtDeveloperName.Margin = new Thickness(10);
            this.gridAbout.Children.Add(txtDeveloperName);
            System.Windows.Controls.Grid.SetRow(txtDeveloperName, 2);

            this.txtPluginVersion = new System.Windows.Controls.TextBlock();
            this.txtPluginVersion.FontSize = 12;
            txtPluginVersion.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            this.txtPluginVersion.Margin = new Thickness(10);
            this.gridAbout.Children.Add(txtPluginVersion);
            System.Windows.Controls.Grid.SetRow(txtPluginVersion, 3);
            
            this.txtPluginType = new System.Windows.Controls.TextBlock();
            this.txtPluginType.FontSize = 12;
            txtPluginType.VerticalAlignment = VerticalAlignment.Center;
            this.txtPluginType.Margin = new Thickness(10);
            this.gridAbout.Children.Add(txtPluginType);
            System.Windows.Controls.Grid.SetRow(txtPluginType, 4);

            this.txtLink = new System.Windows.Controls.TextBlock();
            this.txtLink.FontSize = 12;
            txtLink.VerticalAlignment = VerticalAlignment.Center;
            this.txtLink.Margin = new Thickness(10);
            this.gridAbout.Children.Add(txtLink);
            System.Windows.Controls.Grid.SetRow(txtLink, 5);

            this.txtCustomInfo = new System.Windows.Controls.TextBlock();
            this.txtCustomInfo.FontSize = 12;
            txtCustomInfo.VerticalAlignment = VerticalAlignment.Center;
            this.txtCustomInfo.Margin = new Thickness(10);
            this.gridAbout.Children.Add(txtCustomInfo);
            System.Windows.Controls.Grid.SetRow(txtCustomInfo, 6);

            this.tabAbout = new System.Windows.Controls.TabItem();
            this.tabAbout.Header = "About";
            this.tabAbout.Content = gridAbout;

            this.mainTabControl.Items.Add(tabAbout);
        }
        #endregion

        #region Public Props

        /// <summary>
        /// Gets or sets the contents of the "about" tabpage
        /// </summary>
        public TabItem AboutTab
        {
            get { return tabAbout; }
            set
            {
                // If the current About tab is still in the control, the new one takes its
                // position; if a caller removed it through PluginTabControl, the new one is
                // appended at the end.
                int index = mainTabControl.Items.IndexOf(tabAbout);
                if (index >= 0)
                    mainTabControl.Items[index] = value;
                else
                    mainTabControl.Items.Add(value);
                tabAbout = value;
            }
        }

        /// <summary>
        /// Text displayed on the OK button
        /// </summary>
        public string OKButtonText
        {
            set { btnOk.Content = value; }
        }

        public string CancelButtonText
        {
            set { btnCancel.Content = value; }
        }

        public string ApplyButtonText
        {
            set { btnApply.Content = value; }
        }

        public TabControl PluginTabControl
        {
            get { return mainTabControl; }
        }

        /// <summary>
        /// Sets whether the cancel button is displayed.
        /// </summary>
        public bool ShowCancelButton
        {
            set
            {
                if (value)
                {
                    // Re-adding inserts at index 0, the rightmost spot. Hiding then showing Cancel
                    // gives children Cancel, Apply, Ok, shown as Ok, Apply, Cancel.
                    if(!stackButtons.Children.Contains(btnCancel))
                        stackButtons.Children.Insert(0, btnCancel);
                }
                else
                {
                    if (stackButtons.Children.Contains(btnCancel))
                        stackButtons.Children.Remove(btnCancel);
                }
            }
        }

        public bool ShowApplyButton
        {
            set
            {
                if (value)
                {
                    // Apply also returns to the rightmost spot, which matches the initial layout
                    // only while Cancel has not been re-added after it.
                    if (!stackButtons.Children.Contains(btnApply))
                        stackButtons.Children.Insert(0, btnApply);
                }
                else
                {
                    if (stackButtons.Children.Contains(btnApply))
                        stackButtons.Children.Remove(btnApply);
                }
            }
        }

        /// <summary>
        /// The plugin name displayed in the About tabpage
        /// </summary>
        public string PluginName
        {
            set { txtPluginName.Text = value; }
        }

        /// <summary>
        /// The developers name displayed in the About tabpage
        /// </summary>
        public string DeveloperName
        {
            set { txtDeveloperName.Text = "Developer: " + value; }
        }

        /// <summary>
        /// The plugin version displayed in the About tabpage
        /// </summary>
        public string PluginVersion
        {
            set { txtPluginVersion.Text = "Version: " + value; }
        }

        /// <summary>
        /// Sets the plugin build date
        /// </summary>
        public DateTime BuildDate
        {
            // The build date goes into the fifth row and is formatted as a short date in the
            // current culture.
            set { txtPluginType.Text = "Build Date: " + value.ToShortDateString(); }
        }

        public System.Windows.Documents.Hyperlink Link
        {
            set
            {
                // Each assignment appends the given hyperlink to the link row and attaches another
                // click handler; the text is forced to black.
                lnkSite = value;
                lnkSite.Foreground = System.Windows.Media.Brushes.Black;
                lnkSite.Click += new RoutedEventHandler(PluginDialog_Click);
                txtLink.Inlines.Add(lnkSite);
            }
        }

        public string CustomInfo
        {
            set { txtCustomInfo.Text = value; }
        }
        
        public System.Drawing.Bitmap PluginImage
        {
            set
            {
                System.Windows.Media.ImageSource source = Vectir.ControlLib.Utility.Graphics.GetWPFImageSource(value);

                // The image is resized to the converted source, replacing the 48 by 48 size set
                // during construction.
                imgIcon.Width = source.Width;
                imgIcon.Height = source.Height;

                this.imgIcon.Source = source;
            }
        }

        /// <summary>
        /// These are raised only by the button handlers below; subscribers must close the window
        /// themselves if they want it closed.
        /// </summary>
        public event RoutedEventHandler CancelButtonClicked;

        public event RoutedEventHandler OkButtonClicked;

        public event RoutedEventHandler ApplyButtonClicked;

        public bool ApplyButtonEnabled
        {
            get { return btnApply.IsEnabled; }
            set { btnApply.IsEnabled = value; }
        }

        #endregion

        # region Event Handlers

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers, a click does nothing.
            if (CancelButtonClicked != null)
                CancelButtonClicked(sender, e);
        }

        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (OkButtonClicked != null)
                OkButtonClicked(sender, e);
        }

        void btnApply_Click(object sender, RoutedEventArgs e)
        {
            if (ApplyButtonClicked != null)
                ApplyButtonClicked(sender, e);
        }

        void PluginDialog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The URI string is passed to the shell to open. Any exception, including the
                // NullReferenceException from a link with no NavigateUri, is swallowed, so a bad
                // link leaves the dialog open.
                System.Diagnostics.Process.Start(lnkSite.NavigateUri.ToString());
            }
            catch (Exception) { }
        }

        # endregion

    }
}
