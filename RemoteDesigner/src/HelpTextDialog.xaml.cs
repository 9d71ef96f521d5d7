/*
 * Shows an editable preview of a mobile text or help dialog and reports the edited strings back.
 * Each constructor copies the model's border, colours, alignment and font codes onto the border
 * and the three text boxes, then disables Apply. Editing any box enables Apply again. Apply or
 * Cancel sets DialogResult and closes the window. After that the caller reads TitleText,
 * DialogText and CloseText, which return whatever the boxes hold at that moment.
 */
using System.Windows;
using System.Windows.Controls;

using WPF = System.Windows.Controls;

using Vectir.ControlLib.Controls;

using RemoteDesigner.Controls;
using RemoteDesigner.Controls.Layout;

namespace RemoteDesigner
{
    public partial class HelpTextDialog : VectirWindow
    {
        /// <summary>
        /// Builds the preview from a text-view model. The title and body are always font size 11,
        /// and the close line shares the body's brushes and weight.
        /// </summary>
        public HelpTextDialog(MobileTextViewDialog mtvd, int dlgWidth, int dlgHeight)
        {
            //sanity checks
            if (dlgWidth > 400) dlgWidth = 400;
            if (dlgHeight > 500) dlgHeight = 500;

            // Must run before the assignments below, because the named controls are null until
            // InitializeComponent connects them.
            InitializeComponent();

            // A null body is replaced with an empty string in the caller's model itself, not just
            // in the preview.
            if (mtvd.Text.Value == null) mtvd.Text.Value = "";

            // The model stores colours as ARGB values, and LayoutOptions turns each one into a WPF
            // colour for a new brush.
            this.borderDialog.BorderBrush = new System.Windows.Media.SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)mtvd.BorderColor.Value));
            this.borderDialog.BorderThickness = new System.Windows.Thickness((int)mtvd.BorderWidth.Value);
            this.txtBxDialogTitle.Text = (string)mtvd.Title.Value;
            this.txtBxDialogTitle.Background = new System.Windows.Media.SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)mtvd.TitleBackgroundColor.Value));
            this.txtBxDialogTitle.Foreground = new System.Windows.Media.SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)mtvd.TitleTextColor.Value));
            this.txtBxDialogTitle.Width = dlgWidth;
            // Alignment codes 0, 1 and 2 map to left, centre and right. Any other value leaves the
            // default alignment.
            switch ((int)mtvd.TitleTextAlignment.Value)
            {
                case 0: this.txtBxDialogTitle.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
                case 1: this.txtBxDialogTitle.TextAlignment = System.Windows.TextAlignment.Center;
                    break;
                case 2: this.txtBxDialogTitle.TextAlignment = System.Windows.TextAlignment.Right;
                    break;
            }
            this.txtBxDialogTitle.FontSize = 11;
            // Weight code 1 is bold and 0 is normal. Other codes keep the default weight.
            switch ((int)mtvd.TitleFontWeight.Value)
            {
                case 1: this.txtBxDialogTitle.FontWeight = System.Windows.FontWeights.Bold;
                    break;
                case 0: this.txtBxDialogTitle.FontWeight = System.Windows.FontWeights.Normal;
                    break;
            }
            // Style codes combine two flags: 0 is plain, 1 italic, 2 underlined and 3 italic and
            // underlined. Each case sets both FontStyle and TextDecorations.
            switch ((int)mtvd.TitleFontStyle.Value)
            {
                case 0: this.txtBxDialogTitle.TextDecorations = null;
                    this.txtBxDialogTitle.FontStyle = System.Windows.FontStyles.Normal;
                    break;
                case 1: this.txtBxDialogTitle.TextDecorations = null;
                    this.txtBxDialogTitle.FontStyle = System.Windows.FontStyles.Italic;
                    break;
                case 2: this.txtBxDialogTitle.FontStyle = System.Windows.FontStyles.Normal;
                    this.txtBxDialogTitle.TextDecorations = System.Windows.TextDecorations.Underline;
                    break;
                case 3: this.txtBxDialogTitle.FontStyle = System.Windows.FontStyles.Italic;
                    this.txtBxDialogTitle.TextDecorations = System.Windows.TextDecorations.Underline;
                    break;
            }
            this.txtBxDialogText.Text = (string)mtvd.Text.Value;
            this.txtBxDialogText.Background = new System.Windows.Media.SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)mtvd.BackgroundColor.Value));
            this.txtBxDialogText.Foreground = new System.Windows.Media.SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)mtvd.TextColor.Value));
            this.txtBxDialogText.Width = dlgWidth;
            // Only the body box gets a fixed height. The title and close boxes take the height of
            // their wrapped text.
            this.txtBxDialogText.Height = dlgHeight;
            switch ((int)mtvd.TextAlignment.Value)
            {
                case 0: this.txtBxDialogText.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
                case 1: this.txtBxDialogText.TextAlignment = System.Windows.TextAlignment.Center;
                    break;
                case 2: this.txtBxDialogText.TextAlignment = System.Windows.TextAlignment.Right;
                    break;
            }
            this.txtBxDialogText.FontSize = 11;
            // The body's weight and style come from the MIDP font fields, not from the title
            // fields.
            switch ((int)mtvd.MIDPFontWeight.Value)
            {
                case 1: this.txtBxDialogText.FontWeight = System.Windows.FontWeights.Bold;
                    break;
                case 0: this.txtBxDialogText.FontWeight = System.Windows.FontWeights.Normal;
                    break;
            }
            switch ((int)mtvd.MIDPFontStyle.Value)
            {
                case 0: this.txtBxDialogText.TextDecorations = null;
                    this.txtBxDialogText.FontStyle = System.Windows.FontStyles.Normal;
                    break;
                case 1: this.txtBxDialogText.TextDecorations = null;
                    this.txtBxDialogText.FontStyle = System.Windows.FontStyles.Italic;
                    break;
                case 2: this.txtBxDialogText.FontStyle = System.Windows.FontStyles.Normal;
                    this.txtBxDialogText.TextDecorations = System.Windows.TextDecorations.Underline;
                    break;
                case 3: this.txtBxDialogText.FontStyle = System.Windows.FontStyles.Italic;
                    this.txtBxDialogText.TextDecorations = System.Windows.TextDecorations.Underline;
                    break;
            }
            this.txtBxDialogClose.Text = (string)mtvd.CloseDialogMessage.Value;
            // The close line reuses the body's brush objects, so its colours always match the
            // body's.
            this.txtBxDialogClose.Background = this.txtBxDialogText.Background;
            this.txtBxDialogClose.Foreground = this.txtBxDialogText.Foreground;
            this.txtBxDialogClose.FontSize = 11;
            // The close line takes its weight from MIDPFontWeight, the same field the body uses.
            switch ((int)mtvd.MIDPFontWeight.Value)
            {
                case 1: this.txtBxDialogClose.FontWeight = System.Windows.FontWeights.Bold;
                    break;
                case 0: this.txtBxDialogClose.FontWeight = System.Windows.FontWeights.Normal;
                    break;
            }
            // The width counts the border on both sides. With dlgWidth 300 and BorderWidth 2 it is
            // 304, which leaves 300 for the content.
            this.borderDialog.Width = dlgWidth + (int)mtvd.BorderWidth.Value * 2;
            // Assigning the Text properties above raises the TextChanged handlers, which enable
            // Apply. Disabling it last keeps Apply off until the user actually edits something.
            this.btnApply.IsEnabled = false;
       }

       /// <summary>
       /// Builds the preview from a help-dialog model. The title size comes from the model, and
       /// dlgWidth and dlgHeight are used as given.
       /// </summary>
       public HelpTextDialog(MobileHelpDialog mhd, int dlgWidth, int dlgHeight)
       {
           InitializeComponent();

           if (mhd.Text.Value == null) mhd.Text.Value = "";

           this.borderDialog.BorderBrush = new System.Windows.Media.SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)mhd.BorderColor.Value));
           this.borderDialog.BorderThickness = new System.Windows.Thickness((int)mhd.BorderWidth.Value);
           this.txtBxDialogTitle.Text = (string)mhd.Title.Value;
           this.txtBxDialogTitle.Background = new System.Windows.Media.SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)mhd.TitleBackgroundColor.Value));
           this.txtBxDialogTitle.Foreground = new System.Windows.Media.SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)mhd.TitleTextColor.Value));
           this.txtBxDialogTitle.Width = dlgWidth;
           switch ((int)mhd.TitleTextAlignment.Value)
           {
               case 0: this.txtBxDialogTitle.TextAlignment = System.Windows.TextAlignment.Left;
                   break;
               case 1: this.txtBxDialogTitle.TextAlignment = System.Windows.TextAlignment.Center;
                   break;
               case 2: this.txtBxDialogTitle.TextAlignment = System.Windows.TextAlignment.Right;
                   break;
           }
           // Title size codes 0, 1 and 2 give 10, 11 and 12. Any other code leaves the default
           // size.
           switch ((int)mhd.TitleFontSize.Value)
           {
               case 0: this.txtBxDialogTitle.FontSize = 10;
                   break;
               case 1: this.txtBxDialogTitle.FontSize = 11;
                   break;
               case 2: this.txtBxDialogTitle.FontSize = 12;
                   break;
           }
           switch ((int)mhd.TitleFontWeight.Value)
           {
               case 1: this.txtBxDialogTitle.FontWeight = System.Windows.FontWeights.Bold;
                   break;
               case 0: this.txtBxDialogTitle.FontWeight = System.Windows.FontWeights.Normal;
                   break;
           }
           switch ((int)mhd.TitleFontStyle.Value)
           {
               case 0: this.txtBxDialogTitle.TextDecorations = null;
                   this.txtBxDialogTitle.FontStyle = System.Windows.FontStyles.Normal;
                   break;
               case 1: this.txtBxDialogTitle.TextDecorations = null;
                   this.txtBxDialogTitle.FontStyle = System.Windows.FontStyles.Italic;
                   break;
               case 2: this.txtBxDialogTitle.FontStyle = System.Windows.FontStyles.Normal;
                   this.txtBxDialogTitle.TextDecorations = System.Windows.TextDecorations.Underline;
                   break;
               case 3: this.txtBxDialogTitle.FontStyle = System.Windows.FontStyles.Italic;
                   this.txtBxDialogTitle.TextDecorations = System.Windows.TextDecorations.Underline;
                   break;
           }
           this.txtBxDialogText.Text = (string)mhd.Text.Value;
           this.txtBxDialogText.Background = new System.Windows.Media.SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)mhd.BackgroundColor.Value));
           this.txtBxDialogText.Foreground = new System.Windows.Media.SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)mhd.TextColor.Value));
           this.txtBxDialogText.Width = dlgWidth;
           this.txtBxDialogText.Height = dlgHeight;
           switch ((int)mhd.TextAlignment.Value)
           {
               case 0: this.txtBxDialogText.TextAlignment = System.Windows.TextAlignment.Left;
                   break;
               case 1: this.txtBxDialogText.TextAlignment = System.Windows.TextAlignment.Center;
                   break;
               case 2: this.txtBxDialogText.TextAlignment = System.Windows.TextAlignment.Right;
                   break;
           }
           // The body stays at size 11 whatever TitleFontSize holds.
           this.txtBxDialogText.FontSize = 11;
           switch ((int)mhd.MIDPFontWeight.Value)
           {
               case 1: this.txtBxDialogText.FontWeight = System.Windows.FontWeights.Bold;
                   break;
               case 0: this.txtBxDialogText.FontWeight = System.Windows.FontWeights.Normal;
                   break;
           }
           switch ((int)mhd.MIDPFontStyle.Value)
           {
               case 0: this.txtBxDialogText.TextDecorations = null;
                   this.txtBxDialogText.FontStyle = System.Windows.FontStyles.Normal;
                   break;
               case 1: this.txtBxDialogText.TextDecorations = null;
                   this.txtBxDialogText.FontStyle = System.Windows.FontStyles.Italic;
                   break;
               case 2: this.txtBxDialogText.FontStyle = System.Windows.FontStyles.Normal;
                   this.txtBxDialogText.TextDecorations = System.Windows.TextDecorations.Underline;
                   break;
               case 3: this.txtBxDialogText.FontStyle = System.Windows.FontStyles.Italic;
                   this.txtBxDialogText.TextDecorations = System.Windows.TextDecorations.Underline;
                   break;
           }
           this.txtBxDialogClose.Text = (string)mhd.CloseDialogMessage.Value;
           this.txtBxDialogClose.Background = this.txtBxDialogText.Background;
           this.txtBxDialogClose.Foreground = this.txtBxDialogText.Foreground;
           this.txtBxDialogClose.FontSize = 11;
           switch ((int)mhd.MIDPFontWeight.Value)
           {
               case 1: this.txtBxDialogClose.FontWeight = System.Windows.FontWeights.Bold;
                    break;
               case 0: this.txtBxDialogClose.FontWeight = System.Windows.FontWeights.Normal;
                    break;
            }
            // Uses the same width rule as the other constructor: the content width plus the border
            // on each side.
            this.borderDialog.Width = dlgWidth + (int)mhd.BorderWidth.Value * 2;
            // Has to stay last for the same reason: the Text assignments above have already
            // enabled Apply.
            this.btnApply.IsEnabled = false;
        }

        public string DialogText
        {
            // Reads the box live, so the value includes edits even after Cancel. Check the dialog
            // result before using it.
            get { return this.txtBxDialogText.Text; }
        }

        public string TitleText
        {
            get { return this.txtBxDialogTitle.Text; }
        }

        public string CloseText
        {
            get { return this.txtBxDialogClose.Text; }
        }

        private void btnCancelClick(object sender, RoutedEventArgs e)
        {
            // A false result makes ShowDialog return false, telling the caller to ignore the
            // edited text.
            this.DialogResult = false;
            this.Close();
        }

        private void btnApplyClick(object sender, RoutedEventArgs e)
        {
            // A true result makes ShowDialog return true, and the caller then reads the three text
            // properties.
            this.DialogResult = true;
            this.Close();
        }

        private void txtBxDialogTitle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The null check keeps the handler from failing if it runs before btnApply is
            // connected, since the text boxes come before the buttons in the markup. The other two
            // handlers work the same way.
            if (this.btnApply != null) this.btnApply.IsEnabled = true;
        }

        private void txtBxDialogText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.btnApply != null) this.btnApply.IsEnabled = true;
        }

        private void txtBxDialogClose_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.btnApply != null) this.btnApply.IsEnabled = true;
        }
    }
}
