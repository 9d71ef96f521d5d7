using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Collections;
using Microsoft.Win32;
using System.Windows;
using System.Collections.Generic;
using System.Linq;

using VectirInterface;
using VectirInterface.RemoteProfiles;

namespace Vectir.Plugins
{
    public class PluginManager : IPluginManager
    {
        #region Delegates                   ----------------------------------
        //notify application/parent of new events
        public NewEventDelegate newEventDelegate;
        private delegate bool InvokeNewEventDelegate(PluginEvent pluginEvent);

        //notify application/parent of new data events
        public DataSourceDataWrapperDelegate dataWrapperDelegate;
        public DataSourceDelegate newDataEventDelegate;
        private delegate bool InvokeDataEventDelegate(DataSourceDataWrapper dataWrapper);

        //notify application/parent of new log events
        public PluginLogEventDelegate newPluginLogEventDelegate;
        private delegate void InvokeLogEventDelegate(PluginManagerLogEventArgs logEventArgs);    
        
        //instruct main vectir form to save plugin setting
        public SavePluginSettingDelegate savePluginSettingDelegate;

        //instruct main vectir form to retrieve plugin setting
        public GetPluginSettingDelegate getPluginSettingDelegate;

        //instruct main vectir form to delete plugin setting
        public DeletePluginSettingDelegate deletePluginSettingDelegate;

        //instruct main vectir form to get the application language translation, 
        //ie what the Vectir form thinks the given message key should be translated to.
        public GetMessageTranslationDelegate getMessageTranslationDelegate;

        //instruct main vectir form to refresh a datasink
        public RefreshPluginDatasinkDelegate refreshPluginDatasinkDelegate;

        //get remote profiles
        public RemoteProfile.GetProfileNamesDelegate getProfileNamesDelegate;
        public RemoteProfile.GetProfileDetailsDelegate getProfileDetailsDelegate;
        public RemoteProfile.GetProfileDelegate getProfileDelegate;
        public RemoteProfile.GetProfileDelegateL getProfileDelegateL;

        //notify application/parent of unhandled plugin errors
        public PluginErrorDelegate pluginErrorDelegate;

        #endregion plugin delegates

        private List<PluginWrapper> appPlugins;	    //application plugin list
        private List<PluginWrapper> sysPlugins;	    //system plugin list
        private List<PluginWrapper> hwPlugins;	    //hardware plugins
        private List<PluginWrapper> genPlugins;		//general plugins

        private Queue eventQueue = new Queue();         //store events on queue since we are limited to one at a time
        private bool eventLock;                         //allow only one event at a time to be processed by main client

        private Queue dataSourceEventQueue = new Queue();//store events on queue since we are limited to one at a time
        private bool dataSourceEventLock;							//allow only one datasource event per plugin at a time


        private Queue logEventQueue = new Queue();      //store log events on queue since we are limited to one at a time
        private bool logEventLock;                      //allow only one log event at a time to be processed by main client

        private Version vectirVersion;                  //vectir version information

        List<DataSourceDataWrapper> dataSourceWaitQueue = new List<DataSourceDataWrapper>();    //we are currently waiting on these datasources
        List<DataLocator> dataLocatorsWaiting = new List<DataLocator>();           //we are waiting for these datasources

        public PluginManager(Version vVectir)
        {
            vectirVersion = vVectir;
        }

        public void LoadPlugins()
        {
            #region Register exception handler
            AppDomain myDomain = AppDomain.CurrentDomain;
            myDomain.UnhandledException += new UnhandledExceptionEventHandler(Application_UnhandledException);        
            #endregion

            appPlugins = FindPlugins(PluginType.Application);
            sysPlugins = FindPlugins(PluginType.System);
            hwPlugins = FindPlugins(PluginType.Hardware);
            genPlugins = FindPlugins(PluginType.Other);
        }
        #region Vectir callback helpers

        /// <summary>
        /// Plugin can ask us for the value of one of its settings
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetSettingHandler(int pluginID, string key)
        {
            return getPluginSettingDelegate(pluginID, key);
        }

        /// <summary>
        /// Plugin can ask us to save a value for one of its settings
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool SaveSettingHandler(int pluginID, string key, string value)
        {
            return savePluginSettingDelegate(pluginID, key, value);
        }

        /// <summary>
        /// Plugin can ask us to delete a setting
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool DeleteSettingHandler(int pluginID, string key)
        {
            return deletePluginSettingDelegate(pluginID, key);
        }

        /// <summary>
        /// Get message translation for pluign specific messages
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetMessageTranslationHandler(string key)
        {
            return getMessageTranslationDelegate(key);
        }

        /// <summary>
        /// Plugin list methods
        /// </summary>
        /// <param name="dlgt"></param>

        public void BindGetProfileNamesDelegate(RemoteProfile.GetProfileNamesDelegate dlgt)
        {
            getProfileNamesDelegate = dlgt;
        }

