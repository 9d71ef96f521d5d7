/*
 * Edits one menu image. The user loads a PNG or JPEG through a file dialog, sees a 64 by 64
 * thumbnail and types a description; the caller then reads LoadedImage, Description and
 * LastFileDialogDirectory after the dialog closes with DialogResult true. One constructor starts
 * empty for a new image. The other preloads an existing image and description and keeps Apply
 * disabled until the user loads a new file or edits the text. A loaded file is decoded, re-encoded
 * as PNG into memory and decoded again, and only that second image is kept.
 */
namespace RemoteDesigner.Menu
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.IO;
  using System.Drawing;
  using Vectir.ControlLib.Utility;
  using System.Windows.Forms;
  using Vectir.ControlLib.Controls;
  using Image = System.Drawing.Image;

  /// <summary>
  /// Interaction logic for MenuImageDialog.xaml
  /// </summary>
  public partial class MenuImageDialog : VectirWindow
  {
    /// <summary>
    /// Full-size image behind the thumbnail preview; it is null until an image is loaded or passed
    /// in.
    /// </summary>
    private Image loadedImage;

    /// <summary>
    /// Initializes a new instance of the <see cref="MenuImageDialog"/> class.
    /// </summary>
    /// <param name="lastFileDialogDirectory">The last file dialog directory.</param>
    public MenuImageDialog(string lastFileDialogDirectory)
    {
      this.InitializeComponent();

      // Kept so the file dialog opens where the user last browsed; it is replaced after each
      // accepted file choice.
      this.LastFileDialogDirectory = lastFileDialogDirectory;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MenuImageDialog"/> class.
    /// </summary>
    /// <param name="menuImage">The menu image.</param>
    /// <param name="menuType">Type of the menu.</param>
    /// <param name="lastFileDialogDirectory">The last file dialog directory.</param>
    public MenuImageDialog(MenuImage menuImage, MenuType menuType, string lastFileDialogDirectory)
    {
      this.InitializeComponent();

      this.LastFileDialogDirectory = lastFileDialogDirectory;

      this.txtBxDescription.Text = menuImage.Description;
      if (menuImage.Image != null)
      {
        // The preview is set from the full image here and then replaced by a thumbnail when
        // LoadedImage is assigned on the next line.
        this.imagePreview.Source = Vectir.ControlLib.Utility.Graphics.GetWPFImageSource(menuImage.Image);
        this.LoadedImage = menuImage.Image;
      }
      // Setting Text above raises TextChanged, whose handler enables Apply, so this disable has to
      // come after the description is filled in.
      this.btnApply.IsEnabled = false; // We can't duplicate images so disable the save button      
      this.txtBxDescription.IsEnabled = (menuType == MenuType.Standard); // We don't show icon description for context icons
    }

    /// <summary>
    /// Gets or sets the last file dialog directory.
    /// </summary>
    /// <value>The last file dialog directory.</value>
    public string LastFileDialogDirectory { get; private set; }

    /// <summary>
    /// Handles the Click event of the btnCancel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void btnCancelClick(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
      this.Close();
    }

    /// <summary>
    /// Handles the Click event of the btnApply control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void btnApplyClick(object sender, RoutedEventArgs e)
    {
      // When no preview is shown, any loaded image is disposed and cleared, so the caller reads
      // LoadedImage as null.
      if (this.imagePreview.Source == null)
      {
        if (this.loadedImage != null)
          this.loadedImage.Dispose();
        this.loadedImage = null;
        this.imagePreview = null;
      }

      this.DialogResult = true;
      this.Close();
    }

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description
    {
      get
      {
        // Returned untrimmed, straight from the text box.
        return this.txtBxDescription.Text;
      }
    }

    /// <summary>
    /// Gets or sets the loaded image.
    /// </summary>
    /// <value>The loaded image.</value>
    public Image LoadedImage
    {
      get { return this.loadedImage; }
      set
      {
        // Each assignment rebuilds the preview from a 64 by 64 thumbnail, while the full-size
        // image stays in the field for the caller.
        this.loadedImage = value;
        Image thumbNail = Vectir.ControlLib.Utility.Graphics.GetThumbnail(this.loadedImage, 64, 64);
        this.imagePreview.Source = Vectir.ControlLib.Utility.Graphics.GetWPFImageSource(thumbNail);
      }
    }

    /// <summary>
    /// Handles the Click event of the btnLoadImage control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void btnLoadImageClick(object sender, RoutedEventArgs e)
    {
      OpenFileDialog dialog = new OpenFileDialog();
      Stream imageStream = null;
      Image loadedImage = null;

      // A null or missing directory is skipped, so the dialog opens in its own default folder.
      if (this.LastFileDialogDirectory != null && Directory.Exists(this.LastFileDialogDirectory))
        dialog.InitialDirectory = this.LastFileDialogDirectory;

      dialog.Filter = "Image Files (*.png, *.jpg, *.jpeg)|*.png;*.jpg;*.jpeg";

      if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        // OpenFile opens the chosen file read-only.
        if ((imageStream = dialog.OpenFile()) != null)
        {
          try
          {
            // The first decode reads the file itself, and the PNG round trip through memory
            // follows. For example, a chosen .jpg ends up as an image decoded from PNG data.
            Image imageTmp = System.Drawing.Image.FromStream(imageStream);
            MemoryStream memoryStream = new MemoryStream();
            imageTmp.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
            loadedImage = Image.FromStream(memoryStream);
            imageTmp.Dispose();
            imageTmp = null;
            //memoryStream stays open for the life of loadedImage
          }
          catch (Exception ex) { VectirMessageBoxes.ShowError("Error loading image - " + ex.Message); }
          finally { imageStream.Dispose(); }
        }

        // Updated after any accepted choice, even when decoding failed and no image was produced.
        this.LastFileDialogDirectory = Path.GetDirectoryName(dialog.FileName);
      }

      // Cancelling the file dialog or a failed decode leaves the current image, preview and Apply
      // state as they were.
      if (loadedImage != null)
      {
        this.LoadedImage = loadedImage;
        this.btnApply.IsEnabled = true;
      }
    }

    /// <summary>
    /// Handles the TextChanged event of the txtBxDescription control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
    private void txtBxDescription_TextChanged(object sender, TextChangedEventArgs e)
    {
      this.btnApply.IsEnabled = true; // This forces the Apply button to be enabled.  If this window is opened via another route it makes sense to leave it disabled.
    }
  }
}
