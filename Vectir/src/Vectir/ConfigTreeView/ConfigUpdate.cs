/*
 * Walks a config node tree and sets the GroupEnabled flag on the nodes beneath a given node,
 * leaving that node itself unchanged. Disabling reaches every descendant. Enabling stops at nested
 * groups whose PreGroupDisabledState is false.
 */
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Vectir.ConfigTreeView {
	public static class ConfigUpdate {
		/***************************************************************************
		*	DisableGroupItems
		***************************************************************************/
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DisableGroupItems(Config.ConfigNode e) {
			ObservableCollection<Config.ConfigNode> Nodes;
			Nodes = e.SubNodes;
			if(Nodes != null)
			{
				foreach (Config.ConfigNode i in Nodes)
				{
					i.GroupEnabled = false;
					// A null SubNodes marks a leaf, which ends the recursion down that branch.
					if (i.SubNodes != null) {
						DisableGroupItems(i);
					}
				}
			}
			else return;
		}
		/***************************************************************************
		*	EnableGroupItems
		***************************************************************************/
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void EnableGroupItems(Config.ConfigNode e)
		{
			ObservableCollection<Config.ConfigNode> Nodes = e.SubNodes;
			if (Nodes != null)
			{
				foreach (Config.ConfigNode i in Nodes)
				{
					i.GroupEnabled = true;
					if (i.SubNodes != null) {
						// A nested group child is itself re-enabled, but its descendants are
						// restored only when PreGroupDisabledState is true; otherwise they are
						// left as they are.
						if (i.NodeType == ConfigNodeType.Group){
							if (i.PreGroupDisabledState) {
								EnableGroupItems(i);
							}
						}
						else {
							EnableGroupItems(i);
						}
					}
				}
			}
			else return;
		}
	}
}
