using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Vectir.ControlLib.Controls
{
    /// <summary>
    /// A button that shows an image (its template is in Themes/Generic.xaml).
    /// </summary>
    public class ImageButton : Button
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(ImageButton));

        static ImageButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
