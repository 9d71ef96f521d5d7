using System.Windows;
using System.Windows.Controls;
using VectirInterface;

namespace Vectir.Events {
	/// <summary>
	/// Signature for a method that is used by a plugin's EventDialog after
	/// the user has signified that they are OK with the event that they chose.
	/// </summary>
	/// <param name="newEvent">The event chosen by the user</param>
	public delegate void EventOkDelegate(Vectir.Plugins.PluginEvent newEvent);
}
