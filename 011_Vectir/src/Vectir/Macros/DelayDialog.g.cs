#pragma warning disable 1591

namespace Vectir.Macros {
    
    
    /// <summary>
    /// DelayDialog
    /// </summary>
    public partial class DelayDialog : Vectir.ControlLib.Controls.VectirWindow, System.Windows.Markup.IComponentConnector {
        
        private System.TimeSpan delayTimeSpan;
        
        #line 9 "..\..\DelayDialog.xaml"
        internal Vectir.ControlLib.Controls.TimePicker timePicker;
        
        #line default
        #line hidden
        
        
        #line 11 "..\..\DelayDialog.xaml"
        internal System.Windows.Controls.Button btnApply;
        
        #line default
        #line hidden
        
        
        #line 12 "..\..\DelayDialog.xaml"
        internal System.Windows.Controls.Button btnCancel;
        
        #line default
        #line hidden
        
        
        #line 13 "..\..\DelayDialog.xaml"
        internal System.Windows.Controls.Label lblHH;
        
        #line default
        #line hidden
        
        
        #line 14 "..\..\DelayDialog.xaml"
        internal System.Windows.Controls.Label lblMM;
        
        #line default
        #line hidden
        
        
        #line 15 "..\..\DelayDialog.xaml"
        internal System.Windows.Controls.Label lblSS;
        
        #line default
        #line hidden
        
        
        #line 16 "..\..\DelayDialog.xaml"
        internal System.Windows.Controls.Label lblMS;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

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

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(Localization.EmbeddedBlockVerifier.GetString(4000), System.UriKind.Relative);
            LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            if (!Localization.EmbeddedBlockVerifier.VerifyEmbeddedBlock(444))
            {
                return;
            }
            switch (connectionId)
            {
            case 1:
                this.timePicker = ((Vectir.ControlLib.Controls.TimePicker)(target));
                return;
            case 2:
                this.btnApply = ((System.Windows.Controls.Button)(target));
                AddClickHandler(this.btnApply, new System.Windows.RoutedEventHandler(Apply));
                return;
            case 3:
                this.btnCancel = ((System.Windows.Controls.Button)(target));
                return;
            case 4:
                this.lblHH = ((System.Windows.Controls.Label)(target));
                return;
            case 5:
                this.lblMM = ((System.Windows.Controls.Label)(target));
                return;
            case 6:
                this.lblSS = ((System.Windows.Controls.Label)(target));
                return;
            case 7:
                this.lblMS = ((System.Windows.Controls.Label)(target));
                return;
            }
            this._contentLoaded = true;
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

        internal static void LoadComponent(object e0, object e1)
        {
            System.Windows.Application.LoadComponent(e0, (System.Uri)e1);
        }

        internal static void AddClickHandler(object e0, object e1)
        {
            ((System.Windows.Controls.Primitives.ButtonBase)e0).Click += (System.Windows.RoutedEventHandler)e1;
        }
    }
}

#pragma warning restore 1591
