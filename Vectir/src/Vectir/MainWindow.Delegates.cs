using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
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
        /// Whether a folder of the plugins the setup tree shows is missing, so that they cannot be loaded.
        /// </summary>
        private bool CheckPluginErrors()
        {
            foreach (string folder in new string[] { "Application", "System", "Hardware" })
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

        /// <summary>
        /// The tray icon tells of a double click with the left button without a mouse button event.
        /// </summary>
        private void OnNotifyIconLeftDoubleClick(object sender, RoutedEventArgs e)
        {
            OnNotifyIconDoubleClick(sender, new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left));
        }

        /// <summary>
        /// Dragging a tree's selected item hands it to the drop on the configuration tree (OnConfigDrop).
        /// </summary>
        private void OnTreeMouseMove(object sender, MouseEventArgs e)
        {
            TreeView tree = (TreeView)sender;
            DependencyObject element = e.OriginalSource as Visual;
            while (element != null && !(element is TreeViewItem))
            {
                element = VisualTreeHelper.GetParent(element);
            }
            if (e.LeftButton == MouseButtonState.Pressed && element != null && tree.SelectedItem != null)
            {
                DragDrop.DoDragDrop(tree, tree.SelectedItem, DragDropEffects.Copy | DragDropEffects.Move);
            }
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
        public const string ShowLogsKey = "ShowLogs";
        public const string ShowSetupOptsKey = "ShowSetupOptions";
        public const string EnterRegistrationKeyButtonText = " Register to go on using it after the trial.";
    }
}
