using System.Drawing;

namespace BTRemote.Resources
{
    /// <summary>
    /// The skin of the default "Media Player" profile (a blank placeholder).
    /// </summary>
    internal static class Resource1
    {
        internal static Image media_palyer_skin
        {
            get { return Properties.Resources.GetImage("media_palyer_skin.png"); }
        }
    }
}
