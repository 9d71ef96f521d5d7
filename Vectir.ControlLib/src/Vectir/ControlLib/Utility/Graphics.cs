/*
 * Moves images between GDI+ System.Drawing images, WPF image sources and encoded byte arrays, and
 * resizes them. Most conversions pass through memory streams: an image is encoded to PNG, to JPEG
 * or to its own raw format and then decoded again, which changes the format and also gives an
 * image that no longer depends on its source. The two JPEG serializers share one loop that lowers
 * quality in steps of five until the output fits a byte limit. Colour helpers pack and unpack
 * 24-bit RGB integers, and list helpers copy, decode or dispose images in bulk.
 */
namespace Vectir.ControlLib.Utility 
{
    using System;
    using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Windows.Controls;
	using System.Windows.Interop;
	using System.Windows.Media.Imaging;
	using System.Windows.Media;
	
    using Color = System.Windows.Media.Color;
    using Image = System.Drawing.Image;
    using PixelFormat = System.Drawing.Imaging.PixelFormat;

    public static class Graphics
    {
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Obsolete microsoft nonsense:  https://msdn.microsoft.com/en-us/library/system.drawing.image.getthumbnailimageabort%28v=vs.110%29.aspx
        /// </summary>
        private static bool ThumbnailCallback()
        {
            // GDI+ polls this delegate while it builds a thumbnail; returning false means the
            // operation is never aborted.
            return false;
        }

        /// <summary>
        /// NOTE: this extracts the embedded (faster) JPEG thumbnail inside the EXIF metadata when the image has one.
        /// </summary>
        public static System.Drawing.Image GetThumbnail(System.Drawing.Image img, int thumbX, int thumbY)
        {
            System.Drawing.Image returnImage = null;
            //attempt to use the EXIF thumbnail
            Image.GetThumbnailImageAbort callback = new Image.GetThumbnailImageAbort(ThumbnailCallback);

            try
            {
                // Width and height are used exactly as passed, so the caller must supply a size
                // with the right aspect ratio; ResizeImage computes one.
                returnImage = img.GetThumbnailImage(thumbX, thumbY, callback, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                // Any failure is shown in a modal box that blocks until dismissed, and null is
                // returned after that.
                System.Windows.MessageBox.Show(ex.Message);
            }

            return returnImage;
        }

        public static System.Drawing.Image ResizeImage(System.Drawing.Image originalImage, int newWidth, int maxHeight)
        {
            // Fits the image to the given width with the aspect ratio kept, then falls back to the
            // height limit. Example: 1600x1200 with newWidth 400 gives newHeight 1200*400/1600 =
            // 300; with maxHeight 250 that is too tall, so width becomes 1600*250/1200 = 333
            // (integer division truncates) and height becomes 250. Multiplying before dividing
            // keeps integer precision.
            int newHeight = originalImage.Height * newWidth / originalImage.Width;
            if (newHeight > maxHeight)
            {
                // Resize with height instead  
                newWidth = originalImage.Width * maxHeight / originalImage.Height;
                newHeight = maxHeight;
            }
            // This is the same GetThumbnailImage scaling that GetThumbnail uses, so an embedded
            // thumbnail may be the source, and quality is lower than ResizeHighQuality gives.
            Image resizedImage = originalImage.GetThumbnailImage(newWidth,
                                                          newHeight,
                                                          null,
                                                          IntPtr.Zero);
            return resizedImage;
        }

        public static System.Drawing.Image ResizeHighQuality(System.Drawing.Image image, int newWidth, int newHeight)
        {
            // Stretches to exactly newWidth by newHeight with no aspect correction. The source
            // format picks the target pixel format: PNG sources get 32-bit ARGB so transparency
            // survives. Everything else gets 24-bit RGB and loses alpha, including in-memory
            // bitmaps whose format maps to no decoder.
            var mime = GetMimeType(image);
            Bitmap bmp = null;
            
            if(mime == "image/png")
            {
                bmp = new Bitmap(newWidth, newHeight, PixelFormat.Format32bppArgb);
            } else
            {
                bmp = new Bitmap(newWidth, newHeight, PixelFormat.Format24bppRgb);
            }

            //keep the desired scale
            bmp.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphic = System.Drawing.Graphics.FromImage(bmp))
            {
                graphic.CompositingQuality = CompositingQuality.HighQuality;
                graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphic.SmoothingMode = SmoothingMode.HighQuality;

                using (var attributes = new ImageAttributes())
                {
                    // Mirrored tiling makes the interpolation sample reflected pixels beyond the
                    // source edges instead of empty ones, which avoids a faint dark border around
                    // the result.
                    attributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphic.DrawImage(image, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, image.Width,
                        image.Height, GraphicsUnit.Pixel, attributes);
                }
            }

            // The round trip through PNG bytes returns an image that no longer depends on bmp, so
            // bmp can be disposed. The returned image therefore always reports PNG as its format,
            // and a later ResizeHighQuality on it takes the 32-bit branch.
            var array = ConvertImageToSerializedPng(bmp);
            bmp.Dispose();

            return ByteArrayToImage(array);
        }

