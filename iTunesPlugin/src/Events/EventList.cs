/*
 * Static definitions of the three iTunes playback events, with ids 1000–1002, exposed both as a
 * flat list and under a single "Playback" group.
 */
using System.Collections.Generic;
using VectirInterface;

namespace iTunesPlugin.Events
{
    public class EventList
    {
        public static List<EventDescriptor> iTunesEventList = new List<EventDescriptor>() { 
            new EventDescriptor() { ID = 1000, Name="Playback started", Description="Triggered when iTunes playback starts"},
            new EventDescriptor() { ID = 1001, Name="Playback paused", Description="Triggered when iTunes playback is paused"},
            new EventDescriptor() { ID = 1002, Name="Playback stopped", Description="Triggered when iTunes playback is stopped"}
        };

        /// <summary>
        /// The group holds the same list instance, so any change to iTunesEventList also shows up
        /// in the group.
        /// </summary>
        public static List<EventGroup> EventGroupList = new List<EventGroup>() { 
            new EventGroup() { GroupName = "Playback", Events = iTunesEventList }
        };
    }
}
