using System.Collections.Generic;

namespace Vectir.Plugins
{
    /// <summary>
    /// Very simple struct for storing PluginID and DataID. Used for putting DataSource/Sink pairs
    /// in a Dictionary for quick referencing.
    /// </summary>
    public struct DataLocator
    {
        public DataLocator(int pluginID, int dataID)
            : this()
        {
            plgnID = pluginID;
            datID = dataID;
        }

        private int plgnID;
        public int PluginID
        {
            get { return plgnID; }
            set { plgnID = value; }
        }

        private int datID;
        public int DataID
        {
            get { return datID; }
            set { datID = value; }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is DataLocator))
            {
                return false;
            }

            DataLocator objectToCheck = (DataLocator)obj;

            return objectToCheck.DataID == DataID && objectToCheck.PluginID == PluginID;
        }
    }
}
