/*
 * Enumerates three dialog kinds: help, text entry and text view.
 */
namespace VectirInterface.RemoteProfiles
{
    public enum DialogType
    {
        Help,
        TextEntry,
        TextView,
    }
}
