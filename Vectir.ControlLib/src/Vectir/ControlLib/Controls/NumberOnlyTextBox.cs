using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Vectir.ControlLib.Controls
{
    /// <summary>
    /// A text box that takes digits only, typed or pasted.
    /// </summary>
    public class NumberOnlyTextBox : TextBox
    {
        public NumberOnlyTextBox()
        {
            DataObject.AddPastingHandler(this, OnPasting);
        }

        private static bool IsNumber(string text)
        {
            foreach (char c in text)
                if (!char.IsDigit(c))
                    return false;
            return true;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !IsNumber(e.Text);
            base.OnPreviewTextInput(e);
        }

        private void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            string text = e.DataObject.GetData(typeof(string)) as string;
            if (text == null || !IsNumber(text))
                e.CancelCommand();
        }
    }
}
