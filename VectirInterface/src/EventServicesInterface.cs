using System;

namespace VectirInterface
{
    /// <summary>
    /// Plugin interface for defining event behavior
    /// </summary>
    public class EventDescriptor
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public EventDescriptor() { }

        /// <summary>
        /// Constructor taking ID, name and description
        /// </summary>
        /// <param name="id">ID of event</param>
        /// <param name="name">Name of event</param>
        /// <param name="description">Description of event</param>
        public EventDescriptor(int id, string name, string description)
        {
            ID = id;
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Unique ID of event
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Name of event
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Description of event
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// Plugin event arguments
    /// </summary>
    public class PluginEventArgs : EventArgs
    {
        /// <summary>
        /// Plugin event string
        /// </summary>
        private string eventString;

        /// <summary>
        /// Plugin event type
        /// </summary>
        private PluginEventType eventType;

        /// <summary>
        /// Profile event type
        /// </summary>
        private RemoteProfileEventType profileEventType;

        /// <summary>
        /// Menu item name
        /// </summary>
        private string menuItemName;

        /// <summary>
        /// Menu name
        /// </summary>
        private string menuName;

        /// <summary>
        /// Remote profile name
        /// </summary>
        private string rmtProfileName;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="eventStr">Event String</param>
        public PluginEventArgs(string eventStr)
        {
            eventType = PluginEventType.Standard;
            this.eventString = eventStr;
        }

        public PluginEventArgs(string eventStr, Guid profileID, string profileName, RemoteProfileEventType eventType, string menu, string menuItem)
        {
            this.eventString = eventStr;
            this.RemoteProfileID = profileID;
            this.rmtProfileName = profileName;
            this.eventType = PluginEventType.RemoteProfile;
            this.profileEventType = eventType;
            this.menuName = menu;
            this.menuItemName = menuItem;
        }

        public PluginEventArgs(string eventStr, 
                               Guid profileID, 
                               string profileName, 
                               string menu, 
                               string menuItem,
                               int contextMenuIndex,
                               int contextMenuItemIndex)
        {
            this.eventString = eventStr;
            this.RemoteProfileID = profileID;
            this.rmtProfileName = profileName;
            this.eventType = PluginEventType.RemoteProfile;
            this.profileEventType = RemoteProfileEventType.ContextMenu;
            this.menuName = menu;
            this.menuItemName = menuItem;
            this.ContextMenuIndex = contextMenuIndex;
            this.ContextMenuItemIndex = contextMenuItemIndex;
        }

        public PluginEventArgs(Guid profileID, ProfileDeviceEventType profileDeviceEventType)
        {
            this.RemoteProfileID =profileID;
            this.eventType = PluginEventType.RemoteProfile;
            this.profileEventType = RemoteProfileEventType.DeviceEvent;
            this.ProfileDeviceEventType = profileDeviceEventType;
        }

        /// <summary>
        /// Plugin event string
        /// </summary>
        public string EventString { get { return eventString; } set { eventString = value; } }


        /// <summary>
        /// Plugin event type
        /// </summary>
        public PluginEventType PluginEventType { get { return eventType; } }

        /// <summary>
        /// Profile event type
        /// </summary>
        public RemoteProfileEventType ProfileEventType { get { return profileEventType; } }

        /// <summary>
        /// Profile device event type
        /// </summary>
        public ProfileDeviceEventType ProfileDeviceEventType { get; private set; }

        /// <summary>
        /// Menu item name
        /// </summary>
        public string MenuItemName { get { return menuItemName; } }

        /// <summary>
        /// Menu name
        /// </summary>
        public string MenuName { get { return menuName; } }

        /// <summary>
        /// Remote profile name
        /// </summary>
        public string RemoteProfileName { get { return rmtProfileName; } }

        /// <summary>
        /// Remote profile ID
        /// </summary>
        public Guid RemoteProfileID { get; private set; }

        public int ContextMenuIndex { get; set; }
        public int ContextMenuItemIndex { get; set; }
    }
}
