/*
 * Holds integer plugin identifiers as static fields, numbered in three blocks that start at 10000,
 * 20000 and 30000 and count up by one.
 */
namespace Vectir.Settings
{
    public static class PluginID
    {
        /// <summary>
        /// The static constructor assigns every field before any member of the class is first read.
        /// </summary>
        static PluginID()
        {
            WINAMP      = 10000;
            POWERPOINT  = 10001;
            WMP         = 10002;
            ITUNES      = 10003;
            WINDOWS     = 20000;
            KEYBOARD    = 20001;
            SOUND       = 20002;
            MOUSE       = 20003;
            TIRA        = 30000;
            USBUIRT     = 30001;
            BTREMOTE    = 30002;
            WIFIREMOTE  = 30003;
        }

        /// <summary>
        /// The fields are writable, so any code can change a value after the constructor runs.
        /// </summary>
        static public  int WINAMP;
        static public  int POWERPOINT;
        static public  int WMP;
        static public  int ITUNES;
        static public  int WINDOWS;
        static public  int KEYBOARD;
        static public  int SOUND;
        static public  int MOUSE;
        static public  int TIRA;
        static public  int USBUIRT;
        static public  int BTREMOTE;
        static public  int WIFIREMOTE;
    }
}
