/*
 * Defines a designer preview of a progress bar: a filled Rectangle whose length is a percentage of
 * the control's inner size, plus an optional thumb image at the end of the fill. The constructor
 * adds the rectangle to the child Canvas and removes the inherited background image descriptors.
 * It then creates orientation, colour, preview and thumb descriptors and hooks size, border and
 * height changes. SetProgressBar sizes and colours the rectangle, and SetThumbImage rebuilds the
 * thumb, which is tracked in lastThumbImg. The change handlers call one or both of these. The
 * control accepts and provides int data.
 */
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Drawing;
using System.ComponentModel;
using RemoteDesigner.Controls.Layout;


namespace RemoteDesigner.Controls
{
    /// <summary>
    /// A simple progress bar for representing a fixed-range barometer e.g. charging level.
    /// </summary>
    [Serializable]
    public class MobileProgressBar : MobileControl
    {
        #region Private variables
        /// <summary>
        /// The fill rectangle is created once, then only resized and recoloured.
        /// </summary>
        private System.Windows.Shapes.Rectangle bar;
        /// <summary>
        /// Last thumb added to controlSurface, kept so the next SetThumbImage call can remove it
        /// before adding a new one.
        /// </summary>
        protected System.Windows.Controls.Image lastThumbImg;

        private MobilePropertyDescriptor orientation;
        private MobilePropertyDescriptor previewValue;
        private MobilePropertyDescriptor barColor;
        private MobilePropertyDescriptor thumbImage;
        #endregion

        /// <summary>
        /// Class constructor
        /// </summary>
        public MobileProgressBar()
        {
            // Setup default values
            ControlWidth.Value = 120;
            ControlHeight.Value = 12;
            BackgroundColor.Value = 0x00000000L;
            BorderWidth.Value = 1;

            bar = new System.Windows.Shapes.Rectangle();
            // Child must be a Canvas here; the as cast gives null otherwise, and the Add on the
            // next line needs the canvas.
            Canvas surface = this.Child as Canvas;
            surface.Children.Add(bar);

            // Set defaults
            if (properties.Contains(BackgroundImage))
            {
                properties.Remove(BackgroundImage);
            }

            if (properties.Contains(BackgroundRepeat))
            {
                properties.Remove(BackgroundRepeat);
            }

            // Orientation stores an integer option number that SetProgressBar and SetThumbImage
            // cast to OrientationOption.
            Orientation = new MobilePropertyDescriptor()
            {
                Name = "Orientation",
                ID = "orientation",
                PropertyType = typeof(string[]),
                Description = "Sets the orientation of the progress bar",
                Enabled = true,
                ItemsSource = LayoutOptions.OrientationOptions,
                Value = 0
            };

            this.properties.Add(Orientation);
            Orientation.PropertyChanged += new PropertyChangedEventHandler(OnOrientationPropertyChanged);

            BarColor = new MobilePropertyDescriptor()
            {
                Name = "Bar color",
                ID = "barColor",
                PropertyType = typeof(long),
                Description = "The color of the progress bar",
                Enabled = true,
                Value = 0xFF444444L
            };

            this.properties.Add(BarColor);
            BarColor.PropertyChanged += new PropertyChangedEventHandler(OnBarColorPropertyChanged);

            // A preview percentage from 0 to 100; OnPreviewValuePropertyChanged clamps assignments
            // into that range.
            PreviewValue = new MobilePropertyDescriptor()
            {
                Name = "Preview Value (%)",
                ID = "previewValue",
                PropertyType = typeof(int),
                Description = "Sets a percentage progress bar value to preview",
                Enabled = true,
                Value = 70
            };

            this.properties.Add(PreviewValue);
            PreviewValue.PropertyChanged += new PropertyChangedEventHandler(OnPreviewValuePropertyChanged);

            ThumbImage = new MobilePropertyDescriptor()
            {
                Name = "Thumb image",
                ID = "thumbImage",
                PropertyType = typeof(System.Windows.Controls.Image),
                Description = "An optional progress bar thumb image",
                Enabled = true,
                Value = null
            };

            this.properties.Add(ThumbImage);
            ThumbImage.PropertyChanged += new PropertyChangedEventHandler(OnThumbImagePropertyChanged);

            // Hook into a few events
            BorderWidth.PropertyChanged += new PropertyChangedEventHandler(OnControlBorderWidthChanged);
            // Height changes move the thumb, whose position depends on the surface height; the
            // SizeChanged hook below resizes the bar.
            ControlHeight.PropertyChanged += new PropertyChangedEventHandler(ControlHeight_PropertyChanged);
            this.SizeChanged += new SizeChangedEventHandler(ControlSizeChanged);

            // Draws the bar with the defaults, so a new control shows a 70% fill before any
            // property changes.
            SetProgressBar();
        }

