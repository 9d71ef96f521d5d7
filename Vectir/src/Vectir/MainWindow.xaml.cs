/*
 * Builds and wires up the application's main window in one fixed sequence inside the constructor.
 * It loads settings, checks the license and stops with TrialException if none is usable, and reads
 * the command line. It shows an optional splash on its own thread and checks the database before
 * creating the XAML elements. It then loads the configuration tree and connects the plugin, event,
 * config, setup and command objects through delegates, so plugin output flows to the event manager
 * and from there into the config manager. Plugins are loaded and enabled, and the saved layout is
 * restored. startupProgress counts from 0 to 20 to mark the last stage reached.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using Microsoft.Win32;
using System.Windows.Threading;
using Vectir.ControlLib.Controls;
using Vectir.SetupTreeView;
using Vectir.ConfigTreeView;
using Vectir.Settings;
using Vectir.Logs;
using Vectir.Events;
using Vectir.Plugins;
using System.Windows.Controls;
using System.Windows.Input;
using VectirInterface;
using CommandBindings;
using Localization;

namespace Vectir
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : VectirWindow
    {
        /// <summary>
        /// Each of these is created or looked up in the constructor. Several are passed into each
        /// other, so their creation order matters.
        /// </summary>
        private MainCommandBinder cmndHandler;
        private SetupManager setupMngr;
        private ConfigManager cfgMngr;
        private PluginManager pluginMngr;
        private Vectir.Events.EventManager eventManager;

        /// <summary>
        /// Static, so these flags are shared by every MainWindow instance rather than held per
        /// window.
        /// </summary>
        private static bool setupTreeSelected = false;
        private static bool configTreeSelected = false;
        private bool winLaunch = false;
        private bool fileMenuClose = false;
        private VectirSplash.SplashScreen splash;
        private bool closing = false;
        private static bool dbError = false;

        /// <summary>
        /// The constructor gives this a fixed past value rather than leaving it at
        /// DateTime.MinValue.
        /// </summary>
        private DateTime dtLastUpdateCheck;

        /// <summary>
        /// Raised step by step to 20 during construction, so after an exception its value names the
        /// last stage passed.
        /// </summary>
        private int startupProgress;
        private int shutdownProgress;

        /// <summary>
        /// Set only as the constructor's final step, so it stays null if construction throws at any
        /// earlier point, for example on TrialException.
        /// </summary>
        private static MainWindow windowRef;

        private Window altTabHiderWindow = null;

        private bool rebootRequest = false;

        private bool windowLoaded = false;

        private ShutdownWindow shutdownWindow;

        private bool appClosing = false;

        private bool trialMessageDisplayed = false;
        private bool winLaunchTrialCheck = false;

        /// <summary>
        /// Public and static. The constructor sets it to 7 just before assigning Owner and to 77
        /// just after, so the value shows whether that assignment returned.
        /// </summary>
        public static int SetOwnerDebug = 0;

        private string logStr;
        private int logLineCntr;

        public MainWindow()
        {
            // set update time (1/1/2000)
            dtLastUpdateCheck = new DateTime(2000, 1, 1);

            // Hooked up before any other work in the constructor.
            this.Dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);

            this.Cursor = Cursors.Wait;

            startupProgress = 0;

            // load settings
            SettingsManager.LoadSettings();

            eventManager = new Vectir.Events.EventManager();

            // The license dialog appears only when both are true: no valid license and a grace
            // period below zero. For example, grace -1 with no license opens the dialog, while
            // grace 0 skips it.
            if (eventManager.IsValidLicenseAvailable() == false && eventManager.gracePeriodLeft() < 0)
            {
                ILDialog dialog = new ILDialog("", true, false);
                dialog.ShowDialog();

                // The same test is repeated after the dialog, because the dialog may have made a
                // license available. If both conditions still hold, construction stops here.
                if (eventManager.IsValidLicenseAvailable() == false && eventManager.gracePeriodLeft() < 0)
                {
                    throw new TrialException();
                }
            }

            this.Closed += new EventHandler(AppMainWindow_Closed);

            WriteRegAppState(1);

            startupProgress = 1;
            startupProgress = 2;

            int loadStep = 0;

            winLaunch = false;

            // process params
            string[] args = Environment.GetCommandLineArgs();

            // Every argument is compared, including args[0], which is the program path. The match
            // is exact and case-sensitive, so "/Win-Launch" does not set the flags.
            for (int ctr = 0; ctr < args.Length; ctr++)
            {
                string param = args[ctr];

                if (param == "/win-launch")
                {
                    winLaunch = true;
                    winLaunchTrialCheck = true;                    
                }
            }

            // The splash appears only when enabled and not started with /win-launch. The thread is
            // a background one so it cannot keep the process alive. The 500 ms sleep gives it time
            // to create the splash before UpdateSplashText is called below.
            if (SettingsManager.GetApplicationSetting(SettingsManager.SETTING_SHOW_SPLASH) == SettingsManager.VALUE_YES && winLaunch == false)
            {
                Thread t = new Thread(ShowSplash);
                t.IsBackground = true;

                t.Start();

                Thread.Sleep(500);
            }

            startupProgress = 3;

            loadStep++;

            UpdateSplashText("Loading Settings..");

            startupProgress = 4;

            // A failed database check sets the static dbError and shows an error, but construction
            // carries on.
            if (ConfigManager.CheckVectirDatabase() == false)
            {
                startupProgress = 5;
                dbError = true;
                ShowDatabaseError();
            }

            startupProgress = 6;

            // Must run before any named XAML element is touched, such as notifyIcon,
            // dockPanelToolbar, configTree, or the FindName lookups.
            InitializeComponent();

            Uri iconUri = new Uri("ie.ico", UriKind.RelativeOrAbsolute);

            // Joined to the application base directory, so the icon is found whatever the current
            // working directory is.
            notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, iconUri.ToString()));

            startupProgress = 7;

            // With a valid license, the trial panel and its separator are removed from the
            // toolbar.
            if (eventManager.IsValidLicenseAvailable())
            {
                if (dockPanelToolbar.Children.Contains(stackPanelTrial))
                {
                    dockPanelToolbar.Children.Remove(stackPanelTrial);
                }

                if (dockPanelToolbar.Children.Contains(separatorToolbar))
                {
                    dockPanelToolbar.Children.Remove(separatorToolbar);
                }
            }

            // Registered before the first WriteEntry so that this entry already reaches
            // OnLogEvent.
            Logger.AddLogEventDelegate(new LogEventDelegate(OnLogEvent));
            Logger.WriteEntry("Recording Event Log", LogCategory.General);

            // The cast throws if the named element is not a ConfigManager. Everything after this
            // point needs cfgMngr.
            cfgMngr = (ConfigManager)this.FindName("configManager");

            startupProgress = 8;

            // The configuration is loaded before ConfigNodes is bound as the tree's source.
            cfgMngr.LoadVectirConfig();
            configTree.ItemsSource = cfgMngr.ConfigNodes;

            startupProgress = 9;

            this.StateChanged += new EventHandler(MainWindow_StateChanged);
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            this.Activated += new EventHandler(MainWindow_Activated);

            loadStep++;

            UpdateSplashText("Initializing Settings..");

            startupProgress = 10;

            eventManager.Initialize();

            startupProgress = 11;

            // The version comes from GlobalHeap. The cast throws if that item holds some other
            // type.
            pluginMngr = new PluginManager((Version)GlobalHeap.GetItem("SoftwareVersion"));
            pluginMngr.getPluginSettingDelegate = new GetPluginSettingDelegate(SettingsManager.GetPluginSetting);
            pluginMngr.savePluginSettingDelegate = new SavePluginSettingDelegate(this.OnSavePluginSetting);
            pluginMngr.deletePluginSettingDelegate = new DeletePluginSettingDelegate(SettingsManager.DeletePluginSetting);
            // This delegate points into cfgMngr, which is why the config manager has to exist
            // before the plugin manager is wired.
            pluginMngr.refreshPluginDatasinkDelegate = new RefreshPluginDatasinkDelegate(cfgMngr.OnRefreshDatasink);

            startupProgress = 12;

            setupMngr = (SetupManager)this.FindName("setupManager");
            setupMngr.SetupTreeView = setupTree;
            // the trees' item selection events (their own, not TreeView's routed ones that XAML would find)
            setupTree.SelectedItemChanged += OnSetupTreeSelectedItemChanged;
            configTree.SelectedItemChanged += OnConfigTreeSelectedItemChanged;

            startupProgress = 13;

            // The binder receives the managers and both trees. The plugin manager is given to it
            // later, at the PluginManager assignment below.
            cmndHandler = new MainCommandBinder(cfgMngr, configTree, eventManager, setupMngr, setupTree);
            cmndHandler.RegisterCommandBindings(this.CommandBindings);

            cfgMngr.BindConfigNodeAddedDelegate(new ConfigNodeAddedDelegate(this.OnConfigNodeAdded));

            startupProgress = 14;

            loadStep++;

            // Plugin events go to the event manager. Events it accepts are then passed to
            // cfgMngr.NewEvent and cfgMngr.NewDataSourceEvent through the delegates added next.
            pluginMngr.newEventDelegate = new NewEventDelegate(eventManager.OnNewEvent);
            pluginMngr.dataWrapperDelegate = new DataSourceDataWrapperDelegate(eventManager.OnNewDataSourceEvent);
            pluginMngr.newPluginLogEventDelegate = new PluginLogEventDelegate(Vectir.Logs.Logger.OnPluginLogEvent);
            pluginMngr.getMessageTranslationDelegate = new GetMessageTranslationDelegate(MessageProvider.GetMessage);
            pluginMngr.BindGetProfileNamesDelegate(new VectirInterface.RemoteProfiles.RemoteProfile.GetProfileNamesDelegate(cfgMngr.GetProfileNames));
            pluginMngr.BindGetProfileDelegate(new VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegate(cfgMngr.GetRemoteProfile));
            pluginMngr.BindGetProfileDetailsDelegate(new VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDetailsDelegate(cfgMngr.GetProfileDetails));
            pluginMngr.BindGetProfileDelegateL(new VectirInterface.RemoteProfiles.RemoteProfile.GetProfileDelegateL(cfgMngr.GetRemoteProfile));
            pluginMngr.pluginErrorDelegate = new PluginErrorDelegate(ReportError);

            eventManager.AddEventOkDelegate(new EventOkDelegate(cfgMngr.NewEvent));

            startupProgress = 15;

            eventManager.AddDataSourceEventOkDelegate(new DataSourceEventOkDelegate(cfgMngr.NewDataSourceEvent));
            eventManager.AddEventSetupDelegate(new EventSetupDelegate(OnEventSetup));
            eventManager.AddCloseEventDialogDelegate(new CloseEventDialogDelegate(OnCloseEventDialog));
            setupMngr.showPluginDlgDelegate = new ShowPluginDlgDelegate(pluginMngr.ShowPluginDialog);

            cmndHandler.PluginManager = pluginMngr;

            cfgMngr.SetPluginManagerInterface(pluginMngr);

            startupProgress = 16;

            // Plugin check errors are only logged. Loading still goes ahead.
            if (CheckPluginErrors())
            {
                Logger.WriteEntry("Plugin check reported errors.", LogCategory.Error);
            }

            loadStep++;

            UpdateSplashText("Checking Plugins..");

            // One try block covers all stages, so a failure in application plugins also skips the
            // system and hardware stages. In that case startupProgress stays at 16.
            try
            {
                pluginMngr.LoadPlugins();

                UpdateSplashText("Loading Application Plugins..");

                setupMngr.LoadApplicationPlugins(pluginMngr.ApplicationPlugins);

                UpdateSplashText("Loading System Plugins..");

                setupMngr.LoadSystemPlugins(pluginMngr.SystemPlugins);

                UpdateSplashText("Loading Hardware Plugins..");

                setupMngr.LoadHardwarePlugins(pluginMngr.HardwarePlugins);

                startupProgress = 17;
            }
            catch (Exception ex)
            {
                Logger.WriteEntry("Error loading plugins: " + ex.Message, LogCategory.Error);
                if (ex.StackTrace != null)
                    Logger.WriteEntry("Stack trace: " + ex.StackTrace, LogCategory.Error);
                if (ex.InnerException != null && ex.InnerException.Message != null)
                    Logger.WriteEntry("Inner exception: " + ex.InnerException.Message, LogCategory.Error);
            }

            loadStep++;

            UpdateSplashText("Loading Interface..");

            // Only the exact value "0" collapses the expander. Any other value, including an empty
            // one, expands it.
            if (SettingsManager.GetApplicationSetting(Vectir.Domain.AppRegistry.ShowLogsKey) == "0")
            {
                expanderLogs.IsExpanded = false;
            }
            else
            {
                expanderLogs.IsExpanded = true;
            }

            if (SettingsManager.GetApplicationSetting(Vectir.Domain.AppRegistry.ShowSetupOptsKey) == "0")
            {
                expanderSetupOptions.IsExpanded = false;
            }
            else
            {
                expanderSetupOptions.IsExpanded = true;
            }

            // The window starts maximized only for the exact string "True", and never under
            // /win-launch.
            if (SettingsManager.GetApplicationSetting("StartMaximized") == "True" && winLaunch == false)
            {
                WindowState = WindowState.Maximized;
            }
            else
            {
                WindowState = WindowState.Normal;
            }

            // the size the window closed with (saved under these names by MainWindow_Closing), where there is one
            int width = SettingsManager.GetIntegerApplicationSetting(EmbeddedBlockVerifier.GetString(2120));
            int height = SettingsManager.GetIntegerApplicationSetting(EmbeddedBlockVerifier.GetString(2124));
            // Both sizes must be positive to be applied. For example, width 1024 with height 0
            // keeps the XAML size.
            if (width > 0 && height > 0)
            {
                this.Width = (double)width;
                this.Height = (double)height;
            }

            startupProgress = 18;

            // Event logging is on unless the setting equals VALUE_NO, so a missing value turns it
            // on.
            if (SettingsManager.GetApplicationSetting(SettingsManager.SETTING_EVENT_LOGGING) != SettingsManager.VALUE_NO)
            {
                EnableEvents();
            }
            else
            {
                DisableEvents();
            }

            // loadStep is incremented five times above, so this stores "5".
            GlobalHeap.SetItem("StartupLoadSteps", loadStep.ToString());

            UpdateSplashText("Enabling Plugins..");

            // Enabling failures are logged, and the window still finishes loading.
            try
            {
                pluginMngr.EnablePlugins();
            }
            catch (Exception ex)
            {
                Logger.WriteEntry("Error enabling plugins: " + ex.Message, LogCategory.Error);
            }

            UpdateSplashText("Loading Complete");

            this.Cursor = Cursors.Arrow;

            startupProgress = 19;

            // A 1x1 tool window placed off-screen at -100, -100. It is shown before becoming this
            // window's owner, because WPF will not accept an owner window that has never been
            // shown. It is then hidden.
            altTabHiderWindow = new Window();
            altTabHiderWindow.WindowStyle = WindowStyle.ToolWindow;
            altTabHiderWindow.Title = "Hidden Owner";
            altTabHiderWindow.Top = -100;
            altTabHiderWindow.Left = -100;
            altTabHiderWindow.Width = 1;
            altTabHiderWindow.Height = 1;
            altTabHiderWindow.ShowActivated = true;
            altTabHiderWindow.Show();

            SetOwnerDebug = 7;

            this.Owner = altTabHiderWindow;

            altTabHiderWindow.Hide();

            SetOwnerDebug = 77;

            windowRef = this;

            startupProgress = 20;
        }
    }
}
