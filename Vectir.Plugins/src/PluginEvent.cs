/*
 * A serializable record of something a plugin reported, holding its ID, name, message and event
 * type. The longer constructor also fills remote profile and context menu details, and the copy
 * constructor duplicates all eleven properties.
 */
using System;
using VectirInterface;

namespace Vectir.Plugins
{
    [Serializable()]
    public class PluginEvent
    {
        public PluginEvent(int pluginID, string eventString, string pluginName, PluginEventType eventType)
        {
            // Profile and menu fields keep their defaults: ProfileID is Guid.Empty, ProfileName,
            // MenuName and MenuItemName are null, and both menu indices are 0. An index of 0
            // therefore looks the same as a real first menu item.
            this.PluginID = pluginID;
            this.EventString = eventString;
            this.PluginName = pluginName;
            this.EventType = eventType;
        }

        public PluginEvent(int pluginID, string eventString, string pluginName, PluginEventType eventType, Guid profileID, string profileName,
                            RemoteProfileEventType profileEventType, string menuName, string itemName, int contextMenuIndex, int contextMenuItemIndex)
        {
            this.PluginID = pluginID;
            this.EventString = eventString;
            this.PluginName = pluginName;
            this.EventType = eventType;
            this.ProfileEventType = profileEventType;
            this.ProfileID = profileID;
            this.ProfileName = profileName;
            this.MenuName = menuName;
            // The itemName parameter is stored as MenuItemName.
            this.MenuItemName = itemName;
            this.ContextMenuIndex = contextMenuIndex;
            this.ContextMenuItemIndex = contextMenuItemIndex;
        }

        public PluginEvent(PluginEvent eventToCopy)
        {
            // Every property here is a value type, a Guid or an immutable string, so after this
            // copy neither event can change the other.
            this.PluginID = eventToCopy.PluginID;
            this.EventString = eventToCopy.EventString;
            this.PluginName = eventToCopy.PluginName;
            this.EventType = eventToCopy.EventType;
            this.ProfileEventType = eventToCopy.ProfileEventType;
            this.ProfileName = eventToCopy.ProfileName;
            this.ProfileID = eventToCopy.ProfileID;
            this.MenuName = eventToCopy.MenuName;
            this.MenuItemName = eventToCopy.MenuItemName;
            this.ContextMenuIndex = eventToCopy.ContextMenuIndex;
            this.ContextMenuItemIndex = eventToCopy.ContextMenuItemIndex;
        }

        public int PluginID { get; set; }
        public string EventString { get; set; }
        public string PluginName { get; set; }
        public Guid ProfileID { get; set; }
        public PluginEventType EventType { get; set; }
        public RemoteProfileEventType ProfileEventType { get; set; }
        public string ProfileName { get; set; }
        public string MenuName { get; set; }
        public string MenuItemName { get; set; }
        public int ContextMenuIndex { get; set; }
        public int ContextMenuItemIndex { get; set; }
    }
}
