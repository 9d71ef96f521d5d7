namespace Vectir {
	/// <summary>
	/// Types of DataSinks
	/// </summary>
	public enum DataSinkNodeType
	{
		Standard,
		AppInstalled,
		AppOpen,
		AppOpening,
		AppClosing,
		AppName
	}
}
