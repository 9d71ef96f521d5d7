/*
 * A 20-pixel-high horizontal row that shows a 16 by 16 image from a relative URI beside a text
 * label. Hovering paints it light gray unless it has focus. A mouse press takes focus, focus
 * paints a solid blue background with white text, and losing focus restores a transparent
 * background with black text.
 */
namespace RemoteDesigner.Controls.Layout
{
    using Vectir.ControlLib.Controls;
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows;
    using System.Windows.Media;

    internal class LabeledImage : StackPanel
    {
        private Image image;
        private Label label;        

        public LabeledImage(string imageUri, string labelText)
        {
            this.Height = 20;
            this.Focusable = true;
            this.Margin = new Thickness(2);

            this.Orientation = Orientation.Horizontal;

            this.MouseEnter += new MouseEventHandler(LabeledImage_MouseEnter);
            this.MouseLeave += new MouseEventHandler(LabeledImage_MouseLeave);
            this.MouseDown += new MouseButtonEventHandler(LabeledImage_MouseDown);
            this.GotFocus += new RoutedEventHandler(LabeledImage_GotFocus);
            this.LostFocus += new RoutedEventHandler(LabeledImage_LostFocus);

            this.image = new Image();
            this.image.VerticalAlignment = VerticalAlignment.Center;
            this.image.Margin = new Thickness(4, 0, 6, 0);

            // The string is read as a relative URI; a malformed string throws from the Uri
            // constructor.
            System.Windows.Media.Imaging.BitmapImage bmp = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageUri, UriKind.Relative));
            this.image.Source = bmp;
            this.image.Height = 16;
            this.image.Width = 16;
            this.Children.Add(this.image);

            this.label = new Label();
            this.label.VerticalAlignment = VerticalAlignment.Center;
            this.label.Content = labelText;
            this.label.Margin = new Thickness(0, 0, 10, 0);
            this.Children.Add(this.label);
        }

        public String LabelText
        {
            get
            {
                // Reads the label content through ToString, so it expects the content to be
                // non-null.
                return label.Content.ToString();
            }
            set
            {
                label.Content = value;
            }
        }

        void LabeledImage_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover colouring is skipped while focused, so the focus colour stays in place.
            if (!this.IsFocused)
            {
                this.Background = Brushes.LightGray;
            }
        }

        void LabeledImage_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the row keeps the focus colour when it has focus.
            if (!this.IsFocused)
            {
                this.Background = Brushes.Transparent;
            }
        }

        void LabeledImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The constructor set Focusable, which this Focus call needs in order to take effect.
            this.Focus();
        }

        void LabeledImage_GotFocus(object sender, RoutedEventArgs e)
        {
            SolidColorBrush selectedBrush = new SolidColorBrush();
            // An opaque colour. LostFocus resets to transparent even if the pointer is still over
            // the row.
            selectedBrush.Color = Color.FromArgb(255, 49, 106, 197);
            this.Background = selectedBrush;
            label.Foreground = Brushes.White; ;
        }

        void LabeledImage_LostFocus(object sender, RoutedEventArgs e)
        {
            this.Background = Brushes.Transparent;
            label.Foreground = Brushes.Black;
        }
    }
}
