namespace Vectir 
{
	/// <summary>
	/// Types of remote profiles.
	/// </summary>
	public enum RemoteProfileType
	{
		Custom,
		Desktop,
		FileBrowser
	}
}
