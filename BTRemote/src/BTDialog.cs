/*
 * A modal settings window that sits between the user and a host which owns the serial port and the
 * profile store. The host passes in port names, a live ArrayList of profiles and the currently
 * open port. It then learns of user actions only through the PortChanged, ClosePort and
 * StoreProfiles delegate fields. The host pushes back connection state, phone details and log
 * lines through the public setters and methods. The auto-open choice lives in a per-user registry
 * value that the constructor, the checkbox handler and the port combo handler all read or write.
 */
namespace BTRemote
{
    using BTProfile;
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    public class BTDialog : Form
    {
        /// <summary>
        /// The same ArrayList object the caller passed in, not a copy, so Add, Edit and Delete
        /// change the caller's list at once; StoreProfiles is only invoked from Apply or OK.
        /// </summary>
        private ArrayList profiles;
        /// <summary>
        /// Set by any profile edit and cleared only by Apply, so Apply and OK skip StoreProfiles
        /// when nothing changed.
        /// </summary>
        private bool ProfilesUpdated;
        /// <summary>
        /// Changed only through SetCOMPortState; clicking Open/Close does not flip it, so the host
        /// must call SetCOMPortState after it really opens or closes the port.
        /// </summary>
        private bool ComPortOpen;
        /// <summary>
        /// Public fields are assigned after the constructor returns, so they are still null while
        /// the constructor selects a port and cannot fire then.
        /// </summary>
        public PortChangedDelegate PortChanged;
        public ClosePortDelegate ClosePort;
        public StoreProfilesDelegate StoreProfiles;
        private IContainer components;
        private ImageList imageListIcon;
        private Button btnCancel;
        private Button btnApply;
        private Button btnOK;
        private TabControl tabControlBT;
        private TabPage tabGeneral;
        private TabPage tabProfiles;
        private GroupBox grpBxActivity;
        private GroupBox grpBxConnection;
        private Label lblCOMPort;
        private ComboBox comboBoxPorts;
        private CheckBox chkBxAutoOpen;
        private Label lblStatus;
        private PictureBox pictBxBluetooth;
        private TextBox txtBxActivity;
        private Label lblMidVersionText;
        private Label lblDevNameText;
        private Label lblDevName;
        private Label lblMidVersion;
        private TabPage tabAbout;
        private Label lblBTAddress;
        private Label lblBTText;
        private GroupBox grpBxRemoteProfiles;
        private Button btnEdit;
        private Button btnAdd;
        private ListBox listBoxProfiles;
        private Button btnDelete;
        private TabPage tabHelp;
        private Label lblScreenSize;
        private Label lblScrnText;
        private Button btnOpenClose;
        private Label lblMIDPText;
        private Label lblMIDPVersion;
        private ImageList imageListBluetooth;
        private CheckBox checkBoxCmnds;
        private GroupBox grpBxPluginDetails;
        private Label lblDeveloper;
        private Label lblDeveloperLabel;
        private Label lblVersion;
        private Label lblVersionLabel;
        private GroupBox grpBxHelp;
        private Label lblHelp;
        private LinkLabel linklblSupport;

        public BTDialog(string[] PortNames, ArrayList profileRecords, string activeCOM)
        {
            this.InitializeComponent();
            this.profiles = profileRecords;
            this.BuildPortList(PortNames);
            // A null activeCOM means no port is open; otherwise the combo entry whose text equals
            // it is selected, the last match winning, and no entry is selected if none matches.
            if (activeCOM != null)
            {
                this.SetCOMPortState(true);
                for (int i = 0; i < this.comboBoxPorts.Items.Count; i++)
                {
                    if (this.comboBoxPorts.Items[i].ToString() == activeCOM)
                    {
                        this.comboBoxPorts.SelectedIndex = i;
                    }
                }
            }
            else
            {
                this.SetCOMPortState(false);
            }
            // CreateSubKey opens the key, creating it on first run; a missing AutoOpen value reads
            // as null, and Convert.ToBoolean(null) is false.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Vectir\Plugins\Hardware\BTRemote");
            // SetValue stores a bool as the text "True" or "False", which Convert.ToBoolean parses
            // back. Setting Checked here may raise CheckedChanged, which only writes the same
            // value back.
            if (Convert.ToBoolean(key.GetValue("AutoOpen")))
            {
                this.chkBxAutoOpen.Checked = true;
                this.btnOpenClose.Enabled = false;
            }
            else
            {
                this.chkBxAutoOpen.Checked = false;
                this.btnOpenClose.Enabled = true;
            }
            key.Close();
            // Fills the list box by appending, so it relies on the list box being empty at this
            // point.
            this.ShowProfiles();
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            this.lblVersion.Text = version.ToString();
        }

        /// <summary>
        /// Rewrites the whole text on every call, then moves the caret to the end and scrolls so
        /// the newest line stays visible.
        /// </summary>
        public void AppendActivityText(string newText)
        {
            this.txtBxActivity.Text = this.txtBxActivity.Text + newText + "\r\n";
            this.txtBxActivity.SelectionStart = this.txtBxActivity.Text.Length;
            this.txtBxActivity.ScrollToCaret();
        }

        /// <summary>
        /// Clears both the items and any selection, so a previously chosen port never remains
        /// selected after a rebuild.
        /// </summary>
        public void BuildPortList(string[] PortNames)
        {
            this.comboBoxPorts.Items.Clear();
            this.comboBoxPorts.SelectedItem = null;
            this.comboBoxPorts.SelectedText = null;
            this.comboBoxPorts.SelectedValue = null;
            foreach (string str in PortNames)
            {
                this.comboBoxPorts.Items.Add(str);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            ProfileDialog dialog = new ProfileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                BTProfile.Profile item = dialog.GetProfile();
                // The new profile goes to the end of both the shared list and the list box,
                // keeping their orders aligned.
                this.profiles.Add(item);
                this.listBoxProfiles.Items.Add(item.Name);
                this.listBoxProfiles.SelectedItem = item.Name;
                this.ProfilesUpdated = true;
                this.btnApply.Enabled = true;
            }
        }

        /// <summary>
        /// Unlike OK, this clears ProfilesUpdated after storing, so a later OK with no further
        /// edits does not store again.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            if (this.ProfilesUpdated)
            {
                this.StoreProfiles(this.profiles);
                this.ProfilesUpdated = false;
            }
            this.btnApply.Enabled = false;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        /// <summary>
        /// Removes the profile by name from the shared list, then picks a neighbour to keep a
        /// selection. For example, deleting index 2 of 3 leaves 2 items, so index 1 is selected;
        /// deleting index 0 of 3 selects the new index 0; deleting the only item leaves no
        /// selection.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.listBoxProfiles.SelectedItem != null)
            {
                int selectedIndex = this.listBoxProfiles.SelectedIndex;
                string str = (string) this.listBoxProfiles.SelectedItem;
                this.RemoveProfile(str);
                this.listBoxProfiles.Items.Remove(str);
                if (this.listBoxProfiles.Items.Count > selectedIndex)
                {
                    this.listBoxProfiles.SelectedIndex = selectedIndex;
                }
                else if (selectedIndex > 0)
                {
                    this.listBoxProfiles.SelectedIndex = selectedIndex - 1;
                }
                else if (this.listBoxProfiles.Items.Count > 0)
                {
                    this.listBoxProfiles.SelectedIndex = 0;
                }
                this.ProfilesUpdated = true;
                this.btnApply.Enabled = true;
            }
        }

