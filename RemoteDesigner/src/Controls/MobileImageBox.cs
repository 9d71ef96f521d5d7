/*
 * Defines a designer control that shows the first image of an image list, sized to the control and
 * scaled by a chosen resize mode. The constructor swaps the inherited background image descriptor
 * for an Images list and a ResizeMode descriptor. It also rebuilds the shown image whenever the
 * size, the list or the mode changes. Each rebuild goes through SetDefaultImage, which first
 * removes the previous WPF Image, tracked in lastBackgroundImg, through ClearDefaultImage. On
 * reload, a saved background image is carried into an empty list so it still shows. The control
 * accepts Image data.
 */
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Drawing;
using System.ComponentModel;
using RemoteDesigner.Controls.Layout;
using Image = System.Drawing.Image;

namespace RemoteDesigner.Controls
{
    #region MobileImageBox
    [Serializable]
    public class MobileImageBox : MobileControl
    {
        public MobileImageBox()
        {
            // Setup default values
            ControlWidth.Value = 40;
            ControlHeight.Value = 40;
            BackgroundColor.Value = 0x00000000L;
            BorderWidth.Value = 1;

            // The single background image is replaced by the Images list below, and
            // InitialiseControl folds any saved backgroundImage into that list.
            if (properties.Contains(BackgroundImage))
            {
                properties.Remove(BackgroundImage);
            }

            // Value starts as an empty list, so GetDefaultImage returns null and nothing is drawn
            // until an image is added.
            Images = new MobilePropertyDescriptor()
            {
                Name = "Images",
                ID = "imageBoxImages",
                PropertyType = typeof(List<Image>),
                Description = "Image collection for each control state",
                Enabled = true,
                Value = new List<Image>()
            };

            this.properties.Add(Images);
            Images.PropertyChanged += new PropertyChangedEventHandler(Images_PropertyChanged);


            // ResizeMode stores an integer option number that SetDefaultImage casts to
            // ImageResizeOption; the default is option 1.
            ResizeMode = new MobilePropertyDescriptor()
            {
                Name = "Resize Mode",
                ID = "resizeMode",
                PropertyType = typeof(string[]),
                Description = "Specifies the image resize mode",
                Enabled = true,
                ItemsSource = LayoutOptions.ImageResizeModeOptions,
                Value = 1
            };

            this.properties.Add(ResizeMode);
            ResizeMode.PropertyChanged += new PropertyChangedEventHandler(ResizeMode_PropertyChanged);

            // Any size change rebuilds the image, because its Width and Height are copied from
            // ControlWidth and ControlHeight at build time rather than bound.
            this.SizeChanged += new SizeChangedEventHandler(MobileImageBox_SizeChanged);
        }

        public override void InitialiseControl()
        {
        }

        /// <summary>
        /// Restores saved values in collection order. A saved backgroundImage becomes the first
        /// image only if the list is still empty when it is read. So if imageBoxImages came earlier
        /// with images, the background image is dropped. If imageBoxImages comes later with a
        /// non-null value, it replaces the whole list.
        /// </summary>
        public override void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
            // For each property, see if we have a match and set values accordingly
            foreach (MobilePropertyDescriptor property in controlProperties)
            {
                // Override any existing background image with our images to keep round-trips simple
                if (property.ID == "backgroundImage")
                {
                    CheckDefaultImage(property);
                }
                else if (property.ID == "imageBoxImages")
                {
                    // A null saved list keeps the current Images value, but SetDefaultImage still
                    // runs so the display matches whichever list is current.
                    if (property.Value != null)
                    {
                        List<Image> images = property.Value as List<Image>;
                        Images.Value = Vectir.ControlLib.Utility.Graphics.DeepCopyImages(images);
                    }

                    SetDefaultImage();
                }
                else if (property.ID == "resizeMode")
                {
                    ResizeMode.Value = property.Value;
                }
            }
        }

        public override string GetTypeName()
        {
            return "ImageBox";
        }

        /// <summary>
        /// Puts a saved background image at the head of the list. The list is created when
        /// Images.Value is null or not a List&lt;Image&gt;. An existing non-empty list is left
        /// untouched, and a value that is not an Image is ignored.
        /// </summary>
        private void CheckDefaultImage(MobilePropertyDescriptor backgroundImageDescriptor)
        {
            Image defaultImage = backgroundImageDescriptor.Value as Image;

            if (defaultImage != null)
            {
                List<Image> images = null;
                if (Images.Value != null)
                {
                    images = Images.Value as List<Image>;
                }

                if (images == null)
                {
                    images = new List<Image>();
                    // The new list is stored before the add below, so that add fills the list
                    // Images.Value already holds.
                    Images.Value = images;
                }

                if (images.Count == 0)
                {
                    images.Add(defaultImage);
                }
            }
        }

