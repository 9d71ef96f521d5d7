using System;
using System.Windows.Forms;

namespace Vectir.VersionCheck
{
    /// <summary>
    /// Shows the download of a new version: a message, the progress and a Cancel button that calls
    /// the bound DownloadCancelledDelegate. Its setters may be called from any thread. A WinForms
    /// window, so that VersionChecker, which holds one, also loads where WPF is absent (Mono).
    /// </summary>
    public class DownloadWindow : Form
    {
        public delegate void DownloadCancelledDelegate();

        private DownloadCancelledDelegate downloadCancelled;
        private readonly Label labelMessage = new Label();
        private readonly ProgressBar progressBar = new ProgressBar();
        private readonly Label labelProgress = new Label();
        private readonly Button btnCancel = new Button();

        public DownloadWindow()
        {
            Text = "Download";
            Width = 400;
            Height = 150;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            btnCancel.Text = "Cancel";
            btnCancel.Dock = DockStyle.Bottom;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            labelProgress.Dock = DockStyle.Top;
            progressBar.Dock = DockStyle.Top;
            labelMessage.Dock = DockStyle.Top;
            Controls.AddRange(new Control[] { btnCancel, labelProgress, progressBar, labelMessage });
        }

        public void BindDownloadCancelledDelegate(DownloadCancelledDelegate cancelled)
        {
            downloadCancelled = cancelled;
        }

        public void SetDownloadMessage(string message)
        {
            OnWindowThread(delegate { labelMessage.Text = message; });
        }

        public void SetProgressText(string text)
        {
            OnWindowThread(delegate { labelProgress.Text = text; });
        }

        public void SetProgress(int percent)
        {
            OnWindowThread(delegate { progressBar.Value = percent; });
        }

        private void OnWindowThread(MethodInvoker change)
        {
            if (InvokeRequired)
            {
                Invoke(change);
            }
            else
            {
                change();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (downloadCancelled != null)
            {
                downloadCancelled();
            }
            Close();
        }
    }
}
