using System.Windows;
using System.Windows.Controls;
using Vectir.ConfigTreeView.Config;

namespace Vectir.ConfigTreeView 
{
	/// <summary>
	/// Signature for a method that checks whether a given node name is duplicated.
	/// </summary>
	/// <returns>
	/// True if newName is OK, false if there's a duplicate.
	/// </returns>
	public delegate bool CheckEditedNodeNameDelegate(ConfigNode sourceNode, string newName);
}
