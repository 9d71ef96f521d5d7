using System.Windows;
using System.Windows.Controls;

namespace Vectir.ControlLib.Controls
{
    /// <summary>
    /// The flat button of the window and search box templates (its template is in Themes/Generic.xaml).
    /// </summary>
    public class ImageButton : Button
    {
        static ImageButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }
    }
}
