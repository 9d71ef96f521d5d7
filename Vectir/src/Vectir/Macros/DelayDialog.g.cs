#pragma warning disable 1591

namespace Vectir.Macros {
    
    
    /// <summary>
    /// DelayDialog
    /// </summary>
    public partial class DelayDialog : Vectir.ControlLib.Controls.VectirWindow {
        
        private System.TimeSpan delayTimeSpan;
        
		public DelayDialog()
        {
            CheckRuntime();
            PrepareWindow(this);
            InitializeComponent();
        }

        public DelayDialog(System.TimeSpan timeSpan)
        {
            CheckRuntime();
            PrepareWindow(this);
            InitializeComponent();

            this.Title = Localization.EmbeddedBlockVerifier.GetString(3992);
            timePicker.SelectedHour = timeSpan.Hours;
            
            timePicker.SelectedMinute = timeSpan.Minutes;
            timePicker.SelectedSecond = timeSpan.Seconds;
            timePicker.SelectedMillisecond = timeSpan.Milliseconds;
        }

        public System.TimeSpan DelayTime
        {
            get
            {
                return delayTimeSpan;
            }
        }

        private void Apply(object sender, System.Windows.RoutedEventArgs e)
        {
            delayTimeSpan = new System.TimeSpan(0, timePicker.SelectedHour, timePicker.SelectedMinute, timePicker.SelectedSecond, timePicker.SelectedMillisecond);
            if (delayTimeSpan.TotalMilliseconds > 0)
            {
                this.DialogResult = true;
                CloseWindow(this);
            }
            else
            {
                ShowMessage(Localization.EmbeddedBlockVerifier.GetString(3996));
            }
        }

        internal static void CheckRuntime()
        {
            Startup.Bootstrapper.Initialize();
        }

        internal static void CloseWindow(object e0)
        {
            ((System.Windows.Window)e0).Close();
        }

        internal static System.Windows.MessageBoxResult ShowMessage(object e0)
        {
            return System.Windows.MessageBox.Show((string)e0);
        }
    }
}

#pragma warning restore 1591
