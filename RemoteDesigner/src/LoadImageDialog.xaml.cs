/*
 * Lets the user pick a PNG or JPEG file, keeps it as loadedImage and shows a thumbnail of it, and
 * can clear or export it. The result goes back through LoadedImage and LastFileDialogDirectory.
 * Clear only empties the preview. Apply then takes a null preview source as a request to drop the
 * image, disposing it so LoadedImage returns null. Apply starts disabled and is enabled by a
 * successful load or a clear.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.IO;

using Vectir.ControlLib.Controls;
using Vectir.ControlLib.Utility;

using Image = System.Drawing.Image;
using Graphics = Vectir.ControlLib.Utility.Graphics;

namespace RemoteDesigner
{
    public partial class LoadImageDialog : VectirWindow
    {
        /// <summary>
        /// Full-size image. The preview shows only a thumbnail of it, and Export saves this one.
        /// </summary>
        private Image loadedImage;

        public LoadImageDialog(string lastFileDirectory)
        {
            this.InitializeComponent();

            // Starting folder for the open dialog. It is updated after each accepted file choice
            // so the caller can reuse it.
            this.LastFileDialogDirectory = lastFileDirectory;
        }

        public string LastFileDialogDirectory
        {
            get;
            private set;
        }

        private void btnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnApplyClick(object sender, RoutedEventArgs e)
        {
            // Apply is enabled only after a load or a clear, and Clear needs a loaded image. So a
            // null preview here means the user cleared an image that still exists.
            if (this.imagePreview.Source == null)
            {
               this.loadedImage.Dispose();
               this.loadedImage = null;
               this.imagePreview = null;
            }
            this.DialogResult = true;
            this.Close();
        }

        public Image LoadedImage
        {
           get { return loadedImage; }
           set
           {
              loadedImage = value;
              // The thumbnail is requested at 150 by 150, inside the 152-pixel box with its
              // one-pixel border. This setter enables Export but not Apply.
              System.Drawing.Image image = Graphics.GetThumbnail(loadedImage, 150, 150);
              this.imagePreview.Source = Graphics.GetWPFImageSource(image);
              this.btnExportImage.IsEnabled = true;
           }
        }

        private void btnLoadImageClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog open = new System.Windows.Forms.OpenFileDialog();
            Stream inputStream = null;
            Image temp = null;

            // The remembered folder is used only if it still exists.
            if (this.LastFileDialogDirectory != null && Directory.Exists(this.LastFileDialogDirectory))
            {
                open.InitialDirectory = this.LastFileDialogDirectory;
            }

            open.Filter = "Image Files (*.png, *.jpg, *.jpeg)|*.png;*.jpg;*.jpeg";

            if (open.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if ((inputStream = open.OpenFile()) != null)
                {
                    try
                    {
                        Image source = Image.FromStream(inputStream);

                        // The file is re-encoded to PNG in memory and loaded again, so temp does
                        // not read from the file stream, which is disposed below.
                        MemoryStream memStream = new MemoryStream();
                        source.Save(memStream, System.Drawing.Imaging.ImageFormat.Png);

                        temp = Image.FromStream(memStream);

                        source.Dispose();
                        source = null;
                        //memStream stays open for the life of temp
                    }
                    catch (Exception ex)
                    {
                        // On failure temp stays null, so the current image and the Apply state are
                        // left as they were. The folder is still remembered.
                        VectirMessageBoxes.ShowError("Error loading image - " + ex.Message);
                    }
                    finally
                    {
                        inputStream.Dispose();
                    }
                }

                this.LastFileDialogDirectory = Path.GetDirectoryName(open.FileName);
            }

            if (temp != null)
            {
                if (this.loadedImage != null) this.loadedImage.Dispose();
                this.LoadedImage = temp;
                this.btnApply.IsEnabled = true;
            }
        }

        private void btnClearImageClick(object sender, RoutedEventArgs e)
        {
           // With nothing loaded, Clear does nothing.
           if (this.loadedImage != null)
           {
              this.imagePreview.Source = null;
              this.btnApply.IsEnabled = true;
              this.btnExportImage.IsEnabled = false;
           }
        }

       private void btnExportImage_Click(object sender, RoutedEventArgs e)
       {
          ExportImage(this.loadedImage);
       }

       private static void ExportImage(Image image)
       {
          System.Windows.Forms.SaveFileDialog save = new System.Windows.Forms.SaveFileDialog();
          save.DefaultExt = "png";
          save.FileName = "exported_image";
          save.Filter = "Image Files (*.png, *.jpg, *.jpeg)|*.png;*.jpg;*.jpeg";
          if (save.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          {
             try
             {
                // The one-argument Save writes in the image's own format, not the one named by the
                // extension. A name ending in .jpg still gets PNG data for an image loaded here.
                image.Save(save.FileName);
             }
             catch (Exception ex)
             {
                VectirMessageBoxes.ShowError("Error saving image - " + ex.Message);
             }
          }
       }
    }
}
