using System.Windows;

namespace Vectir.Logs {
	/// <summary>
	/// Signature for the LogEvent event that objects can raise when
	/// they want to add an entry to the log.
	/// </summary>
	/// <param name="sender">Who's making the call</param>
	/// <param name="e">Contains the type of the log and the entry</param>
	public delegate void LogEventDelegate(object sender, LogEventArgs e);
}
