using Vectir.Plugins;
using VectirInterface;

namespace Vectir.Events
{
    /// <summary>
    /// Routes the plugins' events and data-source events to the configuration tree. In Allow mode
    /// an event goes to the bound EventOkDelegate, in Disallow mode it is dropped; in Setup mode
    /// (SetupEvent) the next event is handed to the EventSetupDelegate to become a new event node,
    /// the event dialog closes and the mode from before returns. Data-source events always go to
    /// the bound DataSourceEventOkDelegate. It also answers the licence and trial state.
    /// </summary>
    public class EventManager
    {
        private readonly object modeLock = new object();
        private EventMode eventMode = EventMode.Allow;
        private EventMode modeBeforeSetup = EventMode.Allow;
        private EventOkDelegate eventOkDelegate;
        private DataSourceEventOkDelegate dataSourceEventOkDelegate;
        private EventSetupDelegate eventSetupDelegate;
        private CloseEventDialogDelegate closeEventDialogDelegate;
        // the EventSetupDialog while it is shown (typed object: EventManager then loads where WPF does not exist)
        private object eventSetupDialog;

        public EventMode EventMode
        {
            get { lock (modeLock) { return eventMode; } }
            set { lock (modeLock) { eventMode = value; } }
        }

        /// <summary>
        /// Starts the trial of a new installation.
        /// </summary>
        public void Initialize()
        {
            LicenseChecker.BeginTrial();
        }

        public void AddEventOkDelegate(EventOkDelegate eventOk)
        {
            eventOkDelegate += eventOk;
        }

        public void AddDataSourceEventOkDelegate(DataSourceEventOkDelegate dataSourceEventOk)
        {
            dataSourceEventOkDelegate += dataSourceEventOk;
        }

        public void AddEventSetupDelegate(EventSetupDelegate eventSetup)
        {
            eventSetupDelegate += eventSetup;
        }

        public void AddCloseEventDialogDelegate(CloseEventDialogDelegate closeEventDialog)
        {
            closeEventDialogDelegate += closeEventDialog;
        }

        /// <summary>
        /// Waits for the next plugin event to set it up, showing the event dialog until it comes or
        /// the user cancels.
        /// </summary>
        public void SetupEvent()
        {
            lock (modeLock)
            {
                if (eventMode != EventMode.Setup)
                {
                    modeBeforeSetup = eventMode;
                    eventMode = EventMode.Setup;
                }
            }
            EventSetupDialog dialog = new EventSetupDialog(OnEventCancelled);
            eventSetupDialog = dialog;
            dialog.ShowDialog();
        }

        public void CloseEventDialog()
        {
            if (eventSetupDialog != null)
            {
                ((EventSetupDialog)eventSetupDialog).Close();
                eventSetupDialog = null;
            }
        }

        private void OnEventCancelled()
        {
            lock (modeLock)
            {
                if (eventMode == EventMode.Setup)
                {
                    eventMode = modeBeforeSetup;
                }
            }
            eventSetupDialog = null;
        }

        /// <summary>
        /// A plugin event has come (on the plugin manager's thread).
        /// </summary>
        /// <returns>Whether the event was passed on.</returns>
        public bool OnNewEvent(PluginEvent pluginEvent)
        {
            EventMode mode;
            lock (modeLock)
            {
                mode = eventMode;
                if (mode == EventMode.Setup)
                {
                    eventMode = modeBeforeSetup;
                }
            }

            if (mode == EventMode.Setup)
            {
                if (eventSetupDelegate != null)
                {
                    eventSetupDelegate(pluginEvent);
                }
                if (closeEventDialogDelegate != null)
                {
                    closeEventDialogDelegate();
                }
                return true;
            }

            if (mode == EventMode.Allow && eventOkDelegate != null)
            {
                eventOkDelegate(pluginEvent);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A plugin data source has new data (on the plugin manager's thread).
        /// </summary>
        /// <returns>Whether the data was passed on.</returns>
        public bool OnNewDataSourceEvent(DataSourceDataWrapper dataWrapper)
        {
            if (dataSourceEventOkDelegate == null)
            {
                return false;
            }
            dataSourceEventOkDelegate(dataWrapper);
            return true;
        }

        public bool IsValidLicenseAvailable()
        {
            return LicenseChecker.IsLicensed;
        }

        public bool IsRegistered
        {
            get { return LicenseChecker.IsLicensed; }
        }

        public int TrialDaysLeft
        {
            get { return LicenseChecker.TrialDaysLeft; }
        }

        /// <summary>
        /// The days of the trial left (below 0 once the trial is over).
        /// </summary>
        public int gracePeriodLeft()
        {
            return LicenseChecker.TrialDaysLeft;
        }

        /// <summary>
        /// The licence state the licence dialogs show: the days of the trial left.
        /// </summary>
        public int License
        {
            get { return LicenseChecker.TrialDaysLeft; }
        }

        public static string GetLicensedUser()
        {
            return LicenseChecker.LicensedUser;
        }

        public static string GetLicensedCompany()
        {
            return LicenseChecker.LicensedCompany;
        }
    }
}
