/*
 * Callback signature that takes no arguments and returns a config node.
 */
using Vectir.ConfigTreeView.Config;

namespace Vectir.ConfigTreeView 
{
	public delegate ConfigNode GetSelectedConfigNodeDelegate();
}
