/*
 * Keeps the most recently copied setup or config node in one static field shared process-wide;
 * each Copy replaces the earlier value, and readers get it back as a plain object.
 */
namespace Vectir.Clipboard {
    using Vectir.ConfigTreeView.Config;
    using Vectir.SetupTreeView.Setup;
    
    
    /// <summary>
    /// Clipboard
    /// </summary>
    public static class Clipboard {
        private static object _data;
        
        public static void Copy(SetupNode node) {
            _data = node;
        }
        
        public static void Copy(ConfigNode node) {
            _data = node;
        }
        
        public static bool IsDataOnClipboard {
            get {
                if ((_data == null)) {
                    return false;
                }
                return true;
            }
        }
        
        /// <summary>
        /// Either node type may be stored here, so callers must check the type before casting.
        /// </summary>
        public static object ClipData {
            get {
                return _data;
            }
        }
    }
}
