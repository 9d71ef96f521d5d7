/*
 * Lets the user pick one image from a list or clear the choice. The given images are copied into
 * the view model's collection, which the XAML binds to show one button per image. Clicking a
 * button sets SelectedMenuImage and shows its image in the preview. After Apply closes the dialog
 * with true, the caller reads SelectedMenuImage, which is null if the user cleared it.
 */
namespace RemoteDesigner.Menu
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using Vectir.ControlLib.Utility;
  using Vectir.ControlLib.Controls;

  /// <summary>
  /// Interaction logic for SelectMenuImageDialog.xaml
  /// </summary>
  public partial class SelectMenuImageDialog : VectirWindow
  {
    /// <summary>
    /// Created with the window and set as DataContext so that the XAML's MenuImages binding
    /// resolves against it.
    /// </summary>
    private MenuViewModel viewModel = new MenuViewModel();

    /// <summary>
    /// Initializes a new instance of the <see cref="SelectMenuImageDialog"/> class.
    /// </summary>
    /// <param name="menuImages">The menu images to load onto the form.</param>
    /// <param name="selectedMenuImage">The selected menu image.</param>
    public SelectMenuImageDialog(List<MenuImage> menuImages, MenuImage selectedMenuImage = null)
    {
      this.InitializeComponent();

      this.DataContext = this.viewModel;

      // A new collection is filled instead of wrapping the caller's list, so the dialog never adds
      // to or removes from that list; the MenuImage objects themselves are shared.
      this.viewModel.MenuImages = new System.Collections.ObjectModel.ObservableCollection<MenuImage>();
      menuImages.ForEach(mi => this.viewModel.MenuImages.Add(mi));

      // Stored even when the image is not one of the listed images, and returned unchanged if the
      // user clicks nothing before Apply.
      this.SelectedMenuImage = selectedMenuImage;

      // Only the view model's SelectedMenuImage is set here; imagePreview has no binding in the
      // XAML, so it stays empty until a button is clicked.
      if (this.SelectedMenuImage != null && this.SelectedMenuImage.Image != null)
      {
        try
        {
          this.viewModel.SelectedMenuImage = this.SelectedMenuImage.Image;
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// Gets or sets the selected menu image.
    /// </summary>
    /// <value>The selected menu image.</value>
    public MenuImage SelectedMenuImage { get; set; }

    /// <summary>
    /// Handles the Click event of the btnSelect control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void BtnSelectClick(object sender, RoutedEventArgs e)
    {
      Button btnSelect = sender as Button;
      // Each item template wraps its button in a Grid whose DataContext is that item's MenuImage,
      // so the clicked image is found through the button's parent.
      Grid parentGrid = btnSelect.Parent as Grid;

      this.SelectedMenuImage = parentGrid.DataContext as MenuImage;
      this.imagePreview.Source = Vectir.ControlLib.Utility.Graphics.GetWPFImageSource(this.SelectedMenuImage.Image);
    }

    /// <summary>
    /// Handles the Click event of the btnCancel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void BtnCancelClick(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
      this.Close();
    }

    /// <summary>
    /// Handles the Click event of the btnApply control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void BtnApplyClick(object sender, RoutedEventArgs e)
    {
      // Returns whatever SelectedMenuImage holds: the clicked image, the initial one or null after
      // a clear.
      this.DialogResult = true;
      this.Close();
    }

    /// <summary>
    /// Handles the Click event of the btnClearImage control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void btnClearImageClick(object sender, RoutedEventArgs e)
    {
      this.imagePreview.Source = null;
      // Clearing both the preview and the result means Apply hands back null to the caller.
      this.SelectedMenuImage = null;
    }
  }
}
