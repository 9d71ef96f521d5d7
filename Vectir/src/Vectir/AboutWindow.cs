/*
 * Shows an about dialog with the running assembly's version and the last write date of its file.
 * It then fills the license lines in one of two ways: a trial-day count, or a licensed user and
 * company, which also hides the purchase and key-entry buttons. A key entered through the
 * activation dialog switches an open window to the licensed view.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Vectir.ControlLib.Controls;
using Vectir.Events;
using Vectir.Settings;

namespace Vectir
{
	/// <summary>
	/// Interaction logic for AboutWindow.xaml
	/// </summary>
	public partial class AboutWindow : VectirWindow
	{
		/// <summary>
		/// Both public constructors chain here, so the version and date are set before any license
		/// text.
		/// </summary>
		private AboutWindow()
		{
			this.InitializeComponent();
			
			Assembly assembly = Assembly.GetExecutingAssembly();
			// The date is the file's timestamp on disk, so copying or touching the file changes
			// what is shown.
			DateTime dateTime = File.GetLastWriteTime(assembly.Location);
            this.textBlockVersion.Text = "Version: " + assembly.GetName().Version.ToString();
            this.textBlockDate.Text = "Date: " + dateTime.ToShortDateString();
		}
		
		public AboutWindow(int trialDaysLeft) : this()
		{
			SettingsManager.GetApplicationSetting("AppCopyright");
			this.textBlockReg.Text = "License: Unregistered";
			// One day uses singular wording, and zero or negative counts fall to the unlicensed
			// text. Counts above one are overwritten below, so 5 gives "Trialing... 5 days
			// remaining".
			switch (trialDaysLeft)
			{
				case 1:
					textBlockCompany.Text = string.Concat("Trialing... ", trialDaysLeft.ToString(), " day remaining");
					break;
				default:
					textBlockCompany.Text = "This application is unlicensed";
					break;
			}
			if (trialDaysLeft > 1)
			{
				textBlockCompany.Text = string.Concat("Trialing... ", trialDaysLeft.ToString(), " days remaining");
			}
		}
		
		public AboutWindow(string license, string company) : this()
		{
			this.textBlockReg.Text = string.Concat("License: ", license);
			this.textBlockCompany.Text = string.Concat("Company: ", company);
			this.btnEnterKey.Visibility = System.Windows.Visibility.Hidden;
			this.btnRegister.Visibility = System.Windows.Visibility.Hidden;
		}
		
		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			base.Close();
		}
		
		private void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Process.Start("http://www.vectir.com");
			}
			catch (Exception ex)
			{
				Vectir.ControlLib.Controls.VectirMessageBoxes.ShowError(string.Concat("Error opening the specified URL: ", ex.Message));
			}
		}
		
		private void btnRegister_Click(object sender, RoutedEventArgs e)
		{
			// This runs before the page is opened, so it still takes effect if the browser fails
			// to start.
			LicenseChecker.ApplyFlags(true, true, false, true, true, false);
			try
			{
				Process.Start("http://www.vectir.com/purchase.html");
			}
			catch
			{
				string text = "Error opening the specified URL: http://www.vectir.com/purchase.html";
				VectirMessageBoxes.ShowError(text);
			}
		}
		
		private void btnEnterKey_Click(object sender, RoutedEventArgs e)
		{
			ActivationWindow activationWindow = new ActivationWindow();
			bool? flag = activationWindow.ShowDialog();
			// On success the licensed name and company are read back, matching the two-string
			// constructor's view.
			if ((bool)flag)
			{
				this.textBlockReg.Text = "License: " + Vectir.Events.EventManager.GetLicensedUser();
				this.textBlockCompany.Text = "Company: " + Vectir.Events.EventManager.GetLicensedCompany();
				this.btnEnterKey.Visibility = System.Windows.Visibility.Hidden;
				this.btnRegister.Visibility = System.Windows.Visibility.Hidden;
			}
		}
	}
}
