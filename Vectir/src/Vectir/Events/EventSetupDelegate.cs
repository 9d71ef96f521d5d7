using VectirInterface;

namespace Vectir.Events 
{
	/// <summary>
	/// Signature for a method that's used to indicate that a certain plugin
	/// would like to be given the opportunity to provide an options UI.
	/// </summary>
	/// <param name="newEvent">The event to set up</param>
	public delegate void EventSetupDelegate(Vectir.Plugins.PluginEvent newEvent);
}
