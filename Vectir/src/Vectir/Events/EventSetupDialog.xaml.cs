/*
 * Shows a dialog that reports cancellation through the delegate given to its constructor. Closing
 * by the Cancel button and closing any other way both reach that delegate.
 */
namespace Vectir.Events {
    using Vectir.ControlLib.Controls;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// EventSetupDialog
    /// </summary>
    public partial class EventSetupDialog : VectirWindow {
        private bool _cancelClicked;
        private EventCancelledDelegate _delegate;
        
        public EventSetupDialog(EventCancelledDelegate del) {
            PrepareWindow(this);
            this.InitializeComponent();
            this.Closing += new System.ComponentModel.CancelEventHandler(OnClosing);
            _delegate = del;
        }
        
        private void CancelClick(object sender, System.Windows.RoutedEventArgs e) {
            // Set before Close because Close raises Closing, and OnClosing would otherwise call
            // the delegate a second time.
            _cancelClicked = true;
            this.Close();
            _delegate();
        }
        
        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (!_cancelClicked) {
                _delegate();
            }
        }
    }
}
