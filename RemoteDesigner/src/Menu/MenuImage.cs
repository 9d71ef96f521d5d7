/*
 * Pairs a bitmap with a Guid ID, a description and a profile image list index. The copy
 * constructor carries over the ID and the description and sends the bitmap through DeepCopyImage.
 */
namespace RemoteDesigner.Menu
{
  using System;
  using System.Drawing;
  using Vectir.ControlLib.Utility;

  /// <summary>
  /// A class to define the images in a RemoteProfile Menu.
  /// </summary>
  [Serializable()]
  public class MenuImage
  {
    /// <summary>
    /// Leaves every property at its default, so Image may be null; the dialogs check Image for null
    /// before showing it.
    /// </summary>
    public MenuImage()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MenuImage"/> class.
    /// </summary>
    public MenuImage(MenuImage obj)
    {
      this.ID = obj.ID;
      this.Description = obj.Description;
      this.ProfileImageListIndex = obj.ProfileImageListIndex;
      // The bitmap goes through DeepCopyImage rather than having obj.Image assigned directly, and
      // the result is cast back to System.Drawing.Image.
      this.Image = (Image)Vectir.ControlLib.Utility.Graphics.DeepCopyImage(obj.Image);
    }

    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    /// <value>The identifier.</value>
    public Guid ID { get; set; }
    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description { get; set; }
    /// <summary>
    /// Gets or sets the image.
    /// </summary>
    /// <value>The image.</value>
    public Image Image { get; set; }

    /// <summary>
    /// Gets or sets the profile image list index.  This is for "context icons" which are the default Remote Menu icons on the phone.
    /// </summary>
    /// <value>The menu image icons.</value>
    public int ProfileImageListIndex { get; set; } 
  }
}
