/*
 * Holds the state of one named menu in a remote profile: its top-level items, context menus,
 * launch, close and search codes, colours, font, paging and image indexes, and a string list
 * filled by data binding. RemoteProfile finds a menu by Name, replaces its DataBoundItems while
 * holding DataBoundItemsAccess, and then sets DataBoundItemsUpdated; it also writes
 * SelectedItemIndex and reaches into SearchMenuItem. The constructor fills in colours, font,
 * paging and index defaults. MenuItems, ContextMenus, the three item slots, MenuImages and
 * FileBrowserImageIndexes stay null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace VectirInterface.RemoteProfiles
{
    public class ProfileMenu
    {
        private string name;
        private string backMessage;
        private string searchMessage;
        private string searchMessageEx;
        /// <summary>
        /// Starts null, because the constructor does not create it; RemoteProfile checks for null
        /// before scanning it in SetDataBoundMenuItems.
        /// </summary>
        private List<ProfileMenuItem> menuItems;                        // List containing all level-0 menu items
        private List<ProfileContextMenu> contextMenus;
        private int menuLaunchCode;
        private int menuCloseCode;
        private int menuSearchCode;
        private MenuType menuType;
        private string fileBrowserInitialDir;

        /// <summary>
        /// Replaced as a whole by RemoteProfile rather than edited in place, so after an update
        /// this field holds the caller's own list instance.
        /// </summary>
        private List<string> databoundItems;            // List of databound items
        /// <summary>
        /// RemoteProfile sets this to true after each swap of the data-bound list, once the lock
        /// has been released; this class never resets it.
        /// </summary>
        private bool dataBoundItemsUpdated;
        /// <summary>
        /// Public lock object that RemoteProfile takes with Monitor.TryEnter for up to 2 seconds
        /// before swapping DataBoundItems; RemoteProfile creates a new one if it finds it null.
        /// </summary>
        public object DataBoundItemsAccess = new object();

        private Color backgroundColor;
        private Color selectedItemBackColor;
        private Color textColor;
        private Color selectedItemTextColor;

        private MIDPFont midpFont;

        public ProfileMenu(string menuName)
        {
            this.name = menuName;

            backgroundColor = System.Windows.Media.Colors.White;
            selectedItemBackColor = System.Windows.Media.Colors.LightBlue;
            textColor = System.Windows.Media.Colors.Black;
            selectedItemTextColor = System.Windows.Media.Colors.White;

            // Color is a struct, so the title takes copies of the defaults; changing TextColor or
            // SelectedItemBackColor later leaves the title black on light blue.
            TitleTextColor = textColor;
            TitleBackgroundColor = selectedItemBackColor;

            // Menus default to the small proportional font, one size below the medium default that
            // TextBoxDescriptor uses.
            midpFont = new MIDPFont(MIDPFontFace.Proportional, MIDPFontSize.Small, MIDPFontStyle.Plain, MIDPFontWeight.Normal);

            databoundItems = new List<string>();
            // RemoteProfile.SetDataBoundMenuIndex later overwrites this with whatever index it is
            // given, without any range check.
            SelectedItemIndex = -1;

            // Paging starts on page 0 at index 0 with an empty index list; no code in this class
            // changes these values afterwards.
            PageIndexList = new List<int>();
            PageNumber = 0;
            PageIndex = 0;

            ContextMenuIndex = -1;
        }

        /// <summary>
        /// Name is the key RemoteProfile matches with == when looking up menus; if names are
        /// duplicated, its GetProfileMenu returns the last menu in the list with that name.
        /// </summary>
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Index of Context Menu
        /// </summary>
        public int ContextMenuIndex { get; set; }

        public String BackMessage
        {
            get
            {
                return backMessage;
            }
            set
            {
                backMessage = value;
            }
        }

        public String SearchMessage
        {
            get
            {
                return searchMessage;
            }
            set
            {
                searchMessage = value;
            }
        }

        public String SearchMessageEx
        {
            get
            {
                return searchMessageEx;
            }
            set
            {
                searchMessageEx = value;
            }
        }

        /// <summary>
        /// SetDataBoundMenuItems matches its subMenuName against these top-level items only; deeper
        /// items are reached by the path lookup in RemoteProfile.GetSubMenuItem.
        /// </summary>
        public List<ProfileMenuItem> MenuItems
        {
            get
            {
                return menuItems;
            }
            set
            {
                menuItems = value;
            }
        }

        public List<ProfileContextMenu> ContextMenus
        {
            get
            {
                return contextMenus;
            }
            set
            {
                contextMenus = value;
            }
        }

        public ProfileMenuItem PagedMenuItem { get; set; }
        public ProfileMenuItem SelectedMenuItem { get; set; }
        /// <summary>
        /// SearchMenuItem is the root that SetDataBoundMenuSearchItems and
        /// SetDataBoundSubMenuSearchItems update; both do nothing while it is null.
        /// </summary>
        public ProfileMenuItem SearchMenuItem { get; set; }

        public int MenuLaunchCode
        {
            get
            {
                return menuLaunchCode;
            }
            set
            {
                menuLaunchCode = value;
            }
        }

        public int MenuCloseCode
        {
            get
            {
                return menuCloseCode;
            }
            set
            {
                menuCloseCode = value;
            }
        }

        public int MenuSearchCode
        {
            get
            {
                return menuSearchCode;
            }
            set
            {
                menuSearchCode = value;
            }
        }

        public MenuType MenuType
        {
            get
            {
                return menuType;
            }
            set
            {
                menuType = value;
            }
        }

        public String FileBrowserInitialDir { get; set; }

        /// <summary>
        /// Assigning through this property swaps the reference without taking DataBoundItemsAccess;
        /// the RemoteProfile methods acquire that lock first.
        /// </summary>
        public List<String> DataBoundItems
        {
            get
            {
                return databoundItems;
            }
            set
            {
                databoundItems = value;
            }
        }

        /// <summary>
        /// Written as true by RemoteProfile after each data-bound update; whoever reads it has to
        /// clear it, because this class never does.
        /// </summary>
        public bool DataBoundItemsUpdated
        {
            get
            {
                return dataBoundItemsUpdated;
            }
            set
            {
                dataBoundItemsUpdated = value;
            }
        }

        public int SelectedItemIndex { get; set; }

        public System.Windows.Media.Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
            }
        }

        public Color SelectedItemBackColor
        {
            get
            {
                return selectedItemBackColor;
            }
            set
            {
                selectedItemBackColor = value;
            }
        }

        public Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
            }
        }

        public Color SelectedItemTextColor
        {
            get
            {
                return selectedItemTextColor;
            }
            set
            {
                selectedItemTextColor = value;
            }
        }

        /// <summary>
        /// Sets the colour of the menubar text.
        /// </summary>
        public Color TitleTextColor { get; set; }

        /// <summary>
        /// Sets the colour of the menubar background.
        /// </summary>
        public Color TitleBackgroundColor { get; set; }

        public bool ShowContextMenuOnShortPress { get; set; }

        public MIDPFont Font
        {
            get
            {
                return midpFont;
            }
            set
            {
                midpFont = value;
            }
        }

        public List<MenuItemImage> MenuImages { get; set; }

        public int PageNumber { get; set; }
        public int PageIndex { get; set; }
        public List<int> PageIndexList { get; set; }
        public int BaseReqStringCount { get; set; }
        public int MenuImageIndex { get; set; }
        public int ActiveMenuImageIndex { get; set; }
        public int MenuItemParameters { get; set; }

        /// <summary>
        /// Starts null, so a dictionary must be assigned before image indexes for folders and files
        /// can be looked up.
        /// </summary>
        public Dictionary<FileBrowserFileType, int> FileBrowserImageIndexes { get; set; }

        public int MenuImageCount { get; set; }

        public bool CustomFilebrowserOpenCommand { get; set; }
    }
}
