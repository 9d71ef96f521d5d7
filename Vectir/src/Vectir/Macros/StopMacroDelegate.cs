using System;
using System.Runtime.Remoting;

namespace Vectir.Macros
{
	/// <summary>
	/// Called by the MacroRunner object when it needs to find out if its running
	/// Macro has been asked to stop via one of its supplied StopEvents.
	/// This is going to be called on the MacroRunner's thread, and needs to
	/// interact with the PluginManager via a delegate.
	/// </summary>
	/// <returns>True if the Macro has been asked to stop, false if it hasn't</returns>
	[Serializable]
	public delegate bool StopMacroDelegate();
}
