/*
 * WPF binding converter that hands a bound System.Drawing.Bitmap to Graphics.GetWPFImageSource and
 * returns its result; it converts in one direction only.
 */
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

            // A non-null value that is not a Bitmap makes this cast throw InvalidCastException.
            return Vectir.ControlLib.Utility.Graphics.GetWPFImageSource((System.Drawing.Bitmap)value);
        }

        public object ConvertBack(object value, Type targetType,
                                    object parameter,
                                System.Globalization.CultureInfo culture)
        {
            // Nothing is converted back to a Bitmap; null is returned.
            return null;
        }
    }
}
