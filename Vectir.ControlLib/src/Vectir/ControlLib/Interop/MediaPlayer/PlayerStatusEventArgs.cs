/*
 * Event data bundling a PlayerStatus with a CurrentMedia; no constructor fills them, so either
 * reference is null until the sender assigns it.
 */
using System;

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    public class PlayerStatusEventArgs : EventArgs
    {
        private PlayerStatus playerStatus;
        private CurrentMedia currentMedia;

        public PlayerStatus PlayerStatus
        {
            get { return playerStatus; }
            set { playerStatus = value; }
        }

        public CurrentMedia CurrentMedia
        {
            get { return currentMedia; }
            set { currentMedia = value; }
        }
    }
}