        public static System.Windows.Media.ImageSource GetWPFImageSource(Bitmap bmp)
        {
            //construct a wpf image source object from a winform bitmap
            IntPtr hBitmap = bmp.GetHbitmap();
            // Int32Rect.Empty selects the whole bitmap, IntPtr.Zero passes no palette, and the
            // default size options keep the source dimensions.
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// Constructs WPF ImageSource.
        /// </summary>
        public static System.Windows.Media.ImageSource GetWPFImageSource(this Image image)
        {
            // The cast throws InvalidCastException for images that are not Bitmaps, such as
            // metafiles.
            Bitmap bmp = (Bitmap)image;
            return GetWPFImageSource(bmp);
        }

        /// <summary>
        /// Constructs WPF Image
        /// </summary>
        public static System.Windows.Controls.Image ImageToWpfImage(Image image)
        {
            Bitmap bmp = (Bitmap)image;
            ImageSource WpfBitmap = GetWPFImageSource(bmp);
            return(new System.Windows.Controls.Image { Source = WpfBitmap});
        }

        /// <summary>
        /// Opens an embedded resource of the given assembly as a Bitmap.
        /// </summary>
        public static Image GetImageFromAssembly(Assembly assembly, string resourcePath)
        {
            // An unknown resource name makes GetManifestResourceStream return null, and the bitmap
            // constructor then fails.
            using (var stream = assembly.GetManifestResourceStream(resourcePath))
            using (var bitmap = new System.Drawing.Bitmap(stream))
            {
                // a copy, since a bitmap reads from its stream for as long as it lives
                return new System.Drawing.Bitmap(bitmap);
            }
        }

        /// <summary>
        /// Opens an embedded resource of the given assembly as a fully loaded BitmapImage.
        /// </summary>
        public static BitmapImage GetBitmapImageFromAssembly(Assembly assembly, string resourcePath)
        {
            using (var stream = assembly.GetManifestResourceStream(resourcePath))
            {
                // OnLoad caching in StreamToBitmapImage decodes all pixels during EndInit, which
                // is what lets the stream be disposed when this block ends.
                return StreamToBitmapImage(stream);
            }
        }

        /// <summary>
        /// Converts image to byte[] 
        /// </summary>
        public static byte[] ConvertImageToSerializedPng(Image imageOriginal)
        {
            byte[] bytes = null;

            EncoderParameter qualityParam = new EncoderParameter(Encoder.Quality, (byte)100);

            ImageCodecInfo imageEncoder = GetEncoderInfo("image/png");

            EncoderParameters imageEncoderParameters = new EncoderParameters(1);
            imageEncoderParameters.Param[0] = qualityParam;

            using (var stream = new MemoryStream())
            {
                imageOriginal.Save(stream, imageEncoder, imageEncoderParameters);
                stream.Position = 0;
                bytes = stream.ToArray();
            }
            return bytes;
        }

        /// <summary>
        /// Converts image to byte[] 
        /// </summary>
        public static byte[] ConvertImageToSerializedJpeg(Image imageOriginal, int maxImageBytes)
        {
            byte[] bytes = null;

            //start out at full quality because below we're checking size, then jpg-encoding, and redoing with a smaller value if needed
            long imageJpgQuality = 100L;

            ImageCodecInfo imageEncoder = GetEncoderInfo("image/jpeg");

            //we do the do loop here to verify that we will always be able to save if our original image is large!!
            do
            {
                // Quality steps through 100, 95, ..., 10. After the attempt at 10 the value drops
                // to 5, the loop condition fails, and the quality-10 bytes are returned even if
                // they still exceed maxImageBytes. A limit of zero or less therefore always costs
                // 19 encodes and returns the quality-10 result.
                var qualityParam = new EncoderParameter(Encoder.Quality, imageJpgQuality);

                var imageEncoderParameters = new EncoderParameters(1);
                imageEncoderParameters.Param[0] = qualityParam;

                using (var stream = new MemoryStream())
                {
                    imageOriginal.Save(stream, imageEncoder, imageEncoderParameters);
                    stream.Position = 0;
                    bytes = stream.ToArray();
                }

                //break from loop if we have the byte serialized image size less than our limit
                if(bytes.Length <= maxImageBytes)
                {
                    break;
                }

                imageJpgQuality -= 5;
            } while (imageJpgQuality > 5);

            return bytes;
        }

        public static byte[] ConvertWpfImageSourceToSerializedJpeg(ImageSource imageSource, int maxImageBytes)
        {
            byte[] bytes = null;

            // The cast throws for image sources that are not bitmaps, such as a DrawingImage.
            var bitmapSource = (BitmapSource)imageSource;

            //start out at full quality because below we're checking size, then jpg-encoding, and redoing with a smaller value if needed
            long imageJpgQuality = 100L;

            //we do the do loop here to verify that we will always be able to save if our original image is large!!
            do
            {
                //this encoder is not derived from Image, it's from System.Windows.Media!
                var encoder = new JpegBitmapEncoder();
                // A BitmapEncoder can be saved only once, so every quality step builds a fresh
                // encoder with its own frame. The step sequence and the over-limit result are the
                // same as in ConvertImageToSerializedJpeg.
                encoder.QualityLevel = (int)imageJpgQuality;
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));

                using (var stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    stream.Position = 0;
                    bytes = stream.ToArray();
                }

                //break from loop if we have the byte serialized image size less than our limit
                if (bytes.Length <= maxImageBytes)
                {
                    break;
                }

                imageJpgQuality -= 5;
            } while (imageJpgQuality > 5);

