namespace Vectir {
	/// <summary>
	/// Different types of macro items that users can add as children to
	/// individual commands.
	/// </summary>
	public enum ConfigMacroItemType
	{
		Delay,
		Repeat
	};
}
