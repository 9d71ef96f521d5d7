/*
 * Integer IDs for playback state events; they start at 1000, above every value in CommandID.
 */
using VectirInterface;

namespace WMPPlugin.Events
{
    public class EventID
    {
        public const int PLAYBACK_STARTED = 1000;
        public const int PLAYBACK_PAUSED = 1001;
        public const int PLAYBACK_STOPPED = 1002;
    }
}
