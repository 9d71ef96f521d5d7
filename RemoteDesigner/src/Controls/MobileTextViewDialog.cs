/*
 * Defines the dialog control of the designer: a text view with a title, body text and a close
 * message. Each setting is a MobilePropertyDescriptor in the inherited properties list, which the
 * property grid edits. The constructor builds the descriptors with their defaults, adds them to
 * that list and wires change handlers. Only the two pixel font-size handlers do any work: they
 * reject sizes outside 8 to 256 and restore the last accepted size, kept in lastFontSize and
 * lastTitleFontSize. InitialiseControl copies saved values back by descriptor ID, turning older
 * MIDP font-size settings into pixel sizes, then strips the position, size and background entries
 * the dialog does not expose. The class reports itself as a dialog that accepts string input and
 * produces none.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;

using Vectir.ControlLib.Controls;

using RemoteDesigner.Controls.Layout;

using VectirInterface.RemoteProfiles;


namespace RemoteDesigner.Controls
{
    /// <summary>
    /// The descriptors' PropertyChanged event is not serialized, so the handlers wired in the
    /// constructor, including the font-size range checks, exist only on instances built by that
    /// constructor.
    /// </summary>
    [Serializable]
    public class MobileTextViewDialog : MobileControl
    {
        /// <summary>
        /// Last pixel sizes that passed the 8 to 256 check. They start at 12 to match the defaults
        /// given to the two pixel descriptors, so a rejected edit made before any accepted one
        /// reverts to 12.
        /// </summary>
        private int lastTitleFontSize = 12;
        private int lastFontSize = 12;

        /// <summary>
        /// Backing fields for the public descriptor properties below; the constructor fills them
        /// through those setters.
        /// </summary>
        private MobilePropertyDescriptor text;
        private MobilePropertyDescriptor title;
        private MobilePropertyDescriptor closeDialogMessage;
        
        private MobilePropertyDescriptor titleFontSize;
        private MobilePropertyDescriptor titleFontSizePixels;
        private MobilePropertyDescriptor fontSizePixels;

        /// <summary>
        /// The J2ME size, style and weight descriptors, like every string[]-typed descriptor here,
        /// hold an int index into a LayoutOptions list rather than the option text.
        /// </summary>
        private MobilePropertyDescriptor j2MEFontSize;
        private MobilePropertyDescriptor j2METitleFontSize;
        private MobilePropertyDescriptor titleFontStyle;
        private MobilePropertyDescriptor titleFontWeight;

        private MobilePropertyDescriptor midpFontSize;
        private MobilePropertyDescriptor midpFontStyle;
        private MobilePropertyDescriptor midpFontWeight;

        private MobilePropertyDescriptor titleTextColor;
        private MobilePropertyDescriptor titleBackgroundColor;
        private MobilePropertyDescriptor textColor;

        private MobilePropertyDescriptor titleTextAlignment;
        private MobilePropertyDescriptor textAlignment;


        /// <summary>
        /// The base constructor runs first, so inherited descriptors such as BackgroundColor and
        /// BorderWidth already exist and are only given new values here. In every block below, the
        /// default Value is set in the object initializer before the handler is attached, so
        /// defaults raise no handled event and skip the range check.
        /// </summary>
        public MobileTextViewDialog()
        {
                // Colours are stored as long values; this overrides the inherited background
                // default.
                BackgroundColor.Value = 4294967295L;

                BorderWidth.Value = 0;

                // Each block follows the same pattern: create the descriptor with its default,
                // append it to properties, then subscribe a handler. The ID is the key that
                // InitialiseControl and PropertyDataTemplateSelector match on, so renaming an ID
                // breaks both loading saved values and the editor choice. dialogText in particular
                // selects the help-dialog editor.
                Text = new MobilePropertyDescriptor()
                {
                    Name = "Dialog text", 
                    ID = "dialogText",
                    PropertyType = typeof(string),
                    Description = "Text to show on the dialog",
                    Enabled = true,
                    Value = "Dialog Text",
                };
                properties.Add(Text);

                // Event handler
                Text.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTextPropertyChanged);

                CloseDialogMessage = new MobilePropertyDescriptor()
                {
                    Name = "Dialog close message",
                    ID = "closeDialogMessage",
                    PropertyType = typeof(string),
                    Description = "Close dialog message",
                    Enabled = true,
                    Value = "Back",
                };
                properties.Add(CloseDialogMessage);

                // Event handler
                CloseDialogMessage.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnCloseDialogMessagePropertyChanged);

                Title = new MobilePropertyDescriptor()
                {
                    Name = "Dialog title",
                    ID = "dialogTitle",
                    PropertyType = typeof(string),
                    Description = "The title to display on the dialog",
                    Enabled = true,
                    Value = "Dialog Title",
                };
                properties.Add(Title);

                // Event handler
                Title.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTitleTextPropertyChanged);

                // Colour descriptors are typed long. Their IDs contain "Color", which makes the
                // template selector give them the colour picker rather than a plain editor.
                TitleTextColor = new MobilePropertyDescriptor()
                {
                    Name = "Title Text Color",
                    ID = "titleTextColor",
                    PropertyType = typeof(long),
                    Description = "The title text color",
                    Enabled = true,
                    Value = 4278190080L,
                };
                properties.Add(TitleTextColor);

                // Event handler
                TitleTextColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTitleTextColorPropertyChanged);

                TitleBackgroundColor = new MobilePropertyDescriptor()
                {
                    Name = "Title Background Color",
                    ID = "titleBackgroundColor",
                    PropertyType = typeof(long),
                    Description = "The title background color",
                    Enabled = true,
                    Value = 4294967295L,
                };
                properties.Add(TitleBackgroundColor);

                // Event handler
                TitleBackgroundColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTitleBackgroundColorPropertyChanged);

                // String-array descriptors get a combo box over ItemsSource and store the chosen
                // position as an int. The title alignment defaults to index 1 and the body text
                // alignment, further down, to index 0.
                TitleTextAlignment = new MobilePropertyDescriptor()
                {
                    Name = "Title Text Alignment",
                    ID = "titleTextAlignment",
                    PropertyType = typeof(string[]),
                    Description = "Horizontal title text alignment on the dialog",
                    Enabled = true,
                    ItemsSource = LayoutOptions.TextAlignmentOptions,
                    Value = 1
                };
                properties.Add(TitleTextAlignment);

                // Event handler
                TitleTextAlignment.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTitleTextAlignmentPropertyChanged);

                // Pixel sizes are typed int, so the Value setter re-parses whatever the grid
                // supplies into an int before the range handler sees it.
                TitleFontSizePixels = new MobilePropertyDescriptor()
                {
                    Name = "Title font Size (px)",
                    ID = "titleFontSizePixels",
                    PropertyType = typeof(int),
                    Description = "The title font size in pixels. For J2ME (Java ME) phones use the J2ME Title Font Size property.",
                    Enabled = true,
                    Value = 12
                };
                properties.Add(TitleFontSizePixels);

                // Event handler
                TitleFontSizePixels.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TitleFontSizePixels_PropertyChanged);

                // The J2ME size descriptors get no handler, so changing them in the grid does not
                // alter the pixel sizes. Only loading a saved titleFontSize or midpFontSize entry
                // links the two.
                J2METitleFontSize = new MobilePropertyDescriptor()
                {
                    Name = "J2ME Title Font Size",
                    ID = "j2meTitleFontSize",
                    PropertyType = typeof(string[]),
                    Description = "Title font size options for J2ME phones",
                    Enabled = true,
                    ItemsSource = LayoutOptions.MIDPFontSizeOptions,
                    Value = 0
                };
                properties.Add(J2METitleFontSize);

                TitleFontStyle = new MobilePropertyDescriptor()
                {
                    Name = "Title Font Style",
                    ID = "titleFontStyle",
                    PropertyType = typeof(string[]),
                    Description = "The title font style",
                    Enabled = true,
                    ItemsSource = LayoutOptions.MIDPFontStyleOptions,
                    Value = 0
                };
                properties.Add(TitleFontStyle);

                // Event handler
                TitleFontStyle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTitleFontStylePropertyChanged);

                TitleFontWeight = new MobilePropertyDescriptor()
                {
                    Name = "Title Font Weight",
                    ID = "titleFontWeight",
                    PropertyType = typeof(string[]),
                    Description = "The title font weight",
                    Enabled = true,
                    ItemsSource = LayoutOptions.MIDPFontWeightOptions,
                    Value = 0
                };
                properties.Add(TitleFontWeight);

                // Event handler
                TitleFontWeight.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTitleFontWeightPropertyChanged);

                TextColor = new MobilePropertyDescriptor()
                {
                    Name = "Text Color",
                    ID = "textColor",
                    PropertyType = typeof(long),
                    Description = "The text color",
                    Enabled = true,
                    Value = 4278190080L,
                };
                properties.Add(TextColor);

                // Event handler
                TextColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTextColorPropertyChanged);

                TextAlignment = new MobilePropertyDescriptor()
                {
                    Name = "Text Alignment",
                    ID = "textAlignment",
                    PropertyType = typeof(string[]),
                    Description = "Horizontal text alignment on the dialog",
                    Enabled = true,
                    ItemsSource = LayoutOptions.TextAlignmentOptions,
                    Value = 0
                };
                properties.Add(TextAlignment);

                // Event handler
                TextAlignment.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTextAlignmentPropertyChanged);

                FontSizePixels = new MobilePropertyDescriptor()
                {
                    Name = "Font Size (px)",
                    ID = "fontSizePixels",
                    PropertyType = typeof(int),
                    Description = "The font size in pixels. For J2ME (Java ME) phones use the J2ME Font Size property.",
                    Enabled = true,
                    Value = 12
                };
                properties.Add(FontSizePixels);

                // Event handler
                FontSizePixels.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(FontSizePixels_PropertyChanged);

                J2MEFontSize = new MobilePropertyDescriptor()
                {
                    Name = "J2ME Font Size",
                    ID = "j2meFontSize",
                    PropertyType = typeof(string[]),
                    Description = "Font size options for J2ME phones",
                    Enabled = true,
                    ItemsSource = LayoutOptions.MIDPFontSizeOptions,
                    Value = 0
                };
                properties.Add(J2MEFontSize);

                MIDPFontStyle = new MobilePropertyDescriptor()
                {
                    Name = "Font Style",
                    ID = "midpFontStyle",
                    PropertyType = typeof(string[]),
                    Description = "The font style",
                    Enabled = true,
                    ItemsSource = LayoutOptions.MIDPFontStyleOptions,
                    Value = 0
                };
                properties.Add(MIDPFontStyle);

                // Event handler
                MIDPFontStyle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnMIDPFontStylePropertyChanged);

                MIDPFontWeight = new MobilePropertyDescriptor()
                {
                    Name = "Font Weight",
                    ID = "midpFontWeight",
                    PropertyType = typeof(string[]),
                    Description = "The font weight",
                    Enabled = true,
                    ItemsSource = LayoutOptions.MIDPFontWeightOptions,
                    Value = 0
                };
                properties.Add(MIDPFontWeight);

                // Event handler
                MIDPFontWeight.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnMIDPFontWeightPropertyChanged);
            
                // TransparentBackground was created by the base class. InitialiseControl later
                // removes that descriptor from properties, but the descriptor object itself still
                // holds this value.
                TransparentBackground.Value = 1;
        }

        /// <summary>
        /// Range check for the body font size, run on every Value change after construction; bounds
        /// are inclusive, so 8 and 256 are accepted. Example: entering 300 shows the warning and
        /// assigns lastFontSize, say 12. That assignment raises PropertyChanged again and re-enters
        /// this handler with 12, which passes and leaves lastFontSize at 12.
        /// </summary>
        private void FontSizePixels_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
           // The cast needs the stored Value to be a boxed int, which the Value setter produces
           // for int-typed descriptors.
           int fontSize = (int)FontSizePixels.Value;
           if(fontSize < 8 || fontSize > 256)
           {
                VectirMessageBoxes.ShowWarning("Font size must be between 8 and 256");
                FontSizePixels.Value = lastFontSize;
                return;
           }

           lastFontSize = fontSize;

        }

        /// <summary>
        /// Same check and revert as FontSizePixels_PropertyChanged, tracked separately in
        /// lastTitleFontSize so that rejecting a title size never restores the body size.
        /// </summary>
        private void TitleFontSizePixels_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            int fontSize = (int)TitleFontSizePixels.Value;
            if (fontSize < 8 || fontSize > 256)
            {
                VectirMessageBoxes.ShowWarning("Font size must be between 8 and 256");
                TitleFontSizePixels.Value = lastTitleFontSize;
                return;
            }

            lastTitleFontSize = fontSize;

        }

        /// <summary>
        /// Used when no saved properties are supplied: the descriptors keep their constructor
        /// defaults and only the layout entries are removed.
        /// </summary>
        public override void InitialiseControl()
        {
            RemoveRedundantProperties();
        }

        /// <summary>
        /// Restores a saved control. Each entry is matched by ID and its Value assigned to this
        /// instance's own descriptor, so the handlers wired in the constructor stay attached.
        /// Unknown IDs are ignored, and for duplicate IDs the last value wins. Entries apply in
        /// collection order, which matters where two IDs write the same descriptor: a
        /// titleFontSizePixels entry after titleFontSize overrides the pixel size derived from it,
        /// while one before it is overwritten.
        /// </summary>
        public override void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
            foreach (MobilePropertyDescriptor property in controlProperties)
            {
                if (property.ID == "dialogText")
                {
                    Text.Value = property.Value;
                }
                else if (property.ID == "dialogTitle")
                {
                    Title.Value = property.Value;
                }
                else if (property.ID == "closeDialogMessage")
                {
                    CloseDialogMessage.Value = property.Value;
                }
                else if (property.ID == "titleFontSize")
                {
                    // The saved titleFontSize value is treated as a MIDP size and split into
                    // J2METitleFontSize and a pixel size.
                    UpdateMidpTitleFontProperty(property);
                }
                else if (property.ID == "titleFontSizePixels")
                {
                    // Assigning here runs the range handler, so an out-of-range saved size
                    // triggers the warning and falls back to lastTitleFontSize.
                    TitleFontSizePixels.Value = property.Value;
                }
                else if (property.ID == "fontSizePixels")
                {
                    FontSizePixels.Value = property.Value;
                }
                else if (property.ID == "j2meTitleFontSize")
                {
                    J2METitleFontSize.Value = property.Value;
                }
                else if (property.ID == "j2meFontSize")
                {
                    J2MEFontSize.Value = property.Value;
                }
                else if (property.ID == "titleFontStyle")
                {
                    TitleFontStyle.Value = property.Value;
                }
                else if (property.ID == "titleFontWeight")
                {
                    TitleFontWeight.Value = property.Value;
                }
                else if (property.ID == "midpFontSize")
                {
                    UpdateMidpFontProperty(property);
                }
                else if (property.ID == "midpFontStyle")
                {
                    MIDPFontStyle.Value = property.Value;
                }
                else if (property.ID == "midpFontWeight")
                {
                    MIDPFontWeight.Value = property.Value;
                }
                else if (property.ID == "titleTextColor")
                {
                    TitleTextColor.Value = property.Value;
                }
                else if (property.ID == "titleBackgroundColor")
                {
                    TitleBackgroundColor.Value = property.Value;
                }
                else if (property.ID == "textColor")
                {
                    TextColor.Value = property.Value;
                }
                else if (property.ID == "titleTextAlignment")
                {
                    TitleTextAlignment.Value = property.Value;
                }
                else if (property.ID == "textAlignment")
                {
                    TextAlignment.Value = property.Value;
                }
            }

            // Runs after loading, so the base class's position, size and background descriptors
            // are dropped from the list whatever the saved set contained.
            RemoveRedundantProperties();
        }

        public override string GetTypeName()
        {
            return "TextViewDialog";
        }

        /// <summary>
        /// Maps a saved MIDP title size onto both title size descriptors. The raw int goes into
        /// J2METitleFontSize, and the enum value picks a pixel size: LargeFont 16, MediumFont 20,
        /// SmallFont 24. Example: a saved value equal to MediumFont sets J2METitleFontSize to that
        /// int and TitleFontSizePixels to 20. An int matching none of the three leaves the pixel
        /// size as it was, and a Value that is not a boxed int throws InvalidCastException.
        /// </summary>
        private void UpdateMidpTitleFontProperty(MobilePropertyDescriptor midpPropertyDescriptor)
        {
            int val = (int)midpPropertyDescriptor.Value;
            J2METitleFontSize.Value = val;

            VectirInterface.RemoteProfiles.MIDPFontSize midpFont = (VectirInterface.RemoteProfiles.MIDPFontSize)val;
            switch (midpFont)
            {
                case VectirInterface.RemoteProfiles.MIDPFontSize.Large:
                {
                    // All three mapped sizes lie inside 8 to 256, so the range handler accepts
                    // them and records them as lastTitleFontSize.
                    TitleFontSizePixels.Value = 16;
                    break;
                }
                case VectirInterface.RemoteProfiles.MIDPFontSize.Medium:
                {
                    TitleFontSizePixels.Value = 20;
                    break;
                }
                case VectirInterface.RemoteProfiles.MIDPFontSize.Small:
                {
                    TitleFontSizePixels.Value = 24;
                    break;
                }
            }
        }

        /// <summary>
        /// Same mapping as UpdateMidpTitleFontProperty, applied to J2MEFontSize and FontSizePixels
        /// for a saved midpFontSize entry; accepted sizes also update lastFontSize through the
        /// range handler.
        /// </summary>
        private void UpdateMidpFontProperty(MobilePropertyDescriptor midpPropertyDescriptor)
        {
            int val = (int)midpPropertyDescriptor.Value;
            J2MEFontSize.Value = val;

            VectirInterface.RemoteProfiles.MIDPFontSize midpFont = (VectirInterface.RemoteProfiles.MIDPFontSize)val;
            switch (midpFont)
            {
                case VectirInterface.RemoteProfiles.MIDPFontSize.Large:
                    {
                        FontSizePixels.Value = 16;
                        break;
                    }
                case VectirInterface.RemoteProfiles.MIDPFontSize.Medium:
                    {
                        FontSizePixels.Value = 20;
                        break;
                    }
                case VectirInterface.RemoteProfiles.MIDPFontSize.Small:
                    {
                        FontSizePixels.Value = 24;
                        break;
                    }
            }
        }

        /// <summary>
        /// Takes the base class's positioning, sizing and background-image entries out of the grid
        /// list. Each removal is guarded by Contains, so both InitialiseControl overloads can call
        /// it, and repeat calls change nothing. The descriptors and their values are untouched;
        /// they are only no longer listed.
        /// </summary>
        private void RemoveRedundantProperties()
        {
            if (properties.Contains(AlignmentHorizontal))
            {
                properties.Remove(AlignmentHorizontal);
            }

            if (properties.Contains(AlignmentVertical))
            {
                properties.Remove(AlignmentVertical);
            }

            if (properties.Contains(Xlocation))
            {
                properties.Remove(Xlocation);
            }

            if (properties.Contains(Ylocation))
            {
                properties.Remove(Ylocation);
            }

            if (properties.Contains(ControlWidth))
            {
                properties.Remove(ControlWidth);
            }

            if (properties.Contains(ControlHeight))
            {
                properties.Remove(ControlHeight);
            }

            if (properties.Contains(BackgroundImage))
            {
                properties.Remove(BackgroundImage);
            }

            if (properties.Contains(BackgroundRepeat))
            {
                properties.Remove(BackgroundRepeat);
            }

            if (properties.Contains(TransparentBackground))
            {
                properties.Remove(TransparentBackground);
            }
        }

        public override bool SupportsDataSink
        {
            get
            {
                // The dialog can be controlled dynamically
                return true;
            }
        }

        public override Type DataSinkDataType
        {
            get
            {
                // The type of data that the control can process input data from
                return typeof(string);
            }
        }

        public override bool SupportsDataSource
        {
            get
            {
                // The dialog can't act as a data source
                return false;
            }
        }

        public override Type DataSourceDataType
        {
            get
            {
                // This control can't act as a data source so return null
                return null;
            }
        }

        public override Type ControlType
        {
            get { return typeof(MobileTextViewDialog); }
        }

        /// <summary>
        /// Marks this control as a dialog; the touch pad returns false here.
        /// </summary>
        public override bool DialogControl
        {
            get { return true; }
        }
        
        /// <summary>
        /// The descriptor accessors are plain field wrappers. Replacing a descriptor through a
        /// setter after construction does not put the new one into properties or attach a handler,
        /// so the grid keeps showing the old one and the new one has no change handler.
        /// </summary>
        public MobilePropertyDescriptor Text
        {
            get { return text; }
            set { text = value; }
        }

        public MobilePropertyDescriptor Title
        {
            get { return title; }
            set { title = value; }
        }

        public MobilePropertyDescriptor CloseDialogMessage
        {
            get { return closeDialogMessage; }
            set { closeDialogMessage = value; }
        }

        public MobilePropertyDescriptor TitleFontSize
        {
            get { return titleFontSize; }
            set { titleFontSize = value; }
        }

        public MobilePropertyDescriptor TitleFontSizePixels
        {
            get { return titleFontSizePixels; }
            set { titleFontSizePixels = value; }
        }

        public MobilePropertyDescriptor FontSizePixels
        {
            get { return fontSizePixels; }
            set { fontSizePixels = value; }
        }

        public MobilePropertyDescriptor J2MEFontSize
        {
            get { return j2MEFontSize; }
            set { j2MEFontSize = value; }
        }

        public MobilePropertyDescriptor J2METitleFontSize
        {
            get { return j2METitleFontSize; }
            set { j2METitleFontSize = value; }
        }

        public MobilePropertyDescriptor TitleFontStyle
        {
            get { return titleFontStyle; }
            set { titleFontStyle = value; }
        }

        public MobilePropertyDescriptor TitleFontWeight
        {
            get { return titleFontWeight; }
            set { titleFontWeight = value; }
        }

        public MobilePropertyDescriptor MIDPFontSize
        {
            get { return midpFontSize; }
            set { midpFontSize = value; }
        }

        public MobilePropertyDescriptor MIDPFontStyle
        {
            get { return midpFontStyle; }
            set { midpFontStyle = value; }
        }

        public MobilePropertyDescriptor MIDPFontWeight
        {
            get { return midpFontWeight; }
            set { midpFontWeight = value; }
        }

        public MobilePropertyDescriptor TitleTextColor
        {
            get { return titleTextColor; }
            set { titleTextColor = value; }
        }

        public MobilePropertyDescriptor TitleBackgroundColor
        {
            get { return titleBackgroundColor; }
            set { titleBackgroundColor = value; }
        }

        public MobilePropertyDescriptor TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        public MobilePropertyDescriptor TitleTextAlignment
        {
            get { return titleTextAlignment; }
            set { titleTextAlignment = value; }
        }

        public MobilePropertyDescriptor TextAlignment
        {
            get { return textAlignment; }
            set { textAlignment = value; }
        }

        private void OnTextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnTitleTextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        private void OnTitleFontFacePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnTitleFontSizePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnTitleFontStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnTitleFontWeightPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnMIDPFontFacePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnMIDPFontSizePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnMIDPFontStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnMIDPFontWeightPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnTextColorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnTitleTextColorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        private void OnTitleBackgroundColorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        private void OnTextAlignmentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnTitleTextAlignmentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        
        }

        private void OnCloseDialogMessagePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }
    }
}
