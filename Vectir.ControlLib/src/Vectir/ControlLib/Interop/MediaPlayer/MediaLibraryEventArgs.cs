/*
 * Event data with one flag, PlaylistChanged, which stays false unless the sender sets it.
 */
using System;

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    public class MediaLibraryEventArgs : EventArgs
    {
        private bool playlistChanged;

        public bool PlaylistChanged
        {
            get { return playlistChanged; }
            set { playlistChanged = value; }
        }
    }
}
