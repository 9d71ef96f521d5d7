namespace Vectir {
	/// <summary>
	/// Describes whether a Binding is being requested from a DataCard sink
	/// that lives in a remote profile or inside a plugin.
	/// </summary>
	public enum DataSinkLocation
	{
		Plugin,
		RemoteProfile
	}
}
