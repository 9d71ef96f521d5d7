/*
 * Shows a caller-supplied trial message. The dialog closes either on continue or after opening a
 * registration page that carries this machine's code, with an error box giving the address if the
 * page can't be opened.
 */
namespace Vectir
{
	using System;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Effects;
	using Vectir.ControlLib.Controls;

	/// <summary>
	/// Interaction logic for TrialRemainingDialog.xaml
	/// </summary>
	public partial class TrialRemainingDialog : VectirWindow
	{
		public TrialRemainingDialog(string messageText)
		{
			PrepareDialog(this);
			this.InitializeComponent();
			// Set only after InitializeComponent, which creates the named text block.
			this.txtBlockMessage.Text = messageText;
		}

		private void ButtonContinueClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void ButtonRegisterClick(object sender, RoutedEventArgs e)
		{
			// The machine code becomes the id query value.
			var url = String.Format("{0}{1}", "https://register.example/?id=", LicenseChecker.GetMachineCode(true, true, false, true, true, false));

			try
			{
				Process.Start(url);
			}
				catch (Exception ex)
			{
				// Shows the full address so the user can open it by hand.
				var messageText = "An error ocurred opening the registration Web site. Open the following address in your Web browser:\n";
				VectirMessageBoxes.ShowError(messageText + url);
			}

			// Closes whether or not the page opened.
			Close();
		}
	}
}
