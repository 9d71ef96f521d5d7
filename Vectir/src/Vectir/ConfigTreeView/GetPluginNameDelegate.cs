using VectirInterface;

namespace Vectir.ConfigTreeView {
	/// <summary>
	/// Signature for a method that's used to get the name of a plugin, given the
	/// type of that plugin and the type ID. This is used to display plugin name
	/// and instance number.
	/// </summary>
	/// <param name="pluginType">The type of the plugin whose name is being requested</param>
	/// <param name="pluginID">The DB ID of the plugin in the local profile database</param>
	public delegate string GetPluginNameDelegate(PluginType pluginType, int pluginID);
}
