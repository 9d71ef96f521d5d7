// Vectir includes
using Vectir.ConfigTreeView.Config;

namespace Vectir.Macros
{
	/// <summary>
	/// Sent by the MacroRunner object when it's finished running a Macro.
	/// This is going to be run on a secondary thread.
	/// </summary>
	public delegate void MacroFinishedDelegate(ConfigNode macroNode);
}
