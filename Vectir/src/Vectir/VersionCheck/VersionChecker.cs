/*
 * Looks for newer releases of the desktop application and its two mobile clients by reading a
 * version-info XML feed on a background thread, then asks the user on the UI thread and can
 * download a new desktop installer. CheckVersion starts VersionCheckWorker. The worker gets an
 * ordered list from GetLatestVersionInfo and passes it through the dispatcher to
 * IsNewVersionAvailable, which shows the dialog and may call DownloadNewVersion. The worker then
 * polls the static download flag, which the WebClient completion and cancel handlers clear, and on
 * success has PrepareInstallerOnExit run the installer at application exit. SetMobileBtVersion and
 * SetMobileWiFiVersion must be called before CheckVersion for the mobile comparisons to happen,
 * and StopThread works with StopNow through two reset events.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Threading;
using Vectir.ControlLib.Controls;
using Vectir.Logs;

namespace Vectir.VersionCheck
{
    /// <summary>
    /// Automatically checks for a new version of Vectir
    /// </summary>
    public class VersionChecker
    {
        #region Members
        /// <summary>
        /// Replaced on each CheckVersion that starts a run. CheckVersion and StopThread use IsAlive
        /// on it to tell whether a check is still running.
        /// </summary>
        Thread versionCheckerThread;

        /// <summary>
        /// Set by StopThread and reset by CheckVersion before each start. The worker polls it with
        /// a zero timeout through StopNow.
        /// </summary>
        readonly ManualResetEvent manualResetEvent_Stop;
        /// <summary>
        /// Set by StopNow when the worker sees a stop request. StopThread waits on it as the
        /// worker's acknowledgement.
        /// </summary>
        readonly ManualResetEvent cancelDownloadEvent;
        /// <summary>
        /// Created on the UI thread in DownloadNewVersion but cancelled from either the cancel
        /// button or the worker thread, so both threads use it.
        /// </summary>
        WebClient webClient;
        /// <summary>
        /// Set to null after a failed or cancelled download, so the progress handler checks it
        /// before use.
        /// </summary>
        DownloadWindow downloader;

        /// <summary>
        /// Full path of the downloaded installer inside a newly created random temp folder.
        /// Application_Exit starts this path and deletes it if starting fails.
        /// </summary>
        string tempFileName;

        /// <summary>
        /// Only the completion handler sets this to true, and only after a download that was
        /// neither cancelled nor failed. The worker reads it once the poll loop ends to decide
        /// whether to prepare the installer.
        /// </summary>
        bool downloadSuccessful;

        /// <summary>
        /// These local version strings go through Version.TryParse later, so null or unparseable
        /// values mean no mobile update is ever reported.
        /// </summary>
        string localMobileBtVersion;
        string onlineMobileBtVersionInfoUrl;
        string localWifiVersion;
        string onlineMobileWifiVersionInfoUrl;

        /// <summary>
        /// True means automatic mode: a mobile version already stored as skipped does not open the
        /// dialog, and "up to date" or error messages are only logged rather than shown.
        /// </summary>
        bool autoDownloadInstaller;
        /// <summary>
        /// Both flags stay false until the matching Set method is called. Nothing in this class
        /// turns them off again.
        /// </summary>
        bool shouldCheckForMobileBTVersion;
        bool shouldCheckForMobileWifiVersion;

        /// <summary>
        /// This flag is static, so it is shared by every instance and is what IsDownloadActive
        /// reports. The worker sets it from the dialog result. The cancel callback or the
        /// completion handler clears it, which ends the worker's poll loop.
        /// </summary>
        static bool isDownloadingVersion;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes the VersionChecker
        /// </summary>
        public VersionChecker()
        {
            //create our events
            manualResetEvent_Stop = new ManualResetEvent(false);
            cancelDownloadEvent = new ManualResetEvent(false);

            localMobileBtVersion = null;
            onlineMobileBtVersionInfoUrl = null;
            localWifiVersion = null;
            onlineMobileWifiVersionInfoUrl = null;

            // Mobile comparisons stay off until SetMobileBtVersion or SetMobileWiFiVersion
            // supplies a local version.
            shouldCheckForMobileBTVersion = false;
            shouldCheckForMobileWifiVersion = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks for a new version of Vectir
        /// </summary>
        /// <param name="autoDownload">True to have the VersionChecker to auto-download new version; false to prompt the user whether they want to download the new version</param>
        public void CheckVersion(bool autoDownload)
        {
            // Stored before the running-thread check, so a second call made while a check is
            // running still changes the mode that the running worker reads later.
            autoDownloadInstaller = autoDownload;
            downloadSuccessful = false;

            // Only one worker runs at a time. A call made during a check returns without a
            // message.
            if (versionCheckerThread != null && versionCheckerThread.IsAlive)
            {
                //a check is already running
                return;
            }

            // The worker sends every dialog and message through Application.Current.Dispatcher, so
            // without a running WPF application no check is started and the reason is only logged.
            if (null == Application.Current)
            {
                Logger.WriteEntry("Cannot start the version check: no application is running.", LogCategory.General);
                return;
            }

            if (null == Application.Current.Dispatcher)
            {
                Logger.WriteEntry("Cannot start the version check: the application has no dispatcher.", LogCategory.General);
                return;
            }

            //create our worker thread
            versionCheckerThread = new Thread(new ThreadStart(VersionCheckWorker));

            //start our version check thread!
            manualResetEvent_Stop.Reset();
            // Both events are reset before Start so that a stop signalled during an earlier run
            // cannot cancel the new download at once.
            cancelDownloadEvent.Reset();
            versionCheckerThread.Start();
        }

        /// <summary>
        /// Gets a value representing whether the version checker is current downloading a new version
        /// </summary>
        public static bool IsDownloadActive
        {
            get
            {
                // The read takes no lock, and the worker thread or the UI thread can change the
                // value at any moment.
                return isDownloadingVersion;
            }
        }

        /// <summary>
        /// Sets the mobile BT version
        /// </summary>
        /// <param name="localMobileBTVersion">The mobile BT version</param>
        /// <param name="onlineMobileBTVersionInfoUrl">The URL of the mobile BT version info file</param>
        public void SetMobileBtVersion(string localMobileBTVersion, string onlineMobileBTVersionInfoUrl)
        {
            localMobileBtVersion = localMobileBTVersion;
            onlineMobileBtVersionInfoUrl = onlineMobileBTVersionInfoUrl;
            // Turns on the Bluetooth comparison in IsNewVersionAvailable. It has effect only if
            // called before the worker reaches that comparison.
            shouldCheckForMobileBTVersion = true;
        }

        /// <summary>
        /// Sets the mobile Wi-Fi version
        /// </summary>
        /// <param name="localMobileWifiVersion">The mobile Wi-Fi version</param>
        /// <param name="onlineMobileWifiVersionInfoUrl">The URL of the mobile Wi-Fi version info file</param>
        public void SetMobileWiFiVersion(string localMobileWifiVersion, string onlineMobileWifiVersionInfoUrl)
        {
            localWifiVersion = localMobileWifiVersion;
            this.onlineMobileWifiVersionInfoUrl = onlineMobileWifiVersionInfoUrl;
            // Turns on the Wi-Fi comparison in the same way as the Bluetooth setter.
            shouldCheckForMobileWifiVersion = true;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Downloads the new version of Vectir
        /// </summary>
        /// <param name="url">The url to the new version of Vectir</param>
        /// <param name="newVersion">The new version number as a string</param>
        private void DownloadNewVersion(string url, string newVersion)
        {
            //downloading a new version...
            webClient = new WebClient();

            // Runs on the UI thread, because IsNewVersionAvailable calls it through the
            // dispatcher. A malformed URL throws here, before any folder or window is created.
            Uri address = new Uri(url);
            //a new folder of a random name, so no file put there beforehand is run as the installer
            tempFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "VectirSetup.exe");
            // The combined path is temp path, then the random folder name, then the fixed file
            // name. The random folder does not exist yet and is created here, so the WebClient can
            // write the file into it.
            Directory.CreateDirectory(Path.GetDirectoryName(tempFileName));

            //create the DownloadWindow
            downloader = new DownloadWindow();

            // The cancel button of the progress window is routed to
            // downloader_ClickCancelCallback, which cancels the WebClient and clears the download
            // flag.
            DownloadWindow.DownloadCancelledDelegate cancelCallBackReference = new DownloadWindow.DownloadCancelledDelegate(downloader_ClickCancelCallback);
            downloader.BindDownloadCancelledDelegate(cancelCallBackReference);

            downloader.SetDownloadMessage("Downloading Vectir " + newVersion);
            downloader.SetProgressText("");
            downloader.SetProgress(0);
            // Show is not modal, so this method returns right after starting the download.
            // Progress and completion arrive later through the WebClient events.
            downloader.Show();

            // Handlers are attached before DownloadFileAsync so that no progress or completion
            // event is missed. Because the download starts on the UI thread, WebClient raises
            // these events through that thread's synchronization context.
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(Client_DownloadFileCompleted);
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(Client_DownloadProgressChanged);

            // Returns at once. The file is written in the background to tempFileName.
            webClient.DownloadFileAsync(address, tempFileName);
        }

        /// <summary>
        /// Called when the user presses cancel in the progress window.
        /// </summary>
        private void downloader_ClickCancelCallback()
        {
            if (null != webClient)
            {
                // CancelAsync makes the completion handler run later with Cancelled set. That
                // handler closes the window and shows the warning.
                webClient.CancelAsync();
            }

            // Cleared right away, so the worker's poll loop can end before the completion event
            // has run. downloadSuccessful stays false unless that handler later reports success.
            isDownloadingVersion = false;
        }

        /// <summary>
        /// Runs on the UI thread when the download ends for any reason.
        /// </summary>
        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Failure and cancellation share the cleanup: the flag is cleared so the worker stops
            // polling, and the progress window is closed and released.
            if (e.Cancelled || null != e.Error)
            {
                downloadSuccessful = false;
                isDownloadingVersion = false;
                if (null != downloader)
                {
                    downloader.Close();
                    downloader = null;
                }
            }

            // Cancellation is checked before the error, so a download that is both cancelled and
            // faulted shows only the cancel warning.
            if (e.Cancelled)
            {
                VectirMessageBoxes.ShowWarning("The download was cancelled.");
                return;
            }

            if (null != e.Error)
            {
                VectirMessageBoxes.ShowWarning("Download failed: " + e.Error.Message);
                return;
            }

            // On success the progress window stays open at 100 percent with a preparing message.
            // The worker then runs PrepareInstallerOnExit.
            downloader.SetProgress(100);
            downloader.SetDownloadMessage("Preparing installer...");
            // downloadSuccessful is set before isDownloadingVersion is cleared, so when the worker
            // leaves its poll loop it already sees the success.
            downloadSuccessful = true;
            isDownloadingVersion = false;
        }

        /// <summary>
        /// The null check covers progress events that arrive after a failure has closed and
        /// released the window.
        /// </summary>
        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (null != downloader)
            {
                downloader.SetProgress(e.ProgressPercentage);
                // Example: after 2048 of 10240 bytes the text reads "2048 of 10240 bytes". When
                // the server sends no length, WebClient reports -1 as the total.
                downloader.SetProgressText(e.BytesReceived.ToString() + " of " + e.TotalBytesToReceive.ToString() + " bytes");
            }
        }

        /// <summary>
        /// Gets the latest version information
        /// </summary>
        /// <returns>A list of version information</returns>
        private List<VectirVersionInfo> GetLatestVersionInfo()
        {
            // Records how far the method got, for the outer catch.
            int step = 0;

            // The order in this list is fixed: index 0 is the desktop entry, 1 is Bluetooth, 2 is
            // Wi-Fi. A later entry is added only if all earlier ones were added, and
            // VersionCheckWorker relies on these positions.
            List<VectirVersionInfo> returnList = new List<VectirVersionInfo>();

            try
            {
                //temporary variables...
                Version onlineVectirVersion = null;
                string onlineVectirReleaseType = null;
                string onlineVectirDownloadUrl = null;
                List<string> onlineVectirReleaseNotes = new List<string>();

                Version onlineMobileBtVersion = null;
                string onlineMobileBtReleaseType = null;
                string onlineMobileBtDownloadUrl = null;
                string onlineMobileBtSourceUrl = null;
                List<string> onlineMobileBtReleaseNotes = new List<string>();

                Version onlineMobileWiFiVersion = null;
                string onlineMobileWiFiReleaseType = null;
                string onlineMobileWiFiDownloadUrl = null;
                string onlineMobileWiFiSourceUrl = null;
                List<string> onlineMobileWiFiReleaseNotes = new List<string>();

                // Any network, XML or version-format error in this block is swallowed. Values read
                // before the error are kept and still turned into entries below.
                try
                {
                    // Uses the URL from the application settings, and the built-in address only
                    // when that setting returns null.
                    string onlineVectirVersionInfoUrl = Vectir.Settings.SettingsManager.GetApplicationSetting(Vectir.Settings.SettingsManager.SETTING_VERSION_INFO_URL) ?? "http://localhost:8080/files/setup/VectirSetupVersion.xml";
                    // XmlTextReader treats the string as a URL and fetches the document on the
                    // first read, so network errors show up at MoveToContent or Read.
                    XmlTextReader reader = new XmlTextReader(onlineVectirVersionInfoUrl);

                    step = 1;
                    if (null != reader)
                    {
                        // DTDs in the feed are skipped instead of processed.
                        reader.DtdProcessing = DtdProcessing.Ignore;

                        //bring the reader to the correct position
                        reader.MoveToContent();

                        //temp variables
                        string currentElement = "";
                        string previousElement = "";

                        step = 2;
                        // Nothing is parsed unless the root element is named Versions. In that
                        // case every value stays null and the returned list is empty.
                        if (XmlNodeType.Element == reader.NodeType && reader.Name == "Versions")
                        {
                            //we will read until there is no content (end of file shouldn't reached before the EndElement)
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    // Shifting the name lets the ReleaseNotes case know which
                                    // element enclosed the notes block, and so which release the
                                    // notes belong to.
                                    previousElement = currentElement;
                                    currentElement = reader.Name;
                                }
                                else if (reader.NodeType == XmlNodeType.Text && reader.HasValue)
                                {
                                    switch (currentElement)
                                    {
                                        case "MajorMinor":
                                            // Version needs at least two parts: "3.2" parses,
                                            // while "3" or "abc" throws. The exception lands in
                                            // the catch above, which ends the parse at this point.
                                            onlineVectirVersion = new Version(reader.Value);
                                            break;

                                        case "ReleaseType":
                                            onlineVectirReleaseType = reader.Value;
                                            break;

                                        case "DownloadUrl":
                                            onlineVectirDownloadUrl = reader.Value;
                                            break;

                                        case "ReleaseNotes":
                                            {
                                                // Example: for <ul><ReleaseNotes>Fix
                                                // A</ReleaseNotes><ReleaseNotes>Fix
                                                // B</ReleaseNotes></ul> the first text arrives with
                                                // previousElement "ul". This loop then collects "Fix
                                                // A" and "Fix B" and stops at the end tag named ul,
                                                // because text nodes have an empty Name. The outer
                                                // loop continues after that tag.
                                                if (previousElement == "ul")
                                                {
                                                    while (reader.Name != "ul")
                                                    {
                                                        if (reader.NodeType == XmlNodeType.Text && reader.HasValue)
                                                        {
                                                            onlineVectirReleaseNotes.Add(reader.Value);
                                                        }
                                                        reader.Read();
                                                    }
                                                }

                                                // The same collection applies to notes that follow a
                                                // MobileBtFiles element. Reading stops at the next
                                                // node named MobileBtFiles, normally its end tag.
                                                if (previousElement == "MobileBtFiles")
                                                {
                                                    while (reader.Name != "MobileBtFiles")
                                                    {
                                                        if (reader.NodeType == XmlNodeType.Text && reader.HasValue)
                                                        {
                                                            onlineMobileBtReleaseNotes.Add(reader.Value);
                                                        }
                                                        reader.Read();
                                                    }
                                                }

                                                // The same collection applies to Wi-Fi notes, up to
                                                // the next node named MobileWifiFile.
                                                if (previousElement == "MobileWifiFile")
                                                {
                                                    while (reader.Name != "MobileWifiFile")
                                                    {
                                                        if (reader.NodeType == XmlNodeType.Text && reader.HasValue)
                                                        {
                                                            onlineMobileWiFiReleaseNotes.Add(reader.Value);
                                                        }
                                                        reader.Read();
                                                    }
                                                }
                                            }
                                            break;

                                        case "MobileBle":
                                            // In this feed the MobileBle element carries the
                                            // Bluetooth client version.
                                            onlineMobileBtVersion = new Version(reader.Value);
                                            break;

                                        case "MobileBtReleaseType":
                                            onlineMobileBtReleaseType = reader.Value;
                                            break;

                                        case "MobileBtDownloadUrl":
                                            onlineMobileBtDownloadUrl = reader.Value;
                                            break;

                                        case "MobileBtSourceUrl":
                                            onlineMobileBtSourceUrl = reader.Value;
                                            break;

                                        case "MobileWifi":
                                            onlineMobileWiFiVersion = new Version(reader.Value);
                                            break;

                                        case "MobileWifiReleaseType":
                                            onlineMobileWiFiReleaseType = reader.Value;
                                            break;

                                        case "MobileWifiDownloadUrl":
                                            onlineMobileWiFiDownloadUrl = reader.Value;
                                            break;

                                        case "MobileWifiSourceUrl":
                                            onlineMobileWiFiSourceUrl = reader.Value;
                                            break;
                                    }
                                }
                            }
                        }
                        reader.Close();
                    }
                }
                catch (Exception)
                {
                }

                // From here the collected values are turned into list entries.
                step = 3;

                //process the Vectir info
                if (onlineVectirVersion != null && onlineVectirReleaseType != null && onlineVectirDownloadUrl != null)
                {
                    // An unrecognised ReleaseType string leaves the desktop entry as Alpha, while
                    // the mobile entries below default to GA. For example, "Stable" gives Alpha
                    // here and GA for a mobile entry.
                    ReleaseType releaseTypeEnum = ReleaseType.Alpha;
                    switch (onlineVectirReleaseType)
                    {
                        case "Alpha":
                            releaseTypeEnum = ReleaseType.Alpha;
                            break;

                        case "Beta":
                            releaseTypeEnum = ReleaseType.Beta;
                            break;

                        case "RC":
                            releaseTypeEnum = ReleaseType.RC;
                            break;

                        case "GA":
                            releaseTypeEnum = ReleaseType.GA;
                            break;
                    }

                    step = 4;

                    // The last argument is null because the desktop entry has no source URL.
                    VectirVersionInfo versionBundle = new VectirVersionInfo(onlineVectirVersion, releaseTypeEnum, onlineVectirReleaseNotes, onlineVectirDownloadUrl, null);

                    returnList.Add(versionBundle);
                }

                // A count of 1 means the desktop entry was added, so the Bluetooth entry is
                // considered only when the desktop one exists.
                if (returnList.Count == 1)
                {
                    step = 5;

                    //If only the version info is there, we will not bundle further
                    if (onlineMobileBtVersion != null && onlineMobileBtReleaseType != null && onlineMobileBtDownloadUrl != null && onlineMobileBtSourceUrl != null)
                    {
                        step = 6;

                        //process the mobile BT info
                        ReleaseType mobileBtReleaseTypeEnum = ReleaseType.GA;
                        switch (onlineMobileBtReleaseType)
                        {
                            case "Alpha":
                                mobileBtReleaseTypeEnum = ReleaseType.Alpha;
                                break;

                            case "Beta":
                                mobileBtReleaseTypeEnum = ReleaseType.Beta;
                                break;

                            case "RC":
                                mobileBtReleaseTypeEnum = ReleaseType.RC;
                                break;

                            case "GA":
                                mobileBtReleaseTypeEnum = ReleaseType.GA;
                                break;
                        }

                        VectirVersionInfo mobileBtVersionBundle = new VectirVersionInfo(onlineMobileBtVersion, mobileBtReleaseTypeEnum, onlineMobileBtReleaseNotes, onlineMobileBtDownloadUrl, onlineMobileBtSourceUrl);

                        returnList.Add(mobileBtVersionBundle);
                    }
                }

                // A count of 2 means the desktop and Bluetooth entries were both added. A feed
                // with complete Wi-Fi data but incomplete Bluetooth data therefore returns no
                // Wi-Fi entry.
                if (returnList.Count == 2)
                {
                    step = 7;

                    //If only the version and mobile bt info are there, we will not bundle further
                    if (onlineMobileWiFiVersion != null && onlineMobileWiFiReleaseType != null && onlineMobileWiFiDownloadUrl != null && onlineMobileWiFiSourceUrl != null)
                    {
                        step = 8;

                        //process the mobile WiFi info
                        ReleaseType mobileWiFiReleaseTypeEnum = ReleaseType.GA;
                        switch (onlineMobileWiFiReleaseType)
                        {
                            case "Alpha":
                                mobileWiFiReleaseTypeEnum = ReleaseType.Alpha;
                                break;

                            case "Beta":
                                mobileWiFiReleaseTypeEnum = ReleaseType.Beta;
                                break;

                            case "RC":
                                mobileWiFiReleaseTypeEnum = ReleaseType.RC;
                                break;

                            case "GA":
                                mobileWiFiReleaseTypeEnum = ReleaseType.GA;
                                break;
                        }

                        step = 9;

                        VectirVersionInfo mobileWiFiVersionBundle = new VectirVersionInfo(onlineMobileWiFiVersion, mobileWiFiReleaseTypeEnum, onlineMobileWiFiReleaseNotes, onlineMobileWiFiDownloadUrl, onlineMobileWiFiSourceUrl);

                        returnList.Add(mobileWiFiVersionBundle);
                    }
                }
            }
            catch (Exception)
            {
                try
                {
                    string xmlMessage = string.Concat("Exception in GetLatestVersionInfo at step ", step.ToString(), ".");
                    XmlTextReader reader = new XmlTextReader(xmlMessage);
                    if (null != reader)
                    {
                        reader.DtdProcessing = DtdProcessing.Ignore;
                        reader.MoveToContent();
                    }
                }
                catch (Exception)
                { }
            }
            // Never returns null. An empty list means the feed could not be read or had no
            // complete desktop entry.
            return returnList;
        }

        /// <summary>
        /// Runs the VersionChecker thread
        /// </summary>
        private void VersionCheckWorker()
        {
            // The feed is fetched and parsed here on the worker thread, so the UI stays responsive
            // while the network is slow.
            List<VectirVersionInfo> versionInfos = GetLatestVersionInfo();
            int index = 0;
            try
            {
                // Get the different versions
                VectirVersionInfo vectirVersionInfo = null;
                VectirVersionInfo mobileBtVersionInfo = null;
                VectirVersionInfo mobileWiFiVersionInfo = null;

                // The first entry is always the desktop one whenever the list is not empty, so the
                // condition below holds exactly when the list has at least one entry.
                if (versionInfos.Count > 0)
                {

                    index = 1;

                    //the first one is the Vectir version info
                    vectirVersionInfo = versionInfos[0];

                    // A count of 1 leaves both mobile entries null. IsNewVersionAvailable treats
                    // null entries as having no update.
                    if (versionInfos.Count == 2)
                    {

                        //the second one is the mobile BT info
                        mobileBtVersionInfo = versionInfos[1];
                    }
                    else if (versionInfos.Count == 3)
                    {
                        index = 2;
                        //the second one is the mobile BT info
                        mobileBtVersionInfo = versionInfos[1];

                        //the third one should be the mobile WiFi info
                        mobileWiFiVersionInfo = versionInfos[2];
                    }
                }
                if (vectirVersionInfo != null || mobileBtVersionInfo != null || mobileWiFiVersionInfo != null)
                {
                    index = 3;

                    //do a compare of the returned versions to the local version
                    VersionFilterDelegate newVersionDelegate = new VersionFilterDelegate(IsNewVersionAvailable);

                    //execute the delegate using the main UI thread's dispatcher with a normal priority
                    isDownloadingVersion = false;
                    index = 300;
                    // These branches only record in index which object is missing. Execution then
                    // goes on to the Invoke below.
                    if (null == Application.Current)
                    {
                        index = 301;
                    }
                    else if (null == Application.Current.Dispatcher)
                    {
                        index = 302;
                    }
                    // Invoke blocks this worker until IsNewVersionAvailable returns on the UI
                    // thread, including the whole time the modal dialog is open. The result is
                    // true only when a desktop download was started.
                    isDownloadingVersion = (bool)Application.Current.Dispatcher.Invoke(
                            DispatcherPriority.Normal,
                            newVersionDelegate,
                            vectirVersionInfo,
                            mobileBtVersionInfo,
                            mobileWiFiVersionInfo);

                    index = 31;
                    bool acknowledgedDownloadCancel = false;
                    // Polls every 100 ms until the cancel callback or the completion handler
                    // clears the static flag.
                    while (isDownloadingVersion)
                    {
                        index = 32;
                        //check whether someone told us to stop or not...
                        if (true == StopNow() && null != webClient)
                        {
                            index = 33;
                            // The acknowledged flag makes CancelAsync run only once, however many
                            // passes the loop makes after the stop.
                            if (acknowledgedDownloadCancel == false)
                            {
                                index = 34;
                                //if so, abort the download transaction
                                webClient.CancelAsync();
                                acknowledgedDownloadCancel = true;
                            }
                        }
                        Thread.Sleep(100);
                    }

                    // The installer is prepared only after a successful download. This runs
                    // through the dispatcher because it uses Application.Current.Exit and
                    // MainWindow on the UI thread.
                    if (downloadSuccessful == true && tempFileName != null)
                    {
                        index = 35;
                        RegistryUpdateDelegate runInstallerDelegate = new RegistryUpdateDelegate(PrepareInstallerOnExit);
                        index = 36;
                        Application.Current.Dispatcher.Invoke(
                            DispatcherPriority.Normal,
                            runInstallerDelegate);
                    }
                }
                else
                {
                    // Reached when the list is empty, meaning the feed was unreachable, unreadable
                    // or had no complete desktop entry.
                    index = 4;
                    string errorMessage = "Something went wrong with the version checker.";
                    Logger.WriteEntry(errorMessage, LogCategory.General);
                    // In automatic mode the failure is only logged. A check the user asked for
                    // also shows a warning box on the UI thread.
                    if (!autoDownloadInstaller)
                    {
                        index = 5;
                        //we are prompting the user if they want to download the new version when it's available..., so show them a message box...
                        ShowMessageDelegate errCallBackRef = new ShowMessageDelegate(ShowErrorMessage);
                        Application.Current.Dispatcher.Invoke(
                            DispatcherPriority.Normal,
                            errCallBackRef,
                            errorMessage);
                    }
                }
            }
            catch (Exception)
            {
                try
                {
                    string xmlMessage = "Exception in VersionCheckWorker at step " + index.ToString() + ".";
                    XmlTextReader reader = new XmlTextReader(xmlMessage);
                    if (null != reader)
                    {
                        reader.DtdProcessing = DtdProcessing.Ignore;
                        reader.MoveToContent();
                    }
                }
                catch (Exception)
                { }
            }
        }

        private void ShowErrorMessage(string message)
        {
            VectirMessageBoxes.ShowWarning(message);
        }

        /// <summary>
        /// Arranges for the downloaded installer to be started when the application exits
        /// </summary>
        /// <returns>Always true</returns>
        private bool PrepareInstallerOnExit()
        {
            // Hooks the application's Exit event, so the downloaded installer starts only once the
            // application shuts down.
            Application.Current.Exit += new ExitEventHandler(Application_Exit);

            RegistryKey key = null;
            try
            {
                // Opens the key for writing under the current user's hive and creates it when it
                // is missing.
                key = Registry.CurrentUser.OpenSubKey(@"Software\Vectir", true);
                if (key == null)
                {
                    key = Registry.CurrentUser.CreateSubKey(@"Software\Vectir", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                // A bool passed to SetValue is stored as the string value "True". Registry errors
                // are swallowed, and the Exit hook added above stays in place either way.
                key.SetValue("UpdatePending", true);
                key.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            // Always returns true. The worker ignores the result of this call.
            MainWindow.VersionCheckerClose();
            return true;
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                // Starts the downloaded installer as the application exits.
                System.Diagnostics.Process.Start(tempFileName);
            }
            catch (Exception)
            {
                try
                {
                    // Runs only when the installer could not be started. The file is removed, and
                    // errors from the delete are ignored.
                    File.Delete(tempFileName);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Checks if a new versions
        /// </summary>
        /// <returns>True if a new version is being downloaded, otherwise false</returns>
        private bool IsNewVersionAvailable(VectirVersionInfo vectirVersionInfo, VectirVersionInfo mobileBtVersionInfo, VectirVersionInfo mobileWiFiVersionInfo)
        {
            // Runs on the UI thread through Dispatcher.Invoke from the worker. It returns true
            // only when a desktop download has been started.
            bool foundNewVersion = false;
            int step = 0;
            XmlTextReader reader;
            try
            {
                // The dialog is built before any comparison. Sections are filled only for releases
                // that are newer, and the other sections are hidden further down.
                NewVersionDialog dialog = new NewVersionDialog();
                bool isVectirNewVersionAvailable = false;
                step = 2;
                bool isNewMobileBtAvailable = false;
                step = 3;
                bool isNewMobileWifiAvailable = false;

                if (vectirVersionInfo != null)
                {
                    //compare the versions...
                    string message = "Online version: " + vectirVersionInfo.AssemblyVersion.ToString() + " " +
                        GetVersionOfReleaseType(vectirVersionInfo.Release) + ", local version: " + MainWindow.GetVectirVersion().ToString() + " " + GetVersionOfReleaseType(MainWindow.GetReleaseType());
                    Logger.WriteEntry(message, LogCategory.General);
                    // Versions compare part by part as numbers, so 3.10 is newer than 3.9. Release
                    // type is not compared, so 3.2 Beta against a local 3.2 GA counts as not
                    // newer.
                    if (vectirVersionInfo.AssemblyVersion > MainWindow.GetVectirVersion())
                    {
                        //we have a new version!
                        isVectirNewVersionAvailable = true;

                        string labelText = vectirVersionInfo.AssemblyVersion.ToString() + " " + GetVersionOfReleaseType(vectirVersionInfo.Release);
                        dialog.PcHeader = "Vectir " + labelText + " is ready to update";

                        // Example: notes "Fix A" and "Fix B" for 3.2 Beta give "What's new:\r\n -
                        // Fix A\r\n - Fix B\r\n\r\nGet Vectir 3.2 Beta now.". With no notes, only
                        // the last sentence remains.
                        string releaseNotes = "";
                        if (vectirVersionInfo.ReleaseNotes.Count > 0)
                        {
                            releaseNotes = releaseNotes + "What's new:";
                            foreach (string releaseNote in vectirVersionInfo.ReleaseNotes)
                            {
                                releaseNotes = releaseNotes + "\r\n - " + releaseNote;
                            }
                            releaseNotes = releaseNotes + "\r\n";
                        }
                        releaseNotes = releaseNotes + "\r\nGet Vectir " + labelText + " now.";
                        dialog.PcReleaseNotes = releaseNotes;
                    }
                }
                else
                {
                    Logger.WriteEntry("No version information is available for Vectir.", LogCategory.Error);
                }

                Version localVersion;
                // A mobile update is reported only if its check was enabled, the entry exists, the
                // local string parses, and the online version is strictly greater. localVersion is
                // reused for the Wi-Fi test below.
                if (shouldCheckForMobileBTVersion && mobileBtVersionInfo != null && Version.TryParse(localMobileBtVersion, out localVersion)
                    && mobileBtVersionInfo.AssemblyVersion > localVersion)
                {
                    isNewMobileBtAvailable = true;
                    dialog.MobileBtHeader = "Mobile (Bluetooth) " + mobileBtVersionInfo.AssemblyVersion.ToString() + " " + GetVersionOfReleaseType(mobileBtVersionInfo.Release) + " is available";
                    // Mobile notes are joined one per line with no heading or bullets.
                    dialog.MobileBtReleaseNotes = string.Join("\r\n", mobileBtVersionInfo.ReleaseNotes);
                }

                if (shouldCheckForMobileWifiVersion && mobileWiFiVersionInfo != null && Version.TryParse(localWifiVersion, out localVersion)
                    && mobileWiFiVersionInfo.AssemblyVersion > localVersion)
                {
                    isNewMobileWifiAvailable = true;
                    dialog.MobileWiFiHeader = "Mobile (Wi-Fi) " + mobileWiFiVersionInfo.AssemblyVersion.ToString() + " " + GetVersionOfReleaseType(mobileWiFiVersionInfo.Release) + " is available";
                    dialog.MobileWiFiReleaseNotes = string.Join("\r\n", mobileWiFiVersionInfo.ReleaseNotes);
                }

                step = 4;
                // When nothing is newer, or no entries arrived, the else branch below handles it.
                if (isVectirNewVersionAvailable || isNewMobileBtAvailable || isNewMobileWifiAvailable)
                {
                    Logger.WriteEntry("there's a new version of something for sure", LogCategory.General);

                    bool showMobileBtDialog = false;
                    // In automatic mode, a Bluetooth version equal to the stored skipped value
                    // does not open the dialog. Its section is hidden only when there is no
                    // desktop update, so beside a desktop update it still appears.
                    if (isNewMobileBtAvailable == true)
                    {
                        showMobileBtDialog = true;

                        //get the version the user skipped previously
                        string skippedMobileBtVersion = Vectir.Settings.SettingsManager.GetApplicationSetting("SkippedMobileBtVersion") as string;

                        // The stored value is compared as text with the online version's ToString
                        // output, for example "1.4" against "1.4".
                        if (null != skippedMobileBtVersion && skippedMobileBtVersion == mobileBtVersionInfo.AssemblyVersion.ToString())
                        {
                            if (autoDownloadInstaller == true)
                            {
                                showMobileBtDialog = false;
                                if (!isVectirNewVersionAvailable)
                                {
                                    dialog.HideMobileBtDetails();
                                }
                            }
                        }
                    }

                    bool showMobileWiFiDialog = false;
                    // Same rule as for Bluetooth, using the separate SkippedMobileWiFiVersion
                    // setting.
                    if (isNewMobileWifiAvailable == true)
                    {
                        showMobileWiFiDialog = true;

                        //get the version the user skipped previously
                        string skippedMobileWiFiVersion = Vectir.Settings.SettingsManager.GetApplicationSetting("SkippedMobileWiFiVersion") as string;

                        if (null != skippedMobileWiFiVersion && skippedMobileWiFiVersion == mobileWiFiVersionInfo.AssemblyVersion.ToString())
                        {
                            if (autoDownloadInstaller == true)
                            {
                                showMobileWiFiDialog = false;
                                if (!isVectirNewVersionAvailable)
                                {
                                    dialog.HideMobileWiFiDetails();
                                }
                            }
                        }
                    }

                    // Without a desktop update the PC section and the cancel button are hidden,
                    // leaving only the mobile details.
                    if (isVectirNewVersionAvailable == false)
                    {
                        dialog.HidePCDetails();
                        dialog.HideCancelButton();
                    }


                    if (isNewMobileBtAvailable == false)
                    {
                        dialog.HideMobileBtDetails();
                    }

                    if (isNewMobileWifiAvailable == false)
                    {
                        dialog.HideMobileWiFiDetails();
                    }

                    step = 5;

                    // The dialog opens for a desktop update, or for any mobile update not
                    // suppressed above. In interactive mode the skipped value never suppresses
                    // anything.
                    if (isVectirNewVersionAvailable || showMobileBtDialog || showMobileWiFiDialog)
                    {
                        bool? dialogResult = dialog.ShowDialog();

                        // ShowDialog returns a nullable bool, and only an explicit true counts as
                        // accepted. Accepting starts a download only for the desktop release,
                        // never for a mobile one.
                        if (dialogResult == true)
                        {
                            if (isVectirNewVersionAvailable == true)
                            {
                                foundNewVersion = true;
                                string newVersion = vectirVersionInfo.AssemblyVersion.ToString() + " " + GetVersionOfReleaseType(vectirVersionInfo.Release);
                                DownloadNewVersion(vectirVersionInfo.DownloadUrl, newVersion);
                            }
                        }
                    }

                    // Runs whatever the user chose in the dialog. The skipped setting ends up
                    // holding the current online Bluetooth version. Example: with "1.3" stored and
                    // 1.4 online, an automatic check shows the dialog and stores "1.4". The next
                    // automatic check that still sees 1.4 does not open the dialog unless a
                    // desktop update exists.
                    if (isNewMobileBtAvailable == true)
                    {
                        //get the version the user skipped previously
                        string skippedMobileBtVersion = Vectir.Settings.SettingsManager.GetApplicationSetting("SkippedMobileBtVersion") as string;

                        if (null != skippedMobileBtVersion)
                        {
                            if (skippedMobileBtVersion == mobileBtVersionInfo.AssemblyVersion.ToString())
                            {
                                //we've already stored this version...
                            }
                            else
                            {
                                //we've got an updated version, and the user made no persistent choice about it...
                                Vectir.Settings.SettingsManager.SaveApplicationSetting("SkippedMobileBtVersion", mobileBtVersionInfo.AssemblyVersion.ToString());
                            }
                        }
                        else
                        {
                            //the user has made no persistent choice...
                            Vectir.Settings.SettingsManager.SaveApplicationSetting("SkippedMobileBtVersion", mobileBtVersionInfo.AssemblyVersion.ToString());
                        }
                    }

                    // Keeps the Wi-Fi skipped setting in step in the same way as Bluetooth.
                    if (isNewMobileWifiAvailable == true)
                    {
                        //get the version the user skipped previously
                        string skippedMobileWiFiVersion = Vectir.Settings.SettingsManager.GetApplicationSetting("SkippedMobileWiFiVersion") as string;

                        if (null != skippedMobileWiFiVersion)
                        {
                            if (skippedMobileWiFiVersion == mobileWiFiVersionInfo.AssemblyVersion.ToString())
                            {
                                //we've already stored this version...
                            }
                            else
                            {
                                //we've got an updated version, and the user made no persistent choice about it...
                                Vectir.Settings.SettingsManager.SaveApplicationSetting("SkippedMobileWiFiVersion", mobileWiFiVersionInfo.AssemblyVersion.ToString());
                            }
                        }
                        else
                        {
                            //the user has made no persistent choice...
                            Vectir.Settings.SettingsManager.SaveApplicationSetting("SkippedMobileWiFiVersion", mobileWiFiVersionInfo.AssemblyVersion.ToString());
                        }
                    }
                }
                else
                {
                    // Reached when no entry is newer, and also when every entry is null.
                    Logger.WriteEntry("Hmmm... now we sort of have no connection, don't we?", LogCategory.General);
                    // Only a check the user started shows this message. Automatic checks just log
                    // it.
                    if (autoDownloadInstaller == false)
                    {
                        VectirMessageBoxes.ShowWarning("It looks like you're up to date, but I can't be 100% certain about the state of your software.");
                    }
                }

            }
            catch (Exception)
            {
                try
                {
                    string xmlMessage = string.Concat("Exception in IsNewVersionAvailable at step ", step.ToString(), ".");
                    reader = new XmlTextReader(xmlMessage);
                    if (null != reader)
                    {
                        reader.DtdProcessing = DtdProcessing.Ignore;
                        reader.MoveToContent();
                    }
                }
                catch (Exception)
                { }
            }
            // Used by the worker as the new value of isDownloadingVersion, which decides whether
            // it polls for the download.
            return foundNewVersion;
        }

        /// <summary>
        /// Gets the version of the release type
        /// </summary>
        /// <param name="releaseType">The release type</param>
        /// <returns>A string representing the version of the release</returns>
        private string GetVersionOfReleaseType(ReleaseType releaseType)
        {
            // Any value not listed below also yields an empty label.
            string releaseTypeLabel = "";
            switch (releaseType)
            {
                case ReleaseType.Alpha:
                    releaseTypeLabel = "Alpha";
                    break;

                case ReleaseType.RC:
                    releaseTypeLabel = "Release Candidate";
                    break;

                case ReleaseType.Beta:
                    releaseTypeLabel = "Beta";
                    break;

                case ReleaseType.GA:
                    // GA has an empty label, so a general release shows as the bare number, for
                    // example "3.2 ".
                    releaseTypeLabel = "";
                    break;
            }
            return releaseTypeLabel;
        }

        /// <summary>
        /// Gets a value indicating is cancellation has been requested
        /// </summary>
        /// <returns>True if a stop was requested, otherwise false</returns>
        private bool StopNow()
        {
            // Check to see if the user has requested a stop...
            if (this.manualResetEvent_Stop.WaitOne(0, true))
            {
                // Acknowledges the stop to StopThread. This is only reached from the worker's
                // download poll loop, so no acknowledgement is given while no download is in
                // progress.
                cancelDownloadEvent.Set();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops the thread
        /// </summary>
        public void StopThread()
        {
            // Returns at once if no check was ever started or the last one has already ended.
            if (null == versionCheckerThread)
            {
                return;
            }

            if (!versionCheckerThread.IsAlive)
            {
                return;
            }

            // Signals the worker. It reacts on its next poll pass, which happens only while a
            // download is running.
            this.manualResetEvent_Stop.Set();

            // Wait here until the cancel is acknowledged or the thread ends...
            while (versionCheckerThread.IsAlive)
            {
                ManualResetEvent[] handles = new ManualResetEvent[1];
                handles[0] = cancelDownloadEvent;
                if (WaitHandle.WaitAll(handles, 100, true))
                {
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Delegate types with the signatures of the methods the worker calls through
        /// Dispatcher.Invoke: the error message box, the version comparison dialog and the
        /// installer preparation.
        /// </summary>
        private delegate void ShowMessageDelegate(string message);

        private delegate bool VersionFilterDelegate(VectirVersionInfo versionInfo, VectirVersionInfo mobileBtVersionInfo, VectirVersionInfo mobileWiFiVersionInfo);

        private delegate bool RegistryUpdateDelegate();

        private delegate void DownloadDoneDelegate(bool downloaded, string filePath);

        private delegate bool NewVersionFoundDelegate(bool foundNewVersion);
    }
}
