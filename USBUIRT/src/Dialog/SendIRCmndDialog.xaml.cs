/*
 * Lets the user record an IR code from the device, or keep one already stored, and choose how many
 * times it is transmitted. Save closes the dialog only when a code is present and the repeat count
 * is 1 to 20. Pressing Record flips the recording flag and calls the owner's capture delegate,
 * which starts or stops learning on the device. The owner then reports the learned code back
 * through UpdateCapturedCode on this dialog's thread. After a true dialog result, the owner reads
 * IRCode and TxRepeatCount.
 */
using System;
using System.Reflection;
using Vectir.ControlLib.Controls;
using Vectir.ControlLib.Utility;

namespace USBUIRT.Dialog
{
    /// <summary>
    /// Interaction logic for sendIRCmndDialog.xaml
    /// </summary>
    public partial class SendIRCmndDialog : PluginDialog
    {
        /// <summary>
        /// Called with true to begin a capture and false to end it; the owner decides what starting
        /// a capture does on the device.
        /// </summary>
        public delegate void CaptureModeChangedDelegate(bool captureOn);

        private CaptureModeChangedDelegate captureModeChangedDelegate;

        /// <summary>
        /// True from a Record press that starts a capture until a second press, a learned code or a
        /// cancelled learn; btnRecord_Click uses it to decide which way to toggle.
        /// </summary>
        private bool recording;

        /// <summary>
        /// Used for a new command: there is no code yet, so Clear starts disabled and the repeat
        /// box gets the default of 5.
        /// </summary>
        public SendIRCmndDialog(CaptureModeChangedDelegate captureDlgt)
        {

            this.InitializeComponent();

            captureModeChangedDelegate = captureDlgt;

            imgPlayStop.Source = GetPluginImage("Play.png").Source;

            btnClear.IsEnabled = false;

            txtBxTxRepeat.Text = "5";  // default to 5 repeats
        }


        /// <summary>
        /// Used when editing: shows the stored code and repeat count and enables Clear straight
        /// away, without checking whether the stored code is empty.
        /// </summary>
        public SendIRCmndDialog(CaptureModeChangedDelegate captureDlgt, string existingIRcode, int existingTxRepeat)
        {
            this.InitializeComponent();

            captureModeChangedDelegate = captureDlgt;

            imgPlayStop.Source = GetPluginImage("Play.png").Source;

            txtBxIRCode.Text = existingIRcode;

            btnClear.IsEnabled = true;

            txtBxTxRepeat.Text = existingTxRepeat.ToString();
        }

        //Properties

        public string IRCode
        {
            get
            {
                return (txtBxIRCode.Text);
            }
        }

        public int TxRepeatCount
        {
            get
            {
                // Read by the owner only after a true dialog result, when Save has already checked
                // that the text parses into 1..20; for example, "5" gives 5.
                return (Int32.Parse(txtBxTxRepeat.Text));
            }

        }

        // Event Handlers

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            base.DialogResult = false;
        }

        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // Save needs both a code and an in-range count; if either check fails, a warning shows
            // and DialogResult stays unset, so the dialog stays open.
            if (txtBxIRCode.Text.Length > 0)
            {
                // -1 marks an invalid count, so empty or non-numeric text fails the range test
                // below; for example, "abc" and "0" are rejected and "20" passes.
                int repeatcnt = -1;
                if (txtBxTxRepeat.Text != null)
                {
                    if (!Int32.TryParse(txtBxTxRepeat.Text, out repeatcnt))
                    {
                        repeatcnt = -1;
                    }
                }

                if ((repeatcnt > 0) && (repeatcnt <= 20))
                {
                    // we're good to go
                    base.DialogResult = true;
                }
                else  // entered repeat count not in valid range
                {
                    VectirMessageBoxes.ShowWarning("Please enter a transmit repeat count between 1 and 20");
                }

            }
            else
            {
                VectirMessageBoxes.ShowWarning("No IR code is available to save.");
            }
        }

        /// <summary>
        /// Obtain an Image object of specified name from the PluginResources folder
        /// </summary>
        /// <param name="name">Name of a png found under PluginResources folder</param>
        /// <returns>An Image object of requested png</returns>
        private System.Windows.Controls.Image GetPluginImage(string name)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Embedded resource names join the default namespace and folder, so "Play.png" is
            // looked up as USBUIRT.Resources.Play.png.
            System.IO.Stream st = assembly.GetManifestResourceStream("USBUIRT.Resources." + name);
            System.Drawing.Bitmap bit = new System.Drawing.Bitmap(st);
            System.Windows.Controls.Image img = new System.Windows.Controls.Image();

            // Converts the System.Drawing bitmap into a WPF image source; callers keep only this
            // Source and discard the Image control.
            img.Source = Graphics.GetWPFImageSource(bit);
            bit.Dispose();
            st.Dispose();
            return (img);
        }

        private void btnRecord_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // toggle recoding mode
            recording = !recording;

            // Turning recording on asks the owner to start a capture; turning it off asks the
            // owner to stop and sets the status from whatever code is now in the box.
            if (recording == true)
            {
                captureModeChangedDelegate(true);
                imgPlayStop.Source = GetPluginImage("Stop.png").Source;
                lblRecord.Content = "Stop Recording";
                lblStatus.Content = "Status: Recording";
            }
            else
            {
                captureModeChangedDelegate(false);
                imgPlayStop.Source = GetPluginImage("Play.png").Source;
                lblRecord.Content = "Record";

                if (txtBxIRCode.Text == null)
                {
                    lblStatus.Content = "Status: No IR code available";
                }
                else if (txtBxIRCode.Text.Length == 0)
                {
                    lblStatus.Content = "Status: No IR code available";
                }
                else
                {
                    lblStatus.Content = "Status: An IR code is available";
                }
            }  // end else

        }  // end btnRecord_Click

        /// <summary>
        /// Called on the dialog thread when a learn finishes. A real code replaces the text, ends
        /// the capture through the delegate and resets the Record button. A cancelled learn only
        /// resets the button and flag. A null code that was not cancelled leaves recording on. The
        /// error text is not read.
        /// </summary>
        public void UpdateCapturedCode(bool cancelled, string capturedCode, string error)
        {

            if ((cancelled == false) && (capturedCode != null))
            {
                txtBxIRCode.Text = capturedCode;

                // if new code is non-null, enable clear button
                if ((txtBxIRCode.Text != null) && (txtBxIRCode.Text.Length > 0 ))
                {
                    lblStatus.Content = "Status: An IR code is available";
                    btnClear.IsEnabled = true;
                }

                captureModeChangedDelegate(false);
                imgPlayStop.Source = GetPluginImage("Play.png").Source;
                lblRecord.Content = "Record";
                recording = false;

            }
            else  // no code was captured
            {
                if (cancelled == true)
                {
                    recording = false;
                    imgPlayStop.Source = GetPluginImage("Play.png").Source;
                    lblRecord.Content = "Record";
                }
            }

        }  // end method UpdateCapturedCode

        private void btnClear_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only the text and Clear button change here; TxRepeatCount keeps its value.
            txtBxIRCode.Clear();
            lblStatus.Content = "Status: No IR code available";
            btnClear.IsEnabled = false;
        }


    }  // end class SendIRCmndDialog

}  // end namespace
