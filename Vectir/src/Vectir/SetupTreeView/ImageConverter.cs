using System;
using System.Windows.Data;
using System.Drawing;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;

namespace Vectir.SetupTreeView
{
    [ValueConversion(typeof(System.Drawing.Bitmap), typeof(string))]
    public class ImageConverter : IValueConverter
    {
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public object Convert(object value, Type targetType,
                                object parameter,
                            System.Globalization.CultureInfo culture)
        {

            IntPtr hBitmap = ((System.Drawing.Bitmap)value).GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        public object ConvertBack(object value, Type targetType,
                                    object parameter,
                                System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
