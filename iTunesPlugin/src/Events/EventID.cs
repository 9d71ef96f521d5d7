namespace iTunesPlugin.Events
{
    /// <summary>
    /// Class used to specify the EventID associated with each iTunes event.
    /// </summary>
    public class EventID
    {
        /// <summary>
        /// The event raised when play is started or resumed.
        /// </summary>
        public const int PLAYBACK_STARTED = 1000;
        /// <summary>
        /// The event raised when play is paused.
        /// </summary>
        public const int PLAYBACK_PAUSED = 1001;
        /// <summary>
        /// The event raised when play is stopped.
        /// </summary>
        public const int PLAYBACK_STOPPED = 1002;
    }
}