        public void BindGetProfileDetailsDelegate(RemoteProfile.GetProfileDetailsDelegate dlgt)
        {
            getProfileDetailsDelegate = dlgt;
        }

        private List<string> GetProfileNamesHandler()
        {
            return getProfileNamesDelegate();
        }

        private List<ProfileDetails> GetProfileDetailsHandler(RemoteDevice remoteDevice)
        {
            return getProfileDetailsDelegate(remoteDevice);
        }

        /// <summary>
        /// Profile methods
        /// </summary>
        /// <param name="dlgt"></param>

        public void BindGetProfileDelegate(RemoteProfile.GetProfileDelegate dlgt)
        {
            getProfileDelegate = dlgt;
        }

        public void BindGetProfileDelegateL(RemoteProfile.GetProfileDelegateL dlgt)
        {
            getProfileDelegateL = dlgt;
        }

        private RemoteProfile GetProfileHandler(string profileName, System.Windows.Size screenSize, Version clientVersion)
        {
            return getProfileDelegate(profileName, screenSize, clientVersion);
        }

        private RemoteProfile GetProfileHandlerL(string profileName, System.Windows.Size screenSizePortrait, System.Windows.Size screenSizeLandscape, Version clientVersion)
        {
            return getProfileDelegateL(profileName, screenSizePortrait, screenSizeLandscape, clientVersion);
        }

        /// <summary>
        /// Refresh a datasink
        /// </summary>
        /// <param name="plugin"></param>
        /// <param name="dataID"></param>
        private void RefreshPluginDatasinkHandler(int pluginId, int dataID)
        {
            refreshPluginDatasinkDelegate(pluginId, dataID);
        }

        #endregion

        #region Data sources

        public void RefreshDataSources(List<DataLocator> dataLocators)
        {
            List<PluginWrapper> plugins;
            bool foundPlugin;

            foreach (DataLocator dataLocator in dataLocators)
            {
                plugins = null;

                if (dataLocator.PluginID >= PluginConstants.APP_ID_MIN && dataLocator.PluginID < PluginConstants.APP_ID_MAX)  //app plugin				
                    plugins = GetPluginList(PluginType.Application);

                else if (dataLocator.PluginID >= PluginConstants.HW_ID_MIN && dataLocator.PluginID < PluginConstants.HW_ID_MAX)  //hw plugin
                    plugins = GetPluginList(PluginType.Hardware);

                else if (dataLocator.PluginID >= PluginConstants.SYS_ID_MIN && dataLocator.PluginID < PluginConstants.SYS_ID_MAX)  //system plugin
                    plugins = GetPluginList(PluginType.System);

                //if we are between 50000 and 99999 we can't be sure at the moment what type of plugin we have
                //so we have to run through the plugins to work out where we are
                else if (dataLocator.PluginID >= PluginConstants.USER_ID_MIN && dataLocator.PluginID < PluginConstants.USER_ID_MAX)
                {
                    foundPlugin = false;
                    plugins = GetPluginList(PluginType.Application);

                    foreach (PluginWrapper plugin in plugins)
                        if (plugin.Plugin.PluginID == dataLocator.PluginID)
                        {
                            plugin.Plugin.RefreshDataSource(dataLocator.DataID);
                            foundPlugin = true;
                        }

                    if (!foundPlugin)
                    {
                        plugins = GetPluginList(PluginType.Hardware);

                        foreach (PluginWrapper plugin in plugins)
                            if (plugin.Plugin.PluginID == dataLocator.PluginID)
                            {
                                plugin.Plugin.RefreshDataSource(dataLocator.DataID);
                                foundPlugin = true;
                            }
                    }

                    if (!foundPlugin)
                    {
                        plugins = GetPluginList(PluginType.System);

                        foreach (PluginWrapper plugin in plugins)
                            if (plugin.Plugin.PluginID == dataLocator.PluginID)
                            {
                                plugin.Plugin.RefreshDataSource(dataLocator.DataID);
                                foundPlugin = true;
                            }
                    }

                    plugins = null;
                }


                if (plugins != null)
                    foreach (PluginWrapper plugin in plugins)
                        if (plugin.Plugin.PluginID == dataLocator.PluginID)
                            plugin.Plugin.RefreshDataSource(dataLocator.DataID);
            }
        }

        /// <summary>
        /// Get extended commands
        /// </summary>
        /// <returns></returns>
        public ExtendedCommand GetExtendedCommand(PluginType pluginType, int pluginID, int commandID)
        {
            ExtendedCommand cmd = null;
            List<PluginWrapper> plugins = GetPluginList(pluginType);

            if (plugins != null)
                foreach (PluginWrapper plugin in plugins)
                    if (plugin.Plugin.PluginID == pluginID)
                        cmd = plugin.Plugin.GetExtendedCommand(commandID);

            return cmd;
        }

