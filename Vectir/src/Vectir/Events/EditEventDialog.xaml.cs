/*
 * A dialog for editing an event's name and code. The constructor fills two text boxes, and Apply
 * closes the dialog with DialogResult true only when both trimmed fields are non-empty. Otherwise
 * it shows a warning and leaves the dialog open. Cancel closes with false, and callers then read
 * the trimmed values through EventName and EventCode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Vectir.ControlLib.Controls;

namespace Vectir.Events
{
    /// <summary>
    /// Interaction logic for EditEventDialog.xaml
    /// </summary>
    public partial class EditEventDialog : VectirWindow
    {
        /// <summary>
        /// Both arguments go into the text boxes untrimmed; trimming happens only when the
        /// properties are read.
        /// </summary>
        public EditEventDialog(string eventName, string eventCode)
        {
            InitializeComponent();
            
            txtBxEventName.Text = eventName;
            txtBxEventCode.Text = eventCode;
        }

        /// <summary>
        /// Gets or sets the name of the event.
        /// </summary>
        /// <value>The name of the event.</value>
        public string EventName
        {
            // Returns the trimmed text, so a box showing "  Lights  " reads back as "Lights".
            get { return txtBxEventName.Text.Trim(); }
            set { txtBxEventName.Text = value; }
        }

        /// <summary>
        /// Gets or sets the event code.
        /// </summary>
        /// <value>The event code.</value>
        public string EventCode
        {
            get { return txtBxEventCode.Text.Trim(); }
            set { txtBxEventCode.Text = value; }
        }

        #region Event handlers

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            var ok = false;

            // The name is checked before the code, so with both blank only the name warning
            // appears; whitespace-only text counts as empty.
            if (txtBxEventName.Text.Trim().Length == 0)
            {
                VectirMessageBoxes.ShowWarning(EventsRes.MsgEnterEventName);
            }
            else if (txtBxEventCode.Text.Trim().Length == 0)
            {
                VectirMessageBoxes.ShowWarning(EventsRes.MsgEnterEventCode);
            }
            else
            {
                ok = true;
            }
            
            // When validation fails, DialogResult stays unset and the window stays open so the
            // user can correct the input.
            if (ok)
            {
                DialogResult = true;
                Close();
            }
        }

        #endregion
    }
}
