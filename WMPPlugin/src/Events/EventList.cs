/*
 * Declares the playback events the plugin offers, each with a numeric ID, name and description,
 * and groups all of them under "Playback".
 */
using VectirInterface;
using System.Collections.Generic;

namespace WMPPlugin.Events {
	public  class EventList {
		public EventList () {
		}

		/// <summary>
		/// The event IDs are 1000 to 1002.
		/// </summary>
		public static List<EventDescriptor> wmpEventList = new List<EventDescriptor> {
			new EventDescriptor { ID = 1000, Name = "Playback started", Description = "Triggered when a WMP playback starts" },
			new EventDescriptor { ID = 1001, Name = "Playback paused", Description = "Triggered when WMP playback is paused" },
			new EventDescriptor { ID = 1002, Name = "Playback stopped", Description = "Triggered when WMP playback is stopped" }
		};

		/// <summary>
		/// Refers to the same list object as wmpEventList, so adding to that list also changes the
		/// group.
		/// </summary>
		public static List<EventGroup> EventGroupList = new List<EventGroup> {
		 	new EventGroup { GroupName = "Playback",  Events  = wmpEventList   } 
		};
	}
}
