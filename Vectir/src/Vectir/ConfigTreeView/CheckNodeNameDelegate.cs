namespace Vectir.ConfigTreeView 
{
	/// <summary>
	/// Signature for a method that checks whether a given node name is duplicated.
	/// </summary>
	/// <returns>
	/// True if newName is OK, false if there's a duplicate.
	/// </returns>
	public delegate bool CheckNodeNameDelegate(ConfigNodeType nodeType, string newName);
}
