/*
 * Fills the plugin's information dialog from the executing assembly and an embedded image, then
 * handles closing. The constructor sets the base dialog's title, name, version, build date,
 * developer, icon and link, and hides the Apply button. OK and Cancel set DialogResult to true or
 * false and close the dialog.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Drawing;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;

using Vectir.ControlLib.Controls;


namespace Keyboard {
	public class KeyboardPluginDialog : PluginDialog {

		public KeyboardPluginDialog() {
			this.Title = "Keyboard Plugin";

			PluginName = "Keyboard Plugin";
			Version _version = Assembly.GetExecutingAssembly().GetName().Version;
			PluginVersion = _version.Major.ToString() + "." + _version.Minor.ToString() + "." + _version.Build.ToString();
			// The build date is the assembly file's last write time on disk, not a stamp embedded
			// at compile time.
			BuildDate = File.GetLastWriteTime(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DeveloperName = "Sample Software Ltd";

			PluginImage = getIcon();

			Hyperlink link = new Hyperlink(new Run("www.remote-suite.example"));
			link.NavigateUri = new Uri("http://www.remote-suite.example");
			Link = link;

			ShowApplyButton = false;

			this.OkButtonClicked += new RoutedEventHandler(okClick);
			this.CancelButtonClicked += new RoutedEventHandler(cancelClick);
		}

		private void okClick(object o, RoutedEventArgs e) {
			DialogResult = true;
			this.Close();
		}

		private void cancelClick(object o, RoutedEventArgs e) {
			DialogResult = false;
			this.Close();
		}

        private System.Drawing.Bitmap getIcon()
        {
            ResourceManager rm = new ResourceManager("Keyboard.ResourceImg", System.Reflection.Assembly.GetExecutingAssembly());
            // The cast throws if the stored object is not a Bitmap.
            return (Bitmap)rm.GetObject("icon-48x48");
        }
	}
}
