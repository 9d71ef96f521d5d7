namespace Vectir.Events {
	/// <summary>
	/// Signature for a method that causes a plugin's Event dialog to close.
	/// </summary>
	public delegate void CloseEventDialogDelegate();
}
