/*
 * Sits between one IVectir plugin and the host. The constructor subscribes to the plugin's events
 * and hands the plugin callbacks, and each event or callback is forwarded through a public
 * delegate field that the host assigns, usually with this plugin's ID and name added. In the other
 * direction, RunCommand and SetData pass work to the plugin. Each of these two paths keeps a busy
 * flag and a Queue, both guarded by locking the queue itself. Work arriving while the flag is set
 * waits in arrival order, and the completion callback either starts the next item or clears the
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VectirInterface;
using System.Threading;
using System.Collections;
using System.Windows;
using VectirInterface.RemoteProfiles;
using System.Drawing;

namespace Vectir.Plugins
{
    public partial class PluginWrapper
    {
        #region fields

        /// <summary>
        /// True while a command is running; it is only read or written inside lock(commandQueue),
        /// so the flag and the queue change together.
        /// </summary>
        private bool commandLock = false;
        /// <summary>
        /// True while a data write is in progress; it is guarded by lock(dataSinkQueue) in the same
        /// way.
        /// </summary>
        private bool dataSinkLock = false;
        /// <summary>
        /// Non-generic queues: the command queue holds PluginCommand objects and the data queue
        /// holds DataSourceEventWrapper objects, each cast back on Dequeue.
        /// </summary>
        private Queue commandQueue = new Queue();
        private Queue dataSinkQueue = new Queue();
        /// <summary>
        /// The image most recently passed to plugin.SetImageData. It is kept so it can be disposed
        /// when the next image replaces it, so the plugin must be finished with an image by the
        /// time the following one arrives.
        /// </summary>
        private Image lastDatasinkImage;

        #region delegates
        
        /// <summary>
        /// The host assigns these after construction. The event handlers check for null and drop
        /// the event if the field is unset, but the settings, translation, profile and refresh
        /// handlers call their fields directly, so those must be assigned before the plugin uses
        /// its callbacks.
        /// </summary>
        public NewEventDelegate newEventDelegate;
        public DataSourceDelegate dataSourceDelegate;
        public PluginLogEventDelegate pluginLogEventDelegate;
        public PluginRemoteDeviceEventDelegate pluginRemoteDeviceEventDelegate;
        public SavePluginSettingDelegate savePluginSettingDelegate;
        public GetPluginSettingDelegate getPluginSettingDelegate;
        public DeletePluginSettingDelegate deletePluginSettingDelegate;
        public RefreshPluginDatasinkDelegate refreshPluginDatasinkDelegate;
        public RemoteProfile.GetProfileNamesDelegate getProfileNamesDelegate;
        public RemoteProfile.GetProfileDetailsDelegate getProfileDetailsDelegate;
        public RemoteProfile.GetProfileDelegate getProfileDelegate;
        public RemoteProfile.GetProfileDelegateL getProfileDelegateL;
        public GetMessageTranslationDelegate getMessageTranslationDelegate;

        #endregion

        private IVectir plugin;

        #endregion

        #region constructor
        
        /// <summary>
        /// Event subscriptions come before the try, so events are still relayed even when the
        /// plugin rejects callback binding.
        /// </summary>
        public PluginWrapper(IVectir newPlugin)
        {
            plugin = newPlugin;

            plugin.PluginEvent += new PluginEventHandler(PluginEventHandler);
            plugin.DataSourceEvent += new DataSourceEventHandler(DataSourceEventHandler);
            plugin.PluginLogEvent += new PluginLogEventHandler(PluginLogEventHandler);
            plugin.PluginRemoteDeviceEvent += new PluginRemoteDeviceEventHandler(PluginRemoteDeviceHandler);

            // All bindings share one try block, so the first Bind call that throws skips every
            // binding after it; for example, a throw from BindGetProfileDelegate also leaves
            // GetProfileDelegateL unbound.
            try
            {
                GetSettingDelegate getSettingCallback = new GetSettingDelegate(GetSettingHandler);
                plugin.BindGetSettingDelegate(getSettingCallback);
                SaveSettingDelegate saveSettingCallback = new SaveSettingDelegate(SaveSettingHandler);
                plugin.BindSaveSettingDelegate(saveSettingCallback);
                DeleteSettingDelegate deleteSettingCallback = new DeleteSettingDelegate(DeleteSettingHandler);
                plugin.BindDeleteSettingDelegate(deleteSettingCallback);
                GetMessageTranslationDelegate mtCallback = new GetMessageTranslationDelegate(GetMessageTranslationHandler);
                plugin.BindGetMessageTranslationDelegate(mtCallback);
                RemoteProfile.GetProfileNamesDelegate gpnCallback = new RemoteProfile.GetProfileNamesDelegate(GetProfileNamesHandler);
                plugin.BindGetProfileNamesDelegate(gpnCallback);
                RemoteProfile.GetProfileDetailsDelegate gpdCallback = new RemoteProfile.GetProfileDetailsDelegate(GetProfileDetailsHandler);
                plugin.BindGetProfileDetailsDelegate(gpdCallback);
                RefreshDatasinkDelegate refreshdatasinkCallback = new RefreshDatasinkDelegate(RefreshDatasink);
                plugin.BindRefreshDatasinkDelegate(refreshdatasinkCallback);
                RemoteProfile.GetProfileDelegate gtpCallback = new RemoteProfile.GetProfileDelegate(GetProfileHandler);
                plugin.BindGetProfileDelegate(gtpCallback);
                RemoteProfile.GetProfileDelegateL gtpLCallback = new RemoteProfile.GetProfileDelegateL(GetProfileHandlerL);
                plugin.BindGetProfileDelegateL(gtpLCallback);
            }
            catch (Exception)
            {
                // plugin doesn't support callback, ignore
            }
        }
        #endregion

        #region event handlers
        
        /// <summary>
        /// Attaches this plugin's ID and name to device events; nothing is sent when no delegate is
        /// assigned or e is null.
        /// </summary>
        private void PluginRemoteDeviceHandler(object sender, RemoteDeviceEventArgs e)
        {
            if (pluginRemoteDeviceEventDelegate != null && e != null)
            {
                RemoteDeviceEventWrapper updateWrapper = new RemoteDeviceEventWrapper(e, Plugin.PluginID, Plugin.PluginName);
                pluginRemoteDeviceEventDelegate(updateWrapper);
            }
        }

        private void PluginEventHandler(object sender, PluginEventArgs e)
        {
            // yay! our plugin has said something! let's relay it to the main app
            if (newEventDelegate != null && e != null && e.EventString != null)
            {
                // Only the Standard and RemoteProfile event types are relayed, and events with a
                // null EventString are dropped. RemoteProfile events also carry the profile ID and
                // name, menu names and context-menu positions; any other type is dropped silently.
                if (e.PluginEventType == PluginEventType.Standard)
                    newEventDelegate(new PluginEvent(Plugin.PluginID, e.EventString, Plugin.PluginName, e.PluginEventType));
                else if (e.PluginEventType == PluginEventType.RemoteProfile)
                    newEventDelegate(new PluginEvent(Plugin.PluginID, e.EventString, Plugin.PluginName, e.PluginEventType, e.RemoteProfileID, e.RemoteProfileName,
                        e.ProfileEventType, e.MenuName, e.MenuItemName, e.ContextMenuIndex, e.ContextMenuItemIndex));
            }
        }

        private void DataSourceEventHandler(object sender, DataSourceEventArgs e)
        {
            // yay! our plugin has data! let's relay it up the chain
            if (dataSourceDelegate != null && e != null)
            {
                // Stamps the ID onto the plugin's own args object before relaying, so receivers
                // see this wrapper's plugin ID whatever the plugin put there.
                e.PluginID = plugin.PluginID;
                dataSourceDelegate(e);
            }
        }

        private void PluginLogEventHandler(object sender, PluginLogEventArgs e)
        {
            if (pluginLogEventDelegate != null && e != null)
            {
                // The true flag marks the entry as coming from a plugin; ID and name are set
                // afterwards because the constructor does not take them.
                PluginManagerLogEventArgs newLog = new PluginManagerLogEventArgs(e.Message, e.Category, true);
                newLog.PluginID = Plugin.PluginID;
                newLog.PluginName = Plugin.PluginName;
                pluginLogEventDelegate(newLog);
            }
        }

        /// <summary>
        /// Through these settings callbacks a plugin only reaches keys stored under its own ID,
        /// because the wrapper supplies plugin.PluginID itself.
        /// </summary>
        private string GetSettingHandler(string key)
        {
            return getPluginSettingDelegate(plugin.PluginID, key);
        }

        private bool SaveSettingHandler(string key, string value)
        {
            return savePluginSettingDelegate(plugin.PluginID, key, value);
        }

        private bool DeleteSettingHandler(string key)
        {
            return deletePluginSettingDelegate(plugin.PluginID, key);
        }

        /// <summary>
        /// The data ID comes from the plugin and is paired with this plugin's ID so the host can
        /// locate the sink.
        /// </summary>
        private void RefreshDatasink(int dataID)
        {
            refreshPluginDatasinkDelegate(Plugin.PluginID, dataID);
        }

        /// <summary>
        /// Unlike the settings callbacks, translation and profile lookups pass straight through
        /// without the plugin ID.
        /// </summary>
        private string GetMessageTranslationHandler(string key)
        {
            return getMessageTranslationDelegate(key);
        }

        private List<String> GetProfileNamesHandler()
        {
            return getProfileNamesDelegate();
        }

        private List<ProfileDetails> GetProfileDetailsHandler(RemoteDevice remoteDevice)
        {
            return getProfileDetailsDelegate(remoteDevice);
        }

        private RemoteProfile GetProfileHandler(string profileName, System.Windows.Size screenSize, Version clientVersion)
        {
            return getProfileDelegate(profileName, screenSize, clientVersion);
        }

        private RemoteProfile GetProfileHandlerL(string profileName, System.Windows.Size screenSizePortrait, System.Windows.Size screenSizeLandscape, Version clientVersion)
        {
            return getProfileDelegateL(profileName, screenSizePortrait, screenSizeLandscape, clientVersion);
        }
        #endregion

        #region public methods

        public IVectir Plugin
        {
            get { return plugin; }
        }

        /// <summary>
        /// The check and the set happen under the same lock, so two callers cannot both see the
        /// flag clear. The first command starts at once, and later ones wait in the queue until
        /// AfterCommandCallback takes them.
        /// </summary>
        public void RunCommand(PluginCommand command)
        {
            lock (commandQueue)
            {
                if (!commandLock)
                {
                    commandLock = true;
                    RunCommandAsync(command);
                }
                else
                    commandQueue.Enqueue(command);
            }
        }

        private delegate bool RunStandardCommandDelegate(int commandID);

        /// <summary>
        /// Expects AsyncState to be the delegate that was begun, because EndInvoke must be called
        /// on that same instance. The bool result is then passed on to AfterCommandCallback.
        /// </summary>
        private void StandardCommandCallback(IAsyncResult result)
        {
            RunStandardCommandDelegate asyncOperation = (RunStandardCommandDelegate)result.AsyncState;

            bool results = asyncOperation.EndInvoke(result);

            AfterCommandCallback(results);
        }
        
        private delegate bool RunExtendedCommandDelegate(int commandID, List<CommandPayload> payload);

        private void ExtendedCommandCallback(IAsyncResult result)
        {
            RunExtendedCommandDelegate asyncOperation = (RunExtendedCommandDelegate)result.AsyncState;

            bool results = asyncOperation.EndInvoke(result);

            AfterCommandCallback(results);
        }

        /// <summary>
        /// Runs on the completion thread. It starts the oldest queued command while keeping
        /// commandLock set, or clears the flag when the queue is empty so the next RunCommand
        /// starts directly.
        /// </summary>
        private void AfterCommandCallback(bool result)
        {
            // item should have been removed from the queue already, just need to launch another one
            lock (commandQueue)
            {
                if (commandQueue.Count > 0)
                {
                    RunCommandAsync((PluginCommand)commandQueue.Dequeue());
                    Monitor.Pulse(commandQueue);
                }
                else
                    commandLock = false;
            }
        }

        /// <summary>
        /// Uses the same queueing scheme as RunCommand: the value is paired with the target sink
        /// ID, and writes reach the plugin one at a time in arrival order.
        /// </summary>
        public void SetData(DataSourceDataWrapper dataSourceWrapper, int dataSinkID)
        {
            DataSourceEventWrapper eventWrapper = new DataSourceEventWrapper(dataSourceWrapper, dataSinkID);

            lock (dataSinkQueue)
            {
                if (!dataSinkLock)
                {
                    dataSinkLock = true;
                    SetDataAsync(eventWrapper);
                }
                else
                    dataSinkQueue.Enqueue(eventWrapper);
            }
        }

        private delegate bool SetDataAsyncDelegate(DataSourceEventWrapper dataEventWrapper);

        /// <summary>
        /// BeginInvoke runs SetDataHandler on a thread-pool thread and passes the delegate itself
        /// as state, so SetDataCallback can call EndInvoke on it.
        /// </summary>
        private void SetDataAsync(DataSourceEventWrapper dataEventWrapper)
        {
            SetDataAsyncDelegate asyncOperation = SetDataHandler;

            asyncOperation.BeginInvoke(dataEventWrapper, SetDataCallback, asyncOperation);
        }

        /// <summary>
        /// Checks DataType in a fixed order and the first match wins. ObjectData is used only when
        /// no listed type matches and it is non-null; otherwise false is returned.
        /// </summary>
        private bool SetDataHandler(DataSourceEventWrapper dataEventWrapper)
        {
            bool response = false;

            if (dataEventWrapper.DataWrapper.DataType == typeof(bool))
                response = plugin.SetBooleanData(dataEventWrapper.DataSinkID, dataEventWrapper.DataWrapper.BooleanData);
            else if (dataEventWrapper.DataWrapper.DataType == typeof(int))
                response = plugin.SetIntegerData(dataEventWrapper.DataSinkID, dataEventWrapper.DataWrapper.IntegerData);
            else if (dataEventWrapper.DataWrapper.DataType == typeof(List<int>))
                response = plugin.SetIntegerList(dataEventWrapper.DataSinkID, dataEventWrapper.DataWrapper.IntegerList);
            else if (dataEventWrapper.DataWrapper.DataType == typeof(string))
                response = plugin.SetStringData(dataEventWrapper.DataSinkID, dataEventWrapper.DataWrapper.StringData);
            else if (dataEventWrapper.DataWrapper.DataType == typeof(List<string>))
                response = plugin.SetStringList(dataEventWrapper.DataSinkID, dataEventWrapper.DataWrapper.StringList);
            else if (dataEventWrapper.DataWrapper.DataType == typeof(Image))
            {
                // Passing the image's own width and height gives a same-size copy. For 640x480,
                // newHeight = 480*640/640 = 480, which is not above 480, so a 640x480 thumbnail is
                // made and the plugin receives that new image rather than the caller's.
                Image newDatasinkImage = ResizeImage(dataEventWrapper.DataWrapper.ImageData, dataEventWrapper.DataWrapper.ImageData.Width, dataEventWrapper.DataWrapper.ImageData.Height);     

                response = plugin.SetImageData(dataEventWrapper.DataSinkID, newDatasinkImage);

                // The previous copy is disposed only after the new one has been handed to the
                // plugin, so each image is freed one call late.
                if (lastDatasinkImage != null)
                    lastDatasinkImage.Dispose();

                lastDatasinkImage = newDatasinkImage;
            }
            else if (dataEventWrapper.DataWrapper.ObjectData != null)
                response = plugin.SetObjectData(dataEventWrapper.DataSinkID, dataEventWrapper.DataWrapper.ObjectData);

            return response;
        }

        /// <summary>
        /// Scales to newWidth while keeping the aspect ratio, and fits to maxHeight if that height
        /// would be too tall. Example: 800x600 to width 400 with a maximum of 200 gives newHeight =
        /// 600*400/800 = 300 &gt; 200, so newWidth = 800*200/600 = 266 after integer truncation and
        /// newHeight = 200.
        /// </summary>
        private static Image ResizeImage(Image originalImage, int newWidth, int maxHeight)
        {
            //resize image

                originalImage.RotateFlip(RotateFlipType.Rotate180FlipNone);

                originalImage.RotateFlip(RotateFlipType.Rotate180FlipNone);

            // The multiplication is done before the division, so truncation happens only once, at
            // the end.
            int newHeight = originalImage.Height * newWidth / originalImage.Width;
            if (newHeight > maxHeight)
            {
                // Shrink width instead
                newWidth = originalImage.Width * maxHeight / originalImage.Height;
                newHeight = maxHeight;
            }

            // GetThumbnailImage returns a new Image and needs no abort callback here; the caller
            // owns the result and must dispose it.
            System.Drawing.Image resized_image = originalImage.GetThumbnailImage(newWidth, newHeight, null, IntPtr.Zero);
            return resized_image;
        }

        /// <summary>
        /// Matches AfterCommandCallback for data writes: after collecting the result it starts the
        /// next queued write while keeping dataSinkLock set, or clears the flag when nothing is
        /// waiting.
        /// </summary>
        private void SetDataCallback(IAsyncResult result)
        {
            SetDataAsyncDelegate asyncOperation = (SetDataAsyncDelegate)result.AsyncState;

            // EndInvoke completes the asynchronous call and rethrows any exception that
            // SetDataHandler threw.
            bool results = asyncOperation.EndInvoke(result);

            lock (dataSinkQueue)
            {
                if (dataSinkQueue.Count > 0)
                {
                    SetDataAsync((DataSourceEventWrapper)dataSinkQueue.Dequeue());
                    Monitor.Pulse(dataSinkQueue);
                }
                else
                    dataSinkLock = false;
            }
        }

        #endregion
    }
}
