/*
 * Declares the callback signatures the plugin uses to raise events, log messages, invoke methods
 * and push data events, plus the PlayerState enum that OnStatus reports.
 */
using VectirInterface;

namespace Winamp
{
	/// <summary>
	/// Plugin event delegate definition
	/// </summary>
	public delegate void WinampEventDelegate(PluginEventArgs evArgs);

	/// <summary>
	/// plugin logging delegate
	/// </summary>
	public delegate void WinampLogDelegate(string mssg, PluginLogCategory category);
	
	/// <summary>
	/// method invocation delegate
	/// </summary>
	public delegate bool InvokeMethodDelegate();

	/// <summary>
	/// plugin data event delegate
	/// </summary>
	public delegate void WinampDataEventDelegate(DataSourceEventArgs evArgs);

	/// <summary>
	/// Player state - used by OnStatus
	/// </summary>
	public enum PlayerState:int
    {
        /// <summary>
        /// These values run in reverse order from StatusCodes, where 1 means playing and 0 covers
        /// both paused and stopped.
        /// </summary>
        Unknown=3,
	    Stopped=2,
	    Paused=1,
	    Playing=0
    }
}