            return bytes;
        }

        public static byte[] ConvertWpfImageSourceToSerializedPng(ImageSource imageSource)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();

            var bitmapSource = (BitmapSource)imageSource;
            
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));

            byte[] bytes = null;
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                stream.Position = 0;
                bytes = stream.ToArray();
            }
            return bytes;
        }

        public static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < encoders.Length; i++)
            {
                if (encoders[i].MimeType == mimeType)
                    return encoders[i];
            }
            // Callers get null when no installed encoder has that MIME type.
            return null;
        }

        /// <summary>
        /// Unbinds Image buffer from image in memory to fix locking errors
        /// </summary>
        public static Image DeepCopyImage(this Image imageIn)
        {
            // The image is encoded in its own raw format and decoded from the resulting bytes, so
            // the copy is backed by a new buffer rather than by the stream or file behind the
            // original.
            Image imageOut = ByteArrayToImage(ImageToByteArray(imageIn));
            return imageOut;
        }

        public static List<Image> DeepCopyImages(this List<Image> imagesIn)
        {
            var imagesOut = new List<Image>();
            foreach (var image in imagesIn)
            {
                imagesOut.Add(DeepCopyImage(image));
            }
            return imagesOut;
        }

        public static byte[] ImageToByteArray(Image imageIn)
        {
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms, imageIn.RawFormat);
            byte[] outputBytes = ms.ToArray();
            ms.Dispose();
            return outputBytes;
        }

        public static string GetMimeType(Image image)
        {
            // RawFormat identifies the format the image was decoded from, and it is matched
            // against the installed decoders. Images built in memory have no decoder for their
            // format, so they fall through to the generic octet-stream type.
            var guid = image.RawFormat.Guid;
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
            {
                if (codec.FormatID == guid)
                    return codec.MimeType;
            }
            return "application/octet-stream";
        }

        public static Image ByteArrayToImage(byte[] byteArrayIn)
        {
            MemoryStream ms = new MemoryStream(byteArrayIn);
            return Image.FromStream(ms, true); //last param: useEmbeddedColorManagement
        }

        public static BitmapImage ByteArrayToBitmapImage(byte[] imageBytes)
        {
            using (var ms = new MemoryStream(imageBytes))
            {
                var img = new BitmapImage();
                img.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the bitmap stays usable after
                // the using block disposes the memory stream.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.StreamSource = ms;
                img.EndInit();

                return img;
            }
        }

        public static BitmapImage StreamToBitmapImage(Stream stream)
        {
            // OnLoad makes EndInit read the stream completely, so the caller keeps ownership of
            // the stream and may close it as soon as this returns.
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.CacheOption = BitmapCacheOption.OnLoad;
            img.StreamSource = stream;
            img.EndInit();

            return img;
        }

        //Black = 0, White = (255<<16 | 255<<8 | 255)
        public static Color GetColorFromRGB(int rgb)
        {
            // Only the low 24 bits are read and alpha is forced to opaque. Example: 0x336699 gives
            // R 0x33 = 51, G 0x66 = 102, B 0x99 = 153; any bits above bit 23 are ignored.
            var color = new Color();
            color.R = (byte)((rgb & 0xFF0000) >> 16);
            color.G = (byte)((rgb & 0x00FF00) >> 8);
            color.B = (byte)((rgb & 0x0000FF));
            color.A = 255;
            return color;
        }

        public static int GetRGBFromColor(Color color)
        {
            // This is the inverse of GetColorFromRGB. Alpha is dropped, so a half-transparent
            // colour and its opaque version pack to the same integer, and the result never exceeds
            // 0xFFFFFF.
            int rgb = color.R << 16;
            rgb |= ((int)color.G << 8);
            rgb |= color.B;
            return rgb;
        }


        /// <summary>
        /// Clone this image list to make sure that the memory adress bound object will be different (and thus the UI will notice the change)
        /// </summary>
        public static List<byte[]> CloneByteArrayList(List<byte[]> sourceList)
        {
            var retList = new List<byte[]>();
            foreach (var array in sourceList)
            {
                // Every array is copied into a new array of the same length; a null entry throws.
                byte[] clonedArray = new byte[array.Length];
                Array.Copy(array, clonedArray, array.Length);

                retList.Add(clonedArray);
            }

            return retList;
        }

        public static List<Image> ByteArrayListToImageList(List<byte[]> byteArrayImageList)
        {
            var imageList = new List<Image>();
            Image img;
            foreach (var b in byteArrayImageList)
            {
                img = ByteArrayToImage(b);
                imageList.Add(img);
            }

            return imageList;
        }

        public static void ClearImageList(List<Image> images)
        {
            foreach (var image in images)
            {
                try
                {
                    // Dispose failures are swallowed so that one bad image cannot stop the rest
                    // from being released.
                    image.Dispose();
                }
                catch (Exception) { }
            }

            // Clearing afterwards leaves no disposed images in the caller's list.
            images.Clear();
        }
    }
}
