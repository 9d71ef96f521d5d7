using System.Collections.Generic;

namespace VectirInterface.RemoteProfiles
{
    /// <summary>
    /// Profile context menu
    /// </summary>
    public class ProfileContextMenu
    {
        /// <summary>
        /// Name of context menu
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Default construct
        /// </summary>
        public ProfileContextMenu() { }

        /// <summary>
        /// Context menu file type string, used only if the ContextMenuFileType is ContextMenuFileTypes.CUSTOMTYPES
        /// </summary>
        public string CustomFileTypes { get; set; }

        /// <summary>
        /// Profile context menu file type e.g. photo, video, etc.
        /// </summary>
        public ContextMenuFileTypes ContextMenuFileType { get; set; }

        /// <summary>
        /// Is the context menu available for all file types, overrides file type settings
        /// </summary>
        public bool GlobalMenu {get; set; }

        /// <summary>
        /// List of context menu items
        /// </summary>
        public List<ProfileMenuItem> MenuItems
        {
            get
            {
                return this.menuItems;
            }
            set
            {
                this.menuItems = value;
            }
        }

        /// <summary>
        /// Menu list
        /// </summary>
        private List<ProfileMenuItem> menuItems;
    }
}