        public override void InitialiseControl()
        {
        }

        /// <summary>
        /// Restores saved values in collection order. The thumb is rebuilt as soon as its entry is
        /// read, using whatever orientation and preview value have been restored by then. The bar
        /// is redrawn once at the end with every value in place.
        /// </summary>
        public override void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
            // For each property, see if we have a match and set values accordingly
            foreach (MobilePropertyDescriptor property in controlProperties)
            {
                if (property.ID == "orientation")
                {
                    Orientation.Value = property.Value;
                }
                else if (property.ID == "previewValue")
                {
                    PreviewValue.Value = property.Value;
                }
                else if (property.ID == "barColor")
                {
                    BarColor.Value = property.Value;
                }
                else if (property.ID == "thumbImage")
                {
                    ThumbImage.Value = property.Value;
                    SetThumbImage();
                }
            }

            SetProgressBar();
        }

        public override string GetTypeName()
        {
            return "ProgressBar";
        }

        public override bool SupportsDataSink
        {
            get { return true; }
        }
        public override Type DataSinkDataType
        {
            get { return typeof(int); }
        }

        public override bool SupportsDataSource
        {
            get { return true; }
        }

        public override Type DataSourceDataType
        {
            get { return typeof(int); }
        }
        public override Type ControlType
        {
            get { return typeof(MobileProgressBar); }
        }

        public override bool DialogControl
        {
            get { return false; }
        }

        /// <summary>
        /// Sizes the fill inside the border, with integer division rounding down. For example,
        /// Width 120, left and right border 1 and a preview of 70 give (118 * 70) / 100 = 82.
        /// SetBottom(0) anchors the rectangle to the canvas bottom, so a vertical bar grows upward.
        /// </summary>
        private void SetProgressBar()
        {
            // ToString followed by int.Parse accepts a value stored as an int or as a numeric
            // string; anything else throws FormatException.
            int previewVal = int.Parse(PreviewValue.Value.ToString());
            OrientationOption orientation = (OrientationOption)int.Parse(Orientation.Value.ToString());

            if (orientation == OrientationOption.Horizontal)
            {
                bar.Height = this.Height - (int)BorderThickness.Top - (int)BorderThickness.Bottom;
                // compensate for the border thickness to get the real width
                int realWidth = (int)this.Width - (int)BorderThickness.Left - (int)BorderThickness.Right;
                bar.Width = realWidth * previewVal / 100;
                Canvas.SetBottom(bar, 0);
            }
            else if (orientation == OrientationOption.Vertical)
            {
                bar.Width = this.Width - (int)BorderThickness.Left - (int)BorderThickness.Right;
                int realHeight = (int)this.Height - (int)BorderThickness.Top - (int)BorderThickness.Bottom;
                bar.Height = realHeight * previewVal / 100;
                Canvas.SetBottom(bar, 0);

            }

            // The colour is reapplied on every call, which lets the bar colour handler reuse this
            // method.
            bar.Fill = new SolidColorBrush(
                LayoutOptions.GetMediaColourFromARGB((long)BarColor.Value));
        }

        public MobilePropertyDescriptor Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        public MobilePropertyDescriptor PreviewValue
        {
            get { return previewValue; }
            set { previewValue = value; }
        }

        public MobilePropertyDescriptor BarColor
        {
            get { return barColor; }
            set { barColor = value; }
        }

        public MobilePropertyDescriptor ThumbImage
        {
            get { return thumbImage; }
            set { thumbImage = value; }
        }

