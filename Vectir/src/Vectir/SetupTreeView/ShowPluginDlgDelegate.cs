using System.Windows;
using VectirInterface;

namespace Vectir.SetupTreeView 
{
	/// <summary>
	/// Signature for a method that can be called when it's necessary
	/// for a given plugin to show a setup dialog.
	/// </summary>
	/// <param name="type">The type of plugin that wants to be called back</param>
	/// <param name="pluginID">The DB ID of the plugin that wants to show the setup dialog</param>
	public delegate void ShowPluginDlgDelegate(PluginType type, int pluginID);
}
