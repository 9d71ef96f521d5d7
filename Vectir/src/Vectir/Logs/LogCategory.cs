namespace Vectir.Logs {
	/// <summary>
	/// Describes the possible categories of log that one can
	/// have in their profile.
	/// </summary>
	public enum LogCategory
	{
		General,
		Warning,
		Error,
		Event,
		Command,
		Macro
	}
}
