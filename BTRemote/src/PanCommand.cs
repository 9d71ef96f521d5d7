namespace BTRemote
{
    /// <summary>
    /// Which way ScreenCapture.PanScreen moves the captured part of the desktop.
    /// </summary>
    public enum PanCommand
    {
        PanLeft,
        PanRight,
        PanUp,
        PanDown
    }
}
