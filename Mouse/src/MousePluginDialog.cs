/*
 * Builds and runs the mouse plugin's settings dialog on top of the host's PluginDialog. The
 * constructor stores a setting reader and a setting writer, fills in the dialog's header details
 * and calls InitMouseTab, which builds an Options tab and loads the stored values into its
 * controls. Any edit afterwards turns the Apply button on. SavePluginSettings validates the two
 * text boxes and writes the four keys through the writer. OK saves and closes only when validation
 * passes, Apply saves without closing, and Cancel closes without saving.
 */
#pragma warning disable 1591

namespace Mouse {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
	using System.Windows.Input;
	using VectirInterface;
	using Vectir.ControlLib.Controls;

	using System.Drawing;
	using System.IO;
	using System.Reflection;
	using System.Resources;

    /// <summary>
    /// Settings dialog for the mouse plugin
    /// </summary>
    public class MousePluginDialog : PluginDialog {
		/// <summary>
		/// Tab added to the host's tab control; it holds the grid with all of the mouse options.
		/// </summary>
		public TabItem  optionsTab;

		/// <summary>
		/// Acceleration percentage from 0 to 100; it is saved as a whole number under
		/// CursorAcceleration.
		/// </summary>
		public Slider    accelSlider;
		/// <summary>
		/// Live readout above the slider that AccelSlider_ValueChanged rewrites on every move.
		/// </summary>
		public TextBlock accelText;
		/// <summary>
		/// Step size in pixels; only 1 to 10 passes validation.
		/// </summary>
		public TextBox   txtBxStepSize;
		/// <summary>
		/// Acceleration enable delay in cursor steps; only 1 to 50 passes validation.
		/// </summary>
		public TextBox   txtBxEnableDelay;

		/// <summary>
		/// Together with the IR button this forms one radio group, because both share the same
		/// parent grid; the checked button decides the ControlMode value.
		/// </summary>
		public RadioButton radioBtnMobileControl;
		public RadioButton radioBtnIRControl;

		/// <summary>
		/// Reads a stored setting by key; InitMouseTab treats a null result as "not stored" and
		/// leaves that control at its built-in value.
		/// </summary>
		public GetSettingDelegate        getSettingDelegate;
		public SaveDialogSettingDelegate saveSettingDelegate;

		/// <summary>
		/// Writer signature for one setting; values are always passed as strings.
		/// </summary>
		public delegate void SaveDialogSettingDelegate(string key,string value);

		/// <summary>
		/// Both delegates must be set before InitMouseTab runs, because it reads the stored
		/// settings through getSettingDelegate.
		/// </summary>
		public MousePluginDialog(GetSettingDelegate getSettingDlgt, SaveDialogSettingDelegate saveSettingDlgt) {

			getSettingDelegate  = getSettingDlgt;
			saveSettingDelegate = saveSettingDlgt;

			// Plugin specific settings for Standard view
			this.Title          = "Mouse Plugin";
			this.PluginName     = "Mouse Plugin";
			this.PluginVersion  = "2.1.0";

			// The build date shown is the last write time of this assembly's file on disk.
			this.BuildDate      = File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
			this.DeveloperName  = "Zenrimex Technology";
			this.PluginImage    = GetImage();

			Hyperlink hLink     = new Hyperlink(new Run("www.plugins.example"));
			hLink.NavigateUri   = new Uri("http://www.plugins.example");
			this.Link           = hLink;
			this.ResizeMode     = ResizeMode.NoResize;

			InitMouseTab();

			this.ShowApplyButton = true;

			// Add handlers to the buttons provided.
			this.OkButtonClicked     += new RoutedEventHandler(OkButton_Click);
			this.CancelButtonClicked += new RoutedEventHandler(CancelButton_Click);
			this.ApplyButtonClicked  += new RoutedEventHandler(ApplyButton_Click);

			this.ApplyButtonEnabled   = false;

		}

