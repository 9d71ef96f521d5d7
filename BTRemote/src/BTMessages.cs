/*
 * Shows modal message boxes that share one caption and a single OK button and differ only in the
 * icon, so warnings, information and errors all look the same to the user.
 */
using System;
using System.Windows.Forms;

namespace BTRemote
{
    public class BTMessages
    {
        /// <summary>
        /// Blocks the calling thread until the user presses OK, and shows the text as given.
        /// </summary>
        public static void ShowWarning(String MessageText)
        {
            MessageBox.Show(MessageText,
                            "Mobile Bluetooth plugin",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
        }
        public static void ShowInfo(String MessageText)
        {
            MessageBox.Show(MessageText,
                            "Mobile Bluetooth plugin",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
        }
        public static void ShowError(String MessageText)
        {
            MessageBox.Show(MessageText,
                            "Mobile Bluetooth plugin",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }
    }
}
