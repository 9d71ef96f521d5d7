using System.Windows;
using Vectir.ControlLib.Controls;

namespace Vectir.VersionCheck
{
    /// <summary>
    /// Shows the download of a new version: a message, the progress and a Cancel button that calls
    /// the bound DownloadCancelledDelegate. Its setters may be called from any thread.
    /// </summary>
    public partial class DownloadWindow : VectirWindow
    {
        public delegate void DownloadCancelledDelegate();

        private DownloadCancelledDelegate downloadCancelled;

        public DownloadWindow()
        {
            PrepareDialog(this);
            InitializeComponent();
        }

        public void BindDownloadCancelledDelegate(DownloadCancelledDelegate cancelled)
        {
            downloadCancelled = cancelled;
        }

        public void SetDownloadMessage(string message)
        {
            Dispatcher.Invoke(() => textBlockMessage.Text = message);
        }

        public void SetProgressText(string text)
        {
            Dispatcher.Invoke(() => textBlockProgress.Text = text);
        }

        public void SetProgress(int percent)
        {
            Dispatcher.Invoke(() => progressBar.Value = percent);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (downloadCancelled != null)
            {
                downloadCancelled();
            }
            Close();
        }
    }
}
