namespace Vectir.Wizard
{
	/// <summary>
	/// The pages that the Vectir Wizard supports.
	/// </summary>
	public enum WizardPageId
	{
		// What's the user trying to do?
		Welcome,

		// What device would they like to use to manage their
		// media (and remote control the desktop)?
		SelectControlMode,

		// If they have chosen a phone for 'Control Mode',
		// what do they have?
		// This would not be displayed for the 'Computer' mode
		SelectPhone,

		// Bluetooth setup
		BluetoothSetup,

		// WiFi setup
		WiFiSetup,

		// Infrared setup
		IRSetup,
	}
}
