using System;
using System.Collections.Generic;
using System.Drawing;

namespace VectirInterface
{
    /// <summary>
    /// Data source event args passed up to datasource listeners.  Can contain 
    /// </summary>
    public class DataSourceEventArgs : EventArgs
    {
        #region Constructors

        public DataSourceEventArgs(int dataID, bool data)
        {
            DataID = dataID;
            BooleanData = data;
            DataType = typeof(bool);
        }
        
        public DataSourceEventArgs(int dataID, int data)
        {
            DataID = dataID;
            IntegerData = data;
            DataType = typeof(int);
        }

        public DataSourceEventArgs(int dataID, double data)
        {
            DataID = dataID;
            DoubleData = data;
            DataType = typeof(double);
        }

        public DataSourceEventArgs(int dataID, List<int> data)
        {
            DataID = dataID;
            IntegerList = data;
            DataType = typeof(List<int>);
        }

        public DataSourceEventArgs(int dataID, string data)
        {
            DataID = dataID;
            StringData = data;
            DataType = typeof(string);
        }

        public DataSourceEventArgs(int dataID, List<string> data)
        {
            DataID = dataID;
            StringList = data;
            DataType = typeof(List<string>);
        }

        public DataSourceEventArgs(int dataID, Image data)
        {
            DataID = dataID;
            ImageData = data;
            DataType = typeof(Image);
        }

        public DataSourceEventArgs(int dataID, Object data)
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
