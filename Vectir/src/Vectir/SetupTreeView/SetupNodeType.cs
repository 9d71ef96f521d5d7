using System.Windows;

namespace Vectir.SetupTreeView 
{
	/// <summary>
	/// Types of nodes that are displayed in the right-hand setup treeview
	/// </summary>
	public enum SetupNodeType
	{
		// Used to categorize different setup options
		Category,

		// This is what actually sets up the databinding we need to save the option
		SetupOption,

		// Structure nodes for Commands
		Group,
		SubGroup,
		Command,
		Event,
		DataSource,
		DataSink
	}

}
