/*
 * Integer IDs for the plugin's data endpoints. Values 0 and 1 are data sink IDs that
 * PluginInterface.SetStringData switches on to load a presentation or a slide. Values 100 to 108
 * identify data source entries.
 */
using PowerPointPlugin;

namespace PowerPointPlugin.DataSinkSource
{
    public class DataID
    {
        public const int LOAD_PRESENTATION_FROM_FILE = 0;
        public const int LOAD_SLIDE = 1;

        // datasource constants
        public const int PRESENTATION_FILE_NAMES    = 100;
        public const int SLIDE_NAMES                = 101;
        public const int SLIDE_COUNT                = 102;
        public const int SLIDE_INDEX                = 103;
        public const int CURRENT_SLIDE_NAME         = 104;
        public const int LAST_SLIDE_NAME            = 105;
        public const int NEXT_SLIDE_NAME            = 106;
        public const int SLIDE_PROGRESS_STRING      = 107;
        public const int SLIDE_IMAGE                = 108;
    }
}
