namespace WMPPlugin.Control
{
    /// <summary>
    /// The valid sources for the playlist preview.
    /// </summary>
    public enum PlaylistPreviewSource
    {
        Playlist,
        Album,
        Artist,
        Composer,
        Genre,
        FilePlaylist
    }
}
