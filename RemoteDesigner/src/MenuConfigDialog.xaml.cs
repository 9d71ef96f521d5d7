/*
 * Runs a WPF dialog that either creates a new menu design or edits an existing one: its colours,
 * font, messages, menu type, base directory and the images the menu can use. One constructor fills
 * the controls with defaults; the other loads them from a MenuDesign and copies the caller's
 * images into the view model. Colour choices live in int fields and are previewed on sample text
 * boxes. File-browser images are tracked twice: as a map from file type to image ID, and as a
 * parallel list in the view model. After the dialog closes with a true result, the caller reads
 * the outcome through GetMenuDesign, GetMenuImages, MenuName, MenuImagesChanged and
 * LastFileDialogDirectory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RemoteDesigner.Controls;
using RemoteDesigner.Controls.Layout;
using VectirInterface;
using VectirInterface.RemoteProfiles;
using Vectir.ControlLib.Controls;
using Vectir.ControlLib.Utility;
using RemoteDesigner.Menu;
using MenuType = RemoteDesigner.Menu.MenuType;

namespace RemoteDesigner
{
    /// <summary>
    /// Interaction logic for MenuConfigDialog.xaml
    /// </summary>
    public partial class MenuConfigDialog
    {
        #region Members

        /// <summary>
        /// The design passed to the editing constructor. It stays null for a new menu, and
        /// btnOKClick uses that to tell creating from editing.
        /// </summary>
        private MenuDesign editingDesign;
        /// <summary>
        /// Each colour field holds the int that GetMenuDesign writes out; it changes only when a
        /// colour dialog returns OK. GetColorFromDialog reads the top byte of these ints as alpha.
        /// </summary>
        private int backgroundColor;
        private int selectedItemBackGroundColor;
        private int textColor;
        private int selectedItemTextColor;
        private int titleBackgroundColor;
        private int titleTextColor;
        /// <summary>
        /// The folder chosen for a file-browser menu, or null when none is set. It also seeds the
        /// folder dialog's starting path.
        /// </summary>
        private string baseDirectory;
        /// <summary>
        /// The dialog's DataContext. Its MenuImages collection is the working copy of every image,
        /// and FileBrowserMenuImages lists the images shown for each file-browser file type.
        /// </summary>
        private MenuViewModel viewModel = new MenuViewModel();
        /// <summary>
        /// Maps each file-browser file type to the ID of its image. Its enumeration order must
        /// match the order of viewModel.FileBrowserMenuImages, because the delete and change
        /// handlers translate positions between the two.
        /// </summary>
        private Dictionary<FileBrowserFileType, Guid> fileBrowserImageIndexes = null;
        /// <summary>
        /// The last font size in pixels that passed validation, used to restore txtBoxFontSize when
        /// new input is rejected.
        /// </summary>
        private int lastFontSizePx;
        /// <summary>
        /// Names that the entered menu name must not equal. When editing, the menu's own name has
        /// already been removed from this list.
        /// </summary>
        private List<string> menuNames;

        #endregion Members

        /// <summary>
        /// Starts as the folder passed in and is updated whenever an image dialog returns OK, so
        /// the caller can reopen file dialogs in the same place.
        /// </summary>
        public string LastFileDialogDirectory { get; private set; }

        #region // Constructors

        /// <summary>
        /// Builds the dialog for a new menu. It starts as a standard menu with black background,
        /// grey highlight, white text, Medium/Plain/Normal font and a 16 px size.
        /// </summary>
        public MenuConfigDialog(string defaultName, List<string> existingMenuNames,
            List<MenuImage> menuImages, string lastFileDialogDirectory)
        {
            InitializeComponent();
            InitComboboxes();
            LastFileDialogDirectory = lastFileDialogDirectory;
            DataContext = viewModel;
            viewModel.MenuType = MenuType.Standard;
            // A new menu starts as Standard, so the file-browser image tab stays hidden until the
            // file-browser radio button is checked.
            tabFileBrowserImages.Visibility = Visibility.Collapsed;

            // Setup the menu images
            viewModel.MenuImages = new System.Collections.ObjectModel.ObservableCollection<MenuImage>();
            viewModel.FileBrowserMenuImages = new System.Collections.ObjectModel.ObservableCollection<MenuImage>();
            // Each caller image is wrapped in a new MenuImage made from the original. Edits and
            // deletions therefore act on the dialog's own objects; a null list simply leaves the
            // collection empty.
            if (menuImages != null)
            {
                MenuImage newImage;
                foreach (MenuImage image in menuImages)
                {
                    newImage = new MenuImage(image);
                    viewModel.MenuImages.Add(newImage);
                }
            }

            textBoxName.Text = defaultName;
            menuNames = existingMenuNames;

            textBoxBackMessage.Text = "Back";
            textBoxSearchMessage.Text = "Search";
            textBoxSearchMessageEx.Text = "Search";
            // The ints have the form 0xAARRGGBB. For example, 0x00707070 is a mid-grey with a zero
            // top byte.
            backgroundColor = 0x00000000;
            txtBxBackgroundColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(backgroundColor));
            stackPanelExample.Background = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(backgroundColor));

            selectedItemBackGroundColor = 0x00707070;
            txtBxSelectedItemBackgroundColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(selectedItemBackGroundColor));
            txtBoxSelectedItem.Background = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(selectedItemBackGroundColor));

            textColor = 0x00FFFFFF;
            txtBxTextColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(textColor));
            txtBoxMenuItem.Foreground = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(textColor));

            selectedItemTextColor = 0x00FFFFFF;
            txtBxSelectedItemTextColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(selectedItemTextColor));
            txtBoxSelectedItem.Foreground =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(selectedItemTextColor));

            // Title colours default to the highlighted-item colours, matching the migration rule
            // in the editing constructor.
            titleBackgroundColor = selectedItemBackGroundColor;
            txtBxTitleBackgroundColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(titleBackgroundColor));
            titleTextColor = selectedItemTextColor;
            txtBxTitleTextColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(titleTextColor));

            txtBoxTitleExample.Background = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(titleBackgroundColor));
            txtBoxTitleExample.Foreground = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(titleTextColor));

            // The combo indexes are looked up by option text, so they stay correct if the option
            // lists are reordered.
            comboBoxFontSize.SelectedIndex = LayoutOptions.MIDPFontSizeOptions.IndexOf("Medium");
            comboBoxFontStyle.SelectedIndex = LayoutOptions.MIDPFontStyleOptions.IndexOf("Plain");
            comboBoxFontWeight.SelectedIndex = LayoutOptions.MIDPFontWeightOptions.IndexOf("Normal");

            txtBoxFontSize.Text = "16";
            lastFontSizePx = 16;
        }

        /// <summary>
        /// Builds the dialog for an existing design. It copies the images and sets up file-browser
        /// state before InitializeComponent, then fills every control from the design. This order
        /// matters: the view model is ready before the controls bind to it, and controls are only
        /// touched after they exist.
        /// </summary>
        public MenuConfigDialog(string menuName, List<string> existingMenuNames, MenuDesign design, List<MenuImage> menuImages,
            string lastFileDialogDirectory)
        {
            editingDesign = design;
            LastFileDialogDirectory = lastFileDialogDirectory;
            viewModel.MenuImages = new System.Collections.ObjectModel.ObservableCollection<MenuImage>();
            viewModel.FileBrowserMenuImages = new System.Collections.ObjectModel.ObservableCollection<MenuImage>();
            if (menuImages != null)
            {
                MenuImage newImage;
                foreach (MenuImage image in menuImages)
                {
                    newImage = new MenuImage(image);
                    viewModel.MenuImages.Add(newImage);
                }
            }

            // Takes a private copy of the type-to-ID map so that handlers can change it without
            // altering the design until GetMenuDesign hands it back.
            fileBrowserImageIndexes = design.FileBrowserImageIndexes != null
                ? new Dictionary<FileBrowserFileType, Guid>(design.FileBrowserImageIndexes) : null;
            // For file-browser menus, one FileBrowserMenuImages entry is built per map entry, in
            // the map's enumeration order. That is the pairing the handlers later rely on.
            if (design.MenuType == MenuType.FileBrowser)
            {
                if (design.FileBrowserImageIndexes != null)
                {
                    foreach (var indexToCheck in design.FileBrowserImageIndexes)
                    {
                        MenuImage fbMenuImage = new MenuImage();
                        fbMenuImage.ID = indexToCheck.Value;
                        switch (indexToCheck.Key)
                        {
                            case FileBrowserFileType.Folder:
                                fbMenuImage.Description = "Folder";
                                // Looks up the caller's image by ID. If there is no match, the
                                // built-in icon for that file type is used.
                                fbMenuImage.Image = GetFileBrowserImage(menuImages, fbMenuImage.ID, FileBrowserFileType.Folder);
                                break;

                            case FileBrowserFileType.File:
                                fbMenuImage.Description = "File";
                                fbMenuImage.Image = GetFileBrowserImage(menuImages, fbMenuImage.ID, FileBrowserFileType.File);
                                break;
                        }
                        viewModel.FileBrowserMenuImages.Add(fbMenuImage);

                        // An image referenced by the map but missing from the library is added to
                        // it. MenuImagesChanged is set so the caller knows the image list grew.
                        if (!viewModel.MenuImages.Any(mi => mi.ID == fbMenuImage.ID))
                        {
                            viewModel.MenuImages.Add(fbMenuImage);
                            MenuImagesChanged = true;
                        }
                    }
                }
                else
                {
                    // A file-browser design with no map gets freshly generated default folder and
                    // file images.
                    LoadDefaultFileBrowserImages();
                }
            }

            viewModel.MenuType = design.MenuType;

            InitializeComponent();
            InitComboboxes();
            DataContext = viewModel;

            // Without a stored value, short press defaults to off for file browsers and on for
            // standard menus. This is the same rule the radio-button handlers apply.
            if (design.MenuType == MenuType.FileBrowser)
            {
                chkBxContextMenuShortPress.IsChecked = editingDesign.ShowContextMenusOnShortPress ?? false;
            }
            else
            {
                chkBxContextMenuShortPress.IsChecked = editingDesign.ShowContextMenusOnShortPress ?? true;
            }



            // A null base directory is shown as an empty string. GetMenuDesign reads the text
            // block back, so an empty string is what gets saved in that case.
            baseDirectory = design.BaseDirectory;
            if (baseDirectory == null)
                txtBlckBaseDir.Text = string.Empty;
            else
                txtBlckBaseDir.Text = baseDirectory;

            textBoxName.Text = menuName;
            menuNames = existingMenuNames;
            if (design.BackMessage != null)
                textBoxBackMessage.Text = design.BackMessage;
            else
                textBoxBackMessage.Text = "Back";
            if (design.SearchMessage != null)
                textBoxSearchMessage.Text = design.SearchMessage;
            else
                textBoxSearchMessage.Text = "";
            if (design.SearchMessageEx != null)
                textBoxSearchMessageEx.Text = design.SearchMessageEx;
            else
                textBoxSearchMessageEx.Text = "";

            // The Checked handler is detached while the radio button is set from the design.
            // Otherwise it would reset the short-press check box to false and could load default
            // images over the stored ones.
            this.radioBtnMenuTypeFileBrowser.Checked -= new RoutedEventHandler(this.radioBtnMenuTypeFileBrowser_Checked);
            if (design.MenuType == MenuType.Standard)
            {
                radioBtnMenuTypeStandard.IsChecked = true;
                tabFileBrowserImages.Visibility = Visibility.Collapsed;
            }
            else
            {
                radioBtnMenuTypeFileBrowser.IsChecked = true;
                btnClearBaseDirectory.IsEnabled = true;
                btnSetBaseDirectory.IsEnabled = true;
                txtBlckBaseDir.IsEnabled = true;
            }
            this.radioBtnMenuTypeFileBrowser.Checked += new RoutedEventHandler(this.radioBtnMenuTypeFileBrowser_Checked);

            // The menu's own name is removed from the caller's list so that keeping the same name
            // does not count as a duplicate in btnOKClick.
            if (existingMenuNames.Contains(menuName))
                existingMenuNames.Remove(menuName);

            backgroundColor = design.BackgroundColor;
            txtBxBackgroundColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(backgroundColor));
            stackPanelExample.Background = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(backgroundColor));

            selectedItemBackGroundColor = design.SelectedBackgroundColor;
            txtBxSelectedItemBackgroundColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(selectedItemBackGroundColor));
            txtBoxSelectedItem.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(selectedItemBackGroundColor));

            textColor = design.TextColor;
            txtBxTextColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(textColor));
            txtBoxMenuItem.Foreground = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(textColor));

            selectedItemTextColor = design.SelectedTextColor;
            txtBxSelectedItemTextColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(selectedItemTextColor));
            txtBoxSelectedItem.Foreground =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(selectedItemTextColor));

            // Writes the fallback title colours into the passed design as well as using them here.
            if (!design.TitleColorsUpdated)
            {
                // Migrating from a menu that did not have title colors.  Use the highlighted item color.
                design.TitleBackgroundColor = design.SelectedBackgroundColor;
                design.TitleTextColor = design.SelectedTextColor;
            }
            titleBackgroundColor = design.TitleBackgroundColor;
            txtBxTitleBackgroundColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(titleBackgroundColor));
            txtBoxTitleExample.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(titleBackgroundColor));

            titleTextColor = design.TitleTextColor;
            txtBxTitleTextColor.Background =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(titleTextColor));
            txtBoxTitleExample.Foreground =
                new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(titleTextColor));

            // The enum values are cast directly to combo indexes, so the option lists must be in
            // the same order as the MIDP enums.
            comboBoxFontSize.SelectedIndex = (int)design.Font.Size;
            comboBoxFontFace.SelectedIndex = (int)design.Font.Face;
            comboBoxFontStyle.SelectedIndex = (int)design.Font.Style;
            comboBoxFontWeight.SelectedIndex = (int)design.Font.Weight;

            // A pixel size of 0 means none was stored. It is derived from the MIDP size: Small
            // becomes 16, Medium 20 and Large 24.
            if (design.Font.FontSizePixels == 0)
            {
                switch (design.Font.Size)
                {
                    case MIDPFontSize.Small:
                        design.Font.FontSizePixels = 16;
                        break;
                    case MIDPFontSize.Medium:
                        design.Font.FontSizePixels = 20;
                        break;
                    case MIDPFontSize.Large:
                        design.Font.FontSizePixels = 24;
                        break;
                }
            }
            lastFontSizePx = design.Font.FontSizePixels;
            txtBoxFontSize.Text = lastFontSizePx.ToString();
        }

        /// <summary>
        /// Returns the image with the given ID from the caller's list, or the built-in icon for the
        /// file type when the ID is empty, the list is null or there is no match. IDs are expected
        /// to be unique, because SingleOrDefault throws if two images share one.
        /// </summary>
        private System.Drawing.Image GetFileBrowserImage(List<MenuImage> menuImages, Guid id, FileBrowserFileType fileType)
        {
            System.Drawing.Image tempImage = null;
            if ((id != Guid.Empty) && (menuImages != null))
            {
                MenuImage fbImage = menuImages.Where(mi => mi.ID == id).SingleOrDefault();
                if (fbImage != null)
                {
                    tempImage = fbImage.Image;
                }
            }

            // This fallback also covers a matching image whose Image is null.
            if (tempImage == null)
            {
                switch (fileType)
                {
                    case FileBrowserFileType.Folder:
                        tempImage = GetDefaultFolderIcon();
                        break;
                    case FileBrowserFileType.File:
                        tempImage = GetDefaultFileIcon();
                        break;
                }
            }

            return tempImage;
        }

        /// <summary>
        /// True once the image library is added to, edited, deleted from or reloaded with defaults,
        /// so the caller knows to save the images.
        /// </summary>
        public bool MenuImagesChanged { get; private set; }

        /// <summary>
        /// Binds the option lists and attaches the preview handlers. It must run after
        /// InitializeComponent and before any SelectedIndex is set, so the initial selections
        /// update the preview.
        /// </summary>
        private void InitComboboxes()
        {
            comboBoxFontSize.ItemsSource = LayoutOptions.MIDPFontSizeOptions;
            comboBoxFontSize.SelectionChanged += comboBoxFontSize_SelectionChanged;
            comboBoxFontFace.ItemsSource = LayoutOptions.MIDPFontFaceOptions;
            comboBoxFontStyle.ItemsSource = LayoutOptions.MIDPFontStyleOptions;
            comboBoxFontStyle.SelectionChanged += comboBoxFontStyle_SelectionChanged;
            comboBoxFontWeight.ItemsSource = LayoutOptions.MIDPFontWeightOptions;
            comboBoxFontWeight.SelectionChanged += comboBoxFontWeight_SelectionChanged;
        }

        #endregion // Constructors

        #region // Event Handlers

        /// <summary>
        /// Closing with false tells the caller to discard all changes made in the dialog.
        /// </summary>
        private void btnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Runs the checks in this order: confirm a Standard-to-FileBrowser switch, require a
        /// non-blank name, then require a name not already in menuNames. Cancelling the
        /// confirmation returns at once, leaving the dialog open.
        /// </summary>
        private void btnOKClick(object sender, RoutedEventArgs e)
        {
            bool ok = true;

            // If the menu type is going from standard to file browser, warn the user
            // that they will lose their menu items
            if (editingDesign != null)
            {
                // The warning only applies when editing a design that was Standard and is now set
                // to file browser.
                if (radioBtnMenuTypeFileBrowser.IsChecked ?? false)
                {
                    if (editingDesign.MenuType == MenuType.Standard)
                    {
                        if (VectirMessageBoxes.ShowWarningOkCancel("The menu type has been changed to File Browser. "
                            + "Any existing menu items will be removed.") == MessageBoxResult.Cancel)
                        {
                            return;
                        }
                    }
                }
            }

            // A name made only of spaces counts as empty.
            if (textBoxName.Text.Trim().Length == 0)
            {
                VectirMessageBoxes.ShowWarning("Please enter a menu name!");
                ok = false;
            }
            else
            {
                var editedMenuName = textBoxName.Text.Trim();
                // The trimmed name is compared with each existing name using exact, case-sensitive
                // equality.
                foreach (string existingMenuName in menuNames)
                {
                    if (existingMenuName == editedMenuName)
                    {
                        VectirMessageBoxes.ShowWarning("A menu called '" + editedMenuName
                            + "' already exists in the selected profile. Please enter a unique menu name.");
                        ok = false;
                    }
                }
            }

            // DialogResult is set to true only when both checks pass; otherwise the dialog stays
            // open for correction.
            if (ok)
            {
                DialogResult = true;
                Close();
            }
        }

        /// <summary>
        /// Attached in InitComboboxes but does nothing, so changing the size does not alter the
        /// preview.
        /// </summary>
        private void comboBoxFontSize_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
        }

        /// <summary>
        /// Applies the chosen style to both sample items. Italic maps to FontStyle and underline to
        /// TextDecorations, and each case resets the other setting so that switching from
        /// Underlined to Italic removes the underline.
        /// </summary>
        private void comboBoxFontStyle_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            int comboBoxIndex = comboBoxFontStyle.SelectedIndex;
            switch ((MIDPFontStyle)comboBoxIndex)
            {
                case MIDPFontStyle.Plain:
                    txtBoxMenuItem.TextDecorations = null;
                    txtBoxMenuItem.FontStyle = FontStyles.Normal;
                    txtBoxSelectedItem.TextDecorations = null;
                    txtBoxSelectedItem.FontStyle = FontStyles.Normal;
                    break;
                case MIDPFontStyle.Italic:
                    txtBoxMenuItem.TextDecorations = null;
                    txtBoxMenuItem.FontStyle = FontStyles.Italic;
                    txtBoxSelectedItem.TextDecorations = null;
                    txtBoxSelectedItem.FontStyle = FontStyles.Italic;
                    break;
                case MIDPFontStyle.Underlined:
                    txtBoxMenuItem.FontStyle = FontStyles.Normal;
                    txtBoxMenuItem.TextDecorations = TextDecorations.Underline;
                    txtBoxSelectedItem.FontStyle = FontStyles.Normal;
                    txtBoxSelectedItem.TextDecorations = TextDecorations.Underline;
                    break;
                case MIDPFontStyle.ItalicUnderlined:
                    txtBoxMenuItem.FontStyle = FontStyles.Italic;
                    txtBoxMenuItem.TextDecorations = TextDecorations.Underline;
                    txtBoxSelectedItem.FontStyle = FontStyles.Italic;
                    txtBoxSelectedItem.TextDecorations = TextDecorations.Underline;
                    break;
            }
        }

        /// <summary>
        /// Casts the selected index to MIDPFontWeight and applies Bold or Normal to both sample
        /// items.
        /// </summary>
        private void comboBoxFontWeight_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            int comboBoxIndex = comboBoxFontWeight.SelectedIndex;
            switch ((MIDPFontWeight)comboBoxIndex)
            {
                case MIDPFontWeight.Bold:
                    txtBoxMenuItem.FontWeight = FontWeights.Bold;
                    txtBoxSelectedItem.FontWeight = FontWeights.Bold;
                    break;
                case MIDPFontWeight.Normal:
                    txtBoxMenuItem.FontWeight = FontWeights.Normal;
                    txtBoxSelectedItem.FontWeight = FontWeights.Normal;
                    break;
            }
        }

        #endregion // Event Handlers

        #region // Private methods

        /// <summary>
        /// Builds the font from the current controls, with each index cast back to its MIDP enum.
        /// </summary>
        private MIDPFont GetMIDPFont()
        {
            // The face is always Proportional here, whatever comboBoxFontFace shows.
            MIDPFontFace fontFace = MIDPFontFace.Proportional;
            MIDPFontSize fontSize = (MIDPFontSize)comboBoxFontSize.SelectedIndex;
            MIDPFontStyle fontStyle = (MIDPFontStyle)comboBoxFontStyle.SelectedIndex;
            MIDPFontWeight fontWeight = (MIDPFontWeight)comboBoxFontWeight.SelectedIndex;

            MIDPFont MIDPFont = new MIDPFont(fontFace, fontSize, fontStyle, fontWeight);
            // Relies on txtBoxFontSize holding an integer. ValidateNewFontSizePx puts back the
            // last good value when input is rejected.
            MIDPFont.FontSizePixels = int.Parse(txtBoxFontSize.Text);

            return MIDPFont;
        }

        #endregion // Private methods

        #region // Public methods

        //  This is how to get the results from the dialog
        public MenuDesign GetMenuDesign()
        {
            // Builds a new MenuDesign from the current state of the controls and fields. The
            // caller reads it after a true dialog result.
            MenuDesign design = new MenuDesign();
            design.Font = GetMIDPFont();
            design.BackMessage = textBoxBackMessage.Text.Trim();
            design.SearchMessage = textBoxSearchMessage.Text.Trim();
            design.SearchMessageEx = textBoxSearchMessageEx.Text.Trim();
            // A null IsChecked counts as unchecked, which results in FileBrowser.
            design.MenuType = radioBtnMenuTypeStandard.IsChecked ?? false ? MenuType.Standard : MenuType.FileBrowser;
            // The displayed text is saved, so a cleared directory becomes an empty string rather
            // than null.
            design.BaseDirectory = txtBlckBaseDir.Text;
            design.TitleBackgroundColor = titleBackgroundColor;
            design.TitleTextColor = titleTextColor;
            design.BackgroundColor = backgroundColor;
            design.SelectedBackgroundColor = selectedItemBackGroundColor;
            design.TextColor = textColor;
            design.SelectedTextColor = selectedItemTextColor;
            // Always true on output, so a saved design skips the title-colour migration in the
            // editing constructor the next time it is opened.
            design.TitleColorsUpdated = true;
            // This may be null for a menu that was never switched to file browser.
            design.FileBrowserImageIndexes = fileBrowserImageIndexes;
            design.ShowContextMenusOnShortPress = chkBxContextMenuShortPress.IsChecked;
            
            return design;
        }

        /// <summary>
        /// Returns a new list holding the same MenuImage objects that the view model holds.
        /// </summary>
        public List<MenuImage> GetMenuImages()
        {
            List<MenuImage> menuImages = new List<MenuImage>();
            foreach (MenuImage image in viewModel.MenuImages)
            {
                menuImages.Add(image);
            }

            return menuImages;
        }

        /// <summary>
        /// Returns the name as typed, without the trimming that btnOKClick applies when validating.
        /// </summary>
        public string MenuName
        {
            get
            {
                return textBoxName.Text;
            }
        }

        #endregion // Public methods

        #region // Event Handers

        /// <summary>
        /// Each colour button follows the same pattern: open the colour dialog seeded with the
        /// current value, and on OK update the swatch, the preview and then the field. Cancelling
        /// changes nothing.
        /// </summary>
        private void btnSelectBackgroundColor_Click(object sender, RoutedEventArgs e)
        {
            bool colorOk;
            var color = GetColorFromDialog(backgroundColor, out colorOk);

            if (colorOk)
            {
                txtBxBackgroundColor.Background =
                    new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));
                stackPanelExample.Background = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));

                backgroundColor = color;
            }
        }

        private void btnSelectedItemBackgroundColor_Click(object sender, RoutedEventArgs e)
        {
            bool colorOk;
            var color = GetColorFromDialog(selectedItemBackGroundColor, out colorOk);

            if (colorOk)
            {
                txtBxSelectedItemBackgroundColor.Background =
                    new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));
                txtBoxSelectedItem.Background = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));

                selectedItemBackGroundColor = color;
            }
        }

        private void btnSelectTextColor_Click(object sender, RoutedEventArgs e)
        {
            bool colorOk;
            var color = GetColorFromDialog(textColor, out colorOk);

            if (colorOk)
            {
                txtBxTextColor.Background =
                    new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));
                txtBoxMenuItem.Foreground = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));

                textColor = color;
            }
        }

        private void btnSelectedItemTextColor_Click(object sender, RoutedEventArgs e)
        {
            bool colorOk;
            var color = GetColorFromDialog(selectedItemTextColor, out colorOk);

            if (colorOk)
            {
                txtBxSelectedItemTextColor.Background =
                    new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));
                txtBoxSelectedItem.Foreground = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));

                selectedItemTextColor = color;
            }
        }

        /// <summary>
        /// Shows a Windows Forms colour dialog and returns the chosen colour as a 0xAARRGGBB int
        /// with alpha forced to 0xFF. colorOk reports whether OK was pressed; on cancel the result
        /// is 0 and callers ignore it.
        /// </summary>
        private int GetColorFromDialog(int existingColor, out bool colorOk)
        {
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            int newColor = 0;

            cd.SolidColorOnly = false;
            // Splits the int into bytes for FromArgb. For example, 0x00707070 gives alpha 0 and
            // red, green and blue all 0x70.
            cd.Color = System.Drawing.Color.FromArgb((byte)(existingColor >> 24), (byte)(existingColor >> 16), (byte)(existingColor >> 8), (byte)(existingColor));
            cd.FullOpen = true;
            cd.AnyColor = true;

            // The channels are packed into a long so that 0xFF000000 can be ORed in without sign
            // trouble. For example, R=0x12, G=0x34 and B=0x56 give 0xFF123456.
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Sets the alpha to full opaque;
                long colorLong = (long)0xFF000000;
                // Set the red
                colorLong |= (long)(cd.Color.R << 16) & 0x00FF0000;
                // Set the green
                colorLong |= (long)(cd.Color.G << 8) & 0x0000FF00;
                // Set the blue
                colorLong |= (long)(cd.Color.B) & 0x000000FF;

                // The cast back to int keeps the bit pattern, so any opaque colour becomes a
                // negative int.
                newColor = (int)colorLong;
                colorOk = true;
            }
            else
            {
                colorOk = false;
            }

            return newColor;
        }

        /// <summary>
        /// Switching to file browser enables the base-directory controls, turns short press off and
        /// shows the image tab. Default images are loaded only when no type-to-image map exists
        /// yet.
        /// </summary>
        private void radioBtnMenuTypeFileBrowser_Checked(object sender, RoutedEventArgs e)
        {
            btnClearBaseDirectory.IsEnabled = true;
            btnSetBaseDirectory.IsEnabled = true;
            txtBlckBaseDir.IsEnabled = true;
            chkBxContextMenuShortPress.IsChecked = false;
            viewModel.MenuType = MenuType.FileBrowser;
            tabFileBrowserImages.Visibility = Visibility.Visible;
            if ((fileBrowserImageIndexes == null) || (fileBrowserImageIndexes.Count == 0))
                LoadDefaultFileBrowserImages();
        }

        /// <summary>
        /// Replaces the type-to-ID map and the file-browser list with two newly generated images,
        /// Folder first and then File. It also adds both to the library. Earlier images stay in the
        /// library, so each call adds two more.
        /// </summary>
        private void LoadDefaultFileBrowserImages()
        {
            fileBrowserImageIndexes = new Dictionary<FileBrowserFileType, Guid>();

            // A new collection is assigned rather than the old one cleared. Its position order
            // matches the order of the Add calls to the map below.
            viewModel.FileBrowserMenuImages = new System.Collections.ObjectModel.ObservableCollection<MenuImage>();
            MenuImage tempImage = GenerateDefaultFileBrowserImage(FileBrowserFileType.Folder);
            viewModel.MenuImages.Add(tempImage);
            viewModel.FileBrowserMenuImages.Add(tempImage);
            fileBrowserImageIndexes.Add(FileBrowserFileType.Folder, tempImage.ID);

            tempImage = GenerateDefaultFileBrowserImage(FileBrowserFileType.File);
            viewModel.MenuImages.Add(tempImage);
            viewModel.FileBrowserMenuImages.Add(tempImage);
            fileBrowserImageIndexes.Add(FileBrowserFileType.File, tempImage.ID);

            MenuImagesChanged = true;
        }

        /// <summary>
        /// Creates a MenuImage with a fresh Guid and the built-in icon and description for the
        /// given file type. Any other type gets only an ID.
        /// </summary>
        private MenuImage GenerateDefaultFileBrowserImage(FileBrowserFileType fbFileType)
        {
            MenuImage tempImage = new MenuImage();
            tempImage.ID = Guid.NewGuid();
            switch (fbFileType)
            {
                case FileBrowserFileType.Folder:
                    tempImage.Description = "Folder";
                    tempImage.Image = GetDefaultFolderIcon();
                    break;

                case FileBrowserFileType.File:
                    tempImage.Description = "File";
                    tempImage.Image = GetDefaultFileIcon();
                    break;
            }

            return tempImage;
        }

        /// <summary>
        /// Loads the folder icon embedded in this assembly under the given resource name.
        /// </summary>
        private System.Drawing.Image GetDefaultFolderIcon()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Drawing.Image bmp = Graphics.GetImageFromAssembly(assembly,
                "RemoteDesigner.Controls.Images.folder-48.png");

            return bmp;
        }

        /// <summary>
        /// Loads the file icon embedded in this assembly under the given resource name.
        /// </summary>
        private System.Drawing.Image GetDefaultFileIcon()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Drawing.Image bmp = Graphics.GetImageFromAssembly(assembly,
                "RemoteDesigner.Controls.Images.file-48.png");

            return bmp;
        }

        /// <summary>
        /// Undoes the file-browser settings and turns short press back on. The type-to-image map
        /// and the images stay as they are, so switching back keeps them.
        /// </summary>
        private void radioBtnMenuTypeFileBrowser_Unchecked(object sender, RoutedEventArgs e)
        {
            btnClearBaseDirectory.IsEnabled = false;
            btnSetBaseDirectory.IsEnabled = false;
            txtBlckBaseDir.IsEnabled = false;
            chkBxContextMenuShortPress.IsChecked = true;
            viewModel.MenuType = MenuType.Standard;
            tabFileBrowserImages.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Clears both the field and the display; GetMenuDesign saves the display text, which is
        /// now empty.
        /// </summary>
        private void btnClearBaseDirectory_Click(object sender, RoutedEventArgs e)
        {
            baseDirectory = null;
            txtBlckBaseDir.Text = string.Empty;
        }

        /// <summary>
        /// Opens a folder picker that starts from the current base directory when one is set. The
        /// choice is kept only when the picker returns OK.
        /// </summary>
        private void btnSetBaseDirectory_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderDialog.ShowNewFolderButton = false;
            if (baseDirectory != null)
                folderDialog.SelectedPath = baseDirectory;
            folderDialog.Description = "Select a base directory for the folder browser menu:";

            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                baseDirectory = folderDialog.SelectedPath;
                txtBlckBaseDir.Text = baseDirectory;
            }
        }

        /// <summary>
        /// Adds an image from MenuImageDialog under a new Guid. It also records the folder the
        /// dialog last used.
        /// </summary>
        private void btnAddImage_Click(object sender, RoutedEventArgs e)
        {
            MenuImageDialog menuImageDialog = new MenuImageDialog(LastFileDialogDirectory);
            if (menuImageDialog.ShowDialog().Value)
            {
                MenuImage newMenuImage = new MenuImage();
                newMenuImage.Description = menuImageDialog.Description;
                newMenuImage.ID = Guid.NewGuid();
                newMenuImage.Image = menuImageDialog.LoadedImage;
                viewModel.MenuImages.Add(newMenuImage);
                MenuImagesChanged = true;
                LastFileDialogDirectory = menuImageDialog.LastFileDialogDirectory;
            }
        }

        /// <summary>
        /// Edits the image in place. The item is reassigned at its own index so the collection
        /// raises a change notice and the bound list redraws the edited entry.
        /// </summary>
        private void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            MenuImage menuImageToEdit = GetMenuImageFromSender(sender);
            MenuImageDialog menuImageDialog = new MenuImageDialog(menuImageToEdit, viewModel.MenuType, LastFileDialogDirectory);
            if (menuImageDialog.ShowDialog().Value)
            {
                menuImageToEdit.Description = menuImageDialog.Description;
                menuImageToEdit.Image = menuImageDialog.LoadedImage;
                int index = viewModel.MenuImages.IndexOf(menuImageToEdit);
                viewModel.MenuImages[index] = menuImageToEdit; 
                MenuImagesChanged = true;
                LastFileDialogDirectory = menuImageDialog.LastFileDialogDirectory;
            }
        }

        /// <summary>
        /// Removes an image from the library and frees its bitmap. If a file-browser type pointed
        /// at it, that type gets a freshly generated default image in the same position of the
        /// file-browser list.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            MenuImage menuImageToDelete = GetMenuImageFromSender(sender);
            // Checks membership by ID rather than by reference, because a file-browser entry and a
            // library entry may be different objects with the same ID.
            bool isFileBrowserImage = (viewModel.FileBrowserMenuImages != null) && viewModel.FileBrowserMenuImages.Any(fmi => fmi.ID == menuImageToDelete.ID);
            if (isFileBrowserImage)
            {
                if (VectirMessageBoxes.ShowWarningOkCancel("A default file browser image will " +
                    "be loaded for the image you are about to delete.") == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            viewModel.MenuImages.Remove(menuImageToDelete);
            // Exceptions from Dispose are caught and ignored so that the deletion still completes.
            if (menuImageToDelete.Image != null)
            {
                try
                {
                    menuImageToDelete.Image.Dispose();
                }
                catch (Exception)
                {
                }
            }
            MenuImagesChanged = true;

            if (isFileBrowserImage)
            {
                // Several file types can point at the same deleted image. Each match is collected
                // first and then replaced one by one.
                var fbImageIndex = fileBrowserImageIndexes.Where(kvp => kvp.Value == menuImageToDelete.ID).ToList();
                for (int fbImagePos = 0; fbImagePos < fbImageIndex.Count(); fbImagePos++)
                {
                    KeyValuePair<FileBrowserFileType, Guid> kvp = fbImageIndex.ElementAt(fbImagePos);
                    MenuImage defaultFileBrowserImage = null;
                    switch (kvp.Key)
                    {
                        case FileBrowserFileType.Folder:
                            defaultFileBrowserImage = GenerateDefaultFileBrowserImage(FileBrowserFileType.Folder);
                            break;

                        case FileBrowserFileType.File:
                            defaultFileBrowserImage = GenerateDefaultFileBrowserImage(FileBrowserFileType.File);
                            break;
                    }

                    // The key's position in the map's enumeration is used as the index into
                    // FileBrowserMenuImages. This relies on the two keeping the same order.
                    int pos = fileBrowserImageIndexes.ToList().IndexOf(kvp);
                    if ((pos > -1) && (defaultFileBrowserImage != null))
                    {
                        viewModel.FileBrowserMenuImages[pos] = defaultFileBrowserImage;
                        viewModel.MenuImages.Add(defaultFileBrowserImage);
                        fileBrowserImageIndexes[kvp.Key] = defaultFileBrowserImage.ID;
                    }
                }
            }
        }

        /// <summary>
        /// Walks from the clicked button to its StackPanel and then its Grid, and returns the
        /// Grid's DataContext as a MenuImage. The item template must keep that nesting.
        /// </summary>
        private MenuImage GetMenuImageFromSender(object sender)
        {
            Button button = sender as Button;
            StackPanel stackPanel = button.Parent as StackPanel;
            Grid grid = stackPanel.Parent as Grid;
            MenuImage menuImageToEdit = grid.DataContext as MenuImage;
            return menuImageToEdit;
        }

        #endregion // Event Handlers

        /// <summary>
        /// Picks the title background colour and previews it on the sample title.
        /// </summary>
        private void btnTitleBackgroundColor_Click(object sender, RoutedEventArgs e)
        {
            bool colorOk;
            var color = GetColorFromDialog(titleBackgroundColor, out colorOk);

            if (colorOk)
            {
                txtBxTitleBackgroundColor.Background =
                    new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));
                txtBoxTitleExample.Background = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));

                titleBackgroundColor = color;
            }
        }

        /// <summary>
        /// Picks the title text colour and previews it on the sample title.
        /// </summary>
        private void btnTitleTextColor_Click(object sender, RoutedEventArgs e)
        {
            bool colorOk;
            var color = GetColorFromDialog(titleTextColor, out colorOk);

            if (colorOk)
            {
                txtBxTitleTextColor.Background =
                    new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));
                txtBoxTitleExample.Foreground = new SolidColorBrush(LayoutOptions.GetMediaColourFromRGB(color));

                titleTextColor = color;
            }
        }

        /// <summary>
        /// Pressing Return validates the font size at once, without waiting for the box to lose
        /// focus.
        /// </summary>
        private void txtBoxFontSize_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                ValidateNewFontSizePx();
        }

        /// <summary>
        /// Accepts only an integer from 8 to 128 inclusive. For example, "200" or "abc" shows a
        /// warning and puts lastFontSizePx back in the box, while "24" becomes the new last good
        /// value.
        /// </summary>
        private void ValidateNewFontSizePx()
        {
            int newFontSize;
            if (!int.TryParse(txtBoxFontSize.Text, out newFontSize) || (newFontSize < 8) || (newFontSize > 128))
            {
                VectirMessageBoxes.ShowWarning("Font size must be between 8 and 128");
                txtBoxFontSize.Text = lastFontSizePx.ToString();
                return;
            }
            lastFontSizePx = newFontSize;
        }

        /// <summary>
        /// Leaving the box also validates it, so GetMIDPFont normally sees an integer.
        /// </summary>
        private void txtBoxFontSize_LostFocus(object sender, RoutedEventArgs e)
        {
            ValidateNewFontSizePx();
        }

        /// <summary>
        /// Lets the user pick a different library image for one file-browser file type. It then
        /// updates both the map and the matching file-browser list entry.
        /// </summary>
        private void btnChangeFbImage_Click(object sender, RoutedEventArgs e)
        {
            SelectMenuImageDialog selectMenuImageDialog = null;
            MenuImage selectedMenuImage = GetMenuImageFromSender(sender);
            if (selectedMenuImage == null)
            {
                MessageBox.Show("Unable to find menu image for selected item");
                return;
            }

            // The item's position in the file-browser list is used to find its map entry with
            // ElementAt, so both must be in the same order.
            int menuImageIndex = viewModel.FileBrowserMenuImages.IndexOf(selectedMenuImage);
            var index = fileBrowserImageIndexes.ElementAt(menuImageIndex);
            // An entry with no bitmap gets the built-in icon for its type before the picker shows
            // it.
            if (selectedMenuImage.Image == null)
            {
                switch (index.Key)
                {
                    case FileBrowserFileType.Folder:
                        selectedMenuImage.Image = GetDefaultFolderIcon();
                        break;
                    case FileBrowserFileType.File:
                        selectedMenuImage.Image = GetDefaultFileIcon();
                        break;
                }
            }

            // The picker is given a new list of all library images, with the current entry
            // preselected.
            selectMenuImageDialog = new SelectMenuImageDialog(GetMenuImages(), selectedMenuImage);
            if (selectMenuImageDialog.ShowDialog().Value)
            {
                if (selectMenuImageDialog.SelectedMenuImage != null)
                {
                    // The map is keyed by file type, so it is updated by key, while the list is
                    // updated by position.
                    fileBrowserImageIndexes[index.Key] = selectMenuImageDialog.SelectedMenuImage.ID;

                    viewModel.FileBrowserMenuImages[menuImageIndex] = selectMenuImageDialog .SelectedMenuImage;
                }
            }
        }

        /// <summary>
        /// After confirmation, replaces the images for every file-browser type with new defaults,
        /// whichever row was clicked. The clicked item is only checked for null.
        /// </summary>
        private void btnDefaultFbImage_Click(object sender, RoutedEventArgs e)
        {
            MenuImage selectedMenuImage = GetMenuImageFromSender(sender);
            if (selectedMenuImage == null)
            {
                MessageBox.Show("Unable to find menu image for selected item");
                return;
            }

            if (VectirMessageBoxes.ShowWarningOkCancel("This option will load default file browser "
                            + "images for all file types") == MessageBoxResult.OK)
            {
                LoadDefaultFileBrowserImages();
            }
        }
    }
}
