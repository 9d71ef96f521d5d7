using System.Windows;

namespace Vectir 
{
	/// <summary>
	/// Types of profile dialogs.
	/// </summary>
	public enum ProfileDialogType
	{
		Help,
		TextEntry
	}
}
