using System.Windows;
using System.Windows.Controls;

namespace Vectir {
	/// <summary>
	/// Different types of config groups. Each type corresponds to a section
	/// in the generated config script file.
	/// </summary>
	public enum ConfigGroupType
	{
		Standard,
		MacroStartEvents,
		MacroStopEvents,
		MacroCommands,
		ProfileDataBindings,
		ProfileKeyCommands,
		ProfileMenus,
		DesktopNavCommands,
		DesktopStandardCommands,
		ProfileDialogs,
		DesktopDialogs,
		ProfileFixedDatabindings,
	};
}
