/*
 * Wizard page for finishing Bluetooth setup, which gives the WizardPage base a fixed title, page
 * ID and header image.
 */
using System;

using System.Windows.Controls;

namespace Vectir.Wizard
{

	public partial class PageBluetoothSetup : WizardPage
	{
		public PageBluetoothSetup()
		{
			InitializeComponent();
		}

		public override string PageTitle
		{
			get { return "Finish Bluetooth setup"; }
		}

		public override WizardPageId PageId
		{
			get { return WizardPageId.BluetoothSetup; }
		}

		public override void OnPageActivated()
		{
			// Next is enabled on every activation, with no condition checked first.
			nextButtonEnabledDelegate(true);
		}

		#region Properties for Common Page Attributes

		/// <summary>
		/// Path to header background graphic
		/// </summary>
		public override string HeaderImgSrc
		{
			get { return "/Resources/Photos/VectirSetupHeaderGraphic-Bluetooth.png"; }
		}

		#endregion //Properties
	}

}
