/*
 * Pairs a group name with a list of DataDescriptor entries; the parameterless constructor leaves
 * both null, and the other constructor stores the caller's list reference.
 */
using System;
using System.Collections.Generic;

namespace VectirInterface
{
    public class DataGroup
    {
        public DataGroup()
        {
        }

        public DataGroup(string groupName, List<DataDescriptor> data)
        {
            GroupName = groupName;
            DataList = data;
        }

        public String GroupName { get; set; }

        public List<DataDescriptor> DataList { get; set; }
    }
}
