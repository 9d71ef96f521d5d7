/*
 * Fixed plugin ID ranges by category, plus a few named IDs and limits shared across the plugin
 * code.
 */
namespace Vectir.Plugins
{
    public class PluginConstants
    {
        public const int APP_ID_MIN = 10000;
        public const int APP_ID_MAX = 19999;
        public const int SYS_ID_MIN = 20000;
        public const int SYS_ID_MAX = 29999;
        public const int HW_ID_MIN = 30000;
        public const int HW_ID_MAX = 39999;
        public const int GEN_ID_MIN = 40000;
        public const int GEN_ID_MAX = 49999;
        public const int USER_ID_MIN = 50000;
        public const int USER_ID_MAX = 99999;
        public const int MAX_QUEUED_EVENTS = 30;
        /// <summary>
        /// This value falls inside the HW_ID_MIN to HW_ID_MAX range, 30000 to 39999, so it is a
        /// hardware plugin ID.
        /// </summary>
        public const int WIFI_PLUGIN_ID = 30003;
        public const int WIFI_AUTO_SETUP_COMMAND = 1000;
    }
}
