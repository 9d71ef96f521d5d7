/*
 * Provides static lists of display strings for layout, font, image, text and colour options, plus
 * helpers that unpack integer colours into WPF colours. Each fixed list is one shared instance,
 * returned every time, so a caller that edits it changes it for all later callers. ColorOptions
 * instead builds a new list on each read by reflecting over the public static properties of the
 * WPF Brushes class.
 */
namespace RemoteDesigner.Controls.Layout
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Reflection;

    using System.Drawing;
    using Vectir.ControlLib.Controls;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public class LayoutOptions
    {
        #region Properties

        private static List<String> horizontalAlignmentOptions = new List<String>() { "None", "Left", "Center", "Right", "Stretch" };
        public static List<String> HorizontalAlignmentOptionList
        {
            get
            {
                return horizontalAlignmentOptions;
            }
        }
        private static List<String> verticalAlignmentOptions = new List<String>() { "None", "Top", "Center", "Bottom", "Stretch" };
        public static List<String> VerticalAlignmentOptionList
        {
            get
            {
                return verticalAlignmentOptions;
            }
        }
        private static List<String> repeatOptions = new List<String>() { "No repeat", "Repeat" };
        public static List<String> RepeatOptions
        {
            get
            {
                return repeatOptions;
            }
        }
        private static List<String> midpFontFaceOptions = new List<String>() { "Proportional", "Monospace", "System" };
        public static List<String> MIDPFontFaceOptions
        {
            get
            {
                return midpFontFaceOptions;
            }
        }
        private static List<String> midpFontSizeOptions = new List<String>() { "Small", "Medium", "Large" };
        public static List<String> MIDPFontSizeOptions
        {
            get
            {
                return midpFontSizeOptions;
            }
        }
        private static List<String> midpFontWeightOptions = new List<String>() { "Normal", "Bold" };
        public static List<String> MIDPFontWeightOptions
        {
            get
            {
                return midpFontWeightOptions;
            }
        }
        private static List<String> imageResizeModeOptions = new List<String>() { "None", "Resize down", "Resize up and down" };
        public static List<String> ImageResizeModeOptions
        {
            get
            {
                return imageResizeModeOptions;
            }
        }
        private static List<String> midpFontStyleOptions = new List<String>() { "Plain", "Italic", "Underlined", "ItalicUnderlined" };
        public static List<String> MIDPFontStyleOptions
        {
            get
            {
                return midpFontStyleOptions;
            }
        }
        private static List<String> textAlignmentOptions = new List<String>() { "Left", "Center", "Right" };
        public static List<String> TextAlignmentOptions
        {
            get
            {
                return textAlignmentOptions;
            }
        }
        private static List<String> orientationOptions = new List<String>() { "Horizontal", "Vertical" };
        public static List<String> OrientationOptions
        {
            get
            {
                return orientationOptions;
            }
        }

        private static List<String> transparentBackgroundOptions = new List<String>() { "Yes", "No" };
        public static List<String> TransparentBackgroundOptions
        {
            get
            {
                return transparentBackgroundOptions;
            }
        }

        private static List<String> textWrappingModes = new List<String>() { "Auto Scroll", "Wrap", "No Wrap" };
        public static List<String> TextWrappingModes
        {
            get
            {
                return textWrappingModes;
            }
        }
        private static List<String> datasourceTextOptions = new List<String>() { "Overwrite Default Text", "Append Default Text", "Prefix Default Text" };
        public static List<String> DatasourceTextOptions
        {
            get
            {
                return datasourceTextOptions;
            }
        }
        private static List<String> textEffectOptions = new List<String>() { "None", "Drop shadow", "Embossed" };
        public static List<String> TextEffectOptions
        {
            get
            {
                return textEffectOptions;
            }
        }

        private static List<String> colorOptions;
        public static List<String> ColorOptions
        {
            get
            {
                // Rebuilt on every read, so the static field only ever holds the latest result.
                colorOptions = new List<string>();
                Type brushes = typeof(System.Windows.Media.Brushes);
                PropertyInfo[] infos = brushes.GetProperties(BindingFlags.Static | BindingFlags.Public);
                foreach (PropertyInfo info in infos)
                {
                    // Only properties typed SolidColorBrush are kept, and their property names
                    // become the option strings.
                    if (info.PropertyType == typeof(System.Windows.Media.SolidColorBrush))
                    {
                        colorOptions.Add(info.Name);
                    }
                }

                return colorOptions;
            }
        }

        /// <summary>
        /// Unpacks an AARRGGBB value: each shift brings one byte to the bottom, and the byte cast
        /// drops the higher bits. For example, 0x80FF0000 gives A 128, R 255, G 0 and B 0.
        /// </summary>
        public static System.Windows.Media.Color GetMediaColourFromARGB(long argbColor)
        {
            byte A = (byte)(argbColor >> 24);
            byte R = (byte)(argbColor >> 16);
            byte G = (byte)(argbColor >> 8);
            byte B = (byte)(argbColor);
            return System.Windows.Media.Color.FromArgb(A, R, G, B); ;
        }

        /// <summary>
        /// Reads only the low three bytes and forces full opacity. For example, 0x00FF00 gives
        /// alpha 255 with R 0, G 255 and B 0.
        /// </summary>
        public static System.Windows.Media.Color GetMediaColourFromRGB(long argbColor)
        {
            byte R = (byte)(argbColor >> 16);
            byte G = (byte)(argbColor >> 8);
            byte B = (byte)(argbColor);
            return System.Windows.Media.Color.FromArgb(255, R, G, B); ;
        }
        #endregion Properties
    }
}