        public MobilePropertyDescriptor Images { get; set; }

        public MobilePropertyDescriptor ResizeMode { get; set; }

        public override bool SupportsDataSink
        {
            get { return true; }
        }

        public override Type DataSinkDataType
        {
            get { return typeof(Image); }
        }

        public override bool SupportsDataSource
        {
            get { return false; }
        }

        public override Type DataSourceDataType
        {
            get { return null; }
        }

        public override Type ControlType
        {
            get { return typeof(MobileImageBox); }
        }

        public override bool DialogControl
        {
            get { return false; }
        }

        /// <summary>
        /// Rebuilds the shown picture from the first image in Images; when there is no image, it
        /// only clears the previous one.
        /// </summary>
        private void SetDefaultImage()
        {
            Image bitmap = GetDefaultImage();

            if (bitmap != null)
            {
                // Always clear old image if exists
                ClearDefaultImage();

                // Setup new image
                System.Windows.Controls.Image newImage = new System.Windows.Controls.Image();
                newImage.Source = Vectir.ControlLib.Utility.Graphics.GetWPFImageSource(bitmap);
                newImage.SnapsToDevicePixels = true;

                // Save reference for culling
                lastBackgroundImg = newImage;

                // Image resize mode
                int resizeValue = (int)ResizeMode.Value;
                ImageResizeOption resizeOption = (ImageResizeOption)resizeValue;

                // ResizeMode.Value must be a boxed int for the cast above. Down scales only larger
                // images: a 200x200 image in a 40x40 box becomes 40x40, while a 20x20 one stays
                // 20x20. A value outside these cases keeps the WPF Image defaults.
                switch (resizeOption)
                {
                    case ImageResizeOption.None:
                        newImage.Stretch = System.Windows.Media.Stretch.None;
                        break;
                    case ImageResizeOption.Down:
                        newImage.StretchDirection = StretchDirection.DownOnly;
                        newImage.Stretch = System.Windows.Media.Stretch.Uniform;
                        break;
                    case ImageResizeOption.UpAndDown:
                        newImage.StretchDirection = StretchDirection.Both;
                        newImage.Stretch = System.Windows.Media.Stretch.Uniform;
                        break;
                }

                // Setup background properties
                newImage.Width = (int)ControlWidth.Value;
                newImage.Height = (int)ControlHeight.Value;

                // Add new image
                controlSurface.Children.Add(newImage);
                // UpdateLayout runs a layout pass right away, before the repeat check below.
                controlSurface.UpdateLayout();

                // Check for background repeat
                int repeatValue = (int)BackgroundRepeat.Value;
                // BackgroundRepeat is not removed from this control's properties, so its value is
                // read here, and only the Repeat option calls SetBackgroundRepeat.
                RepeatOption repeatOption = (RepeatOption)repeatValue;

                if (repeatOption == RepeatOption.Repeat)
                {
                    SetBackgroundRepeat();
                }
            }
            else
            {
                ClearDefaultImage();
            }
        }

        /// <summary>
        /// Returns the first image, or null for an empty or null list; a non-null Images.Value must
        /// be a List&lt;Image&gt;, since any other type leaves images null before FirstOrDefault.
        /// </summary>
        private Image GetDefaultImage()
        {
            Image defaultImage = null;

            if (Images.Value != null)
            {
                List<Image> images = Images.Value as List<Image>;
                defaultImage = images.FirstOrDefault();
            }

            return defaultImage;
        }

        /// <summary>
        /// Undoes SetDefaultImage: removes the tracked image, drops its Source and the reference,
        /// then reapplies BackgroundColor. With no tracked image it does nothing, including no
        /// colour reset.
        /// </summary>
        private void ClearDefaultImage()
        {
            if (lastBackgroundImg != null)
            {
                // Remove existing image if it exists
                if (controlSurface.Children.Contains(lastBackgroundImg))
                {
                    controlSurface.Children.Remove(lastBackgroundImg);
                }

                // Clear out image content
                lastBackgroundImg.Source = null;

                // Null out reference
                lastBackgroundImg = null;

                // Bring background back
                SetBackgroundColor((long)BackgroundColor.Value);
            }
        }

        /// <summary>
        /// Size, list and resize mode changes all take the same full rebuild path.
        /// </summary>
        private void MobileImageBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetDefaultImage();
        }

        private void Images_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetDefaultImage();
        }

        private void ResizeMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetDefaultImage();
        }
    }
    #endregion
}
