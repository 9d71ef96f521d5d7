/*
 * Callback signature that receives a newly added config node and whether to select it.
 */
using Vectir.ConfigTreeView.Config;

namespace Vectir.ConfigTreeView 
{
	public delegate void ConfigNodeAddedDelegate(ConfigNode newNode, bool selectNode);
}
