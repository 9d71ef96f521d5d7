using System.Drawing;

namespace BTRemote.Properties
{
    /// <summary>
    /// The settings window's Bluetooth images (blank placeholders), embedded under BTRemote.Images.
    /// </summary>
    internal static class Resources
    {
        internal static Image Bluetooth
        {
            get { return GetImage("Bluetooth.png"); }
        }

        internal static Image Bluetooth_active
        {
            get { return GetImage("Bluetooth_active.png"); }
        }

        internal static Image GetImage(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("BTRemote.Images." + name));
        }
    }
}
