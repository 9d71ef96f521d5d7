/*
 * Previews a mobile remote text box in the designer. Each editable setting lives in a
 * MobilePropertyDescriptor, and the setting is mirrored onto a WPF TextBlock placed on the base
 * control's Canvas. The constructor builds the descriptors, adds them to the inherited properties
 * collection and attaches change handlers, so each later change to a descriptor's Value reaches
 * the TextBlock through its handler. InitialiseControl copies saved values in by ID and turns the
 * legacy midpFontSize entry into the J2ME and pixel font sizes. Text, size and style changes all
 * go through SetTextBoxFont, while weight, colour, alignment and wrapping are applied by their own
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Vectir.ControlLib.Controls;
using RemoteDesigner.Controls.Layout;
using System.Windows.Controls;

namespace RemoteDesigner.Controls
{
    /// <summary>
    /// Text box preview whose real state is held in the descriptors below; the TextBlock is only
    /// the visual copy, updated from descriptor changes and never read back.
    /// </summary>
    [Serializable()]
    public class MobileTextBox : MobileControl
    {
        /// <summary>
        /// The WPF element that renders the preview; created once in the constructor and kept the
        /// same size as the control by TextBoxSizeChanged.
        /// </summary>
        private TextBlock textBlock;
        /// <summary>
        /// Last font size that passed the 8 to 256 check, used to undo an invalid entry; it starts
        /// at 12 to match the FontSize default, so a first bad entry restores the size already in
        /// use.
        /// </summary>
        private int lastFontSize = 12;

        private MobilePropertyDescriptor text;
        private MobilePropertyDescriptor midpFontSize;
        private MobilePropertyDescriptor j2MEFontSize;
        private MobilePropertyDescriptor fontSize;
        private MobilePropertyDescriptor midpFontStyle;
        private MobilePropertyDescriptor midpFontWeight;
        private MobilePropertyDescriptor textColor;
        private MobilePropertyDescriptor textAlignment;
        private MobilePropertyDescriptor datasourceTextMode;
        private MobilePropertyDescriptor textBoxWrapping;
 

        public MobileTextBox() : base()
        {
            // A new text box starts with a footprint of 100 by 20.
            ControlWidth.Value = 100;
            ControlHeight.Value = 20;

            // black bckgrd only works on Symbios so default to none
            BackgroundColor.Value = 0L;

            // Hide border as it can be buggy on Symbians
            BorderWidth.Value = 0;

            // Background image and repeat are taken out of the editable list, so this control
            // offers no background image settings.
            if (properties.Contains(BackgroundImage))
                properties.Remove(BackgroundImage);

            if (properties.Contains(BackgroundRepeat))
                properties.Remove(BackgroundRepeat);

            // Each descriptor follows the same steps: set its metadata and default Value, add it
            // to properties, then attach its handler. Because the handler is attached after the
            // default is assigned, that assignment cannot call it, so the TextBlock keeps its own
            // defaults until a value changes or InitialiseControl loads one.
            Text = new MobilePropertyDescriptor();
            Text.Name = "Text";
            Text.ID = "text";
            Text.PropertyType = typeof(string);
            Text.Description = "Text to show in the textbox";
            Text.Enabled = true;
            Text.Value = "";
            properties.Add(Text);
            Text.PropertyChanged += OnTextPropertyChanged;

            TextColor = new MobilePropertyDescriptor();
            TextColor.Name = "Text Color";
            TextColor.ID = "textColor";
            TextColor.PropertyType = typeof(long);
            TextColor.Description = "The text color";
            TextColor.Enabled = true;
            // ARGB value with alpha 0xFF and zero red, green and blue, that is opaque black, as
            // later converted by GetMediaColourFromARGB in OnTextColorPropertyChanged.
            TextColor.Value = 0xFF000000L;
            properties.Add(TextColor);
            TextColor.PropertyChanged += OnTextColorPropertyChanged;

            TextAlignment = new MobilePropertyDescriptor();
            TextAlignment.Name = "Text Alignment";
            TextAlignment.ID = "textAlignment";
            // Properties typed string[] are choice lists: Value holds an int index into
            // ItemsSource, and the handlers cast that index to the matching RemoteProfiles enum.
            TextAlignment.PropertyType = typeof(string[]);
            TextAlignment.Description = "Horizontal text alignment within the text box";
            TextAlignment.Enabled = true;
            TextAlignment.ItemsSource = LayoutOptions.TextAlignmentOptions;
            TextAlignment.Value = 0;
            properties.Add(TextAlignment);
            TextAlignment.PropertyChanged += OnTextAlignmentPropertyChanged;

            TextBoxWrapping = new MobilePropertyDescriptor();
            TextBoxWrapping.Name = "Text wrapping";
            TextBoxWrapping.ID = "textBoxWrapping";
            TextBoxWrapping.PropertyType = typeof(string[]);
            TextBoxWrapping.Description = "Selects the text wrapping mode of the text box";
            TextBoxWrapping.Enabled = true;
            TextBoxWrapping.ItemsSource = LayoutOptions.TextWrappingModes;
            TextBoxWrapping.Value = 0;
            properties.Add(TextBoxWrapping);
            TextBoxWrapping.PropertyChanged += OnTextWrappingPropertyChanged;

            FontSize = new MobilePropertyDescriptor();
            FontSize.Name = "Font Size (px)";
            FontSize.ID = "fontSize";
            FontSize.PropertyType = typeof(int);
            // FontSize is the pixel size the preview uses; the separate J2MEFontSize choice only
            // triggers SetTextBoxFont and does not itself change the preview size.
            FontSize.Description = "The font size in pixels. For J2ME (Java ME) phones use the J2ME Font Size property.";
            FontSize.Enabled = true;
            FontSize.Value = 12;
            properties.Add(FontSize);
            FontSize.PropertyChanged += OnFontSizePropertyChanged;

            J2MEFontSize = new MobilePropertyDescriptor();
            J2MEFontSize.Name = "J2ME Font Size";
            J2MEFontSize.ID = "j2meFontSize";
            J2MEFontSize.PropertyType = typeof(string[]);
            J2MEFontSize.Description = "Font size options for J2ME phones";
            J2MEFontSize.Enabled = true;
            J2MEFontSize.ItemsSource = LayoutOptions.MIDPFontSizeOptions;
            J2MEFontSize.Value = 0;
            properties.Add(J2MEFontSize);
            J2MEFontSize.PropertyChanged += OnJ2MEFontSizePropertyChanged;

            MIDPFontStyle = new MobilePropertyDescriptor();
            MIDPFontStyle.Name = "Font Style";
            MIDPFontStyle.ID = "midpFontStyle";
            MIDPFontStyle.PropertyType = typeof(string[]);
            MIDPFontStyle.Description = "The font style";
            MIDPFontStyle.Enabled = true;
            MIDPFontStyle.ItemsSource = LayoutOptions.MIDPFontStyleOptions;
            MIDPFontStyle.Value = 0;
            properties.Add(MIDPFontStyle);
            MIDPFontStyle.PropertyChanged += OnMIDPFontStylePropertyChanged; ;

            MIDPFontWeight = new MobilePropertyDescriptor();
            MIDPFontWeight.Name = "Font Weight";
            MIDPFontWeight.ID = "midpFontWeight";
            MIDPFontWeight.PropertyType = typeof(string[]);
            MIDPFontWeight.Description = "The font weight";
            MIDPFontWeight.Enabled = true;
            MIDPFontWeight.ItemsSource = LayoutOptions.MIDPFontWeightOptions;
            MIDPFontWeight.Value = 0;
            properties.Add(MIDPFontWeight);
            MIDPFontWeight.PropertyChanged += OnMIDPFontWeightPropertyChanged; ;

            // No change handler is attached here, so DatasourceTextMode only stores the chosen
            // option and never alters the preview.
            DatasourceTextMode = new MobilePropertyDescriptor();
            DatasourceTextMode.Name = "Datasource Text Mode";
            DatasourceTextMode.ID = "datasourceTextMode";
            DatasourceTextMode.PropertyType = typeof(string[]);
            DatasourceTextMode.Description = "Specifies if datasource text should overwrite, append or prefix to the default textbox text.";
            DatasourceTextMode.Enabled = true;
            DatasourceTextMode.ItemsSource = LayoutOptions.DatasourceTextOptions;
            DatasourceTextMode.Value = 0;
            properties.Add(DatasourceTextMode);


            // Width and Height are copied now and copied again on every SizeChanged, so the
            // TextBlock tracks the control's size.
            textBlock = new TextBlock();
            textBlock.Width = this.Width;
            textBlock.Height = this.Height;
            textBlock.Text = "";
            textBlock.TextWrapping = System.Windows.TextWrapping.Wrap;

            // The base class must have set Child to a Canvas; otherwise the as-cast yields null
            // and Children.Add throws a NullReferenceException.
            Canvas myCanvas = this.Child as Canvas;
            myCanvas.Children.Add(textBlock);

            this.SizeChanged += new SizeChangedEventHandler(TextBoxSizeChanged);
        }

        /// <summary>
        /// Does nothing, since the constructor already sets every default.
        /// </summary>
        public override void InitialiseControl()
        {
        }

        /// <summary>
        /// Copies saved values into matching descriptors by ID and ignores unknown IDs. Entries are
        /// handled in collection order, so a repeated ID ends with its last value, and a legacy
        /// midpFontSize entry and a fontSize entry overwrite each other's FontSize depending on
        /// which comes later.
        /// </summary>
        public override void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
            foreach (MobilePropertyDescriptor property in controlProperties)
            {
                if (property.ID == "text")
                {
                    Text.Value = property.Value;
                    // The TextBlock text is set directly as well as through the descriptor;
                    // property.Value must not be null or ToString throws.
                    textBlock.Text = property.Value.ToString();
                }
                else if (property.ID == "midpFontSize") // Backwardsd compatability
                {
                    // A legacy single size choice is translated into J2MEFontSize and FontSize
                    // rather than copied into a descriptor of its own.
                    UpdateMidpFontProperty(property);
                }
                else if (property.ID == "fontSize")
                {
                    FontSize.Value = property.Value;
                }
                else if (property.ID == "j2meFontSize")
                {
                    J2MEFontSize.Value = property.Value;
                }
                else if (property.ID == "midpFontStyle")
                {
                    MIDPFontStyle.Value = property.Value;
                }
                else if (property.ID == "midpFontWeight")
                {
                    MIDPFontWeight.Value = property.Value;
                }
                else if (property.ID == "textColor")
                {
                    TextColor.Value = property.Value;
                }
                else if (property.ID == "textAlignment")
                {
                    TextAlignment.Value = property.Value;
                }
                else if (property.ID == "datasourceTextMode")
                {
                    DatasourceTextMode.Value = property.Value;
                }
                else if (property.ID == "textBoxWrapping")
                {
                    TextBoxWrapping.Value = property.Value;
                }
            }
        }

        public override Type ControlType
        {
            get
            {
                return typeof(MobileTextBox);
            }
        }

        public override Boolean DialogControl
        {
            get { return false; }
        }

        /// <summary>
        /// Converts a legacy MIDP size choice. The same index becomes the J2MEFontSize choice, and
        /// a pixel FontSize is picked from it: Small gives 16, Medium 20, Large 24. For example, a
        /// saved index meaning Medium sets J2MEFontSize to that index and FontSize to 20. Any other
        /// index leaves FontSize unchanged. Value is unboxed, so it must hold an int.
        /// </summary>
        private void UpdateMidpFontProperty(MobilePropertyDescriptor midpPropertyDescriptor)
        {
            int formValue = (int)midpPropertyDescriptor.Value;
            J2MEFontSize.Value = formValue;
            switch ((VectirInterface.RemoteProfiles.MIDPFontSize)formValue)
            {
                case VectirInterface.RemoteProfiles.MIDPFontSize.Small:
                    FontSize.Value = 16;
                    break;
                case VectirInterface.RemoteProfiles.MIDPFontSize.Medium:
                    FontSize.Value = 20;
                    break;
                case VectirInterface.RemoteProfiles.MIDPFontSize.Large:
                    FontSize.Value = 24;
                    break;
            }
        }

        /// <summary>
        /// Determines if a control has the ability to accept data. When the condition is true,
        /// the object acts as a data sink and can accept and display incoming data.
        /// </summary>
        public override Boolean SupportsDataSink
        {
            get { return true; }
        }

        /// <summary>
        /// The type of data that can be received by a class object for field values.
        /// </summary>
        public override Type DataSinkDataType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Determines if a control has the ability to send data. When the condition is true,
        /// the object acts as a data source and can send data.
        /// </summary>
        public override Boolean SupportsDataSource
        {
            get { return false; }
        }

        /// <summary>
        /// The type of data that can be exported by a class object for field values.
        /// </summary>
        public override Type DataSourceDataType
        {
            get { return null; }
        }

        /// <summary>
        /// The reported type name is "TextBox", not the class name.
        /// </summary>
        public override string GetTypeName()
        {
            return "TextBox";
        }

        /// <summary>
        /// Keeps the TextBlock the same size as the control, so wrapping and alignment are worked
        /// out against the control's current bounds.
        /// </summary>
        private void TextBoxSizeChanged(object sender, SizeChangedEventArgs e)
        {
            textBlock.Width = this.Width;
            textBlock.Height = this.Height;
        }

        public MobilePropertyDescriptor Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        /// <summary>
        /// Read only by SetTextBoxFont, and only when FontSize is null.
        /// </summary>
        public MobilePropertyDescriptor MIDPFontSize
        {
            get
            {
                return midpFontSize;
            }
            set
            {
                midpFontSize = value;
            }
        }

        public MobilePropertyDescriptor J2MEFontSize
        {
            get
            {
                return j2MEFontSize;
            }
            set
            {
                j2MEFontSize = value;
            }
        }

        public MobilePropertyDescriptor FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                fontSize = value;
            }
        }

        public MobilePropertyDescriptor MIDPFontStyle
        {
            get
            {
                return midpFontStyle;
            }
            set
            {
                midpFontStyle = value;
            }
        }

        public MobilePropertyDescriptor MIDPFontWeight
        {
            get
            {
                return midpFontWeight;
            }
            set
            {
                midpFontWeight = value;
            }
        }

        public MobilePropertyDescriptor TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
            }
        }

        public MobilePropertyDescriptor TextAlignment
        {
            get
            {
                return textAlignment;
            }
            set
            {
                textAlignment = value;
            }
        }

        public MobilePropertyDescriptor DatasourceTextMode
        {
            get
            {
                return datasourceTextMode;
            }
            set
            {
                datasourceTextMode = value;
            }
        }

        public MobilePropertyDescriptor TextBoxWrapping
        {
            get
            {
                return textBoxWrapping;
            }
            set
            {
                textBoxWrapping = value;
            }
        }

        /// <summary>
        /// Shows the new text, then reapplies font size and style through SetTextBoxFont; a null
        /// Value would throw on ToString.
        /// </summary>
        private void OnTextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            textBlock.Text = Text.Value.ToString();
            SetTextBoxFont();
        }

        private void OnMIDPFontFacePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }

        private void OnMIDPFontSizePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }

        /// <summary>
        /// Accepts sizes from 8 to 256 inclusive. An out-of-range entry, say 300, shows a warning,
        /// writes lastFontSize back into FontSize and returns without touching the TextBlock. If
        /// that write raises PropertyChanged again, the restored value passes the check, so the
        /// handler runs once more and stops.
        /// </summary>
        private void OnFontSizePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            int editControlValue = (int)FontSize.Value;

            if (editControlValue < 8 || editControlValue > 256)
            {
                VectirMessageBoxes.ShowWarning("Font size must be between 8 and 256");
                FontSize.Value = lastFontSize;
                return;
            }

            // Only accepted sizes are remembered, so lastFontSize stays within range.
            lastFontSize = editControlValue;
            SetTextBoxFont();
        }

        private void OnJ2MEFontSizePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }

        private void OnMIDPFontStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }

        /// <summary>
        /// Weight is applied here rather than in SetTextBoxFont, so text, size or style changes do
        /// not reapply it; an index other than Normal or Bold leaves the current weight.
        /// </summary>
        private void OnMIDPFontWeightPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            int comboBoxValue = (int)MIDPFontWeight.Value;

            switch ((VectirInterface.RemoteProfiles.MIDPFontWeight)comboBoxValue)
            {
                case VectirInterface.RemoteProfiles.MIDPFontWeight.Normal:
                    textBlock.FontWeight = FontWeights.Regular;
                    break;
                case VectirInterface.RemoteProfiles.MIDPFontWeight.Bold:
                    textBlock.FontWeight = FontWeights.Bold;
                    break;
            }
        }

        /// <summary>
        /// AutoScroll is previewed the same as NoWrap, and Wrap turns wrapping on; an unmatched
        /// index leaves the current wrapping as it is.
        /// </summary>
        private void OnTextWrappingPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            int comboBoxValue = (int)TextBoxWrapping.Value;

            switch ((VectirInterface.RemoteProfiles.TextBoxWrapping)comboBoxValue)
            {
                case VectirInterface.RemoteProfiles.TextBoxWrapping.NoWrap:
                case VectirInterface.RemoteProfiles.TextBoxWrapping.AutoScroll:
                    textBlock.TextWrapping = System.Windows.TextWrapping.NoWrap;
                    break;
                case VectirInterface.RemoteProfiles.TextBoxWrapping.Wrap:
                    textBlock.TextWrapping = System.Windows.TextWrapping.Wrap;
                    break;
            }
        }

        /// <summary>
        /// Value must hold a long ARGB colour; a new brush is built on each change.
        /// </summary>
        private void OnTextColorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            textBlock.Foreground = new SolidColorBrush(LayoutOptions.GetMediaColourFromARGB(
                (long)TextColor.Value));
        }

        /// <summary>
        /// Maps the chosen index to the WPF alignment; an unmatched index keeps the previous
        /// alignment.
        /// </summary>
        private void OnTextAlignmentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            int comboBoxValue = (int)TextAlignment.Value;

            switch ((VectirInterface.RemoteProfiles.TextAlignment)comboBoxValue)
            {
                case VectirInterface.RemoteProfiles.TextAlignment.Left:
                    textBlock.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
                case VectirInterface.RemoteProfiles.TextAlignment.Center:
                    textBlock.TextAlignment = System.Windows.TextAlignment.Center;
                    break;
                case VectirInterface.RemoteProfiles.TextAlignment.Right:
                    textBlock.TextAlignment = System.Windows.TextAlignment.Right;
                    break;
            }
        }

        /// <summary>
        /// Applies size first, then style. While FontSize is present its pixel value is used
        /// directly; only when FontSize is null does the MIDP choice map to 14, 16 or 18.
        /// </summary>
        private void SetTextBoxFont()
        {
            if (FontSize != null)
            {
                int fontSize = (int)FontSize.Value;
                textBlock.FontSize = (double)fontSize;
            }
            else if (MIDPFontSize != null)
            {
                int comboBoxValue = (int)MIDPFontSize.Value;
                switch ((VectirInterface.RemoteProfiles.MIDPFontSize)comboBoxValue)
                {
                    case VectirInterface.RemoteProfiles.MIDPFontSize.Small:
                        textBlock.FontSize = 14;
                        break;
                    case VectirInterface.RemoteProfiles.MIDPFontSize.Medium:
                        textBlock.FontSize = 16;
                        break;
                    case VectirInterface.RemoteProfiles.MIDPFontSize.Large:
                        textBlock.FontSize = 18;
                        break;
                }
            }

             // Each case sets both FontStyle and TextDecorations, so moving from ItalicUnderlined
             // to Italic removes the underline left by the earlier choice; an unlisted index
             // changes neither.
             int styleValue = (int)MIDPFontStyle.Value;

             switch ((VectirInterface.RemoteProfiles.MIDPFontStyle)styleValue)
             {
                 case VectirInterface.RemoteProfiles.MIDPFontStyle.Plain:
                     textBlock.TextDecorations = null;
                     textBlock.FontStyle = FontStyles.Normal;
                     break;
                 case VectirInterface.RemoteProfiles.MIDPFontStyle.Italic:
                     textBlock.TextDecorations = null;
                     textBlock.FontStyle = FontStyles.Italic;
                     break;
                 case VectirInterface.RemoteProfiles.MIDPFontStyle.Underlined:
                     textBlock.FontStyle = FontStyles.Normal;
                     textBlock.TextDecorations = TextDecorations.Underline;
                     break;
                 case VectirInterface.RemoteProfiles.MIDPFontStyle.ItalicUnderlined:
                     textBlock.FontStyle = FontStyles.Italic;
                     textBlock.TextDecorations = TextDecorations.Underline;
                     break;
            }

        }
    }
}
