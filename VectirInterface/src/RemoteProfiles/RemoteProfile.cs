/*
 * Holds one remote profile: its name, type, ID and active state, and the controls, dialogs and
 * menus that make up its screens. Its collections and both lock objects are [NonSerialized], so
 * binary deserialization leaves them null, and every method that locks recreates its lock first.
 * Data enters through SetDataSink, which feeds every control or dialog with a given name. It also
 * enters through the SetDataBound methods, which find a menu by name, optionally walk a path of
 * item names, and swap in a new list. Locks are taken with Monitor.TryEnter and a timeout, and an
 * update that times out is dropped without notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading;

namespace VectirInterface.RemoteProfiles
{
    [Serializable]
    public class RemoteProfile
    {
        /// <summary>
        /// These are the delegate types that IVectir's BindGetProfile methods accept;
        /// GetProfileDelegateL takes separate portrait and landscape sizes.
        /// </summary>
        public delegate List<ProfileDetails> GetProfileDetailsDelegate(RemoteDevice remoteDevice);
        public delegate List<String> GetProfileNamesDelegate();
        public delegate RemoteProfile GetProfileDelegate(String profileName, Size screenSize, Version clientVersion);
        public delegate RemoteProfile GetProfileDelegateL(String profileName, Size screenSizePortrait, Size screenSizeLandscape, Version clientVersion);
        public delegate void ProfileActiveStateDelegate(Boolean active);
        /// <summary>
        /// Holds a single callback, which BindActiveStateDelegate replaces; the copy constructor
        /// does not carry it over.
        /// </summary>
        private ProfileActiveStateDelegate activeStateDelegate;

        /// <summary>
        /// Both markers hold UInt16.MaxValue, 65535, stored as an int.
        /// </summary>
        public static int NoCloseCommand = UInt16.MaxValue;
        public static int NoSearchCommand = UInt16.MaxValue;

        private RemoteProfileType profileType;
        private Int32 closeProfileKey;

        private String profileName;

        /// <summary>
        /// Not serialized, so after deserialization this is null until it is set again.
        /// </summary>
        [NonSerialized]
        private List<Byte[]> serializedProfileImages;

        [NonSerialized]
        private Version clientVersion;

        private Boolean profileActive;
        private DesktopSettings desktopSettings;

        // The list is NonSerialized as the controls are sent to the server by iterating through a series of calls to SendControl
        [NonSerialized]
        private List<ControlDescriptor> controlDescriptors;

        /// <summary>
        /// SetDataSink replaces a null dialogs list with an empty one, so after its first call
        /// Dialogs returns a list even for a profile built without dialogs.
        /// </summary>
        [NonSerialized]
        private List<ProfileDialog> dialogs;

        [NonSerialized]
        private List<ProfileMenu> menus;

        /// <summary>
        /// Menu updates and control updates use separate locks, so a data-bound menu write does not
        /// wait behind a control update.
        /// </summary>
        [NonSerialized]
        private Object setDataBoundMenuLock;

        [NonSerialized]
        private Object setControlDataLock;

        /// <summary>
        /// Each new profile starts inactive with a fresh Guid; controls, dialogs and menus stay
        /// null until assigned.
        /// </summary>
        public RemoteProfile(RemoteProfileType type)
        {
            setDataBoundMenuLock = new Object();
            setControlDataLock = new Object();

            profileType = type;
            profileActive = false;

            ID = Guid.NewGuid();
        }

        /// <summary>
        /// Copies the name, type and close key, plus copies of the metadata and desktop settings.
        /// It leaves out controls, dialogs, menus, images, the client version, Landscape,
        /// DateTimeLastChange, the application fields and the active-state callback.
        /// </summary>
        public RemoteProfile(RemoteProfile obj, Boolean exportingProfile)
        {
            setDataBoundMenuLock = new Object();
            setControlDataLock = new Object();

            this.profileName = obj.ProfileName;
            this.profileType = obj.ProfileType;
            // Written to the field rather than through ProfileActive, so no active-state callback
            // is invoked during the copy.
            this.profileActive = false;

            if (obj.RemoteMetadata != null)
            {
                // RemoteMetadata is serializable, so we can only copy if it is non-null
                this.RemoteMetadata = new RemoteMetadata(obj.RemoteMetadata);
            }

            if (exportingProfile)
            {
                // Guid may be used by remote clients on the remote system
                ID = obj.ID;
            }
            else
            {
                // The Guid is used for valid WP7 un-install/install detection
                ID = Guid.NewGuid();
            }

            this.closeProfileKey = obj.CloseProfileKey;

            if (obj.DesktopProfileSettings != null)
            {
                // DesktopSettings object is serializable, so only copy if it is non-null
                this.desktopSettings = new DesktopSettings(obj.DesktopProfileSettings);
            }
        }

        public Guid ID { get; set; }

        public DateTime DateTimeLastChange { get; set; }

        public RemoteMetadata RemoteMetadata { get; set; }

        /// <summary>
        /// Bind a delegate that is called when the active state of the profile is changed
        /// </summary>
        /// <param name="dlgt"></param>
        public void BindActiveStateDelegate(ProfileActiveStateDelegate dlgt)
        {
            activeStateDelegate = dlgt;
        }

        public RemoteProfileType ProfileType
        {
            get
            {
                return profileType;
            }
        }

        public Int32 CloseProfileKey
        {
            get
            {
                return closeProfileKey;
            }
            set
            {
                closeProfileKey = value;
            }
        }

        public String ProfileName
        {
            get
            {
                return profileName;
            }
            set
            {
                profileName = value;
            }
        }

        /// <summary>
        /// Landscape is stored but no method in this class reads it.
        /// </summary>
        public Boolean Landscape { get; set; }

        public List<Byte[]> SerializedProfileImages
        {
            get
            {
                return serializedProfileImages;
            }
            set
            {
                serializedProfileImages = value;
            }
        }

        public Version ClientVersion
        {
            get
            {
                return clientVersion;
            }
            set
            {
                clientVersion = value;
            }
        }

        public Boolean ProfileActive
        {
            get
            {
                return profileActive;
            }

            // The callback runs before the field is updated, so during the call ProfileActive
            // still returns the old value. For example, switching from true to false calls the
            // delegate with false while the getter still reads true.
            set
            {
                if (activeStateDelegate != null)
                    activeStateDelegate(value);

                profileActive = value;
            }
        }

        public Boolean ApplicationInstalled { get; set; }

        public Boolean ApplicationOpen { get; set; }

        public Boolean ApplicationOpening { get; set; }

        public Boolean ApplicationClosing { get; set; }

        public String ApplicationName { get; set; }

        public DesktopSettings DesktopProfileSettings
        {
            get
            {
                return desktopSettings;
            }

            set
            {
                desktopSettings = value;
            }
        }

        public List<ControlDescriptor> ControlDescriptors
        {
            get
            {
                return controlDescriptors;
            }
            set
            {
                controlDescriptors = value;
            }
        }

        /// <summary>
        /// Sets data on every control and every dialog whose ControlName equals controlName, not
        /// just the first match. For example, two controls both named "vol" each get SetData and
        /// DataChanged = true. The profile lock waits up to 3 seconds and each item's
        /// ControlDataAccess another 3; if a wait times out, that update is skipped silently.
        /// </summary>
        public void SetDataSink(DataSourceDataWrapper data, String controlName)
        {
            // When controlDescriptors is null, nothing is updated, dialogs included, and no lock
            // is taken.
            if (controlDescriptors != null)
            {
                // Modifying controls when sending / receiving the profile causes a crash
                // adding lock statement to try to fix this.
                if (setControlDataLock == null)
                {
                    // Recreated here because the field is [NonSerialized] and therefore null after
                    // deserialization.
                    setControlDataLock = new Object();
                }

                if (Monitor.TryEnter(setControlDataLock, 3000))
                {
                    try
                    {
                        foreach (ControlDescriptor desc in controlDescriptors)
                        {
                            if (desc.ControlName == controlName)
                            {
                                if (desc.ControlDataAccess == null)
                                {
                                    // The new lock object is stored on the descriptor, so later
                                    // callers lock the same instance.
                                    desc.ControlDataAccess = new Object();
                                }

                                if (Monitor.TryEnter(desc.ControlDataAccess, 3000))
                                {
                                    try
                                    {
                                        desc.SetData(data);
                                        // DataChanged is set only after SetData has returned
                                        // without throwing.
                                        desc.DataChanged = true;
                                    }
                                    finally
                                    {
                                        Monitor.Exit(desc.ControlDataAccess);
                                    }
                                }
                            }
                        }

                        if (dialogs == null)
                        {
                            // Stores the empty list in the field, so later calls and the Dialogs
                            // getter see it.
                            dialogs = new List<ProfileDialog>();
                        }
                        foreach (ProfileDialog dialog in dialogs)
                        {
                            if (dialog.ControlName == controlName)
                            {
                                if (dialog.ControlDataAccess == null)
                                {
                                    dialog.ControlDataAccess = new Object();
                                }

                                // Dialogs get the same per-item 3-second lock and DataChanged
                                // treatment as controls.
                                if (Monitor.TryEnter(dialog.ControlDataAccess, 3000))
                                {
                                    try
                                    {
                                        dialog.SetData(data);
                                        dialog.DataChanged = true;
                                    }
                                    finally
                                    {
                                        Monitor.Exit(dialog.ControlDataAccess);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Reached after the try or after the catch, because the catch discards the
                    // exception without rethrowing; an exception from SetData skips the remaining
                    // items but still releases this lock.
                    Monitor.Exit(setControlDataLock);
                }
            }
        }

        public List<ProfileDialog> Dialogs
        {
            get
            {
                return dialogs;
            }
            set
            {
                dialogs = value;
            }
        }

        public List<ProfileMenu> Menus
        {
            get
            {
                return this.menus;
            }
            set
            {
                this.menus = value;
            }
        }

        /// <summary>
        /// Set data-binded menu items generating an event for dynamic updates of the profile
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="menuName"></param>
        /// <param name="subMenuName"></param>
        public void SetDataBoundMenuItems(List<string> menuItems, string menuName, string subMenuName)
        {
            // The lock waits sit inside a try whose catch discards all exceptions, so a caller
            // gets no sign of whether anything was updated.
            try
            {
                if (setDataBoundMenuLock == null)
                {
                    setDataBoundMenuLock = new Object();
                }

                // Waits up to 3 seconds for the profile-wide menu lock; each menu or item lock
                // after that gets up to 2 seconds.
                if (Monitor.TryEnter(setDataBoundMenuLock, 3000))
                {
                    try
                    {
                    if (menus != null)
                    {
                        foreach (ProfileMenu profileMenu in menus)
                        {
                            if (profileMenu.Name == menuName)
                            {
                                // A null subMenuName targets the menu's own list. Otherwise only
                                // the menu's top-level MenuItems are matched by name, and every
                                // matching item, not just the first, receives the list.
                                if (subMenuName == null)
                                {
                                    if (profileMenu.DataBoundItemsAccess == null)
                                    {
                                        profileMenu.DataBoundItemsAccess = new object();
                                    }

                                    if (Monitor.TryEnter(profileMenu.DataBoundItemsAccess, 2000))
                                    {
                                        // The caller's list instance is stored directly, and the
                                        // same instance is shared by every matching target.
                                        profileMenu.DataBoundItems = menuItems;
                                        Monitor.Exit(profileMenu.DataBoundItemsAccess);
                                        // The flag is set after the lock is released, so a reader
                                        // holding the lock can see the new list before the flag
                                        // turns true.
                                        profileMenu.DataBoundItemsUpdated = true;
                                    }
                                }
                                else
                                {
                                    if (profileMenu.MenuItems != null)
                                    {
                                        foreach (ProfileMenuItem item in profileMenu.MenuItems)
                                        {
                                            if (item.Name == subMenuName)
                                            {
                                                if (item.DataBoundItemsAccess == null)
                                                {
                                                    item.DataBoundItemsAccess = new object();
                                                }

                                                if (Monitor.TryEnter(item.DataBoundItemsAccess, 2000))
                                                {
                                                    item.DataBoundItems = menuItems;
                                                    Monitor.Exit(item.DataBoundItemsAccess);
                                                    item.DataBoundItemsUpdated = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    }
                    finally
                    {
                        Monitor.Exit(setDataBoundMenuLock);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike the three-argument overload, this one takes no profile-wide lock and updates only
        /// the menu that GetProfileMenu returns.
        /// </summary>
        public void SetDataBoundMenuItems(String menuName, List<String> menuItems)
        {
            ProfileMenu menu = GetProfileMenu(menuName);
            if (menu != null)
            {
                if ( menu.DataBoundItemsAccess == null )
                {
                    menu.DataBoundItemsAccess = new object();
                }

                if ( Monitor.TryEnter( menu.DataBoundItemsAccess, 2000 ))
                {
                    menu.DataBoundItems = menuItems;
                    Monitor.Exit(menu.DataBoundItemsAccess);
                    menu.DataBoundItemsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Replaces the string list of the menu's SearchMenuItem; a missing menu or a null
        /// SearchMenuItem leaves everything unchanged.
        /// </summary>
        public void SetDataBoundMenuSearchItems(String menuName, List<String> menuItems)
        {
            ProfileMenu menu = GetProfileMenu(menuName);

            if (menu != null && menu.SearchMenuItem != null)
            {
                if (menu.SearchMenuItem.DataBoundItemsAccess == null)
                {
                    menu.SearchMenuItem.DataBoundItemsAccess = new object();
                }

                if (Monitor.TryEnter(menu.SearchMenuItem.DataBoundItemsAccess, 2000))
                {
                    menu.SearchMenuItem.DataBoundItems = menuItems;
                    Monitor.Exit(menu.SearchMenuItem.DataBoundItemsAccess);
                    menu.SearchMenuItem.DataBoundItemsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Drops the first entry of the caller's itemTree list itself, then walks the rest starting
        /// from a one-item list holding SearchMenuItem. For example, ["x","S","A"] becomes
        /// ["S","A"]; "S" must equal SearchMenuItem.Name, and "A" is then looked for in its
        /// SubMenu. itemTree needs at least two entries, since GetSubMenuItem reads itemTree[0] of
        /// what is left.
        /// </summary>
        public void SetDataBoundSubMenuSearchItems(String menuName, List<String> itemTree, List<String> menuItems)
        {
            ProfileMenu menu = GetProfileMenu(menuName);

            if (menu != null && menu.SearchMenuItem != null)
            {
                List<ProfileMenuItem> searchMenu = new List<ProfileMenuItem>();
                searchMenu.Add(menu.SearchMenuItem);
                itemTree.RemoveAt(0); // Remove search menu first item, as it's a search menu item

                ProfileMenuItem menuItem = GetSubMenuItem(searchMenu, itemTree);

                if (menuItem != null)
                {
                    if (menuItem.DataBoundItemsAccess == null)
                    {
                        menuItem.DataBoundItemsAccess = new object();
                    }

                    if (Monitor.TryEnter(menuItem.DataBoundItemsAccess, 2000))
                    {
                        menuItem.DataBoundItems = menuItems;
                        Monitor.Exit(menuItem.DataBoundItemsAccess);
                        menuItem.DataBoundItemsUpdated = true;
                    }
                }
            }
        }

        /// <summary>
        /// itemTree is a path of names from the top-level MenuItems down. For example,
        /// ["Music","Albums"] finds "Albums" in the SubMenu of the top-level "Music" item.
        /// menu.MenuItems must be non-null, because GetSubMenuItem iterates it directly.
        /// </summary>
        public void SetDataBoundSubMenuItems(String menuName, List<String> itemTree, List<String> menuItems)
        {
            ProfileMenu menu = GetProfileMenu(menuName);

            if (menu != null)
            {
                ProfileMenuItem menuItem = GetSubMenuItem(menu.MenuItems, itemTree);

                if (menuItem != null)
                {
                    if (menuItem.DataBoundItemsAccess == null)
                    {
                        menuItem.DataBoundItemsAccess = new object();
                    }

                    if (Monitor.TryEnter(menuItem.DataBoundItemsAccess, 2000))
                    {
                        menuItem.DataBoundItems = menuItems;
                        Monitor.Exit(menuItem.DataBoundItemsAccess);
                        menuItem.DataBoundItemsUpdated = true;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same path lookup as SetDataBoundSubMenuItems but only writes the item's
        /// SelectedItemIndex, with no lock and no range check.
        /// </summary>
        public void SetDataBoundMenuItemIndex(String menuName, List<String> itemTree, Int32 selectedItemIndex)
        {
            ProfileMenu menu = GetProfileMenu(menuName);

            if (menu != null)
            {
                ProfileMenuItem menuItem = GetSubMenuItem(menu.MenuItems, itemTree);

                if (menuItem != null)
                {
                    menuItem.SelectedItemIndex = selectedItemIndex;
                }
            }
        }

        /// <summary>
        /// Sets the index on the menu itself without locking; an unknown menuName does nothing.
        /// </summary>
        public void SetDataBoundMenuIndex(String menuName, Int32 selectedItemIndex)
        {
            ProfileMenu menu = GetProfileMenu(menuName);

            if (menu != null)
            {
                menu.SelectedItemIndex = selectedItemIndex;
            }
        }

        /// <summary>
        /// Scans the whole list without stopping early, so with duplicate names the last matching
        /// menu wins; returns null when menus is null or no name matches.
        /// </summary>
        private ProfileMenu GetProfileMenu(String menuName)
        {
            ProfileMenu menuElem = null;

            if (menus != null)
            {
                foreach (ProfileMenu menu in menus)
                {
                    if (menu.Name == menuName)
                    {
                        menuElem = menu;
                    }
                }
            }

            return menuElem;
        }

        /// <summary>
        /// Walks itemTree one level per name and returns the item matching the last name, or null.
        /// itemTree must hold at least one name, because itemTree[0] is read before any count
        /// check. Example: ["A","B"] matches "A" at the top level, descends into A.SubMenu, matches
        /// "B" there and returns B.
        /// </summary>
        private static ProfileMenuItem GetSubMenuItem(List<ProfileMenuItem> profileMenuItems, List<String> itemTree)
        {
            ProfileMenuItem menuItem = null;
            int i = 0;
            bool badLocation = false;

            do
            {
                string item = itemTree[i];
                badLocation = false;

                foreach (ProfileMenuItem parentItem in profileMenuItems)
                {
                    if (parentItem.Name == item)
                    {
                        // Only a match at the last path position becomes the result; a match
                        // earlier in the path just supplies the next level.
                        if (i == (itemTree.Count() - 1))
                        {
                            menuItem = parentItem;
                        }

                        // Reassigning profileMenuItems does not change the list the running
                        // foreach enumerates, so later siblings are still compared at this level.
                        // If several siblings share the name, the last one with a SubMenu decides
                        // the next level.
                        if (parentItem.SubMenu != null)
                        {
                            profileMenuItems = parentItem.SubMenu;
                            badLocation = true;
                        }
                    }
                }
            } while (++i < itemTree.Count() && badLocation != false);
            // The walk stops early when no match at a level had a SubMenu. For ["A","B","C"] where
            // B has no SubMenu, it ends after B and returns null. A last-name match is returned
            // even when its SubMenu is null.
            return menuItem;
        }

        public int MenuImageOffset { get; set; }
    }
}
