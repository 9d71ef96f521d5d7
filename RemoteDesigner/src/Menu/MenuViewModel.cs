/*
 * Exposes menu images, file browser images, a selected image and a menu type to WPF data binding.
 * Every setter stores the new value and then raises PropertyChanged with the property's own name,
 * so bound views refresh when a whole collection or the selection is replaced. Items added to or
 * removed from an ObservableCollection are reported by that collection, not by this class.
 */
namespace RemoteDesigner.Menu
{
  using System.Drawing;
  using System.Collections.ObjectModel;
  using System.ComponentModel;

  /// <summary>
  /// A ViewModel to display the images in a RemoteProfile Menu.
  /// </summary>
  public class MenuViewModel : INotifyPropertyChanged
  {
    private ObservableCollection<MenuImage> menuImages;
    private ObservableCollection<MenuImage> fileBrowserMenuImages;
    private Image selectedMenuImage;
    /// <summary>
    /// Has no access modifier, so it is private like the other fields.
    /// </summary>
    MenuType menuType;

    #region Properties

    /// <summary>
    /// Gets or sets the menu images.
    /// </summary>
    /// <value>The menu images.</value>
    public ObservableCollection<MenuImage> MenuImages
    {
      get 
      {
        return this.menuImages;
      }
      set
      {
        this.menuImages = value;
        // The string passed must match the property name exactly, or bindings to MenuImages will
        // not refresh.
        this.OnPropertyChanged("MenuImages");
      }
    }

    /// <summary>
    /// Gets or sets the file browser menu images.
    /// </summary>
    /// <value>The file browser menu images.</value>
    public ObservableCollection<MenuImage> FileBrowserMenuImages
    {
      get
      {
        return this.fileBrowserMenuImages;
      }
      set
      {
        this.fileBrowserMenuImages = value;
        this.OnPropertyChanged("FileBrowserMenuImages");
      }
    }

    /// <summary>
    /// Gets or sets the selected menu image.
    /// </summary>
    /// <value>The selected menu image.</value>
    public Image SelectedMenuImage
    {
      get 
      {
        return this.selectedMenuImage;
      }
      set
      {
        this.selectedMenuImage = value;
        this.OnPropertyChanged("SelectedMenuImage");
      }
    }


    /// <summary>
    /// Gets or sets the type of the menu.
    /// </summary>
    /// <value>The type of the menu.</value>
    public MenuType MenuType
    { 
      get
      {
        return this.menuType;
      }
      set
      {
        this.menuType = value;
        this.OnPropertyChanged("MenuType");
      }
    }
    #endregion Properties

    /// <summary>
    /// Occurs when [property changed].
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Called when [property changed].
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected void OnPropertyChanged(string propertyName)
    {
      // Raises only when at least one handler is attached, so setting properties before a view
      // binds does nothing beyond storing the value.
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

  }
}
