using System.Windows.Controls;

namespace Vectir.ControlLib.Controls
{
    /// <summary>
    /// Picks a time span as hours, minutes, seconds and milliseconds.
    /// </summary>
    public class TimePicker : StackPanel
    {
        private readonly NumberOnlyTextBox txtHour = NewField(2, "h");
        private readonly NumberOnlyTextBox txtMinute = NewField(2, "m");
        private readonly NumberOnlyTextBox txtSecond = NewField(2, "s");
        private readonly NumberOnlyTextBox txtMillisecond = NewField(3, "ms");

        public TimePicker()
        {
            Orientation = Orientation.Horizontal;
            foreach (NumberOnlyTextBox field in new[] { txtHour, txtMinute, txtSecond, txtMillisecond })
            {
                Children.Add(field);
                Children.Add(new Label { Content = field.Tag });
            }
        }

        private static NumberOnlyTextBox NewField(int maxLength, string unit)
        {
            return new NumberOnlyTextBox { MaxLength = maxLength, Width = 12 * maxLength, Text = "0", Tag = unit };
        }

        private static int GetValue(TextBox field, int max)
        {
            int value;
            return int.TryParse(field.Text, out value) ? System.Math.Min(value, max) : 0;
        }

        public int SelectedHour
        {
            get { return GetValue(txtHour, 23); }
            set { txtHour.Text = value.ToString(); }
        }

        public int SelectedMinute
        {
            get { return GetValue(txtMinute, 59); }
            set { txtMinute.Text = value.ToString(); }
        }

        public int SelectedSecond
        {
            get { return GetValue(txtSecond, 59); }
            set { txtSecond.Text = value.ToString(); }
        }

        public int SelectedMillisecond
        {
            get { return GetValue(txtMillisecond, 999); }
            set { txtMillisecond.Text = value.ToString(); }
        }
    }
}
