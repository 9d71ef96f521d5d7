/*
 * Holds two public, writable static length limits, assigned by the static constructor before first
 * access.
 */
using System.Runtime.CompilerServices;

namespace Vectir.Settings
{
    public static class DefaultSettings
    {
        /// <summary>
        /// Not readonly, so other code can overwrite these defaults at runtime.
        /// </summary>
        public static int MAX_LOGFILE_LENGTH;
        public static int MAX_LOGPANEL_LENGTH;

		static DefaultSettings()
        {
            MAX_LOGFILE_LENGTH = 2048;
MAX_LOGPANEL_LENGTH = 60;
        }
    }

   
}
