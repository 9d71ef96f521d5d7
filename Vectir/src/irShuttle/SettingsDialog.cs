/*
 * Shows a tabbed settings form that reads a shared Settings object into checkboxes, an OSD preview
 * label and staging fields, lets the user edit them, and writes them back through ApplySettings.
 * The constructor copies the stored OSD values into the Temp fields and the preview, then
 * SetInitialCheckState sets the checkboxes and turns Apply off. The change handlers only edit
 * controls or Temp fields and enable Apply. Nothing reaches the Settings object until OK or Apply
 * calls ApplySettings, which copies the values over and calls UpdateRegistry.
 */
namespace irShuttle 
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// Dialog for editing the application settings.
	public partial class SettingsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.TabControl tabCntrlSettings;
		private System.Windows.Forms.TabPage tabGeneral;
		private System.Windows.Forms.CheckBox chkBoxLaunchVectir;
		private System.Windows.Forms.CheckBox chkBoxMinimise;
		private System.Windows.Forms.CheckBox chkBoxMinSysTryClose;
		private System.Windows.Forms.CheckBox chkBoxEnableLoad;
		private System.Windows.Forms.CheckBox chkBoxSplashScrn;
		private System.Windows.Forms.Label lblLanguage;
		private System.Windows.Forms.ComboBox comboBoxLang;
		private System.Windows.Forms.TabPage tabOSD;
		private System.Windows.Forms.Button btnSelctFnt;
		private System.Windows.Forms.FontDialog fontDlg;
		private System.Windows.Forms.Button btnTextColor;
		private System.Windows.Forms.Button btnBackGndColor;
		private System.Windows.Forms.Label lblOSDPreview;
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.Label lblDispTime;
		private System.Windows.Forms.ComboBox cmboBoxOSDPos;
		private System.Windows.Forms.ColorDialog colorDlgText;
		private System.Windows.Forms.ColorDialog colorDlgBakGnd;
		private System.Windows.Forms.CheckBox chkBoxDualMntr;
		private System.Windows.Forms.CheckBox chkBoxShowGrp;
		/// <summary>
		/// The caller's Settings object, held by reference: the constructor reads it and
		/// ApplySettings writes into it, so the caller sees the changes after OK or Apply.
		/// </summary>
		public Settings SettingsPtr;
		/// <summary>
		/// The Temp fields stage OSD values between dialog edits and ApplySettings; the color
		/// handlers change only these and the preview, so Cancel can drop them.
		/// </summary>
		public float TempFontSize;
		public string TempFont;
		public int TempTxtColorRed;
		public int TempTxtColorGreen;
		public int TempTxtColorBlue;
		public int TempBakColorRed;
		public int TempBakColorGreen;
		public int TempBakColorBlue;
		public int TempOSDPos;
		/// Required designer variable.
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// SettingsObj must be non-null, since every step below dereferences it.
		/// </summary>
		public SettingsDialog(Settings SettingsObj)
		{
			SettingsPtr = SettingsObj;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			//hide titlebar icon
			//
			ShowIcon = false;
			//
			//Set combobox to first item
			//
			comboBoxLang.SelectedItem = comboBoxLang.Items[0];
			//
			//Set the text position preview
			//
			SetTextPreviewPos(SettingsPtr.OSDLocation);
			//Get Settings from settings object
			Color OsdTxtFrgrndColor = Color.FromArgb(255, SettingsPtr.OSDTxtColorRed, SettingsPtr.OSDTxtColorGreen, SettingsPtr.OSDTxtColorBlue);
			// Alpha is fixed at 255 so the preview is opaque; Color.FromArgb throws
			// ArgumentException if any stored component is outside 0–255.
			lblOSDPreview.ForeColor = OsdTxtFrgrndColor;

			Color OsdTxtBakgndColor = Color.FromArgb(255, SettingsPtr.OSDBakColorRed, SettingsPtr.OSDBakColorGreen, SettingsPtr.OSDBakColorBlue);
			lblOSDPreview.BackColor = OsdTxtBakgndColor;

			// The preview uses the stored font name at a fixed 20 points, while the stored size is
			// only carried along in TempFontSize.
			this.lblOSDPreview.Font = new Font(SettingsPtr.OSDFont, 20, FontStyle.Regular);

			// The control's range is 1–10, so a stored display time outside it makes the Value
			// setter throw ArgumentOutOfRangeException; a changed value here also fires
			// ValueChanged and enables Apply.
			this.numericUpDown1.Value = (decimal)(SettingsPtr.OSDDisplayTime);
			TempFont = SettingsPtr.OSDFont;
			TempFontSize = SettingsPtr.OSDFontSize;
			TempTxtColorRed = SettingsPtr.OSDTxtColorRed;
			TempTxtColorGreen = SettingsPtr.OSDTxtColorGreen;
			TempTxtColorBlue = SettingsPtr.OSDTxtColorBlue;
			TempBakColorRed = SettingsPtr.OSDBakColorRed;
			TempBakColorGreen = SettingsPtr.OSDBakColorGreen;
			TempBakColorBlue = SettingsPtr.OSDBakColorBlue;
			TempOSDPos = SettingsPtr.OSDLocation;
			// Must run last: setting the checkboxes fires their CheckedChanged handlers, which
			// enable Apply, and SetInitialCheckState ends by disabling it again, also undoing the
			// enable caused by numericUpDown1 above.
			SetInitialCheckState();
		}

		/// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			// Only when disposing is true are the designer components released; base.Dispose runs
			// in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager res = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.tabCntrlSettings = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.comboBoxLang = new System.Windows.Forms.ComboBox();
			this.lblLanguage = new System.Windows.Forms.Label();
			this.chkBoxSplashScrn = new System.Windows.Forms.CheckBox();
			this.chkBoxEnableLoad = new System.Windows.Forms.CheckBox();
			this.chkBoxMinSysTryClose = new System.Windows.Forms.CheckBox();
			this.chkBoxMinimise = new System.Windows.Forms.CheckBox();
			this.chkBoxLaunchVectir = new System.Windows.Forms.CheckBox();
			this.tabOSD = new System.Windows.Forms.TabPage();
			this.chkBoxDualMntr = new System.Windows.Forms.CheckBox();
			this.chkBoxShowGrp = new System.Windows.Forms.CheckBox();
			this.cmboBoxOSDPos = new System.Windows.Forms.ComboBox();
			this.lblDispTime = new System.Windows.Forms.Label();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.lblOSDPreview = new System.Windows.Forms.Label();
			this.btnBackGndColor = new System.Windows.Forms.Button();
			this.btnTextColor = new System.Windows.Forms.Button();
			this.btnSelctFnt = new System.Windows.Forms.Button();
			this.fontDlg = new System.Windows.Forms.FontDialog();
			this.colorDlgText = new System.Windows.Forms.ColorDialog();
			this.colorDlgBakGnd = new System.Windows.Forms.ColorDialog();
			this.tabCntrlSettings.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.tabOSD.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(96, 216);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(176, 216);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnApply
			// 
			this.btnApply.Enabled = false;
			this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnApply.Location = new System.Drawing.Point(256, 216);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 25);
			this.btnApply.TabIndex = 2;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// tabCntrlSettings
			// 
			this.tabCntrlSettings.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this.tabGeneral,
																							this.tabOSD});
			this.tabCntrlSettings.Location = new System.Drawing.Point(0, 0);
			this.tabCntrlSettings.Name = "tabCntrlSettings";
			this.tabCntrlSettings.SelectedIndex = 0;
			this.tabCntrlSettings.Size = new System.Drawing.Size(340, 208);
			this.tabCntrlSettings.TabIndex = 3;
			// 
			// tabGeneral
			// 
			this.tabGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.comboBoxLang,
																					 this.lblLanguage,
																					 this.chkBoxSplashScrn,
																					 this.chkBoxEnableLoad,
																					 this.chkBoxMinSysTryClose,
																					 this.chkBoxMinimise,
																					 this.chkBoxLaunchVectir});
			this.tabGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Size = new System.Drawing.Size(332, 182);
			this.tabGeneral.TabIndex = 0;
			this.tabGeneral.Text = "General";
			// 
			// comboBoxLang
			// 
			this.comboBoxLang.Items.AddRange(new object[] {
															  "English (US)"});
			this.comboBoxLang.Location = new System.Drawing.Point(80, 16);
			this.comboBoxLang.Name = "comboBoxLang";
			this.comboBoxLang.Size = new System.Drawing.Size(152, 21);
			this.comboBoxLang.TabIndex = 6;
			this.comboBoxLang.Text = "comboBox1";
			// 
			// lblLanguage
			// 
			this.lblLanguage.Location = new System.Drawing.Point(16, 16);
			this.lblLanguage.Name = "lblLanguage";
			this.lblLanguage.Size = new System.Drawing.Size(64, 16);
			this.lblLanguage.TabIndex = 5;
			this.lblLanguage.Text = "Language:";
			// 
			// chkBoxSplashScrn
			// 
			this.chkBoxSplashScrn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBoxSplashScrn.Location = new System.Drawing.Point(16, 144);
			this.chkBoxSplashScrn.Name = "chkBoxSplashScrn";
			this.chkBoxSplashScrn.Size = new System.Drawing.Size(128, 24);
			this.chkBoxSplashScrn.TabIndex = 4;
			this.chkBoxSplashScrn.Text = "Show splash screen ";
			this.chkBoxSplashScrn.CheckedChanged += new System.EventHandler(this.chkBoxSplashScrn_CheckedChanged);
			// 
			// chkBoxEnableLoad
			// 
			this.chkBoxEnableLoad.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBoxEnableLoad.Location = new System.Drawing.Point(16, 120);
			this.chkBoxEnableLoad.Name = "chkBoxEnableLoad";
			this.chkBoxEnableLoad.Size = new System.Drawing.Size(216, 24);
			this.chkBoxEnableLoad.TabIndex = 3;
			this.chkBoxEnableLoad.Text = "Enable events when Vectir starts";
			this.chkBoxEnableLoad.CheckedChanged += new System.EventHandler(this.chkBoxEnableLoad_CheckedChanged);
			// 
			// chkBoxMinSysTryClose
			// 
			this.chkBoxMinSysTryClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBoxMinSysTryClose.Location = new System.Drawing.Point(16, 96);
			this.chkBoxMinSysTryClose.Name = "chkBoxMinSysTryClose";
			this.chkBoxMinSysTryClose.Size = new System.Drawing.Size(152, 24);
			this.chkBoxMinSysTryClose.TabIndex = 2;
			this.chkBoxMinSysTryClose.Text = "Minimize to System Tray";
			this.chkBoxMinSysTryClose.CheckedChanged += new System.EventHandler(this.chkBoxMinSysTryClose_CheckedChanged);
			// 
			// chkBoxMinimise
			// 
			this.chkBoxMinimise.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBoxMinimise.Location = new System.Drawing.Point(16, 72);
			this.chkBoxMinimise.Name = "chkBoxMinimise";
			this.chkBoxMinimise.Size = new System.Drawing.Size(184, 24);
			this.chkBoxMinimise.TabIndex = 1;
			this.chkBoxMinimise.Text = "Minimize when Windows starts";
			this.chkBoxMinimise.CheckedChanged += new System.EventHandler(this.chkBoxMinimise_CheckedChanged);
			// 
			// chkBoxLaunchVectir
			// 
			this.chkBoxLaunchVectir.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBoxLaunchVectir.Location = new System.Drawing.Point(16, 48);
			this.chkBoxLaunchVectir.Name = "chkBoxLaunchVectir";
			this.chkBoxLaunchVectir.Size = new System.Drawing.Size(192, 24);
			this.chkBoxLaunchVectir.TabIndex = 0;
			this.chkBoxLaunchVectir.Text = "Run Vectir when Windows starts";
			this.chkBoxLaunchVectir.CheckedChanged += new System.EventHandler(this.chkBoxLaunchVectir_CheckedChanged);
			// 
			// tabOSD
			// 
			this.tabOSD.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.chkBoxDualMntr,
																				 this.chkBoxShowGrp,
																				 this.cmboBoxOSDPos,
																				 this.lblDispTime,
																				 this.numericUpDown1,
																				 this.lblOSDPreview,
																				 this.btnBackGndColor,
																				 this.btnTextColor,
																				 this.btnSelctFnt});
			this.tabOSD.Location = new System.Drawing.Point(4, 22);
			this.tabOSD.Name = "tabOSD";
			this.tabOSD.Size = new System.Drawing.Size(332, 182);
			this.tabOSD.TabIndex = 1;
			this.tabOSD.Text = "On Screen Display";
			// 
			// chkBoxDualMntr
			// 
			this.chkBoxDualMntr.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBoxDualMntr.Location = new System.Drawing.Point(16, 144);
			this.chkBoxDualMntr.Name = "chkBoxDualMntr";
			this.chkBoxDualMntr.Size = new System.Drawing.Size(152, 24);
			this.chkBoxDualMntr.TabIndex = 9;
			this.chkBoxDualMntr.Text = "Show on second monitor";
			this.chkBoxDualMntr.CheckedChanged += new System.EventHandler(this.chkBoxDualMntr_CheckedChanged);
			// 
			// chkBoxShowGrp
			// 
			this.chkBoxShowGrp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBoxShowGrp.Location = new System.Drawing.Point(16, 112);
			this.chkBoxShowGrp.Name = "chkBoxShowGrp";
			this.chkBoxShowGrp.Size = new System.Drawing.Size(152, 24);
			this.chkBoxShowGrp.TabIndex = 8;
			this.chkBoxShowGrp.Text = "Show group enabled";
			this.chkBoxShowGrp.CheckedChanged += new System.EventHandler(this.chkBoxShowGrp_CheckedChanged);
			// 
			// cmboBoxOSDPos
			// 
			this.cmboBoxOSDPos.Items.AddRange(new object[] {
															   "Center Screen",
															   "Top Left",
															   "Top Right",
															   "Bottom Left",
															   "Bottom Right"});
			this.cmboBoxOSDPos.Location = new System.Drawing.Point(184, 112);
			this.cmboBoxOSDPos.Name = "cmboBoxOSDPos";
			this.cmboBoxOSDPos.Size = new System.Drawing.Size(136, 21);
			this.cmboBoxOSDPos.TabIndex = 7;
			this.cmboBoxOSDPos.Text = "Display Location";
			this.cmboBoxOSDPos.SelectedIndexChanged += new System.EventHandler(this.cmboBoxOSDPos_SelectedIndexChanged);
			// 
			// lblDispTime
			// 
			this.lblDispTime.Location = new System.Drawing.Point(192, 152);
			this.lblDispTime.Name = "lblDispTime";
			this.lblDispTime.Size = new System.Drawing.Size(80, 16);
			this.lblDispTime.TabIndex = 5;
			this.lblDispTime.Text = "Show Time (s)";
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Location = new System.Drawing.Point(272, 152);
			this.numericUpDown1.Maximum = new System.Decimal(new int[] {
																		   10,
																		   0,
																		   0,
																		   0});
			this.numericUpDown1.Minimum = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   0});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(48, 20);
			this.numericUpDown1.TabIndex = 4;
			this.numericUpDown1.Tag = "";
			this.numericUpDown1.Value = new System.Decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 0});
			this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
			// 
			// lblOSDPreview
			// 
			this.lblOSDPreview.BackColor = System.Drawing.Color.Black;
			this.lblOSDPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblOSDPreview.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblOSDPreview.ForeColor = System.Drawing.Color.Chartreuse;
			this.lblOSDPreview.Location = new System.Drawing.Point(184, 16);
			this.lblOSDPreview.Name = "lblOSDPreview";
			this.lblOSDPreview.Size = new System.Drawing.Size(136, 88);
			this.lblOSDPreview.TabIndex = 3;
			this.lblOSDPreview.Text = "ABC";
			this.lblOSDPreview.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnBackGndColor
			// 
			this.btnBackGndColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBackGndColor.Location = new System.Drawing.Point(16, 80);
			this.btnBackGndColor.Name = "btnBackGndColor";
			this.btnBackGndColor.Size = new System.Drawing.Size(144, 23);
			this.btnBackGndColor.TabIndex = 2;
			this.btnBackGndColor.Text = "Select Background Color";
			this.btnBackGndColor.Click += new System.EventHandler(this.btnBackGndColor_Click);
			// 
			// btnTextColor
			// 
			this.btnTextColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTextColor.Location = new System.Drawing.Point(16, 48);
			this.btnTextColor.Name = "btnTextColor";
			this.btnTextColor.Size = new System.Drawing.Size(144, 23);
			this.btnTextColor.TabIndex = 1;
			this.btnTextColor.Text = "Select Text Color";
			this.btnTextColor.Click += new System.EventHandler(this.btnTextColor_Click);
			// 
			// btnSelctFnt
			// 
			this.btnSelctFnt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSelctFnt.Location = new System.Drawing.Point(16, 16);
			this.btnSelctFnt.Name = "btnSelctFnt";
			this.btnSelctFnt.Size = new System.Drawing.Size(144, 23);
			this.btnSelctFnt.TabIndex = 0;
			this.btnSelctFnt.Text = "Select Font";
			this.btnSelctFnt.Click += new System.EventHandler(this.btnSelctFnt_Click);
			// 
			// fontDlg
			// 
			this.fontDlg.AllowVectorFonts = false;
			this.fontDlg.AllowVerticalFonts = false;
			this.fontDlg.FixedPitchOnly = true;
			this.fontDlg.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.fontDlg.FontMustExist = true;
			this.fontDlg.MaxSize = 36;
			this.fontDlg.MinSize = 10;
			this.fontDlg.ScriptsOnly = true;
			this.fontDlg.Apply += new System.EventHandler(this.fontDlg_Apply);
			// 
			// SettingsDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(336, 250);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tabCntrlSettings,
																		  this.btnApply,
																		  this.btnCancel,
																		  this.btnOK});
			this.Icon = ((System.Drawing.Icon)(res.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Vectir - Settings";
			this.tabCntrlSettings.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.tabOSD.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Save and close settings
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			//Update Settings
			ApplySettings();
			// ApplySettings runs first so the values are stored before the caller receives
			// DialogResult.OK.
			this.DialogResult =  DialogResult.OK;
			//Close window
			Close();
		}

		#region CheckBoxChangeEvent
//-------- Check box change events ------------------
		private void chkBoxLaunchVectir_CheckedChanged(object sender, System.EventArgs e)
		{
			// Each CheckedChanged handler only marks the dialog as changed by enabling Apply; the
			// checkbox value itself is read later by ApplySettings.
			btnApply.Enabled = true;
		}

		private void chkBoxMinimise_CheckedChanged(object sender, System.EventArgs e)
		{
			btnApply.Enabled = true;
		}

		private void chkBoxMinSysTryClose_CheckedChanged(object sender, System.EventArgs e)
		{
			btnApply.Enabled = true;
		}

		private void chkBoxEnableLoad_CheckedChanged(object sender, System.EventArgs e)
		{
			btnApply.Enabled = true;
		}

		private void chkBoxSplashScrn_CheckedChanged(object sender, System.EventArgs e)
		{
			btnApply.Enabled = true;
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			ApplySettings();
			// Apply stays off after saving until another control changes.
			btnApply.Enabled = false;
		}
		#endregion
		/// <summary>
		/// Maps each stored bool to Checked or Unchecked on its checkbox.
		/// </summary>
		private void SetInitialCheckState()
		{
			// Sets checkbox inital state according to Settingsptr
			if(SettingsPtr.RunOnWinStart == true)
				chkBoxLaunchVectir.CheckState = CheckState.Checked;
			else
				chkBoxLaunchVectir.CheckState = CheckState.Unchecked;

			if(SettingsPtr.MinOnWinStart == true)
				chkBoxMinimise.CheckState = CheckState.Checked;
			else
				chkBoxMinimise.CheckState = CheckState.Unchecked;

			if(SettingsPtr.MinSysTray == true)
				chkBoxMinSysTryClose.CheckState = CheckState.Checked;
			else
				chkBoxMinSysTryClose.CheckState = CheckState.Unchecked;

			if(SettingsPtr.EnableOnStart == true)
				chkBoxEnableLoad.CheckState = CheckState.Checked;
			else
				chkBoxEnableLoad.CheckState = CheckState.Unchecked;

			if(SettingsPtr.ShowSplash == true)
				chkBoxSplashScrn.CheckState = CheckState.Checked;
			else
				chkBoxSplashScrn.CheckState = CheckState.Unchecked;

			if(SettingsPtr.ShowGrpEnable == true)
				chkBoxShowGrp.CheckState = CheckState.Checked;
			else
				chkBoxShowGrp.CheckState = CheckState.Unchecked;

			if(SettingsPtr.ShowDualMntr == true)
				chkBoxDualMntr.CheckState = CheckState.Checked;
			else
				chkBoxDualMntr.CheckState = CheckState.Unchecked;

			// GetUpperBound(0) is the last index, so 0 means exactly one screen: a single monitor
			// gives AllScreens length 1, upper bound 0, and the dual-monitor box is greyed out but
			// keeps its stored check state, which ApplySettings still writes back.
			if (Screen.AllScreens.GetUpperBound(0) == 0)
				chkBoxDualMntr.Enabled = false;

			// Clears the enable caused by the programmatic check changes above.
			btnApply.Enabled = false;
			
		} // SetInitialCheckState

		/// <summary>
		/// Copies the checkbox states and Temp fields into SettingsPtr and persists them; both OK
		/// and Apply call it, so it can run several times in one dialog session.
		/// </summary>
		private void ApplySettings()
		{
			if(chkBoxLaunchVectir.CheckState == CheckState.Checked)
				SettingsPtr.RunOnWinStart = true;
			else
				SettingsPtr.RunOnWinStart = false;

			if(chkBoxMinimise.CheckState == CheckState.Checked)
				SettingsPtr.MinOnWinStart = true;
			else
				SettingsPtr.MinOnWinStart = false;

			if(chkBoxMinSysTryClose.CheckState == CheckState.Checked)
				SettingsPtr.MinSysTray = true;
			else
				SettingsPtr.MinSysTray = false;

			if(chkBoxEnableLoad.CheckState == CheckState.Checked)
				SettingsPtr.EnableOnStart = true;
			else
				SettingsPtr.EnableOnStart = false;

			if(chkBoxSplashScrn.CheckState	== CheckState.Checked)
				SettingsPtr.ShowSplash = true;
			else
				SettingsPtr.ShowSplash = false;

			if(chkBoxShowGrp.CheckState == CheckState.Checked)
				SettingsPtr.ShowGrpEnable = true;
			else
				SettingsPtr.ShowGrpEnable = false;

			if(chkBoxDualMntr.CheckState == CheckState.Checked)
				SettingsPtr.ShowDualMntr = true;
			else
				SettingsPtr.ShowDualMntr = false;
			// OSD values come from the Temp fields, not the controls, so colors are saved as the
			// components picked in the color dialogs.
			SettingsPtr.OSDFont = TempFont;
			SettingsPtr.OSDFontSize = TempFontSize;
			SettingsPtr.OSDTxtColorRed = TempTxtColorRed;
			SettingsPtr.OSDTxtColorGreen = TempTxtColorGreen;
			SettingsPtr.OSDTxtColorBlue = TempTxtColorBlue;
			SettingsPtr.OSDBakColorRed = TempBakColorRed;
			SettingsPtr.OSDBakColorGreen = TempBakColorGreen;
			SettingsPtr.OSDBakColorBlue = TempBakColorBlue;
			SettingsPtr.OSDLocation = TempOSDPos;
			// The cast drops any fraction; the control keeps the value within 1–10.
			int tmp = (int)(numericUpDown1.Value);
			SettingsPtr.OSDDisplayTime = tmp;
			//Save settings to registry
			SettingsPtr.UpdateRegistry();     
            
		} // ApplySettings

		/// <summary>
		/// Closes without calling ApplySettings, so unapplied edits in the controls and Temp fields
		/// are dropped, while anything already saved with Apply stays saved.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			//Close window
			Close();	
		}

		#region OSD Tab code