		/// <summary>
		/// Lays out a ten-row, two-column grid. Row 0 holds the heading, row 1 the percentage
		/// readout, row 2 the slider, row 4 the step size, row 6 the delay, and rows 8 and 9 the
		/// control mode; rows 3, 5 and 7 are spacers. The stored settings are read last, after
		/// every handler is attached.
		/// </summary>
		void InitMouseTab() {

			optionsTab = new TabItem();
			optionsTab.Padding = new Thickness(0);
			optionsTab.Header = "Options";
			this.PluginTabControl.Items.Add(optionsTab);
			
			Grid Optionsgrid = new Grid();
			optionsTab.Content = Optionsgrid;
			Optionsgrid.Margin = new Thickness(10);
			Optionsgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35)});
			Optionsgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(16)});
			Optionsgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(20)});
			Optionsgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(20)});
			Optionsgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30)});
			Optionsgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2)});
			Optionsgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30)});
			Optionsgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10)});
			Optionsgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(20)});
			Optionsgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(20)});
			Optionsgrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(150)});
			Optionsgrid.ColumnDefinitions.Add(new ColumnDefinition());
			TextBlock eTextBlock = new TextBlock();
			eTextBlock.FontSize = 12;
			eTextBlock.FontWeight = FontWeights.Bold;
			eTextBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			eTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			eTextBlock.Margin = new System.Windows.Thickness(0);
			eTextBlock.Text = "Cursor Acceleration";
			Optionsgrid.Children.Add(eTextBlock);

			Grid.SetRow(eTextBlock, 0);
			Grid.SetColumnSpan(eTextBlock, 2);

			accelText = new TextBlock();
			accelText.FontSize = 12;
			accelText.FontWeight = FontWeights.Normal;
			accelText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			accelText.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
			accelText.Margin = new System.Windows.Thickness(0);
			// Placeholder until a slider change fires; the handler then rewrites this text with
			// three leading spaces.
			accelText.Text = ("0%");
			Optionsgrid.Children.Add(accelText);
			
			Grid.SetRow(accelText, 1);
			Grid.SetColumnSpan(accelText, 2);

			accelSlider = new Slider();
			accelSlider.Width = 200;
			accelSlider.Minimum = 0;
			accelSlider.Maximum = 100;
			accelSlider.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
			// Attached before the stored value is set, so loading a saved acceleration also
			// updates the readout.
			accelSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(AccelSlider_ValueChanged);

			TextBlock SliderText0 = new TextBlock();
			SliderText0.FontSize = 12;
			SliderText0.Padding = new System.Windows.Thickness(6);
			SliderText0.FontWeight = FontWeights.Normal;
			SliderText0.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			SliderText0.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
			SliderText0.Margin = new System.Windows.Thickness(0);
			SliderText0.Text = "Off - 0%";

			TextBlock SliderText100 = new TextBlock();
			SliderText100.FontSize = 12;
			SliderText100.Padding = new System.Windows.Thickness(6);
			SliderText100.FontWeight = FontWeights.Normal;
			SliderText100.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			SliderText100.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
			SliderText100.Margin = new System.Windows.Thickness(0);
			SliderText100.Text = "100%";

			StackPanel sldrPanel = new StackPanel();
			sldrPanel.Orientation = Orientation.Horizontal;
			sldrPanel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			sldrPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
 
			sldrPanel.Children.Add(SliderText0);
			sldrPanel.Children.Add(accelSlider);
			sldrPanel.Children.Add(SliderText100);

			Optionsgrid.Children.Add(sldrPanel);

			Grid.SetRow(sldrPanel, 2);
			Grid.SetColumnSpan(sldrPanel, 2);

			TextBlock StepText = new TextBlock();
			StepText.FontSize = 12;
			StepText.FontWeight = FontWeights.Normal;
			StepText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			StepText.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			StepText.Margin = new System.Windows.Thickness(0);
			StepText.Text = "Cursor step size:";
			Optionsgrid.Children.Add(StepText);

			Grid.SetRow(StepText, 4);
			Grid.SetColumnSpan(StepText, 1);

			txtBxStepSize = new TextBox();
			txtBxStepSize.Width = 40;
			txtBxStepSize.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			txtBxStepSize.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			// Key filtering only covers typed keys; SavePluginSettings still parses and
			// range-checks whatever text ends up in the box.
			txtBxStepSize.PreviewKeyDown += new KeyEventHandler(AllowOnlyNumbers);
			txtBxStepSize.TextChanged+= new TextChangedEventHandler(Setting_Changed);
			// Two characters allow at most 99, and validation narrows that to 1 to 10.
			txtBxStepSize.MaxLength =2;

			TextBlock unitText1 = new TextBlock();
			unitText1.FontSize = 12;
			unitText1.FontWeight = FontWeights.Normal;
			unitText1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			unitText1.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			unitText1.Margin = new System.Windows.Thickness(6, 0, 0, 0);
			unitText1.Text = "(pixels)";
		
			StackPanel stpsztxtBxAndunit = new StackPanel();
			stpsztxtBxAndunit.Orientation = Orientation.Horizontal;
			stpsztxtBxAndunit.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			stpsztxtBxAndunit.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
 
			stpsztxtBxAndunit.Children.Add(txtBxStepSize);
			stpsztxtBxAndunit.Children.Add(unitText1);

			Optionsgrid.Children.Add(stpsztxtBxAndunit);

			Grid.SetRow(stpsztxtBxAndunit, 4);
			Grid.SetColumn(stpsztxtBxAndunit, 2);

			TextBlock DelayText = new TextBlock();
			DelayText.FontSize = 12;
			DelayText.FontWeight = FontWeights.Normal;
			DelayText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			DelayText.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			DelayText.Margin = new System.Windows.Thickness(0);
			DelayText.Text = "Acceleration enable delay:";
			Optionsgrid.Children.Add(DelayText);

			Grid.SetRow(DelayText, 6);
			Grid.SetColumnSpan(DelayText, 1);

			txtBxEnableDelay = new TextBox();
			txtBxEnableDelay.Width = 40;
			txtBxEnableDelay.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			txtBxEnableDelay.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			txtBxEnableDelay.PreviewKeyDown += new KeyEventHandler(AllowOnlyNumbers);
			txtBxEnableDelay.TextChanged+= new TextChangedEventHandler(Delay_Changed);
			// Two characters allow at most 99, and validation narrows that to 1 to 50.
			txtBxEnableDelay.MaxLength =2;

			TextBlock unitText2 = new TextBlock();
			unitText2.FontSize = 12;
			unitText2.FontWeight = FontWeights.Normal;
			unitText2.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			unitText2.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			unitText2.Margin = new System.Windows.Thickness(6, 0, 0, 0);
			unitText2.Text = "(cursor steps)";
		
			StackPanel dlytxtBxAndunit = new StackPanel();
			dlytxtBxAndunit.Orientation = Orientation.Horizontal;
			dlytxtBxAndunit.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			dlytxtBxAndunit.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
   
			dlytxtBxAndunit.Children.Add(txtBxEnableDelay);
			dlytxtBxAndunit.Children.Add(unitText2);

			Optionsgrid.Children.Add(dlytxtBxAndunit);

			Grid.SetRow(dlytxtBxAndunit, 6);
			Grid.SetColumn(dlytxtBxAndunit, 2);

			TextBlock lblCntrlMode = new TextBlock();
			lblCntrlMode.FontSize = 12;
			lblCntrlMode.FontWeight = FontWeights.Normal;
			lblCntrlMode.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			lblCntrlMode.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			lblCntrlMode.Margin = new System.Windows.Thickness(0);
			lblCntrlMode.Text = "Remote control mode:";
			Optionsgrid.Children.Add(lblCntrlMode);

			Grid.SetRow(lblCntrlMode, 8);
			Grid.SetColumn(lblCntrlMode, 0);

            radioBtnMobileControl = new RadioButton();
            // Set before the Checked handler is attached, so this default does not turn Apply on.
            radioBtnMobileControl.IsChecked = true;
            radioBtnMobileControl.Content = "Mobile Phone Control";
            radioBtnMobileControl.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            radioBtnMobileControl.Checked += new RoutedEventHandler(radioBtnControlMode_Checked);
            Optionsgrid.Children.Add(radioBtnMobileControl);

			Grid.SetRow(radioBtnMobileControl, 8);
			Grid.SetColumn(radioBtnMobileControl, 2);

            radioBtnIRControl = new RadioButton();
            radioBtnIRControl.Content = "IR Control";
            radioBtnIRControl.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			radioBtnIRControl.Checked += new RoutedEventHandler(radioBtnControlMode_Checked);
            Optionsgrid.Children.Add(radioBtnIRControl);

			Grid.SetRow(radioBtnIRControl, 9);
			Grid.SetColumn(radioBtnIRControl, 2);

			// Set Values from Setting File
			string accel = getSettingDelegate("CursorAcceleration");
			// If the key is missing, the slider stays at its Minimum of 0.
			if (accel != null) {
				int nAccel = 60;
				// On a parse failure int.TryParse writes 0 to its out argument, so a stored "abc"
				// puts the slider at 0.
				int.TryParse(accel, out nAccel);
				accelSlider.Value = (double)nAccel;
			}

			string stepSize = getSettingDelegate("CursorStepSize");
			// If the key is missing, the box stays empty, and saving will then fail validation
			// until a value is entered.
			if (stepSize != null) {
				int nstepSz = 1;
				int.TryParse(stepSize, out nstepSz);
				txtBxStepSize.Text = nstepSz.ToString();
			}

			string enableDelay = getSettingDelegate("AccelEnableDelay");
			if (enableDelay != null) {
				int nenableDelay = 7;
				int.TryParse(enableDelay, out nenableDelay);
				txtBxEnableDelay.Text = nenableDelay.ToString();
			}

			string controlMode = getSettingDelegate("ControlMode");
			// Any other stored value, including null for a missing key, selects IR control.
			if (controlMode == "MobilePhone") {
                radioBtnMobileControl.IsChecked = true;
            } else {
                radioBtnIRControl.IsChecked = true;
            }
        }

		/// <summary>
		/// Returns true only if both boxes pass. Step size is checked first, so when both are
		/// invalid only the step-size warning shows. On success it writes all four keys and turns
		/// Apply off; on failure nothing is written and Apply stays on.
		/// </summary>
		bool SavePluginSettings() {
			bool validationOk = true;
			int stepSize, enableDelay;

			// The Length check lets an empty box fail before parsing. For example, "0" and "11"
			// both fail the 1 to 10 range, while "05" passes as 5.
			if (txtBxStepSize.Text.Length == 0 || !int.TryParse(txtBxStepSize.Text, out stepSize) || stepSize > 10 || stepSize < 1)
            {
				VectirMessageBoxes.ShowWarning("Please enter a step size between 1 and 10");
                validationOk = false;
            }
            else if (txtBxEnableDelay.Text.Length == 0 || !int.TryParse(txtBxEnableDelay.Text, out enableDelay) || enableDelay > 50 || enableDelay < 1)
            {
				VectirMessageBoxes.ShowWarning("Please enter an enable delay between 1 and 50");
                validationOk= false;
            } else {
				// The cast truncates a fractional slider position, for example 59.7 is saved as
				// 59.
				int nval = (int)accelSlider.Value;
				saveSettingDelegate("CursorAcceleration",nval.ToString());
				// The text is saved exactly as typed, so "05" is stored as "05" rather than as
				// "5".
				saveSettingDelegate("CursorStepSize",txtBxStepSize.Text);
				saveSettingDelegate("AccelEnableDelay",txtBxEnableDelay.Text);
				// IsChecked is a nullable bool, so only an explicit true counts as mobile;
				// anything else is saved as IR.
				if (radioBtnMobileControl.IsChecked == true)
					saveSettingDelegate("ControlMode","MobilePhone");
				else
					saveSettingDelegate("ControlMode","IR");

                ApplyButtonEnabled = false;
            }
			return validationOk;
        }

		/// <summary>
		/// Shared by both radio buttons; it fires only for the button that becomes checked.
		/// </summary>
		void radioBtnControlMode_Checked(object sender, RoutedEventArgs e) {
			ApplyButtonEnabled = true;
		}
		
		void AccelSlider_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<double> e) {
			int pos = (int)accelSlider.Value;
			// For example, a slider at 42.8 shows "   42%".
			accelText.Text = ("   " + pos.ToString() + "%");
			ApplyButtonEnabled = true;
		}

        /// <summary>
        /// Blocks a key by setting e.Handled in the preview phase, before the text box sees it. A
        /// digit from the main row or the number pad passes only with no modifier, so Shift with a
        /// digit is blocked. Any other key with no modifier or with only Shift passes only if it is
        /// one of the listed editing or navigation keys. Keys pressed with Ctrl or Alt that are not
        /// digits are not filtered here.
        /// </summary>
        void AllowOnlyNumbers(Object sender, KeyEventArgs e)
        {
            bool isNumeric = ((e.Key >= Key.D0 && e.Key <= Key.D9)); // alpha 0-9
            bool isNumpad = ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)); // numpad 0-9

            if (isNumeric || isNumpad)
            { 
                if (Keyboard.Modifiers != System.Windows.Input.ModifierKeys.None)
                    e.Handled = true;      //a modifier key specified with a number
            }
            else if (Keyboard.Modifiers == System.Windows.Input.ModifierKeys.None || Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Shift) //no modifier key or only shift
            {
                // Next and Prior are Page Down and Page Up. Enter and Return are the same key, and
                // Escape must pass so the dialog can still react to it.
                if (e.Key != Key.Back && e.Key != Key.Delete && e.Key != Key.Insert && e.Key != 
                     Key.Down && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up && 
                     e.Key != Key.Tab && e.Key != Key.Next && e.Key != Key.Prior && e.Key != Key.Enter && 
                     e.Key != Key.Return && e.Key != Key.Escape && e.Key != Key.Home && e.Key != Key.End)
                {
                    e.Handled = true;      // not one of navigation keys so ignore
                }
            }
        }

        /// <summary>
        /// Handles the step-size box; any text change, including the one made while loading, turns
        /// Apply on.
        /// </summary>
        void Setting_Changed(Object sender, TextChangedEventArgs e)
        {
            ApplyButtonEnabled = true;
        }
            
        /// <summary>
        /// Handles the delay box and behaves the same way as Setting_Changed.
        /// </summary>
        void Delay_Changed(Object sender, TextChangedEventArgs e)
        {
            ApplyButtonEnabled = true;
        }

        void OkButton_Click(object sender, RoutedEventArgs e)
		{
			// On a validation failure the warning has already been shown, so the dialog stays open
			// for the user to correct the value.
			if (SavePluginSettings()) {
	            DialogResult = true;		//close with Ok
				Close();
			}
			// if save settings fails then don't close diaog.
        }
	
		void CancelButton_Click(object sender, RoutedEventArgs e)
		{
            // Closes without saving; values already written by an earlier Apply stay written.
            DialogResult = false;   //close with Cancel
			Close();
        }

		void ApplyButton_Click(object sender, RoutedEventArgs e)
		{
			// The result is ignored; on failure the warning shows and Apply stays on.
			SavePluginSettings();
		}

		/// <summary>
		/// Loads the 48 by 48 image from the Mouse.ResourceImg resources in this assembly.
		/// GetObject returns null if the name is not found, and the cast throws if the resource is
		/// not a Bitmap.
		/// </summary>
		Bitmap GetImage() {
			ResourceManager resMan = new ResourceManager("Mouse.ResourceImg", Assembly.GetExecutingAssembly());
			return (Bitmap)resMan.GetObject("mouse-48x48");
		}

	}
}