        /// <summary>
        /// Looks up the profile by the selected name, the first match winning, and opens the editor
        /// on it; only an OK result changes anything.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (this.listBoxProfiles.SelectedItem != null)
            {
                string name = (string) this.listBoxProfiles.SelectedItem;
                BTProfile.Profile aProfile = null;
                foreach (BTProfile.Profile profile2 in this.profiles)
                {
                    if (profile2.Name == name)
                    {
                        aProfile = profile2;
                        break;
                    }
                }
                ProfileDialog dialog = new ProfileDialog(aProfile);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    BTProfile.Profile updatedProfile = dialog.GetProfile();
                    this.UpdateProfile(name, updatedProfile);
                    // A rename changes the displayed text, so the list box is rebuilt from the
                    // shared list before the new name is reselected.
                    if (updatedProfile.Name != name)
                    {
                        this.listBoxProfiles.Items.Clear();
                        this.ShowProfiles();
                    }
                    this.listBoxProfiles.SelectedItem = updatedProfile.Name;
                    this.ProfilesUpdated = true;
                    this.btnApply.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Stores only when ProfilesUpdated is set, then closes with OK; Cancel closes without
        /// calling StoreProfiles, but edits already made to the shared list stay in it.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.ProfilesUpdated)
            {
                this.StoreProfiles(this.profiles);
            }
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        private void btnOpenClose_Click(object sender, EventArgs e)
        {
            // When the port is recorded as open but ClosePort is unset, the click falls through
            // and asks to open the selected port instead.
            if (this.ComPortOpen && (this.ClosePort != null))
            {
                this.ClosePort();
            }
            else if ((this.PortChanged != null) && (this.comboBoxPorts.SelectedItem != null))
            {
                this.PortChanged(this.comboBoxPorts.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Writes the new choice straight to the registry, so it takes effect at once even if the
        /// dialog is then cancelled. While auto-open is on, the manual Open/Close button is
        /// disabled.
        /// </summary>
        private void chkBxAutoOpen_CheckedChanged(object sender, EventArgs e)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Vectir\Plugins\Hardware\BTRemote");
            if (this.chkBxAutoOpen.Checked)
            {
                key.SetValue("AutoOpen", true);
                this.btnOpenClose.Enabled = false;
            }
            else
            {
                key.SetValue("AutoOpen", false);
                this.btnOpenClose.Enabled = true;
            }
            key.Close();
        }

        /// <summary>
        /// With auto-open on, choosing a port asks the host to open it at once; with it off, the
        /// user must press Open.
        /// </summary>
        private void comboBoxPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Vectir\Plugins\Hardware\BTRemote");
            bool autoOpen = Convert.ToBoolean(key.GetValue("AutoOpen"));
            key.Close();
            if (autoOpen && (this.PortChanged != null) && (this.comboBoxPorts.SelectedItem != null))
            {
                this.PortChanged(this.comboBoxPorts.SelectedItem.ToString());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The checkbox starts checked and Open/Close starts disabled here; the constructor then
        /// overrides both from the registry value.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BTDialog));
            this.imageListIcon = new ImageList(this.components);
            this.btnCancel = new Button();
            this.btnApply = new Button();
            this.btnOK = new Button();
            this.tabControlBT = new TabControl();
            this.tabGeneral = new TabPage();
            this.grpBxConnection = new GroupBox();
            this.btnOpenClose = new Button();
            this.lblStatus = new Label();
            this.pictBxBluetooth = new PictureBox();
            this.chkBxAutoOpen = new CheckBox();
            this.lblCOMPort = new Label();
            this.comboBoxPorts = new ComboBox();
            this.grpBxActivity = new GroupBox();
            this.checkBoxCmnds = new CheckBox();
            this.lblMIDPVersion = new Label();
            this.lblMIDPText = new Label();
            this.lblScreenSize = new Label();
            this.lblScrnText = new Label();
            this.lblBTAddress = new Label();
            this.lblBTText = new Label();
            this.lblMidVersion = new Label();
            this.lblDevName = new Label();
            this.lblMidVersionText = new Label();
            this.lblDevNameText = new Label();
            this.txtBxActivity = new TextBox();
            this.tabProfiles = new TabPage();
            this.grpBxRemoteProfiles = new GroupBox();
            this.btnDelete = new Button();
            this.btnEdit = new Button();
            this.btnAdd = new Button();
            this.listBoxProfiles = new ListBox();
            this.tabAbout = new TabPage();
            this.tabHelp = new TabPage();
            this.imageListBluetooth = new ImageList(this.components);
            this.grpBxPluginDetails = new GroupBox();
            this.lblVersionLabel = new Label();
            this.lblVersion = new Label();
            this.lblDeveloperLabel = new Label();
            this.lblDeveloper = new Label();
            this.grpBxHelp = new GroupBox();
            this.lblHelp = new Label();
            this.linklblSupport = new LinkLabel();
            this.tabControlBT.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.grpBxConnection.SuspendLayout();
            ((ISupportInitialize) this.pictBxBluetooth).BeginInit();
            this.grpBxActivity.SuspendLayout();
            this.tabProfiles.SuspendLayout();
            this.grpBxRemoteProfiles.SuspendLayout();
            this.tabAbout.SuspendLayout();
            this.tabHelp.SuspendLayout();
            this.grpBxPluginDetails.SuspendLayout();
            this.grpBxHelp.SuspendLayout();
            base.SuspendLayout();
            this.imageListIcon.Images.AddRange(new Image[] { Properties.Resources.Bluetooth, Properties.Resources.Bluetooth });
            this.imageListIcon.TransparentColor = Color.Transparent;
            this.imageListIcon.Images.SetKeyName(0, "Bluetooth.gif");
            this.imageListIcon.Images.SetKeyName(1, "Bluetooth.gif");
            this.btnCancel.Location = new Point(330, 0x162);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x4b, 0x17);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.btnApply.Enabled = false;
            this.btnApply.Location = new Point(0xf9, 0x162);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(0x4b, 0x17);
            this.btnApply.TabIndex = 1;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            this.btnOK.Location = new Point(0xa8, 0x162);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(0x4b, 0x17);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.tabControlBT.Controls.Add(this.tabGeneral);
            this.tabControlBT.Controls.Add(this.tabProfiles);
            this.tabControlBT.Controls.Add(this.tabAbout);
            this.tabControlBT.Controls.Add(this.tabHelp);
            this.tabControlBT.Location = new Point(4, 4);
            this.tabControlBT.Name = "tabControlBT";
            this.tabControlBT.SelectedIndex = 0;
            this.tabControlBT.Size = new Size(410, 340);
            this.tabControlBT.TabIndex = 3;
            this.tabGeneral.Controls.Add(this.grpBxConnection);
            this.tabGeneral.Controls.Add(this.grpBxActivity);
            this.tabGeneral.Location = new Point(4, 0x16);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new Padding(3);
            this.tabGeneral.Size = new Size(0x192, 0x13a);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            this.grpBxConnection.Controls.Add(this.btnOpenClose);
            this.grpBxConnection.Controls.Add(this.lblStatus);
            this.grpBxConnection.Controls.Add(this.pictBxBluetooth);
            this.grpBxConnection.Controls.Add(this.chkBxAutoOpen);
            this.grpBxConnection.Controls.Add(this.lblCOMPort);
            this.grpBxConnection.Controls.Add(this.comboBoxPorts);
            this.grpBxConnection.Location = new Point(6, 8);
            this.grpBxConnection.Name = "grpBxConnection";
            this.grpBxConnection.Size = new Size(390, 0x68);
            this.grpBxConnection.TabIndex = 1;
            this.grpBxConnection.TabStop = false;
            this.grpBxConnection.Text = "Connection";
            this.btnOpenClose.Enabled = false;
            this.btnOpenClose.Location = new Point(0x69, 0x45);
            this.btnOpenClose.Name = "btnOpenClose";
            this.btnOpenClose.Size = new Size(0x4b, 0x17);
            this.btnOpenClose.TabIndex = 6;
            this.btnOpenClose.Text = "Open";
            this.btnOpenClose.UseVisualStyleBackColor = true;
            this.btnOpenClose.Click += new EventHandler(this.btnOpenClose_Click);
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new Point(0xf9, 0x52);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(0x40, 13);
            this.lblStatus.TabIndex = 5;
            this.lblStatus.Text = "Client offline";
            this.pictBxBluetooth.Image = Properties.Resources.Bluetooth;
            this.pictBxBluetooth.Location = new Point(250, 15);
            this.pictBxBluetooth.Name = "pictBxBluetooth";
            this.pictBxBluetooth.Size = new Size(0x40, 0x40);
            this.pictBxBluetooth.TabIndex = 4;
            this.pictBxBluetooth.TabStop = false;
            this.chkBxAutoOpen.AutoSize = true;
            this.chkBxAutoOpen.Checked = true;
            this.chkBxAutoOpen.CheckState = CheckState.Checked;
            this.chkBxAutoOpen.Location = new Point(0x12, 0x49);
            this.chkBxAutoOpen.Name = "chkBxAutoOpen";
            this.chkBxAutoOpen.Size = new Size(0x4b, 0x11);
            this.chkBxAutoOpen.TabIndex = 2;
            this.chkBxAutoOpen.Text = "Auto-open";
            this.chkBxAutoOpen.UseVisualStyleBackColor = true;
            this.chkBxAutoOpen.CheckedChanged += new EventHandler(this.chkBxAutoOpen_CheckedChanged);
            this.lblCOMPort.AutoSize = true;
            this.lblCOMPort.Location = new Point(15, 0x13);
            this.lblCOMPort.Name = "lblCOMPort";
            this.lblCOMPort.Size = new Size(0x38, 13);
            this.lblCOMPort.TabIndex = 1;
            this.lblCOMPort.Text = "COM Port:";
            this.comboBoxPorts.FormattingEnabled = true;
            this.comboBoxPorts.Location = new Point(0x12, 0x25);
            this.comboBoxPorts.Name = "comboBoxPorts";
            this.comboBoxPorts.Size = new Size(0xa1, 0x15);
            this.comboBoxPorts.TabIndex = 0;
            this.comboBoxPorts.SelectedIndexChanged += new EventHandler(this.comboBoxPorts_SelectedIndexChanged);
            this.grpBxActivity.Controls.Add(this.checkBoxCmnds);
            this.grpBxActivity.Controls.Add(this.lblMIDPVersion);
            this.grpBxActivity.Controls.Add(this.lblMIDPText);
            this.grpBxActivity.Controls.Add(this.lblScreenSize);
            this.grpBxActivity.Controls.Add(this.lblScrnText);
            this.grpBxActivity.Controls.Add(this.lblBTAddress);
            this.grpBxActivity.Controls.Add(this.lblBTText);
            this.grpBxActivity.Controls.Add(this.lblMidVersion);
            this.grpBxActivity.Controls.Add(this.lblDevName);
            this.grpBxActivity.Controls.Add(this.lblMidVersionText);
            this.grpBxActivity.Controls.Add(this.lblDevNameText);
            this.grpBxActivity.Controls.Add(this.txtBxActivity);
            this.grpBxActivity.Location = new Point(4, 0x76);
            this.grpBxActivity.Name = "grpBxActivity";
            this.grpBxActivity.Size = new Size(390, 190);
            this.grpBxActivity.TabIndex = 0;
            this.grpBxActivity.TabStop = false;
            this.grpBxActivity.Text = "Client Device Details";
            this.checkBoxCmnds.AutoSize = true;
            this.checkBoxCmnds.CheckAlign = ContentAlignment.MiddleRight;
            this.checkBoxCmnds.Location = new Point(0x107, 0x5e);
            this.checkBoxCmnds.Name = "checkBoxCmnds";
            this.checkBoxCmnds.Size = new Size(0x6b, 0x11);
            this.checkBoxCmnds.TabIndex = 11;
            this.checkBoxCmnds.Text = "Show commands";
            this.checkBoxCmnds.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxCmnds.UseVisualStyleBackColor = true;
            this.lblMIDPVersion.AutoSize = true;
            this.lblMIDPVersion.Location = new Point(0x7a, 0x4b);
            this.lblMIDPVersion.Name = "lblMIDPVersion";
            this.lblMIDPVersion.Size = new Size(0x48, 13);
            this.lblMIDPVersion.TabIndex = 10;
            this.lblMIDPVersion.Text = "MIDP Version";
            this.lblMIDPText.AutoSize = true;
            this.lblMIDPText.Location = new Point(15, 0x4b);
            this.lblMIDPText.Name = "lblMIDPText";
            this.lblMIDPText.Size = new Size(0x4a, 13);
            this.lblMIDPText.TabIndex = 9;
            this.lblMIDPText.Text = "MIDP version:";
            this.lblScreenSize.AutoSize = true;
            this.lblScreenSize.Location = new Point(0x7a, 0x5e);
            this.lblScreenSize.Name = "lblScreenSize";
            this.lblScreenSize.Size = new Size(0x1a, 13);
            this.lblScreenSize.TabIndex = 8;
            this.lblScreenSize.Text = "wxh";
            this.lblScrnText.AutoSize = true;
            this.lblScrnText.Location = new Point(15, 0x5e);
            this.lblScrnText.Name = "lblScrnText";
            this.lblScrnText.Size = new Size(0x63, 13);
            this.lblScrnText.TabIndex = 7;
            this.lblScrnText.Text = "Screen size (w x h):";
            this.lblBTAddress.AutoSize = true;
            this.lblBTAddress.Location = new Point(0x79, 0x25);
            this.lblBTAddress.Name = "lblBTAddress";
            this.lblBTAddress.Size = new Size(0x3d, 13);
            this.lblBTAddress.TabIndex = 6;
            this.lblBTAddress.Text = "BT address";
            this.lblBTText.AutoSize = true;
            this.lblBTText.Location = new Point(0x10, 0x25);
            this.lblBTText.Name = "lblBTText";
            this.lblBTText.Size = new Size(0x5f, 13);
            this.lblBTText.TabIndex = 5;
            this.lblBTText.Text = "Bluetooth address:";
            this.lblMidVersion.AutoSize = true;
            this.lblMidVersion.Location = new Point(0x79, 0x38);
            this.lblMidVersion.Name = "lblMidVersion";
            this.lblMidVersion.Size = new Size(0x49, 13);
            this.lblMidVersion.TabIndex = 4;
            this.lblMidVersion.Text = "Midlet Version";
            this.lblDevName.AutoSize = true;
            this.lblDevName.Location = new Point(0x7a, 0x12);
            this.lblDevName.Name = "lblDevName";
            this.lblDevName.Size = new Size(0x48, 13);
            this.lblDevName.TabIndex = 3;
            this.lblDevName.Text = "Device Name";
            this.lblMidVersionText.AutoSize = true;
            this.lblMidVersionText.Location = new Point(15, 0x38);
            this.lblMidVersionText.Name = "lblMidVersionText";
            this.lblMidVersionText.Size = new Size(0x4b, 13);
            this.lblMidVersionText.TabIndex = 2;
            this.lblMidVersionText.Text = "Midlet version:";
            this.lblDevNameText.AutoSize = true;
            this.lblDevNameText.Location = new Point(0x10, 0x12);
            this.lblDevNameText.Name = "lblDevNameText";
            this.lblDevNameText.Size = new Size(0x49, 13);
            this.lblDevNameText.TabIndex = 1;
            this.lblDevNameText.Text = "Device name:";
            this.txtBxActivity.Location = new Point(0x12, 0x71);
            this.txtBxActivity.Multiline = true;
            this.txtBxActivity.Name = "txtBxActivity";
            this.txtBxActivity.ScrollBars = ScrollBars.Vertical;
            this.txtBxActivity.Size = new Size(0x163, 0x48);
            this.txtBxActivity.TabIndex = 0;
            this.tabProfiles.Controls.Add(this.grpBxRemoteProfiles);
            this.tabProfiles.Location = new Point(4, 0x16);
            this.tabProfiles.Name = "tabProfiles";
            this.tabProfiles.Padding = new Padding(3);
            this.tabProfiles.Size = new Size(0x192, 0x13a);
            this.tabProfiles.TabIndex = 1;
            this.tabProfiles.Text = "Profiles";
            this.tabProfiles.UseVisualStyleBackColor = true;
            this.grpBxRemoteProfiles.Controls.Add(this.btnDelete);
            this.grpBxRemoteProfiles.Controls.Add(this.btnEdit);
            this.grpBxRemoteProfiles.Controls.Add(this.btnAdd);
            this.grpBxRemoteProfiles.Controls.Add(this.listBoxProfiles);
            this.grpBxRemoteProfiles.Location = new Point(6, 6);
            this.grpBxRemoteProfiles.Name = "grpBxRemoteProfiles";
            this.grpBxRemoteProfiles.Size = new Size(0x187, 0x12e);
            this.grpBxRemoteProfiles.TabIndex = 0;
            this.grpBxRemoteProfiles.TabStop = false;
            this.grpBxRemoteProfiles.Text = "Remote Profiles";
            this.btnDelete.Location = new Point(0x11f, 0x4d);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(0x62, 0x17);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "&Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.btnEdit.Location = new Point(0x11f, 0x30);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new Size(0x62, 0x17);
            this.btnEdit.TabIndex = 2;
            this.btnEdit.Text = "&Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            this.btnAdd.Location = new Point(0x11f, 0x13);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(0x62, 0x17);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.listBoxProfiles.FormattingEnabled = true;
            this.listBoxProfiles.Location = new Point(6, 0x11);
            this.listBoxProfiles.Name = "listBoxProfiles";
            this.listBoxProfiles.Size = new Size(0x113, 0x108);
            this.listBoxProfiles.TabIndex = 0;
            this.tabAbout.Controls.Add(this.grpBxPluginDetails);
            this.tabAbout.Location = new Point(4, 0x16);
            this.tabAbout.Name = "tabAbout";
            this.tabAbout.Padding = new Padding(3);
            this.tabAbout.Size = new Size(0x192, 0x13a);
            this.tabAbout.TabIndex = 2;
            this.tabAbout.Text = "About";
            this.tabAbout.UseVisualStyleBackColor = true;
            this.tabHelp.Controls.Add(this.grpBxHelp);
            this.tabHelp.Location = new Point(4, 0x16);
            this.tabHelp.Name = "tabHelp";
            this.tabHelp.Padding = new Padding(3);
            this.tabHelp.Size = new Size(0x192, 0x13a);
            this.tabHelp.TabIndex = 3;
            this.tabHelp.Text = "Help";
            this.tabHelp.UseVisualStyleBackColor = true;
            this.imageListBluetooth.Images.AddRange(new Image[] { Properties.Resources.Bluetooth, Properties.Resources.Bluetooth_active });
            this.imageListBluetooth.TransparentColor = Color.Transparent;
            this.imageListBluetooth.Images.SetKeyName(0, "Bluetooth.png");
            this.imageListBluetooth.Images.SetKeyName(1, "Bluetooth_active.png");
            this.grpBxPluginDetails.Controls.Add(this.lblDeveloper);
            this.grpBxPluginDetails.Controls.Add(this.lblDeveloperLabel);
            this.grpBxPluginDetails.Controls.Add(this.lblVersion);
            this.grpBxPluginDetails.Controls.Add(this.lblVersionLabel);
            this.grpBxPluginDetails.Location = new Point(6, 6);
            this.grpBxPluginDetails.Name = "grpBxPluginDetails";
            this.grpBxPluginDetails.Size = new Size(390, 0x4e);
            this.grpBxPluginDetails.TabIndex = 0;
            this.grpBxPluginDetails.TabStop = false;
            this.grpBxPluginDetails.Text = "Bluetooth Remote Server Details";
            this.lblVersionLabel.AutoSize = true;
            this.lblVersionLabel.Location = new Point(14, 0x16);
            this.lblVersionLabel.Name = "lblVersionLabel";
            this.lblVersionLabel.Size = new Size(0x2d, 13);
            this.lblVersionLabel.TabIndex = 0;
            this.lblVersionLabel.Text = "Version:";
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new Point(0x4f, 0x16);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(0x16, 13);
            this.lblVersion.TabIndex = 1;
            this.lblVersion.Text = "1.0";
            this.lblDeveloperLabel.AutoSize = true;
            this.lblDeveloperLabel.Location = new Point(14, 0x2e);
            this.lblDeveloperLabel.Name = "lblDeveloperLabel";
            this.lblDeveloperLabel.Size = new Size(0x3b, 13);
            this.lblDeveloperLabel.TabIndex = 2;
            this.lblDeveloperLabel.Text = "Developer:";
            this.lblDeveloper.AutoSize = true;
            this.lblDeveloper.Location = new Point(0x4f, 0x2e);
            this.lblDeveloper.Name = "lblDeveloper";
            this.lblDeveloper.Size = new Size(0x69, 13);
            this.lblDeveloper.TabIndex = 3;
            this.lblDeveloper.Text = "Zenrimex Technology";
            this.grpBxHelp.Controls.Add(this.linklblSupport);
            this.grpBxHelp.Controls.Add(this.lblHelp);
            this.grpBxHelp.Location = new Point(6, 6);
            this.grpBxHelp.Name = "grpBxHelp";
            this.grpBxHelp.Size = new Size(390, 0x53);
            this.grpBxHelp.TabIndex = 1;
            this.grpBxHelp.TabStop = false;
            this.grpBxHelp.Text = "Bluetooth Remote Server Help";
            this.lblHelp.Location = new Point(6, 0x12);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new Size(0x17a, 0x1f);
            this.lblHelp.TabIndex = 0;
            this.lblHelp.Text = "The Bluetooth Remote help and setup instructions are currently only available from the Vectir website.";
            this.linklblSupport.AutoSize = true;
            this.linklblSupport.Location = new Point(6, 0x31);
            this.linklblSupport.Name = "linklblSupport";
            this.linklblSupport.Size = new Size(0x9f, 13);
            this.linklblSupport.TabIndex = 1;
            this.linklblSupport.TabStop = true;
            this.linklblSupport.Text = "http://www.remote-support.example/support/";
            this.linklblSupport.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linklblSupport_LinkClicked);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(0x1a1, 0x184);
            base.Controls.Add(this.tabControlBT);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnApply);
            base.Controls.Add(this.btnCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "BTDialog";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Bluetooth Remote Server";
            this.tabControlBT.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.grpBxConnection.ResumeLayout(false);
            this.grpBxConnection.PerformLayout();
            ((ISupportInitialize) this.pictBxBluetooth).EndInit();
            this.grpBxActivity.ResumeLayout(false);
            this.grpBxActivity.PerformLayout();
            this.tabProfiles.ResumeLayout(false);
            this.grpBxRemoteProfiles.ResumeLayout(false);
            this.tabAbout.ResumeLayout(false);
            this.tabHelp.ResumeLayout(false);
            this.grpBxPluginDetails.ResumeLayout(false);
            this.grpBxPluginDetails.PerformLayout();
            this.grpBxHelp.ResumeLayout(false);
            this.grpBxHelp.PerformLayout();
            base.ResumeLayout(false);
        }

        private void linklblSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string fileName = this.linklblSupport.Text;
            if (!fileName.StartsWith("http://"))
            {
                fileName = "http://" + fileName;
            }
            RegistryKey key = null;
            string str2 = null;
            try
            {
                key = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false);
                // The command text is lower-cased and stripped of quotes. If it does not end in
                // exe, it is cut just after its last ".exe", dropping any arguments that follow
                // the program path.
                str2 = key.GetValue(null).ToString().ToLower().Replace("\"", "");
                if (!str2.EndsWith("exe"))
                {
                    str2 = str2.Substring(0, str2.LastIndexOf(".exe") + 4);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
            if (fileName.StartsWith("http://") && (str2 != null))
            {
                // Shows a wait cursor while Process.Start runs, which can take a moment.
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    using (Process process = new Process())
                    {
                        process.StartInfo.FileName = str2;
                        process.StartInfo.Arguments = fileName;
                        process.Start();
                    }
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Removes the last profile whose Name equals the given name; nothing happens when no
        /// profile matches.
        /// </summary>
        private void RemoveProfile(string name)
        {
            BTProfile.Profile found = null;
            foreach (BTProfile.Profile profile in this.profiles)
            {
                if (profile.Name == name)
                {
                    found = profile;
                }
            }
            if (found != null)
            {
                this.profiles.Remove(found);
            }
        }

        /// <summary>
        /// Image 0 of imageListBluetooth is the idle icon and image 1 is the active one, keyed
        /// Bluetooth.png and Bluetooth_active.png.
        /// </summary>
        public void SetClientConnected(bool connected)
        {
            if (connected)
            {
                this.lblStatus.Text = "Client Online";
                this.pictBxBluetooth.Image = this.imageListBluetooth.Images[1];
            }
            else
            {
                this.lblStatus.Text = "Client Offline";
                this.pictBxBluetooth.Image = this.imageListBluetooth.Images[0];
            }
        }

        /// <summary>
        /// Records the port state used by the Open/Close click and relabels the button to match.
        /// </summary>
        public void SetCOMPortState(bool ComOpen)
        {
            this.ComPortOpen = ComOpen;
            if (ComOpen)
            {
                this.btnOpenClose.Text = "C&lose";
            }
            else
            {
                this.btnOpenClose.Text = "&Open";
            }
        }

        private void ShowProfiles()
        {
            foreach (BTProfile.Profile profile in this.profiles)
            {
                this.listBoxProfiles.Items.Add(profile.Name);
            }
        }

        /// <summary>
        /// Replaces the first profile whose Name equals existingName, keeping its position; nothing
        /// changes when no profile matches.
        /// </summary>
        private void UpdateProfile(string existingName, BTProfile.Profile updatedProfile)
        {
            int index = 0;
            foreach (BTProfile.Profile profile in this.profiles)
            {
                if (profile.Name == existingName)
                {
                    this.profiles[index] = updatedProfile;
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// The device detail properties are write-only and just show the given text in their
        /// labels.
        /// </summary>
        public string BTAddress
        {
            set
            {
                this.lblBTAddress.Text = value;
            }
        }

        public string DeviceName
        {
            set
            {
                this.lblDevName.Text = value;
            }
        }

        public string MIDPVersion
        {
            set
            {
                this.lblMIDPVersion.Text = value;
            }
        }

        public string MidletVersion
        {
            set
            {
                this.lblMidVersion.Text = value;
            }
        }

        public string ScreenDimensions
        {
            set
            {
                this.lblScreenSize.Text = value;
            }
        }

        /// <summary>
        /// Lets the host ask whether command traffic should be written to the activity log.
        /// </summary>
        public bool ShowCommands
        {
            get
            {
                return this.checkBoxCmnds.Checked;
            }
        }

        /// <summary>
        /// Called with the whole shared profile list from Apply or OK.
        /// </summary>
        public delegate void StoreProfilesDelegate(ArrayList profiles);
    }
}
