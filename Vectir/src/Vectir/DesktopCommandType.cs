namespace Vectir
{
	/// <summary>
	/// Different types of commands that show up when building a remote
	/// desktop profile.
	/// </summary>
	public enum DesktopCommandType
	{
		MoveLeft,
		MoveRight,
		MoveUp,
		MoveDown,
		Rotate,
		ZoomIn,
		ZoomOut,
		Zoom100Primary,
		Zoom100Secondary
	}
}
