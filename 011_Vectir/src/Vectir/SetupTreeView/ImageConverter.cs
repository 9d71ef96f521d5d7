using System;
using System.Windows.Data;
using System.Drawing;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Vectir.SetupTreeView
{
    [ValueConversion(typeof(System.Drawing.Bitmap), typeof(string))]
    public class ImageConverter : IValueConverter
    {

        public object Convert(object value, Type targetType,
                                object parameter,
                            System.Globalization.CultureInfo culture)
        {

            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(((System.Drawing.Bitmap)value).GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        public object ConvertBack(object value, Type targetType,
                                    object parameter,
                                System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
