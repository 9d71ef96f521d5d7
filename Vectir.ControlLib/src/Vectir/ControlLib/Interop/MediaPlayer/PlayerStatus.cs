/*
 * Snapshot of a player's state as a set of independent settable properties with no validation,
 * ranges or links between them. Setting PlaybackState, LoopState or Random only changes the stored
 * value; nothing here talks to a player. Unset members keep language defaults: false, zero, null,
 * or each enum's zero value.
 */
using System;

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    public class PlayerStatus
    {
        private bool fullScreen;
        private int audioDelay;
        private string apiVersion;
        private int currentPlaylistId;
        private int volume;
        private PlaybackState playbackState;
        private LoopState loopState;
        private bool random;
        /// <summary>
        /// PlaybackTimeSeconds is a whole-number int while PlaybackPosition is a double; they are
        /// stored separately and neither is computed from the other, so a sender must fill both to
        /// keep them consistent.
        /// </summary>
        private int playbackTimeSeconds;
        private double playbackPosition;

        public bool FullScreen
        {
            get { return fullScreen; }
            set { fullScreen = value; }
        }
        
        public int AudioDelay
        {
            get { return audioDelay; }
            set { audioDelay = value; }
        }
        
        public string ApiVersion
        {
            get { return apiVersion; }
            set { apiVersion = value; }
        }
        
        public int CurrentPlaylistId
        {
            get { return currentPlaylistId; }
            set { currentPlaylistId = value; }
        }
        
        public int Volume
        {
            get { return volume; }
            set { volume = value; }
        }
        
        public PlaybackState PlaybackState
        {
            get { return playbackState; }
            set { playbackState = value; }
        }
        
        public LoopState LoopState
        {
            get { return loopState; }
            set { loopState = value; }
        }
        
        public bool Random
        {
            get { return random; }
            set { random = value; }
        }
        
        public int PlaybackTimeSeconds
        {
            get { return playbackTimeSeconds; }
            set { playbackTimeSeconds = value; }
        }

        public double PlaybackPosition
        {
            get { return playbackPosition; }
            set { playbackPosition = value; }
        }	
    }
}
