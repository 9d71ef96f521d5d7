/*
 * Code-behind for a fixed-size volume dialog whose slider, labels and buttons are defined in
 * markup. Ok and Cancel set the dialog result and close the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace Vectir.ControlLib.Controls
{
    /// <summary>
    /// Interaction logic for PresetVolumeDialog.xaml
    /// </summary>
    public partial class PresetVolumeDialog : VectirWindow
    {
        public PresetVolumeDialog()
        {
            this.InitializeComponent();

            ResizeMode = ResizeMode.NoResize;
            // The slider takes the width left after both end labels, so it relies on the window
            // and labels having set widths in markup.
            sliderVolume.Width = Width - lblZeroPercent.Width - lblHundredPercent.Width;
        }

        public int Volume
        {
            get
            {
                // The cast truncates: 42.9 returns 42.
                return (int)sliderVolume.Value;
            }
            set
            {
                sliderVolume.Value = value;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void sliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The label shows the new value truncated the same way, e.g. 42.9 displays "42%".
            lblValue.Content = ((int)e.NewValue).ToString() + "%";
        }

    }
}