        public ExtendedCommand EditExtendedCommand(PluginType pluginType, int pluginID, int commandID, ExtendedCommand existingCommand)
        {
            ExtendedCommand cmd = null;
            List<PluginWrapper> plugins = GetPluginList(pluginType);

            if (plugins != null)
                foreach (PluginWrapper plugin in plugins)
                    if (plugin.Plugin.PluginID == pluginID)
                        cmd = plugin.Plugin.EditExtendedCommand(commandID, existingCommand);

            if (cmd == null)
                cmd = existingCommand;

            return cmd;
        }

        public string GetPluginName(PluginType pluginType, int pluginID)
        {
            List<PluginWrapper> plugins = GetPluginList(pluginType);
            string name = null;

            foreach (PluginWrapper plugin in plugins)
                if (plugin.Plugin.PluginID == pluginID)
                    name = plugin.Plugin.PluginName;

            return name;
        }

        #endregion

        /// <summary>
        /// Allow us to call plugin methods directly
        /// </summary>
        /// <returns></returns>

        public bool AutoSetupWiFi()
        {
            PluginWrapper wrapper = GetPluginWrapper(PluginType.Hardware, PluginConstants.WIFI_PLUGIN_ID);

            if (wrapper != null && wrapper.Plugin != null)
            {
                wrapper.Plugin.RunStandardCommand(PluginConstants.WIFI_AUTO_SETUP_COMMAND);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Indicate that a new event from one of our plugins has arrived
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private bool NewEvent(PluginEvent pluginEvent)
        {
            bool rc = false;

            if (Monitor.TryEnter(eventQueue,50))
            {
                //raise the event only if no other events are being currently processed, 
                //otherwise queue the events up

                if (!eventLock)
                {
                    eventLock = true;
                    NewEventAsync(pluginEvent);
                }
                else if (eventQueue.Count < PluginConstants.MAX_QUEUED_EVENTS) //have rope to hang yourself on just in case plugins do something wrong and spam
                    eventQueue.Enqueue(pluginEvent);

                Monitor.Exit(eventQueue);

                rc = true;
            }

            return rc;
        }

        /// <summary>
        /// Notify application of the event so they can handle it
        /// </summary>
        /// <param name="text"></param>
        private void NewEventAsync(PluginEvent pluginEvent)
        {
            InvokeNewEventDelegate newEventDlgt = new InvokeNewEventDelegate(newEventDelegate);
            newEventDlgt.BeginInvoke(pluginEvent, new AsyncCallback(EventInvokeCallback), newEventDlgt);
        }

        /// <summary>
        /// Callback handler for BeginInvoke. Release event lock and process queue
        /// if there are any further events to process.
        /// </summary>
        /// <param name="result"></param>
        private void EventInvokeCallback(IAsyncResult result)
        {
            InvokeNewEventDelegate dlgt = (InvokeNewEventDelegate)result.AsyncState;

            dlgt.EndInvoke(result);

            //process more events if we have them waiting in the queue
            lock (eventQueue)
            {
                if (eventQueue.Count > 0)
                {
                    NewEventAsync((PluginEvent)eventQueue.Dequeue());
                    Monitor.Pulse(eventQueue);
                }
                else
                    eventLock = false;
            }
        }

         /// <summary>
        /// Indicate that a new data event from one of our plugins has arrived
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private bool NewDataSourceEvent(DataSourceEventArgs dataEventArgs)
        {
            bool rc = false;
            DataSourceDataWrapper dataWrapper;

            if (Monitor.TryEnter(dataSourceEventQueue,50))
            {
                dataWrapper = CopyDataEventArgs(dataEventArgs);

                //raise the event only if no other events are being currently processed, 
                //otherwise queue the events up

                if (!dataSourceEventLock)
                {
                    dataSourceEventLock = true;
                    NewDataEventAsync(dataWrapper);
                }
                else if (dataSourceEventQueue.Count < PluginConstants.MAX_QUEUED_EVENTS) //have rope to hang yourself on just in case plugins do something wrong and spam
                    dataSourceEventQueue.Enqueue(dataWrapper);

                //is this event the one we are waiting for?
                foreach (DataLocator dataLocator in dataLocatorsWaiting)
                    if (dataLocator.PluginID == dataEventArgs.PluginID && dataLocator.DataID == dataEventArgs.DataID)
                        dataSourceWaitQueue.Add(dataWrapper);

                Monitor.Exit(dataSourceEventQueue);

                rc = true;
            }

            return rc;
        }

        /// <summary>
        /// Get data from one or more plugins
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public List<DataSourceDataWrapper> GetData(List<DataLocator> dataLocators)
        {
            bool foundPlugin;

            //check whether our plugins are available
            foreach (DataLocator dataLocator in dataLocators)
            {
                foundPlugin = false;

                foreach (PluginWrapper plugin in appPlugins)
                    if (plugin.Plugin.PluginID == dataLocator.PluginID)
                        foundPlugin = true;

                foreach (PluginWrapper plugin in hwPlugins)
                    if (plugin.Plugin.PluginID == dataLocator.PluginID)
                        foundPlugin = true;

                foreach (PluginWrapper plugin in sysPlugins)
                    if (plugin.Plugin.PluginID == dataLocator.PluginID)
                        foundPlugin = true;

                if (!foundPlugin)
                    throw new PluginUnavailableException();
            }

            //we got a list of plugins so lets go.
            lock (dataSourceEventQueue)
            {
                dataLocatorsWaiting = dataLocators;
                dataSourceWaitQueue.Clear();
            }

            RefreshDataSources(dataLocators);

            //get our data from the wait queue in one or more threads that have been woken up via event callback
            int alive = 0;

            //wait for our events
            while (dataSourceWaitQueue.Count < dataLocators.Count)
            {
                Thread.Sleep(10);

                if (alive ++ > 300) //intentional 3 seconds wait - to get a keep alive
                    break;
            }
            lock (dataSourceEventQueue)
                return new List<DataSourceDataWrapper>(dataSourceWaitQueue);
        }

         /// <summary>
        /// Notify application of the data event so they can handle it
        /// </summary>
        /// <param name="text"></param>
        private void NewDataEventAsync(DataSourceDataWrapper dataWrapper)
        {
            InvokeDataEventDelegate newDataEventDlgt = new InvokeDataEventDelegate(dataWrapperDelegate);
            newDataEventDlgt.BeginInvoke(dataWrapper, new AsyncCallback(DataEventInvokeCallback), newDataEventDlgt);
        }

        /// <summary>
        /// Callback handler for BeginInvoke. Release event lock and process queue
        /// if there are any further events to process.
        /// </summary>
        /// <param name="result"></param>
        private void DataEventInvokeCallback(IAsyncResult result)
        {
            InvokeDataEventDelegate dlgt = (InvokeDataEventDelegate)result.AsyncState;

            dlgt.EndInvoke(result);

            //process more events if we have them waiting in the queue
            lock (dataSourceEventQueue)
            {
                if (dataSourceEventQueue.Count > 0)
                {
                    NewDataEventAsync((DataSourceDataWrapper)dataSourceEventQueue.Dequeue());
                    Monitor.Pulse(dataSourceEventQueue);
                }
                else
                    dataSourceEventLock = false;
            }
        }

        /// <summary>
        /// Handle the delegate from a plugin notifying us of new log output to add to our vectir
        /// logs. We use an event mechanism to obtain a lock on the gui worker thread rather than
        /// directly accessing the gui from the plugin thread.
        /// </summary>
        /// <param name="text"></param>
        private void NewPluginRemoteDeviceEvent(RemoteDeviceEventWrapper deviceEventArgs)
        {
            //log device connect/disconnected
            PluginManagerLogEventArgs logEventArgs = null;
            string deviceName = deviceEventArgs.RemoteDeviceEventArgs.RemoteDevice.DeviceName;

            switch (deviceEventArgs.RemoteDeviceEventArgs.RemoteDeviceEventType)
            {
                case RemoteDeviceEventType.Connected:
                    logEventArgs = new PluginManagerLogEventArgs(deviceName + " connected", PluginLogCategory.General, false);
                    break;

                case RemoteDeviceEventType.Disconnected:
                    logEventArgs = new PluginManagerLogEventArgs(deviceName + " disconnected", PluginLogCategory.General, false);
                    break;

                case RemoteDeviceEventType.ProfileLoaded:
                    break;

                case RemoteDeviceEventType.ProfileClosed:
                    break;
            }

            if (logEventArgs != null)
                NewPluginLogEvent(logEventArgs);

            //inform the plugins of the event
            NotifyPluginsOfNewDeviceEventDelegate newDeviceEventDlgt = new NotifyPluginsOfNewDeviceEventDelegate(NotifyPluginsOfNewDeviceEvent);
            var plugins = GetAllPlugins();

            //async
           newDeviceEventDlgt.BeginInvoke(plugins, deviceEventArgs.RemoteDeviceEventArgs, null, null);
        }

        private IEnumerable<PluginWrapper> GetAllPlugins()
        {
            var list0 = GetPluginList(PluginType.Application);
            var list1 = GetPluginList(PluginType.Hardware);
            var list2 = GetPluginList(PluginType.System);

            return list0.Concat(list1).Concat(list2);
        }

        /// <summary>
        /// Notify our plugins of a new device event from one of our builders
        /// </summary>
        /// <param name="device"></param>
        /// <param name="remDeviceEvent"></param>
        private void NotifyPluginsOfNewDeviceEvent(IEnumerable<PluginWrapper> plugins, RemoteDeviceEventArgs remoteDeviceEventArgs)
        {
            foreach (PluginWrapper wr in plugins)
                wr.Plugin.OnRemoteDeviceEvent(remoteDeviceEventArgs);
        }

        private void NewPluginLogEvent(PluginManagerLogEventArgs logEventArgs)
        {
            if (Monitor.TryEnter(logEventQueue,50))
            {
                //raise the event only if no other events are being currently processed, 
                //otherwise queue the events up

                if (!logEventLock)
                {
                    logEventLock = true;
                    NewLogEventAsync(logEventArgs);
                }
                else  if (logEventQueue.Count < PluginConstants.MAX_QUEUED_EVENTS) //have rope to hang yourself on just in case plugins do something wrong and spam
                    logEventQueue.Enqueue(logEventArgs);

                Monitor.Exit(logEventQueue);
            }
        }

        private void NewLogEventAsync(PluginManagerLogEventArgs logEventArgs)
        {
            InvokeLogEventDelegate newLogEventDlgt = new InvokeLogEventDelegate(newPluginLogEventDelegate);
            newLogEventDlgt.BeginInvoke(logEventArgs, new AsyncCallback(LogEventInvokeCallback), newLogEventDlgt);
        }

        private void LogEventInvokeCallback(IAsyncResult result)
        {
            InvokeLogEventDelegate dlgt = (InvokeLogEventDelegate)result.AsyncState;

            try
            {
                dlgt.EndInvoke(result);
            }
            catch (Exception)
            {
                // a failing log handler must not end the program or stop the log queue
            }

            //process more events if we have them waiting in the queue
            lock (logEventQueue)
            {
                if (logEventQueue.Count > 0)
                {
                    NewLogEventAsync((PluginManagerLogEventArgs)logEventQueue.Dequeue());
                    Monitor.Pulse(logEventQueue);
                }
                else
                    logEventLock = false;
            }
        }

        /// <summary>
        /// Run a plugin command as may come from a command set binding
        /// </summary>
        /// <param name="command"></param>
        public void RunCommand(PluginCommand command, RemoteProfileEventType profileEventType)
        {
            PluginWrapper pluginWrapper = GetPluginWrapper(command.TypeOfPlugin, command.PluginID);

            if (pluginWrapper != null)
            {
                //special case for IR remotes
                //if the plugin is the Phillips remote and this is a key released event
                //we unset the command and run it. That way the IR plugin will be able to 
                //tell when the key is released. Can't do this with a bool on a normal
                //key since the majority of keys are billed as key down
                if (profileEventType == RemoteProfileEventType.KeyReleased)
                {
                    if (pluginWrapper.Plugin.PluginID == 20003)
                    {
                        command.KeyReleased = true;
                        pluginWrapper.RunCommand(command);
                    }
                }
                else
                {
                    command.KeyReleased = false;
                    pluginWrapper.RunCommand(command);
                }
            }
        }

        public void SetData(DataSourceDataWrapper dataWrapper, int dataSinkPluginID, int dataSinkID, PluginType pluginType)
        {
            PluginWrapper wr = GetPluginWrapper(pluginType, dataSinkPluginID);

            if (wr != null)
                wr.SetData(dataWrapper, dataSinkID);
        }

        public void ShowPluginDialog(PluginType type, int pluginID)
        {
            PluginWrapper wr = GetPluginWrapper(type, pluginID);

            if (wr != null)
                wr.Plugin.ShowPluginDialog();
        }

        /// <summary>
        /// Return the corresponding plugin wrapper for the type given
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private PluginWrapper GetPluginWrapper(PluginType type, int pluginID)
        {
            PluginWrapper wr = null;
            List<PluginWrapper> pluginWrappers = null;

            switch (type)
            {
                case PluginType.Application: pluginWrappers = appPlugins; break;
                case PluginType.Hardware: pluginWrappers = hwPlugins; break;
                case PluginType.System: pluginWrappers = sysPlugins; break;
                case PluginType.Other: pluginWrappers = genPlugins; break;
            }

            if (pluginWrappers != null)
                foreach (PluginWrapper pluginWrapper in pluginWrappers)
                    if (pluginWrapper.Plugin.PluginID == pluginID)
                        wr = pluginWrapper;

            return wr;
        }

        /// <summary>
        /// Copy data event args into an object we can transport by value
        /// instead of reference.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private DataSourceDataWrapper CopyDataEventArgs(DataSourceEventArgs args)
        {
            DataSourceDataWrapper dataWrapper = null;

            //new handler for our types
            if (args.DataType == typeof(bool))
                dataWrapper = new DataSourceDataWrapper(args.DataID, args.BooleanData);
            else if (args.DataType == typeof(int))
                dataWrapper = new DataSourceDataWrapper(args.DataID, args.IntegerData);
            else if (args.DataType == typeof(double))
                dataWrapper = new DataSourceDataWrapper(args.DataID, args.DoubleData);
            else if (args.DataType == typeof(List<int>)) //we currently only support list<int> as a list
                dataWrapper = new DataSourceDataWrapper(args.DataID, args.IntegerList == null ? null : new List<int>(args.IntegerList));
            else if (args.DataType == typeof(string))
                dataWrapper = new DataSourceDataWrapper(args.DataID, args.StringData);
            else if (args.DataType == typeof(List<string>)) //we currently only support list<string> as a list
            {
                if (args.StringList != null)
                {
                    List<string> localStringList = new List<string>();

                    foreach (string str in args.StringList)
                        localStringList.Add(String.Copy(str));

                    dataWrapper = new DataSourceDataWrapper(args.DataID, localStringList);
                }
            }
            else if (args.DataType == typeof(Image))
                dataWrapper = new DataSourceDataWrapper(args.DataID, args.ImageData);
            else
                dataWrapper = new DataSourceDataWrapper(args.DataID, args.ObjectData);

            if (dataWrapper != null)
            {
                dataWrapper.PluginID = args.PluginID;

                dataWrapper.RemoteProfileDataSource = args.RemoteProfileDataSource;
                dataWrapper.RemoteProfileName = args.RemoteProfileName;
                dataWrapper.RemoteProfileID = args.RemoteProfileID;
            }

            return dataWrapper;
        }

        /// <summary>
        /// Probe the plugins directory and create a plugin wrapper
        /// for each plugin found.
        /// </summary>
        /// <param name="type"></param>
        private List<PluginWrapper> FindPlugins(PluginType pluginType)
        {
            //start with our root directory for plugins
            string pluginsPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + "\\";
            List<string> dllFiles = new List<string>();
            List<PluginWrapper> wrappers = new List<PluginWrapper>();
            string[] neverAssemblies = { "IVectir.dll", "msvcr90.dll", "msvcm90.dll", "msvcp90.dll",
                                         "Tira2.dll", "btwapi.dll", "mfc80.dll", "mfcm80.dll",
                                        "mfc80u.dll", "mfcm80u.dll","Microsoft.Office.Interop.PowerPoint.dll",
                                        "IVistaVolume.dll", "VistaVolume.dll", "TSTest.dll", "BSTest.dll", "NetworkLib.dll",
                                        "CoreAudio.dll" };

            switch (pluginType)
            {
                case PluginType.Application: pluginsPath += "Plugins\\Application"; break;
                case PluginType.Hardware: pluginsPath += "Plugins\\Hardware"; break;
                case PluginType.System: pluginsPath += "Plugins\\System"; break;
                case PluginType.Other: pluginsPath += "Plugins\\Other"; break;
            }
            pluginsPath = pluginsPath.Replace('\\', Path.DirectorySeparatorChar);

            if (Directory.Exists(pluginsPath))
            {
                foreach (string file in Directory.GetFiles(pluginsPath))
                {
                    FileInfo fi = new FileInfo(file);
                    bool skip = false;

                    //skip never assemblies
                    foreach (string search in neverAssemblies)
                        if (search == fi.Name)
                            skip = true;

                    if (!skip && fi.Extension.Equals(".dll") && file.Length > 0)
                        dllFiles.Add(file);
                }
            }

            //go through the dll directory and identify types date
            foreach (string dllFile in dllFiles)
            {
                Assembly pluginAssembly = null;
                PluginManagerLogEventArgs logEventArgs = null;
                string innerException = null;

                //try to issue the detailed plugin load exceptions
                try
                {
                    pluginAssembly = Assembly.LoadFrom(dllFile);
                }
                catch (BadImageFormatException e)
                {
                    logEventArgs = new PluginManagerLogEventArgs("Plugin BadImageFormatException - " + e.Message, PluginLogCategory.Error, false);

                    if (e.InnerException != null)
                        innerException = e.InnerException.Message;
                }
                catch (FileLoadException e)
                {
                    logEventArgs = new PluginManagerLogEventArgs("Plugin FileLoadException - " + e.Message, PluginLogCategory.Error, false);

                    if (e.InnerException != null)
                        innerException = e.InnerException.Message;
                }
                catch (FileNotFoundException e)
                {
                    logEventArgs = new PluginManagerLogEventArgs(e.Source.ToString() + "Plugin FileNotFoundException - " + e.Message, PluginLogCategory.Error, false);

                    if (e.InnerException != null)
                        innerException = e.InnerException.Message;
                }
                catch (System.Security.SecurityException e)
                {
                    logEventArgs = new PluginManagerLogEventArgs(e.Source.ToString() + "Plugin SecurityException - " + e.Message, PluginLogCategory.Error, false);

                    if (e.InnerException != null)
                        innerException = e.InnerException.Message;
                }
                catch (PathTooLongException e)
                {
                    logEventArgs = new PluginManagerLogEventArgs(e.Source.ToString() + "Plugin PathTooLongException - " + e.Message, PluginLogCategory.Error, false);

                    if (e.InnerException != null)
                        innerException = e.InnerException.Message;
                }

                if (logEventArgs != null)
                    NewPluginLogEvent(logEventArgs);

                if (innerException != null)
                {
                    logEventArgs = new PluginManagerLogEventArgs("Inner exception - " + innerException, PluginLogCategory.Error, false);
                    NewPluginLogEvent(logEventArgs);
                }

                //some assemblies won't load depending on whats installed on the machine so lets weed them out
                bool isValid = true;

                if (pluginAssembly != null)
                {
                    if (pluginAssembly.GetName().Name == "PowerPoint")
                    {
                        RegistryKey key = null;

                        try
                        {
                            key = Registry.ClassesRoot.OpenSubKey("PowerPoint.Application\\CurVer", RegistryKeyPermissionCheck.ReadSubTree);
                            string val = Convert.ToString(key.GetValue(null));

                            if (!val.Contains("PowerPoint.Application."))
                                isValid = false;

                            key.Close();
                        }
                        catch (Exception)
                        {
                            isValid = false;
                        }
                    }
                }
                else
                {
                    isValid = false;
                }

                     if (isValid)
                {
                    //wow, hung on getting types here for an unknown reason in 3.8.3... so lets guard it
                    Type[] types = null;

                    try
                    {
                        types = pluginAssembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        //types whose base can't load here (WPF windows under Mono) are left out, the plugin class still loads
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    catch (Exception)
                    {
                        logEventArgs = new PluginManagerLogEventArgs("Exception getting types for " + pluginAssembly.FullName, PluginLogCategory.Error, false);
                        NewPluginLogEvent(logEventArgs);
                    }

                    if (types != null)
                        foreach (Type type in types)
                        {
                            if (type.IsPublic && !type.IsAbstract)
                            {
                                Type typeInterface = null;

                                try
                                {
                                    typeInterface = type.GetInterface("VectirInterface.IVectir", true);
                                }
                                catch (AmbiguousMatchException e)
                                {
                                    logEventArgs = new PluginManagerLogEventArgs("Plugin AmbiguousMatchException exception - " + e.Message, PluginLogCategory.Error, false);
                                    NewPluginLogEvent(logEventArgs);
                                }

                                if (typeInterface != null)
                                {
                                    IVectir ivectir = null;
                                    PluginWrapper wr = null;

                                    try
                                    {
                                        ivectir = (IVectir)Activator.CreateInstance(pluginAssembly.GetType(type.ToString()));

                                        if (ivectir != null)
                                        {
                                            if (ivectir.TypeOfPlugin == pluginType)
                                            {
                                                wr = new PluginWrapper(ivectir);
                                                wr.savePluginSettingDelegate = new SavePluginSettingDelegate(SaveSettingHandler);
                                                wr.getPluginSettingDelegate = new GetPluginSettingDelegate(GetSettingHandler);
                                                wr.deletePluginSettingDelegate = new DeletePluginSettingDelegate(DeleteSettingHandler);
                                                wr.getProfileNamesDelegate = new RemoteProfile.GetProfileNamesDelegate(GetProfileNamesHandler);
                                                wr.getProfileDetailsDelegate = new RemoteProfile.GetProfileDetailsDelegate(GetProfileDetailsHandler);
                                                wr.getProfileDelegate = new RemoteProfile.GetProfileDelegate(GetProfileHandler);
                                                wr.getProfileDelegateL = new RemoteProfile.GetProfileDelegateL(GetProfileHandlerL);
                                                wr.refreshPluginDatasinkDelegate = new RefreshPluginDatasinkDelegate(RefreshPluginDatasinkHandler);
                                                wr.newEventDelegate = new NewEventDelegate(NewEvent);
                                                wr.dataSourceDelegate = new DataSourceDelegate(NewDataSourceEvent);
                                                wr.pluginLogEventDelegate = new PluginLogEventDelegate(NewPluginLogEvent);
                                                wr.pluginRemoteDeviceEventDelegate = new PluginRemoteDeviceEventDelegate(NewPluginRemoteDeviceEvent);
                                                wr.getMessageTranslationDelegate = new GetMessageTranslationDelegate(GetMessageTranslationHandler);
                                                wrappers.Add(wr);
                                            }
                                        }
                                        else
                                        {
                                            logEventArgs = new PluginManagerLogEventArgs("IVectir null from " + type.ToString(), PluginLogCategory.Error, false);
                                            NewPluginLogEvent(logEventArgs);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        logEventArgs = new PluginManagerLogEventArgs("Plugin instantiaton exception - " + e.Message, PluginLogCategory.Error, false);
                                        NewPluginLogEvent(logEventArgs);
                                    }

                                    try
                                    {
                                        if (ivectir != null)
                                            ivectir.Initialise();
                                    }
                                    catch (Exception e)
                                    {
                                        string pluginName = "unknown";

                                        if (ivectir.PluginName != null)
                                            pluginName = ivectir.PluginName;

                                        logEventArgs = new PluginManagerLogEventArgs("Exception initialising " + pluginName + " plugin - " + e.Message, PluginLogCategory.Error, false);
                                        NewPluginLogEvent(logEventArgs);

                                        if (wr != null)
                                            wrappers.Remove(wr);
                                    }
                                }
                            }
                        }
                }
            }

            return wrappers;
        }

        /// <summary>
        /// Enable all plugins managed by us
        /// </summary>
        public void EnablePlugins()
        {
            if (appPlugins != null)
                foreach (PluginWrapper wr in appPlugins)
                    wr.Plugin.EnablePlugin();

            if (hwPlugins != null)
                foreach (PluginWrapper wr in hwPlugins)
                    wr.Plugin.EnablePlugin();

            if (sysPlugins != null)
                foreach (PluginWrapper wr in sysPlugins)
                    wr.Plugin.EnablePlugin();

            if (genPlugins != null)
                foreach (PluginWrapper wr in genPlugins)
                    wr.Plugin.EnablePlugin();
        }

        /// <summary>
        /// Close all plugins managed by us
        /// </summary>
        public void ClosePlugins(PluginCloseLogDelegate dlgt)
        {
            if (appPlugins != null)
                foreach (PluginWrapper wr in appPlugins)
                {
                    dlgt("Closing " + wr.Plugin.PluginName + " plugin...");
                    wr.Plugin.ClosePlugin();
                }

            if (hwPlugins != null)
                foreach (PluginWrapper wr in hwPlugins)
                {
                    dlgt("Closing " + wr.Plugin.PluginName + " plugin...");
                    wr.Plugin.ClosePlugin();
                }

            if (sysPlugins != null)
                foreach (PluginWrapper wr in sysPlugins)
                {
                    dlgt("Closing " + wr.Plugin.PluginName + " plugin...");
                    wr.Plugin.ClosePlugin();
                }

            if (genPlugins != null)
                foreach (PluginWrapper wr in genPlugins)
                {
                    dlgt("Closing " + wr.Plugin.PluginName + " plugin...");
                    wr.Plugin.ClosePlugin();
                }
        }

        #region Properties

        /// <summary>
        /// Provide callers with access to the plugins
        /// </summary>
        public List<PluginWrapper> ApplicationPlugins { get { return appPlugins; } }
        public List<PluginWrapper> SystemPlugins { get { return sysPlugins; } }
        public List<PluginWrapper> HardwarePlugins { get { return hwPlugins; } }
        public List<PluginWrapper> GeneralPlugins { get { return genPlugins; } }

        /// <summary>
        /// Get list of plugins for a type of plugin
        /// </summary>
        /// <param name="pluginType"></param>
        /// <returns></returns>
        private List<PluginWrapper> GetPluginList(PluginType pluginType)
        {
            List<PluginWrapper> list = null;

            switch (pluginType)
            {
                case PluginType.Application: list = appPlugins; break;
                case PluginType.Hardware: list = hwPlugins; break;
                case PluginType.System: list = sysPlugins; break;
                case PluginType.Other: list = genPlugins; break;
            }

            return list;
        }

        #endregion properties
      
        #region Exception handler
        private void Application_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            string desc = "Vectir plugin exception - " + e.Message;

            if (e.StackTrace != null)
                desc += "\r\nStack trace - " + e.StackTrace;

            if (e.InnerException != null && e.InnerException.Message != null)
                desc += "\r\nInner exception - " + e.InnerException.Message;

            if (e.InnerException != null && e.InnerException.StackTrace != null)
                desc += "\r\nInner exception stack trace - " + e.InnerException.StackTrace;

            if (pluginErrorDelegate != null)
                pluginErrorDelegate(desc);
        }

        private string GetOSInfo()
        {
            OperatingSystem os = System.Environment.OSVersion;
            Version vs = os.Version;

            string operatingSystem = "";

            if (os.Platform == PlatformID.Win32Windows)
                switch (vs.Minor)
                {
                    case 0:
                        operatingSystem = "95";
                        break;
                    case 10:
                        if ((vs.Build & 0xFFFF) == 2222)
                            operatingSystem = "98SE";
                        else
                            operatingSystem = "98";
                        break;
                    case 90:
                        operatingSystem = "Me";
                        break;
                    default:
                        break;
                }
            else if (os.Platform == PlatformID.Win32NT)
            {
                switch (vs.Major)
                {
                    case 3:
                        operatingSystem = "NT 3.51";
                        break;
                    case 4:
                        operatingSystem = "NT 4.0";
                        break;
                    case 5:
                        if (vs.Minor == 0)
                            operatingSystem = "2000";
                        else
                            operatingSystem = "XP";
                        break;
                    case 6:
                        if (vs.Minor == 0)
                            operatingSystem = "Vista";
                        else
                            operatingSystem = "7";
                        break;

                    default:
                        break;
                }
            }

            if (operatingSystem != "")
            {
                operatingSystem = "Windows " + operatingSystem;

                if (os.ServicePack != "")
                    operatingSystem += " " + os.ServicePack;

                operatingSystem += " " + GetOSArchitecture().ToString() + "-bit";
            }

            return operatingSystem;
        }

        private int GetOSArchitecture()
        {
            string pa = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            return ((String.IsNullOrEmpty(pa) || String.Compare(pa, 0, "x86", 0, 3, true) == 0) ? 32 : 64);
        }
        #endregion

    }
}
