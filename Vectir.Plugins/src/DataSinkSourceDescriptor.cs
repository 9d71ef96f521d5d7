/*
 * Describes one data source or sink, either offered by a local plugin or broadcast by a remote
 * profile, and RemoteProfileDataSource records which of the two constructors filled it. The copy
 * constructor duplicates every property, so one descriptor can be handed on and changed without
 * touching the other, though DataType still refers to the same Type object.
 */
using System;
using VectirInterface;

namespace Vectir.Plugins
{
    [Serializable()]
    public class DataSinkSourceDescriptor
    {
        //Constructor for plugin data sources
        public DataSinkSourceDescriptor(int pluginID, PluginType plgnType, int dataID, Type dataType, string description, string pluginName)
        {
            // Remote profile fields are left at their defaults here: RemoteProfileName is null and
            // RemoteProfileID is Guid.Empty.
            this.PluginID = pluginID;
            this.TypeOfPlugin = plgnType;
            this.DataID = dataID;
            this.DataType = dataType;
            this.Description = description;
            this.PluginName = pluginName;
            this.RemoteProfileDataSource = false;
        }

        //Constructor for remote profile data sources broadcasting data to local plugins
        public DataSinkSourceDescriptor(int dataID, Type dataType, string profileName, Guid remoteProfileId)
        {
            // PluginID stays 0, TypeOfPlugin keeps its enum default, and Description and
            // PluginName stay null, so readers should check RemoteProfileDataSource before using
            // those plugin fields.
            this.DataID = dataID;
            this.DataType = dataType;
            this.RemoteProfileName = profileName;
            this.RemoteProfileDataSource = true;
            this.RemoteProfileID = remoteProfileId;
        }

        public DataSinkSourceDescriptor(DataSinkSourceDescriptor obj)
        {
            PluginID = obj.PluginID;
            TypeOfPlugin = obj.TypeOfPlugin;
            DataID = obj.DataID;
            DataType = obj.DataType;
            Description = obj.Description;
            PluginName = obj.PluginName;
            RemoteProfileDataSource = obj.RemoteProfileDataSource;
            RemoteProfileName = obj.RemoteProfileName;
            RemoteProfileID = obj.RemoteProfileID;
        }
        public int PluginID { get; set; }
        public PluginType TypeOfPlugin { get; set; }
        public int DataID { get; set; }
        public Type DataType { get; set; }
        public string Description { get; set; }
        public string PluginName { get; set; }
        public bool RemoteProfileDataSource { get; set; }
        public string RemoteProfileName { get; set; }
        public Guid RemoteProfileID { get; set; }
    }
}