//-------------On Screen Dispaly tab code -------------------

		private void cmboBoxOSDPos_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedIndex follows the item order, 0 Center Screen, 1 Top Left, 2 Top Right, 3
			// Bottom Left, 4 Bottom Right, which is the number stored as OSDLocation and decoded
			// by SetTextPreviewPos.
			TempOSDPos = cmboBoxOSDPos.SelectedIndex;
			SetTextPreviewPos(cmboBoxOSDPos.SelectedIndex);
			btnApply.Enabled = true;
		}

		private void SetTextPreviewPos(int Pos)
		{
			// A position outside 0–4, such as -1 when nothing is selected, matches no case and
			// leaves the preview alignment unchanged.
			switch(Pos) 
			{ 
				//Middle
				case 0: 
					lblOSDPreview.TextAlign = ContentAlignment.MiddleCenter;
					break;
				//Top Left
				case 1: 
					lblOSDPreview.TextAlign = ContentAlignment.TopLeft;
					break;
				//Top Right
				case 2: 
					lblOSDPreview.TextAlign = ContentAlignment.TopRight;
					break;
				//Bottom Left
				case 3: 
					lblOSDPreview.TextAlign = ContentAlignment.BottomLeft;
					break;
				//Bottom Right
				case 4: 
					lblOSDPreview.TextAlign = ContentAlignment.BottomRight;
					break;
			} // Switch
		}

		private void btnTextColor_Click(object sender, System.EventArgs e)
		{
			// A fresh dialog on each click, seeded from the Temp values, so it opens on the color
			// that Apply would save.
			colorDlgText = new System.Windows.Forms.ColorDialog();
			Color InitalFntColor = Color.FromArgb(255, TempTxtColorRed, TempTxtColorGreen, TempTxtColorBlue);
			colorDlgText.Color = InitalFntColor;
			// Only OK updates anything; on Cancel the Temp fields, preview and Apply stay as they
			// were. R, G and B are bytes, so the stored ints stay within 0–255.
			if(colorDlgText.ShowDialog() == DialogResult.OK)
			{
				TempTxtColorRed = colorDlgText.Color.R;
				TempTxtColorGreen = colorDlgText.Color.G;
				TempTxtColorBlue = colorDlgText.Color.B;
				Color OsdTxtFrgrndColor = Color.FromArgb(255, TempTxtColorRed, TempTxtColorGreen, TempTxtColorBlue);
				lblOSDPreview.ForeColor = OsdTxtFrgrndColor;
				btnApply.Enabled = true;
			}
		}

		private void btnBackGndColor_Click(object sender, System.EventArgs e)
		{
			// Same flow as the text color, applied to the preview background.
			colorDlgBakGnd = new System.Windows.Forms.ColorDialog();
			Color InitalFntBakColor = Color.FromArgb(255, TempBakColorRed, TempBakColorGreen, TempBakColorBlue);
			colorDlgBakGnd.Color = InitalFntBakColor;
			if(colorDlgBakGnd.ShowDialog() == DialogResult.OK)
			{
				TempBakColorRed = colorDlgBakGnd.Color.R;
				TempBakColorGreen = colorDlgBakGnd.Color.G;
				TempBakColorBlue = colorDlgBakGnd.Color.B;
				Color OsdTxtBakgndColor = Color.FromArgb(255, TempBakColorRed, TempBakColorGreen, TempBakColorBlue);
				lblOSDPreview.BackColor = OsdTxtBakgndColor;
				btnApply.Enabled = true;
			}
		}

		/// <summary>
		/// Fires both on user edits and on the constructor's programmatic Value assignment.
		/// </summary>
		private void numericUpDown1_ValueChanged(object sender, System.EventArgs e)
		{
			btnApply.Enabled = true;
		}

		/// <summary>
		/// The OSD tab checkboxes follow the same rule: enable Apply and leave the value for
		/// ApplySettings.
		/// </summary>
		private void chkBoxShowGrp_CheckedChanged(object sender, System.EventArgs e)
		{
			btnApply.Enabled = true;
		}

		private void chkBoxDualMntr_CheckedChanged(object sender, System.EventArgs e)
		{
			btnApply.Enabled = true;
		}

//--------------end OSD code
		#endregion
	}
}
