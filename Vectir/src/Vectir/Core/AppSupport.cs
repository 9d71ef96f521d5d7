using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using Vectir.ControlLib.Controls;

namespace Vectir
{
    /// <summary>
    /// Values the parts of the program share by name. "SoftwareVersion" is the program's version.
    /// </summary>
    public static class GlobalHeap
    {
        private static readonly Dictionary<string, object> items = new Dictionary<string, object>();

        static GlobalHeap()
        {
            Assembly program = Assembly.GetEntryAssembly();
            SetItem("SoftwareVersion", program == null ? null : program.GetName().Version);
        }

        public static object GetItem(string key)
        {
            lock (items)
            {
                object value;
                return items.TryGetValue(key, out value) ? value : null;
            }
        }

        public static void SetItem(string key, object value)
        {
            lock (items)
            {
                items[key] = value;
            }
        }
    }

    /// <summary>
    /// The messages and texts the program shows, by their key.
    /// </summary>
    public static class MessageProvider
    {
        private static readonly Dictionary<string, string> messages = new Dictionary<string, string>
        {
            { "vectiruiwindow_6", "The configuration database could not be opened. A new, empty configuration is used." },
            { "vectiruiwindow_7", "The configuration could not be loaded. A new, empty configuration is used." },
            { "RemoteProfileDesigner", "Remote Profile Designer" },
            { "CancelButton", "Cancel" },
            { "SaveAndCloseButton", "Save and Close" },
            { "DeleteItemButton", "Delete" },
            { "DefaultButton", "Default" },
            { "ChangeButton", "Change" },
            { "Landscape", "Landscape" },
            { "LandscapeTooltip", "Design the landscape layout of the profile" },
            { "ZoomPreview", "Zoom" },
            { "Toolbox", "Toolbox" },
            { "Properties", "Properties" },
            { "Dialogs", "Dialogs" },
            { "Icon", "Icon" },
            { "ProfileIconSizeRecommendation", "The profile icon should be 48 x 48 pixels." }
        };

        /// <summary>
        /// The text of a user interface message (the designer's and the plugins' texts by key);
        /// a key without a text is its own text.
        /// </summary>
        public static string GetMessage(string key)
        {
            string message;
            return messages.TryGetValue(key, out message) ? message : key;
        }

        public static void ShowMessageBox(string key)
        {
            VectirMessageBoxes.ShowWarning(messages[key]);
        }

        public static void ShowError(string message)
        {
            VectirMessageBoxes.ShowError(message);
        }
    }

    /// <summary>
    /// The run level the main window writes to the registry while it runs (0 once it has shut down).
    /// </summary>
    public static class RunLevel
    {
        public const int normal = 1;
    }

    /// <summary>
    /// Stops the start of the program once its trial is over and it has no licence.
    /// </summary>
    public class TrialException : Exception
    {
        public TrialException() : base("The trial period is over and no licence is available.") {}
    }

    /// <summary>
    /// An error after which the program ends at once (MainWindow.App_DispatcherUnhandledException).
    /// </summary>
    public class FatalApplicationException : Exception
    {
    }
}

namespace Vectir.Core
{
    public static class ControlAdapter
    {
        public static void SetImageSource(Image image, ImageSource source)
        {
            image.Source = source;
        }
    }
}
