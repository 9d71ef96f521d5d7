/*
 * The profile editor that BTDialog opens from Add (a new profile) and Edit (an existing one): the
 * profile's name, its menu items (one a line) and its skin image. OK is enabled only while the
 * name is not blank. GetProfile returns a new Profile; an edited one keeps the remote commands
 * that ProfileDatabase allocated for it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BTProfile;

namespace BTRemote
{
    public class ProfileDialog : Form
    {
        private Profile existingProfile;
        private Image skin;
        private Label lblName;
        private TextBox txtName;
        private Label lblMenuItems;
        private TextBox txtMenuItems;
        private Label lblSkin;
        private PictureBox pictBxSkin;
        private Button btnSkin;
        private Button btnNoSkin;
        private Button btnOK;
        private Button btnCancel;

        public ProfileDialog()
            : this(null)
        {
        }

        public ProfileDialog(Profile profile)
        {
            this.InitializeComponent();
            this.existingProfile = profile;
            if (profile != null)
            {
                this.txtName.Text = profile.Name;
                if (profile.MenuItems != null)
                {
                    this.txtMenuItems.Lines = profile.MenuItems;
                }
                this.SetSkin(profile.Skin);
            }
            this.btnOK.Enabled = this.txtName.Text.Trim().Length > 0;
        }

        /// <summary>
        /// The profile as the dialog shows it; blank lines of the menu items are left out.
        /// </summary>
        public Profile GetProfile()
        {
            Profile profile = new Profile();
            profile.Name = this.txtName.Text.Trim();
            profile.Skin = this.skin;
            profile.MenuItems = Array.FindAll(this.txtMenuItems.Lines, item => item.Trim().Length > 0);
            if (this.existingProfile != null)
            {
                profile.RemoteCommands = this.existingProfile.RemoteCommands;
            }
            return profile;
        }

        private void SetSkin(Image image)
        {
            this.skin = image;
            this.pictBxSkin.Image = image;
            this.btnNoSkin.Enabled = image != null;
        }

        private void btnSkin_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp|All files|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        // A copy, so the file is not held open.
                        using (Image image = Image.FromFile(dialog.FileName))
                        {
                            this.SetSkin(new Bitmap(image));
                        }
                    }
                    catch (Exception ex)
                    {
                        BTMessages.ShowWarning("Unable to load the skin image - " + ex.Message);
                    }
                }
            }
        }

        private void btnNoSkin_Click(object sender, EventArgs e)
        {
            this.SetSkin(null);
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            this.btnOK.Enabled = this.txtName.Text.Trim().Length > 0;
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.lblMenuItems = new Label();
            this.txtMenuItems = new TextBox();
            this.lblSkin = new Label();
            this.pictBxSkin = new PictureBox();
            this.btnSkin = new Button();
            this.btnNoSkin = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            base.SuspendLayout();
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Text = "Name:";
            this.txtName.Location = new Point(90, 12);
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(190, 20);
            this.txtName.TextChanged += new EventHandler(this.txtName_TextChanged);
            this.lblMenuItems.AutoSize = true;
            this.lblMenuItems.Location = new Point(12, 45);
            this.lblMenuItems.Name = "lblMenuItems";
            this.lblMenuItems.Text = "Menu items (one a line):";
            this.txtMenuItems.AcceptsReturn = true;
            this.txtMenuItems.Location = new Point(12, 63);
            this.txtMenuItems.Multiline = true;
            this.txtMenuItems.Name = "txtMenuItems";
            this.txtMenuItems.ScrollBars = ScrollBars.Vertical;
            this.txtMenuItems.Size = new Size(268, 130);
            this.lblSkin.AutoSize = true;
            this.lblSkin.Location = new Point(12, 205);
            this.lblSkin.Name = "lblSkin";
            this.lblSkin.Text = "Skin:";
            this.pictBxSkin.BorderStyle = BorderStyle.FixedSingle;
            this.pictBxSkin.Location = new Point(90, 205);
            this.pictBxSkin.Name = "pictBxSkin";
            this.pictBxSkin.Size = new Size(64, 64);
            this.pictBxSkin.SizeMode = PictureBoxSizeMode.Zoom;
            this.btnSkin.Location = new Point(170, 205);
            this.btnSkin.Name = "btnSkin";
            this.btnSkin.Size = new Size(0x4b, 0x17);
            this.btnSkin.Text = "&Browse...";
            this.btnSkin.UseVisualStyleBackColor = true;
            this.btnSkin.Click += new EventHandler(this.btnSkin_Click);
            this.btnNoSkin.Enabled = false;
            this.btnNoSkin.Location = new Point(170, 235);
            this.btnNoSkin.Name = "btnNoSkin";
            this.btnNoSkin.Size = new Size(0x4b, 0x17);
            this.btnNoSkin.Text = "&Remove";
            this.btnNoSkin.UseVisualStyleBackColor = true;
            this.btnNoSkin.Click += new EventHandler(this.btnNoSkin_Click);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(124, 285);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(0x4b, 0x17);
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(205, 285);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x4b, 0x17);
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            base.AcceptButton = this.btnOK;
            base.CancelButton = this.btnCancel;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(292, 320);
            base.Controls.Add(this.lblName);
            base.Controls.Add(this.txtName);
            base.Controls.Add(this.lblMenuItems);
            base.Controls.Add(this.txtMenuItems);
            base.Controls.Add(this.lblSkin);
            base.Controls.Add(this.pictBxSkin);
            base.Controls.Add(this.btnSkin);
            base.Controls.Add(this.btnNoSkin);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ProfileDialog";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Remote Profile";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
