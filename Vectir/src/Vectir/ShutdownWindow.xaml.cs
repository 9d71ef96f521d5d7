/*
 * Shows a timestamped log of shutdown progress. ShowMessage can be called from any thread: it
 * passes the text through the window's Dispatcher to UpdateLog, which appends a line and scrolls
 * to the bottom.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Vectir.ControlLib.Controls;

namespace Vectir
{
    /// <summary>
    /// Interaction logic for ShutdownWindow.xaml
    /// </summary>
    public partial class ShutdownWindow : VectirWindow
    {
        private delegate void MessageHandler(string message);

        /// <summary>
        /// Created once in the constructor so every ShowMessage call reuses the same delegate.
        /// </summary>
        private MessageHandler updateLogDelegate;
        
        public ShutdownWindow()
        {
            InitializeComponent();

            updateLogDelegate = UpdateLog;
        }

        /// <summary>
        /// Shows a message on the window
        /// </summary>
        /// <param name="message">The message.</param>
        public void ShowMessage(string message)
        {
            // Dispatcher.Invoke is synchronous, so the calling thread blocks until UpdateLog has
            // run on the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, updateLogDelegate, message);
        }

        /// <summary>
        /// Updates the log.
        /// </summary>
        /// <param name="message">The message.</param>
        public void UpdateLog(string message)
        {
            var payload = String.Empty;

            // The first entry gets no leading newline; every later entry is joined to the existing
            // text with Environment.NewLine.
            if (textBoxLog.Text.Length == 0)
            {
                payload = DateTime.Now.ToLongTimeString() + @": " + message;
            }
            else
            {
                payload = textBoxLog.Text + Environment.NewLine + DateTime.Now.ToLongTimeString() + @": " + message;
            }

            textBoxLog.Text = payload;
            textBoxLog.ScrollToEnd();
            // Forces a layout pass right away, so the appended text and scroll position take
            // effect before the method returns.
            textBoxLog.UpdateLayout();
        }
    }
}
