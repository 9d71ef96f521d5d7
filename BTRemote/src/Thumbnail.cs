/*
 * Scales an image to the requested width and height through GDI+ thumbnail generation; on any
 * error it shows the message in a message box and returns null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace BTRemote
{
    public class Thumbnail
    {
        /// <summary>
        /// GetThumbnailImage requires this abort callback; returning false lets generation run to
        /// the end.
        /// </summary>
        private static bool ThumbnailCallback()
        {
            return false;
        }
        public static System.Drawing.Image GetThumbnail(System.Drawing.Image img, int thumbX, int thumbY)
        {
            System.Drawing.Image thumbnail = null;
            Image.GetThumbnailImageAbort callback =new Image.GetThumbnailImageAbort(ThumbnailCallback);
            try
            {
                thumbnail = img.GetThumbnailImage(thumbX, thumbY, callback, IntPtr.Zero);
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
            }
            return thumbnail;
        }
    }
}
