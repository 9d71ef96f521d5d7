using System;

using System.Windows.Controls;

namespace Vectir.Wizard
{

	public class PageBluetoothSetup : WizardPage, System.Windows.Markup.IComponentConnector
	{
		internal Border borderBtSetup;
		internal TextBlock textBlockBluetoothHdr;
		internal StackPanel stackPanelBtSetup;
		internal Border borderBtSetupResults;
		internal StackPanel btSetupResultsPanel;
		internal TextBlock textBlockBtSetupResultsHdr;
		internal TextBlock textBlockBtSetupResults;

		private bool _contentLoaded;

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

		/// <summary>
		/// InitializeComponent
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;

			System.Uri resourceLocater = new System.Uri("/Vectir.Controls;component/pages/pagebluetoothsetup.xaml", System.UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocater);
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		internal System.Delegate CreateHandlerDelegate(System.Type delegateType, string handler)
		{
			return System.Delegate.CreateDelegate(delegateType, this, handler);
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
				case 1:
					this.borderBtSetup = ((System.Windows.Controls.Border)(target));
					return;
				case 2:
					this.textBlockBluetoothHdr = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 3:
					this.stackPanelBtSetup = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 4:
					this.borderBtSetupResults = ((System.Windows.Controls.Border)(target));
					return;
				case 5:
					this.btSetupResultsPanel = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 6:
					this.textBlockBtSetupResultsHdr = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 7:
					this.textBlockBtSetupResults = ((System.Windows.Controls.TextBlock)(target));
					return;
			}
			this._contentLoaded = true;
		}
	}

}
