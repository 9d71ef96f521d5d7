using System;
using System.Collections.Generic;
using System.Drawing;

namespace VectirInterface
{
    /// <summary>
    /// Class that describes data sources
    /// </summary>
    public class DataDescriptor
    {
        /// <summary>
        /// Base constructor
        /// </summary>
        public DataDescriptor() { }

        /// <summary>
        /// Constructor taking ID, name, description and type
        /// </summary>
        /// <param name="id">Unique data grouping ID</param>
        /// <param name="name">Name of data</param>
        /// <param name="description">Description of data</param>
        /// <param name="dataType">Type of data</param>
        public DataDescriptor(int id, string name, string description, Type dataType)
        {
            ID = id;
            Name = name;
            Description = description;
            DataType = dataType;
        }

        /// <summary>
        /// Name of data
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description of data
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Data ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Type of data
        /// </summary>
        public Type DataType { get; set; }
    }

    public class DataSourceDataWrapper
    {
        #region Constructors
        public DataSourceDataWrapper(int dataID, bool data)
        {
            DataID = dataID;
            BooleanData = data;
            DataType = typeof(bool);
        }

        public DataSourceDataWrapper(int dataID, int data)
        {
            DataID = dataID;
            IntegerData = data;
            DataType = typeof(int);
        }

        public DataSourceDataWrapper(int dataID, double data)
        {
            DataID = dataID;
            DoubleData = data;
            DataType = typeof(double);
        }

        public DataSourceDataWrapper(int dataID, List<int> data)
        {
            DataID = dataID;
            IntegerList = data;
            DataType = typeof(List<int>);
        }

        public DataSourceDataWrapper(int dataID, string data)
        {
            DataID = dataID;
            StringData = data;
            DataType = typeof(string);
        }

        public DataSourceDataWrapper(int dataID, List<string> data)
        {
            DataID = dataID;
            StringList = data;
            DataType = typeof(List<string>);
        }

        public DataSourceDataWrapper(int dataID, Image data)
        {
            DataID = dataID;
            ImageData = data;
            DataType = typeof(Image);
        }

        public DataSourceDataWrapper(int dataID, Object data)
        {
            DataID = dataID;
            ObjectData = data;
            DataType = data.GetType();
        }
        #endregion

        /// <summary>
        /// Boolean values
        /// </summary>
        public bool BooleanData { get; set; }

        /// <summary>
        /// Integer value
        /// </summary>
        public int IntegerData { get; set; }

        /// <summary>
        /// Double value
        /// </summary>
        public double DoubleData { get; set; }

        /// <summary>
        /// List of integers
        /// </summary>
        public List<int> IntegerList { get; set; }

        /// <summary>
        /// String value
        /// </summary>
        public string StringData { get; set; }

        /// <summary>
        /// List of strings
        /// </summary>
        public List<string> StringList { get; set; }

        /// <summary>
        /// Image data
        /// </summary>
        public Image ImageData { get; set; }

        /// <summary>
        /// Object data
        /// </summary>
        public Object ObjectData { get; set; }

        /// <summary>
        /// Gets/sets whether the data source data was sent from a remote profile
        /// </summary>
        public bool RemoteProfileDataSource { get; set; }

        /// <summary>
        /// Gets/sets the name of the remote profile that send the datasource data
        /// </summary>
        public string RemoteProfileName { get; set; }

        /// <summary>
        /// Gets/sets the ID of the remote profile that send the datasource data
        /// </summary>
        public Guid RemoteProfileID { get; set; }

        /// <summary>
        /// Gets/sets the data type
        /// </summary>
        public Type DataType { get; set; }

        /// <summary>
        /// Data ID
        /// </summary>
        public int DataID { get; set; }

        /// <summary>
        /// Plugin ID
        /// </summary>
        public int PluginID { get; set; }
    }
}
