using System.Windows;

namespace Vectir 
{
	/// <summary>
	/// Different types of nodes that can exist in the left-hand tree view.
	/// </summary>
	public enum ConfigNodeType
	{
		Group,
		Command,
		Event,
		Macro,
		MacroItem,
		DataSource,
		DataSink,
		RemoteProfile,
		DataBinding,
		ProfileMenu,
		ProfileMenuItem,
		LaunchMenuCommand,
		CloseMenuCommand,
		DesktopCommand,
		CloseProfileCommand,
		ProfileDialog,
		SearchMenuCommand,
	}
}
