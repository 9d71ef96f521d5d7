using System;
using System.Collections.Generic;

namespace VectirInterface.RemoteProfiles
{
    public enum MenuOutputType
    {
            None,
            Command,
            Databinding,
            SubMenu,
    }

    public class ProfileMenuItem
    {
        private string name;                                            // Menu item name
        private ProfileMenuItem parentMenuItem;                         // Parent menu item pointer (or null)
        private List<ProfileMenuItem> subMenu;                         // collection of submenus below this menu
        private int menuCommandID;                                      // ID of command to run if this menu item is launched with no submenus
        private MenuOutputType menuOutputType;                          // Type of output - submenu, command or data-binding
        private List<string> databoundItems;                            // List of databound items
        private bool dataBoundItemsUpdated;                             // Flag used to check if the databound items have changed that the display is redrawn.
        public object DataBoundItemsAccess = new object();              // Lock to ensure thread-safe access to the databound items.

        public ProfileMenuItem(String itemName)
        {
            name = itemName;
            menuOutputType = MenuOutputType.None;

            databoundItems = new List<string>();

            PageIndexList = new List<int>();
            PageNumber = 0;
            PageIndex = 0;
            SelectedItemIndex = -1;
            ContextMenuIndex = -1;
            SubMenuContextMenuIndex = -1;
        }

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

        public ProfileMenuItem ParentMenuItem
        {
            get
            {
                return parentMenuItem;
            }
            set
            {
                parentMenuItem = value;
            }
        }

        public List<ProfileMenuItem> SubMenu
        {
            get
            {
                return subMenu;
            }
            set
            {
                subMenu = value;
            }
        }

        public int MenuCommandID
        {
            get
            {
                return menuCommandID;
            }
            set
            {
                menuCommandID = value;
            }
        }

        /// <summary>
        /// Parameters passed to plugin commands triggered by the command
        /// </summary>
        public int CommandParameters { get; set; }

        public MenuOutputType MenuOutput
        {
            get
            {
                return menuOutputType;
            }
            set
            {
                menuOutputType = value;
            }
        }

        public ContextMenuCommandType ContextMenuCommandType { get; set; }

        public List<String> DataBoundItems
        {
            get
            {
                return databoundItems; ;
            }
            set
            {
                databoundItems = value;
            }
        }

        public int SelectedItemIndex { get; set; }

        public int PageNumber { get; set; }
        public int PageIndex { get; set; }
        public List<int> PageIndexList { get; set; }

        public int BaseReqStringCount { get; set; }

        public int MenuImageIndex { get; set; }
        public int ActiveMenuImageIndex { get; set; }
        
        public int ContextMenuIndex { get; set; }
        public int SubMenuContextMenuIndex { get; set; }

        public int MenuItemParameters { get; set; }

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
    }
}
