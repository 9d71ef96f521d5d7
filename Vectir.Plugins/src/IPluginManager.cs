/*
 * Declares what the host asks of the plugin manager: refreshing and reading data sources by
 * locator, routing commands and data-sink writes to plugins, fetching or editing extended
 * commands, looking up plugin names, and automatic Wi-Fi setup.
 */
using System.Collections.Generic;
using VectirInterface;

namespace Vectir.Plugins
{
    public interface IPluginManager
    {
        void RefreshDataSources(List<DataLocator> dataLocators);
        void RunCommand(PluginCommand command, RemoteProfileEventType profileEventType);
        /// <summary>
        /// Plugins are addressed throughout by a PluginType together with an integer plugin ID.
        /// </summary>
        void SetData(DataSourceDataWrapper dataWrapper, int dataSinkPluginID, int dataSinkID, PluginType pluginType);
        List<DataSourceDataWrapper> GetData(List<DataLocator> dataLocators);
        ExtendedCommand GetExtendedCommand(PluginType pluginType, int pluginID, int commandID);
        ExtendedCommand EditExtendedCommand(PluginType pluginType, int pluginID, int commandID, ExtendedCommand existingCommand);
        string GetPluginName(PluginType pluginType, int pluginID);
        bool AutoSetupWiFi();
    }
}
