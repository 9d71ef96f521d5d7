namespace iTunesPlugin.Control
{
    /// <summary>
    /// The valid sources for the playlist preview.
    /// </summary>
    public enum PlaylistPreviewSource
    {
        /// <summary>
        /// Playlist preview source.
        /// </summary>
        Playlist,
        /// <summary>
        /// Album preview source.
        /// </summary>
        Album,
        /// <summary>
        /// Artist preview source.
        /// </summary>
        Artist,
        /// <summary>
        /// Genre preview source.
        /// </summary>
        Genre,
        /// <summary>
        /// Composer preview source.
        /// </summary>
        Composer
    }
}
