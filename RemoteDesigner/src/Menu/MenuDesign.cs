/*
 * Holds the appearance settings of a remote profile menu as a plain mutable object. It stores the
 * message strings and a font. Each of four colour settings is kept as an int value, a name and a
 * custom flag, alongside title colours, a menu type, a base directory, the menu's images and a map
 * from file browser file types to image IDs. A design is built either empty, where only the
 * short-press context menu option gets a value, or as a copy of another design. The copy builds
 * new MIDPFont, MenuImage and dictionary instances instead of sharing the source's nested objects.
 */
namespace RemoteDesigner.Menu
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using VectirInterface;
  using VectirInterface.RemoteProfiles;
  using Vectir.ControlLib.Utility;
  using System.Xml.Serialization;

  /// <summary>
  /// Describes the general design/appearance of a RemoteProfile Menu.
  /// </summary>
  [Serializable()]
  public class MenuDesign
  {
    /// <summary>
    /// Backing fields for the properties below. Each colour is spread over an int value, a name and
    /// a custom flag, and the setters never cross-check the three, so callers must keep them
    /// consistent.
    /// </summary>
    private string backMessage;
    private string searchMessage;
    private string searchMessageEx;
    private MIDPFont font;
    /// <summary>
    /// No range is enforced on the int colour values; any int is stored and returned as given.
    /// </summary>
    private int backgroundColor;
    private bool customBackgroundColor;
    private string backgroundColorName;
    private int selectedBackgroundColor;
    private string selectedBackgroundColorName;
    private bool customSelectedBackgroundColor;
    private int textColor;
    private string textColorName;
    private bool customTextColor;
    private int selectedTextColor;
    private string selectedTextColorName;
    private bool customSelectedTextColor;

    /// <summary>
    /// Initializes a new instance of the <see cref="MenuDesign"/> class.
    /// </summary>
    public MenuDesign()
    {
      // Only this option gets a default. Colours start at zero, strings and the font at null, and
      // MenuImages and FileBrowserImageIndexes stay null until assigned, so readers must check
      // both collections for null before iterating.
      this.ShowContextMenusOnShortPress = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MenuDesign"/> class from an existing design.
    /// </summary>
    /// <param name="obj">The object to initialise from.</param>
    public MenuDesign(MenuDesign obj)
    {
      // Strings are immutable, so sharing the references is enough; the font and both collections
      // are rebuilt further down instead.
      this.backMessage = obj.BackMessage;
      this.searchMessage = obj.SearchMessage;
      // Reads the source's field directly, which gives the same value as the SearchMessageEx
      // getter because that property is a plain pass-through.
      this.searchMessageEx = obj.searchMessageEx;

      // A null source font stays null in the copy rather than being passed to the MIDPFont copy
      // constructor.
      if (obj.Font != null)
        this.font = new MIDPFont(obj.Font);

      // The int values, names and custom flags are copied together, so each colour's value, name
      // and flag match the source.
      this.backgroundColor = obj.BackgroundColor;
      this.customBackgroundColor = obj.CustomBackgroundColor;
      this.backgroundColorName = obj.BackgroundColorName;
      this.selectedBackgroundColor = obj.SelectedBackgroundColor;
      this.selectedBackgroundColorName = obj.SelectedBackgroundColorName;
      this.customSelectedBackgroundColor = obj.CustomSelectedBackgroundColor;
      this.textColor = obj.TextColor;
      this.textColorName = obj.TextColorName;
      this.customTextColor = obj.CustomTextColor;
      this.selectedTextColor = obj.SelectedTextColor;
      this.selectedTextColorName = obj.SelectedTextColorName;
      this.customSelectedTextColor = obj.CustomSelectedTextColor;
      this.TitleBackgroundColor = obj.TitleBackgroundColor;
      this.TitleTextColor = obj.TitleTextColor;
      this.TitleColorsUpdated = obj.TitleColorsUpdated;
      // Taken as is from the source without the parameterless constructor's default. A source
      // whose option is null therefore gives a copy whose option is null, not true.
      this.ShowContextMenusOnShortPress = obj.ShowContextMenusOnShortPress;
      this.MenuType = obj.MenuType;
      this.BaseDirectory = obj.BaseDirectory;

      // A null image list stays null in the copy. Otherwise each entry becomes a new MenuImage
      // built by its copy constructor, in the same order and with the same IDs. For example, a
      // source with three images gives a new list of three new MenuImage objects.
      if (obj.MenuImages != null)
      {
        this.MenuImages = new List<MenuImage>();
        foreach (MenuImage menuImage in obj.MenuImages)
          this.MenuImages.Add(new MenuImage(menuImage));
      }
      
      // Keys are enum values and values are Guids, both value types, so the new dictionary shares
      // no objects with the source. Add cannot hit a duplicate key here because every key comes
      // from a dictionary that already holds unique keys.
      if (obj.FileBrowserImageIndexes != null)
      {
        this.FileBrowserImageIndexes = new Dictionary<FileBrowserFileType, Guid>();
        foreach (KeyValuePair<FileBrowserFileType, Guid> data in obj.FileBrowserImageIndexes)
          this.FileBrowserImageIndexes.Add(data.Key, data.Value);
      }

    }



    /// <summary>
    /// Gets or sets the type of the menu.
    /// </summary>
    /// <value>The type of the menu.</value>
    public MenuType MenuType { get; set; }

    /// <summary>
    /// Gets or sets the base directory.
    /// </summary>
    /// <value>The base directory.</value>
    public string BaseDirectory { get; set; }

    /// <summary>
    /// Gets or sets the back message.
    /// </summary>
    /// <value>The back message.</value>
    public string BackMessage
    {
      get { return this.backMessage; }
      set
      {
        this.backMessage = value;
      }
    }

    /// <summary>
    /// Gets or sets the search message.
    /// </summary>
    /// <value>The search message.</value>
    public string SearchMessage
    {
      get { return this.searchMessage; }
      set { this.searchMessage = value; }
    }

    /// <summary>
    /// Gets or sets the search message ex.
    /// </summary>
    /// <value>The search message ex.</value>
    public string SearchMessageEx
    {
      get { return this.searchMessageEx; }
      set { this.searchMessageEx = value; }
    }
    
    /// <summary>
    /// Gets or sets the font.
    /// </summary>
    /// <value>The font.</value>
    public MIDPFont Font
    {
      get { return this.font; }
      set { this.font = value; }
    }

    /// <summary>
    /// Gets or sets the color of the background.
    /// </summary>
    /// <value>The color of the background.</value>
    public int BackgroundColor
    {
      get { return this.backgroundColor; }
      set { this.backgroundColor = value; }
    }

    /// <summary>
    /// Gets or sets whether the background colour is a custom colour.
    /// </summary>
    /// <value>
    /// True if the colour is custom, False if it is standard
    /// </value>
    public bool CustomBackgroundColor
    {
      get { return this.customBackgroundColor; }
      set { this.customBackgroundColor = value; }
    }

    /// <summary>
    /// Gets or sets the name of the background colour when <see cref="CustomBackgroundColor"/> is set to false.
    /// </summary>
    /// <value>The name of the colour.</value>
    public string BackgroundColorName
    {
      // The setter never clears the name when the custom flag changes, so the name and the int
      // value are both kept and only the flag says which one applies.
      get { return this.backgroundColorName; }
      set { this.backgroundColorName = value; }
    }

    /// <summary>
    /// Gets or sets the color of the selected background.
    /// </summary>
    /// <value>The color of the selected background.</value>
    public int SelectedBackgroundColor
    {
      get { return this.selectedBackgroundColor; }
      set { this.selectedBackgroundColor = value; }
    }

    /// <summary>
    /// Gets or sets the name of the selected background colour if it is a standard colour.
    /// </summary>
    /// <value>
    /// The name of the colour.
    /// </value>
    public string SelectedBackgroundColorName
    {
      get { return this.selectedBackgroundColorName; }
      set { this.selectedBackgroundColorName = value; }
    }

    /// <summary>
    /// Gets or sets whether the selected background colour is a custom colour.
    /// </summary>
    /// <value>
    /// True if the colour is custom, False if it is a standard colour.
    /// </value>
    public bool CustomSelectedBackgroundColor
    {
      get { return this.customSelectedBackgroundColor; }
      set { this.customSelectedBackgroundColor = value; }
    }

    /// <summary>
    /// Gets or sets the color of the text.
    /// </summary>
    /// <value>The color of the text.</value>
    public int TextColor
    {
      get { return this.textColor; }
      set { this.textColor = value; }
    }

    /// <summary>
    /// Gets or sets the name of the text colour when <see cref="CustomTextColor"/> is set to false.
    /// </summary>
    /// <value>The name of the colour.</value>
    public string TextColorName
    {
      get { return this.textColorName; }
      set { this.textColorName = value; }
    }

    /// <summary>
    /// Gets or sets whether the text colour is a custom color.
    /// </summary>
    /// <value>
    /// boolean - True if colour is a custom colour, False if it is a standard colour.
    /// </value>
    public bool CustomTextColor
    {
      get { return this.customTextColor; }
      set { this.customTextColor = value; }
    }

    /// <summary>
    /// Gets or sets the color of the selected text.
    /// </summary>
    /// <value>The color of the selected text.</value>
    public int SelectedTextColor
    {
      get { return this.selectedTextColor; }
      set { this.selectedTextColor = value; }
    }

    /// <summary>
    /// Gets or sets the title background color.
    /// </summary>
    /// <value>The title background color.</value>
    public int TitleBackgroundColor { get; set; }

    /// <summary>
    /// Gets or sets the title text color.
    /// </summary>
    /// <value>The title text color.</value>
    public int TitleTextColor { get; set; }

    /// <summary>
    /// Gets or sets whether the Title Colours have been updated manually
    /// </summary>
    /// <value>
    ///   <c>true</c> if title colours have been updated; otherwise, <c>false</c>.
    /// </value>
    public bool TitleColorsUpdated { get; set; }

    /// <summary>
    /// Gets or sets if the option "Show Context Menus With Short Press" is enabled
    /// </summary>
    public Nullable<bool> ShowContextMenusOnShortPress { get; set; }

    /// <summary>
    /// Gets or sets the name of the selected text colour when <see cref="CustomSelectedTextColor"/> is set to false.
    /// </summary>
    /// <value>The name of the colour.</value>
    public string SelectedTextColorName
    {
      get { return this.selectedTextColorName; }
      set { this.selectedTextColorName = value; }
    }

    /// <summary>
    /// Gets or sets whether the selected text colour is a custom color.
    /// </summary>
    /// <value>
    /// boolean - True if the colour is custom, False if it is a standard colour.
    /// </value>
    public bool CustomSelectedTextColor
    {
      get { return this.customSelectedTextColor; }
      set { this.customSelectedTextColor = value; }
    }

    /// <summary>
    /// Gets or sets the file browser image indexes.
    /// </summary>
    /// <value>The file browser image indexes.</value>
    public Dictionary<FileBrowserFileType, Guid> FileBrowserImageIndexes { get; set; }

    /// <summary>
    /// Gets or sets the collection of <see cref="MenuImage"/>.
    /// </summary>
    /// <value>The images collection.</value>
    public List<MenuImage> MenuImages { get; set; }
  }
}
