namespace Vectir.Wizard
{
	public class WizardResults
	{
		private bool m_WizardComplete;
		private bool m_WizardClosed;

		private bool m_WiFiEnabled;
		private bool m_AutoSetupWiFi;
		private bool m_BluetoothEnabled;
		private bool m_IREnabled;
		private PhoneCategory m_SelectedPhone;

		// wizard complete?
		public bool WizardComplete
		{
			get { return m_WizardComplete; }
			set { m_WizardComplete = value; }
		}

		// wizard closed?
		public bool WizardClosed
		{
			get { return m_WizardClosed; }
			set { m_WizardClosed = value; }
		}

		// user checked box for WiFi enabled?
		public bool WiFiEnabled
		{
			get { return m_WiFiEnabled; }
			set { m_WiFiEnabled = value; }
		}

		// auto-setup WiFi?
		public bool AutoSetupWiFi
		{
			get { return m_AutoSetupWiFi; }
			set { m_AutoSetupWiFi = value; }
		}

		// user checked box for BT enabled?
		public bool BluetoothEnabled
		{
			get { return m_BluetoothEnabled; }
			set { m_BluetoothEnabled = value; }
		}

		// did user check box for IR enabled?
		public bool IREnabled
		{
			get { return m_IREnabled; }
			set { m_IREnabled = value; }
		}

		// PhoneCategory of user's seelcted phone
		public PhoneCategory SelectedPhone
		{
			get { return m_SelectedPhone; }
			set { m_SelectedPhone = value; }
		}


	}
}
