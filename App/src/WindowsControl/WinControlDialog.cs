/*
 * A settings dialog for a plugin that fills in its descriptive fields and wires the OK, Cancel and
 * Apply buttons to handlers. The constructor keeps the caller's callbacks for getting and saving
 * settings. OK closes the dialog with a true result once the validity check passes, and Cancel
 * closes it with false.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Resources;

using Vectir.ControlLib.Controls;
using VectirInterface;

namespace WindowsControl
{
    public class WinControlDialog : PluginDialog
    {
        #region Public Variables
        public delegate void SaveDialogSettingDelegate(string key, string value);
        public GetSettingDelegate getSettingDelegate;
        public SaveDialogSettingDelegate saveSettingDelegate;
        #endregion

        #region Constructor
        public WinControlDialog(GetSettingDelegate getSettingDlgt, SaveDialogSettingDelegate saveSettingDlgt)
        {
            this.getSettingDelegate = getSettingDlgt;
            this.saveSettingDelegate = saveSettingDlgt;

            Title = "Windows Control Plugin";
            PluginName = "Windows Control Plugin";
            PluginVersion = "2.0.0";

            // The build date is the assembly file's last-write time on disk, not a value compiled
            // into the binary.
            DateTime lastUpdate = File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
            BuildDate = lastUpdate;

            DeveloperName = "Zenrimex Technology";
            PluginImage = GetPluginImage();

            Hyperlink linkTohttp = new Hyperlink(new Run("www.remoteplugin.example"));
            linkTohttp.NavigateUri = new Uri("http://www.remoteplugin.example");
            Link = linkTohttp;

            #region Wrap Up
            ResizeMode = System.Windows.ResizeMode.NoResize;

            ShowApplyButton = true;
            OkButtonClicked += new RoutedEventHandler(OkButtonClickHandler);
            CancelButtonClicked += new RoutedEventHandler(CancelButtonClickHandler);
            ApplyButtonClicked += new RoutedEventHandler(ApplyButtonClickHandler);

            // Apply starts disabled even though the button is shown.
            ApplyButtonEnabled = false;
            #endregion
        }
        #endregion
        #region Event Handlers
        [return: MarshalAs(UnmanagedType.U1)]
        private bool VectirGuiInputIsValid()
        {
            return true;
        }

        private void OkButtonClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            // If the check fails, the dialog stays open.
            if (this.VectirGuiInputIsValid())
            {
                // For a window opened with ShowDialog, setting DialogResult closes it and makes
                // ShowDialog return true. For a window that isn't modal, WPF throws
                // InvalidOperationException.
                this.DialogResult = true;
                this.Close();
            }
        }

        private void CancelButtonClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void ApplyButtonClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
        }
        #endregion
        private Bitmap GetPluginImage()
        {
            // The base name must match the embedded resource. Otherwise, the lookup throws
            // MissingManifestResourceException.
            ResourceManager rm = new ResourceManager("WindowsControl.ResourceImg", System.Reflection.Assembly.GetExecutingAssembly());
            // GetObject returns null for a missing key, so the image would be null. An object of
            // another type makes the cast throw.
            return ((Bitmap)(rm.GetObject("icon-48x48")));
        }
    }
}
