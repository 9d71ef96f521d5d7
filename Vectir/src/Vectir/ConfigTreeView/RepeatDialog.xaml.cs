using System.Windows;
using Vectir.ControlLib.Controls;

namespace Vectir.ConfigTreeView
{
    /// <summary>
    /// Edits the repeat item of a macro: how many times the macro's commands run again.
    /// </summary>
    public partial class RepeatDialog : VectirWindow
    {
        public RepeatDialog() : this(1)
        {
        }

        public RepeatDialog(int repeatCount)
        {
            PrepareDialog(this);
            InitializeComponent();
            textBoxRepeatCount.Text = repeatCount.ToString();
        }

        public int RepeatCount { get; private set; }

        public string RepeatName
        {
            get { return "Repeat " + RepeatCount + (RepeatCount == 1 ? " time" : " times"); }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            int count;
            if (!int.TryParse(textBoxRepeatCount.Text, out count) || count < 1)
            {
                VectirMessageBoxes.ShowWarning("Enter how many times the macro repeats.");
                return;
            }
            RepeatCount = count;
            DialogResult = true;
        }
    }
}
