using System.Windows;
using System.Windows.Controls;
using VectirInterface;

namespace Vectir.Events {
	/// <summary>
	/// Signature for a method that is used by a plugin's EventDialog after
	/// the uses has cancelled the current operation.
	/// </summary>
	public delegate void EventCancelledDelegate();
}
