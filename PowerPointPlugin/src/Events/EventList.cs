/*
 * Static descriptors that announce the plugin's two slideshow events to the host, keyed by EventID
 * values, in one unnamed group. ppEventList must stay above EventGroupList, because static
 * initializers run in textual order.
 */
using System.Collections.Generic;
using VectirInterface;

namespace PowerPointPlugin.Events
{
    public class EventList
    {
        /// <summary>
        /// The controller raises these as the ID converted to text, "0" for start and "1" for
        /// finish.
        /// </summary>
        public static List<EventDescriptor> ppEventList = new List<EventDescriptor>() 
        {
            new EventDescriptor { ID = EventID.SLIDE_SHOW_START, 
                               Name = "Slideshow started",
                               Description = @"Triggered when a slideshow starts" },

            new EventDescriptor { ID = EventID.SLIDE_SHOW_FINISH,
                               Name = "Slideshow finished",
                               Description = @"Triggered when a slideshow finishes" }
        };

        public static List<EventGroup> EventGroupList = new List<EventGroup>()
        {
            new EventGroup
            {   
                GroupName = "",
                Events = ppEventList
            }
        };
    }
}