        private void ControlSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            SetProgressBar();
        }

        private void OnControlBorderWidthChanged(object sender, PropertyChangedEventArgs e)
        {
            SetProgressBar();
        }

        private void OnOrientationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetProgressBar();
            SetThumbImage();
        }

        private void OnPreviewValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Clamps the preview before redrawing: 150 becomes 100 and -5 becomes 0, while values
            // already in range are left as they are.
            int val = int.Parse(PreviewValue.Value.ToString());
            if (val > 100)
                PreviewValue.Value = 100;
            else if (val < 0)
                PreviewValue.Value = 0;

            SetProgressBar();
            SetThumbImage();
        }

        private void OnBarColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetProgressBar();
        }

        private void OnThumbImagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetThumbImage();
        }

        private void ControlHeight_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetThumbImage();

        }

        /// <summary>
        /// Rebuilds the thumb from ThumbImage.Value, read as a System.Drawing.Image. The previous
        /// thumb is removed, and a new WPF Image is added to controlSurface. It is centred on the
        /// fill end along the bar and on the middle across it. A null value removes the thumb
        /// instead.
        /// </summary>
        public void SetThumbImage()
        {
            if (ThumbImage.Value != null)
            {
                // Remove last image first
                if (lastThumbImg != null && controlSurface.Children.Contains(lastThumbImg))
                {
                    controlSurface.Children.Remove(lastThumbImg);
                }

                System.Drawing.Image newImage = ThumbImage.Value as System.Drawing.Image;

                System.Windows.Controls.Image thumbImage = new System.Windows.Controls.Image();
                thumbImage.Source = Vectir.ControlLib.Utility.Graphics.GetWPFImageSource(newImage);
                thumbImage.SnapsToDevicePixels = true;

                lastThumbImg = thumbImage;

                // Calculate position offset
                if (thumbImage != null)
                {
                    int previewVal = int.Parse(PreviewValue.Value.ToString());
                    OrientationOption orientation = (OrientationOption)int.Parse(Orientation.Value.ToString());

                    controlSurface.Children.Add(thumbImage);

                    int top = 0;
                    int left = 0;

                    // Top centres the image across the surface height and goes negative for a
                    // taller image: height 12 and image height 20 give 6 - 10 = -4. Left is the
                    // fill end minus half the image width: width 120, preview 70 and image width
                    // 16 give 84 - 8 = 76.
                    if (orientation == OrientationOption.Horizontal)
                    {
                        if (newImage.Height > controlSurface.Height)
                        {
                            top = -(newImage.Height / 2) + (int)(controlSurface.Height / 2);
                        }
                        else
                        {
                            top = (int)(controlSurface.Height / 2) - (newImage.Height / 2);
                        }

                        left = (int)(controlSurface.Width) * previewVal / 100;
                        left -= (newImage.Width / 2);
                    }
                    else if (orientation == OrientationOption.Vertical)
                    {
                        if (newImage.Width > controlSurface.Width)
                        {
                            left = -(newImage.Width / 2) + (int)(controlSurface.Width / 2);
                        }
                        else
                        {
                            left = (int)(controlSurface.Width / 2) - (newImage.Width / 2);
                        }


                        // The bar grows from the bottom, so the thumb sits (100 - preview) percent
                        // down from the top: height 100 and preview 70 give 30, minus half the
                        // image height.
                        top = (int)(controlSurface.Height) * (100 - previewVal) / 100;
                        top -= (newImage.Height / 2);
                    }

                    // Setup thumb
                    System.Windows.Controls.Canvas.SetTop(thumbImage, top);
                    System.Windows.Controls.Canvas.SetLeft(thumbImage, left);
                    controlSurface.UpdateLayout();
                }

            }
            else
            {
                // Remove last image first
                if (controlSurface.Children.Contains(lastThumbImg))
                {
                    controlSurface.Children.Remove(lastThumbImg);
                }

                // With the reference cleared, a later non-null thumb starts with nothing to
                // remove.
                lastThumbImg = null;
                controlSurface.UpdateLayout();
            }
        }
    }
}
