using System;
using System.Drawing;

namespace VectirInterface.RemoteProfiles
{
    /// <summary>
    /// Menu item image
    /// </summary>
    public class MenuItemImage
    {
        /// <summary>
        /// Constructor taking ID and image
        /// </summary>
        /// <param name="id">ID of image</param>
        /// <param name="image">Image</param>
        public MenuItemImage(Guid id, Image image)
        {
            ID = id;
            Image = image;
        }

        /// <summary>
        /// ID of image
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Image
        /// </summary>
        public Image Image { get; set; }
    }
}
