/*
 * Shows a topmost, centred wait window, with a label, picture and Cancel button, while a command
 * event is being learned. Pressing Cancel or closing the window sets DialogResult to Cancel, which
 * CPluginMgr.CheckLearnDialog polls before closing the window and returning to send mode.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TorbeVan
{
    /// <summary>
    /// Summary description for LearnWaitDialog.
    /// </summary>
    public class LearnWaitDialog : System.Windows.Forms.Form
    {
		
        private System.Windows.Forms.Label LearnWaitLabel;
        private System.Windows.Forms.Button LearnCancelBtn;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public LearnWaitDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Hides the title-bar icon even though InitializeComponent loads one from resources.
            ShowIcon = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LearnWaitDialog));
            LearnWaitLabel = new System.Windows.Forms.Label();
            LearnCancelBtn = new System.Windows.Forms.Button();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // LearnWaitLabel
            // 
            this.LearnWaitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.LearnWaitLabel.Location = new System.Drawing.Point(56, 16);
            this.LearnWaitLabel.Name = "LearnWaitLabel";
            this.LearnWaitLabel.Size = new System.Drawing.Size(240, 48);
            this.LearnWaitLabel.TabIndex = 0;
            this.LearnWaitLabel.Text = "Waiting for command event. Press button on your remote control or send command fr" +
                "om other device...";
            // 
            // LearnCancelBtn
            // 
            this.LearnCancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.LearnCancelBtn.Location = new System.Drawing.Point(112, 80);
            this.LearnCancelBtn.Name = "LearnCancelBtn";
            this.LearnCancelBtn.Size = new System.Drawing.Size(75, 25);
            this.LearnCancelBtn.TabIndex = 1;
            this.LearnCancelBtn.Text = "Cancel";
            this.LearnCancelBtn.Click += new System.EventHandler(this.LearnCancelBtn_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(16, 24);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 40);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // LearnWaitDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(302, 120);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.LearnCancelBtn);
            this.Controls.Add(this.LearnWaitLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "LearnWaitDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Fenravik - Event Learn";
            this.TopMost = true;
            this.Closed += new System.EventHandler(this.LearnWaitDialog_Closed);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Only records the cancel; CheckLearnDialog closes the window when it sees this result.
        /// </summary>
        private void LearnCancelBtn_Click(object sender, System.EventArgs e)
        {
            // Pass back info for check done by the main loop handler
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Makes a title-bar close count as a cancel too, so the event mode is reset.
        /// </summary>
        private void LearnWaitDialog_Closed(object sender, System.EventArgs e)
        {
            // pass back info for check done by the main loop handler
            DialogResult = DialogResult.Cancel;
        }
    }
}
