using VectirInterface;

namespace Vectir.Plugins
{
    /// <summary>
    /// This class is used to pass DataSourceEvent args around the Core and
    /// to add info about what plugin is listening for the event so the core can 
    /// keep track of dependencies
    /// </summary>
    public class DataSourceEventWrapper
    {
        public DataSourceEventWrapper (DataSourceDataWrapper dataSourceDataWrapper, int dataSinkID)
        {
            this.DataWrapper = dataSourceDataWrapper;
            this.DataSinkID = dataSinkID;
        }
        public DataSourceDataWrapper DataWrapper {get;set;}
        public int DataSinkID { get; set; }
    }

}
