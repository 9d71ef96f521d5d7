using System;
using System.IO;
using Vectir.Plugins;

namespace Vectir
{
    /// <summary>
    /// The main window's delegates for calls across threads, and its small checks.
    /// </summary>
    public partial class MainWindow
    {
        private delegate void ShowAppCallback();
        private delegate void ReportErrorDelegate(string msg);
        private delegate void ImportProfilesDelegate(string fileName, string profileName);
        private delegate void FirstInstallDelegate(string args);
        private delegate void OnEventSetupHandler(PluginEvent e);
        private delegate void ShutdownRequestHandler();
        private delegate void CloseEventDialogCallback();

        /// <summary>
        /// The start-up database check failed: the database is restored from its backup where
        /// there is one; the user is told once the window has loaded.
        /// </summary>
        private void ShowDatabaseError()
        {
            UpdateSplashText("Restoring the configuration database..");
            ConfigTreeView.ConfigManager.RecoverFromCorruptDatabase();
        }

        /// <summary>
        /// Whether a plugin folder is missing, so that the plugins in it cannot be loaded.
        /// </summary>
        private bool CheckPluginErrors()
        {
            foreach (string folder in new string[] { "Application", "System", "Hardware", "Other" })
            {
                if (!Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", folder)))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsTextBoxUndoSupported()
        {
            return textBoxLog.IsUndoEnabled;
        }

        /// <summary>
        /// The program does not close before it has started completely.
        /// </summary>
        private bool IsShutdownBlocked()
        {
            return startupProgress < 20;
        }

        private void AppMainWindow_Closed(object sender, EventArgs e)
        {
            notifyIcon.Dispose();
        }
    }
}

namespace Vectir.Domain
{
    /// <summary>
    /// The application settings the main window keeps the state of its panels under, and the
    /// text of its trial message.
    /// </summary>
    public static class AppRegistry
    {
        public const string ShowLogsKey = "LogOnStartup";
        public const string ShowSetupOptsKey = "HideSetupOptions";
        public const string EnterRegistrationKeyButtonText = " Register to go on using it after the trial.";
    }
}
