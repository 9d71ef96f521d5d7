namespace Vectir {
	/// <summary>
	/// Describes whether a Binding is being requested from a DataCard source
	/// that lives in a remote profile or inside a plugin.
	/// </summary>
	public enum DataSourceLocation
	{
		Plugin,
		RemoteProfile
	}
}
