/*
 * Pairs a group name with a list of EventDescriptor entries; the parameterless constructor leaves
 * both null, and the other constructor stores the caller's list reference.
 */
using System;
using System.Collections.Generic;

namespace VectirInterface
{
    public class EventGroup
    {
        public EventGroup()
        {
        }

        public EventGroup(string groupName, List<EventDescriptor> events)
        {
            GroupName = groupName;
            Events = events;
        }

        public String GroupName { get; set; }

        public List<EventDescriptor> Events { get; set; }
    }
}
