/*
 * Defines a designer control for a text-only help dialog whose content and styling are held in
 * MobilePropertyDescriptor objects rather than plain values. The constructor changes two inherited
 * defaults and builds fourteen descriptors, each with a default value. It adds each one to the
 * inherited properties collection and subscribes a change handler to it. When a saved control is
 * reloaded, InitialiseControl copies values into the matching descriptors by ID. It then strips
 * inherited position, size, alignment and background descriptors from the collection. The
 * overrides report a dialog control that has no data sink or source.
 */
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.ComponentModel;
using RemoteDesigner.Controls.Layout;

namespace RemoteDesigner.Controls
{
    #region MobileHelpDialog
    /// <summary>
    /// Help Dialog control, used to display simple text only dialogs
    /// </summary>
    [Serializable]
    public class MobileHelpDialog : MobileControl
    {
        #region Private variables
        /// <summary>
        /// Backing fields for the fourteen descriptors; each is created once in the constructor and
        /// afterwards read or replaced only through the matching public property.
        /// </summary>
        private MobilePropertyDescriptor text;
        private MobilePropertyDescriptor title;
        private MobilePropertyDescriptor closeDialogMessage;
        private MobilePropertyDescriptor titleFontSize;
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
        #endregion

        /// <summary>
        /// Class constructor
        /// </summary>
        public MobileHelpDialog()
        {
            // Setup default values
            BackgroundColor.Value = 0xFFFFFFFFL;
            // BackgroundColor and BorderWidth are inherited descriptors; only their Value changes
            // here, so they stay in the properties collection, unlike the nine that
            // RemoveRedundantProperties removes.
            BorderWidth.Value = 0;

            // Every descriptor below follows one pattern: ID is the key InitialiseControl compares
            // against saved entries, PropertyType declares the kind of value, and Value is the
            // default for a new dialog.
            Text = new MobilePropertyDescriptor()
            {
                Name = "Dialog text",
                ID = "dialogText",
                PropertyType = typeof(string),
                Description = "Text to show on the dialog",
                Enabled = true,
                Value = "Dialog Text"
            };

            // The descriptor joins the inherited properties collection here; reloading does not
            // rely on this collection, because InitialiseControl writes into the fields directly.
            this.properties.Add(Text);
            // The handler is attached after the object initialiser has set the default Value, so
            // only assignments made after this line can reach it.
            Text.PropertyChanged += new PropertyChangedEventHandler(OnTextPropertyChanged);

            // The close message is a plain string descriptor like the title and body text, and it
            // defaults to "Back".
            CloseDialogMessage = new MobilePropertyDescriptor()
            {
                Name = "Dialog close message",
                ID = "closeDialogMessage",
                PropertyType = typeof(string),
                Description = "Close dialog message",
                Enabled = true,
                Value = "Back"
            };

            this.properties.Add(CloseDialogMessage);
            CloseDialogMessage.PropertyChanged += new PropertyChangedEventHandler(OnCloseDialogMessagePropertyChanged);

            // The title descriptor is created after the close message, so it sits after it in the
            // properties collection even though it is restored from the ID "dialogTitle".
            Title = new MobilePropertyDescriptor()
            {
                Name = "Dialog title",
                ID = "dialogTitle",
                PropertyType = typeof(string),
                Description = "The title to display on the dialog",
                Enabled = true,
                Value = "Dialog Title"
            };

            this.properties.Add(Title);
            Title.PropertyChanged += new PropertyChangedEventHandler(OnTitleTextPropertyChanged);

            // Colour descriptors declare PropertyType long and store long literals, matching the
            // long value given to the inherited BackgroundColor above.
            TitleTextColor = new MobilePropertyDescriptor()
            {
                Name = "Title Text Color",
                ID = "titleTextColor",
                PropertyType = typeof(long),
                Description = "The title text color",
                Enabled = true,
                Value = 0xFF000000L
            };

            this.properties.Add(TitleTextColor);
            TitleTextColor.PropertyChanged += new PropertyChangedEventHandler(OnTitleTextColorPropertyChanged);

            // The title background gets its own colour descriptor, separate from the inherited
            // BackgroundColor set at the top of the constructor.
            TitleBackgroundColor = new MobilePropertyDescriptor()
            {
                Name = "Title Background Color",
                ID = "titleBackgroundColor",
                PropertyType = typeof(long),
                Description = "The title background color",
                Enabled = true,
                Value = 0xFFFFFFFFL
            };

            this.properties.Add(TitleBackgroundColor);
            TitleBackgroundColor.PropertyChanged += new PropertyChangedEventHandler(OnTitleBackgroundColorPropertyChanged);


            // Alignment and font descriptors declare PropertyType string[] and bind ItemsSource to
            // a shared LayoutOptions list, yet they store an integer Value; the title alignment
            // starts at 1 while the body alignment below starts at 0.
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

            this.properties.Add(TitleTextAlignment);
            TitleTextAlignment.PropertyChanged += new PropertyChangedEventHandler(OnTitleTextAlignmentPropertyChanged);

            // Title font size, style and weight use the same LayoutOptions lists as the body font
            // descriptors further down, so both sets accept the same option numbers.
            TitleFontSize = new MobilePropertyDescriptor()
            {
                Name = "Title Font Size",
                ID = "titleFontSize",
                PropertyType = typeof(string[]),
                Description = "The title font size",
                Enabled = true,
                ItemsSource = LayoutOptions.MIDPFontSizeOptions,
                Value = 0
            };

            this.properties.Add(TitleFontSize);
            TitleFontSize.PropertyChanged += new PropertyChangedEventHandler(OnTitleFontSizePropertyChanged);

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

            this.properties.Add(TitleFontStyle);
            TitleFontStyle.PropertyChanged += new PropertyChangedEventHandler(OnTitleFontStylePropertyChanged);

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

            this.properties.Add(TitleFontWeight);
            TitleFontWeight.PropertyChanged += new PropertyChangedEventHandler(OnTitleFontWeightPropertyChanged);


            // Body text colour has the same default as the title text colour, so a new dialog
            // starts with matching title and body text colours.
            TextColor = new MobilePropertyDescriptor()
            {
                Name = "Text Color",
                ID = "textColor",
                PropertyType = typeof(long),
                Description = "The text color",
                Enabled = true,
                Value = 0xFF000000L
            };

            this.properties.Add(TextColor);
            TextColor.PropertyChanged += new PropertyChangedEventHandler(OnTextColorPropertyChanged);

            // Body alignment shares TextAlignmentOptions with the title alignment but starts on a
            // different option number.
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

            this.properties.Add(TextAlignment);
            TextAlignment.PropertyChanged += new PropertyChangedEventHandler(OnTextAlignmentPropertyChanged);

            // The body font descriptors are created last, so they end up after all the title
            // styling entries in the properties collection.
            MIDPFontSize = new MobilePropertyDescriptor()
            {
                Name = "Font Size",
                ID = "midpFontSize",
                PropertyType = typeof(string[]),
                Description = "The font size",
                Enabled = true,
                ItemsSource = LayoutOptions.MIDPFontSizeOptions,
                Value = 0
            };

            this.properties.Add(MIDPFontSize);
            MIDPFontSize.PropertyChanged += new PropertyChangedEventHandler(OnMIDPFontSizePropertyChanged);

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

            this.properties.Add(MIDPFontStyle);
            MIDPFontStyle.PropertyChanged += new PropertyChangedEventHandler(OnMIDPFontStylePropertyChanged);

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

            this.properties.Add(MIDPFontWeight);
            MIDPFontWeight.PropertyChanged += new PropertyChangedEventHandler(OnMIDPFontWeightPropertyChanged);
        }

        /// <summary>
        /// This overload only prunes; with no saved values to apply, every descriptor keeps its
        /// constructor default.
        /// </summary>
        public override void InitialiseControl()
        {
            RemoveRedundantProperties();
        }

        /// <summary>
        /// Restores a saved dialog by comparing each entry's ID with exact, case-sensitive string
        /// equality. An unknown ID, or either of the two font face IDs, changes nothing. A
        /// duplicated ID is applied twice, so the later entry wins. Values are assigned with no
        /// type or range check, so a saved alignment or font option must already be a valid option
        /// number.
        /// </summary>
        public override void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
            // For each property, see if we have a match and set values accordingly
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

                else if (property.ID == "titleFontFace")
                {
                }
                else if (property.ID == "titleFontSize")
                {
                    TitleFontSize.Value = property.Value;
                }
                else if (property.ID == "titleFontStyle")
                {
                    TitleFontStyle.Value = property.Value;
                }
                else if (property.ID == "titleFontWeight")
                {
                    TitleFontWeight.Value = property.Value;
                }

                else if (property.ID == "midpFontFace")
                {
                }
                else if (property.ID == "midpFontSize")
                {
                    MIDPFontSize.Value = property.Value;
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

            // Pruning runs after the loop, so it also happens when controlProperties is empty.
            RemoveRedundantProperties();
        }

        /// <summary>
        /// Returns a fixed kind name; the other controls in this folder return "ImageBox", "Panel"
        /// and "ProgressBar".
        /// </summary>
        public override string GetTypeName()
        {
            return "HelpDialog";
        }

        /// <summary>
        /// Removes nine inherited descriptors from the properties collection. Each removal is
        /// guarded by Contains, so calling this again is harmless, and both InitialiseControl
        /// overloads do call it. The descriptor objects themselves remain reachable through their
        /// inherited members.
        /// </summary>
        private void RemoveRedundantProperties()
        {
            // Remove unused properties
            if (this.properties.Contains(AlignmentHorizontal))
                this.properties.Remove(AlignmentHorizontal);
            if (this.properties.Contains(AlignmentVertical))
                this.properties.Remove(AlignmentVertical);
            if (this.properties.Contains(Xlocation))
                this.properties.Remove(Xlocation);
            if (this.properties.Contains(Ylocation))
                this.properties.Remove(Ylocation);
            if (this.properties.Contains(ControlWidth))
                this.properties.Remove(ControlWidth);
            if (this.properties.Contains(ControlHeight))
                this.properties.Remove(ControlHeight);
            if (this.properties.Contains(BackgroundImage))
                this.properties.Remove(BackgroundImage);
            if (this.properties.Contains(BackgroundRepeat))
                this.properties.Remove(BackgroundRepeat);
            if (this.properties.Contains(TransparentBackground))
                this.properties.Remove(TransparentBackground);
        }

        /// <summary>
        /// The dialog neither accepts nor provides bound data, so both data type overrides return
        /// null to match.
        /// </summary>
        public override bool SupportsDataSink
        {
            get { return false; }
        }

        public override Type DataSinkDataType
        {
            get { return null; }
        }

        public override bool SupportsDataSource
        {
            get { return false; }
        }

        public override Type DataSourceDataType
        {
            get { return null; }
        }

        public override Type ControlType
        {
            get { return typeof(MobileHelpDialog); }
        }

        /// <summary>
        /// True marks this as a dialog control; the image box, panel and progress bar in this
        /// folder all return false.
        /// </summary>
        public override bool DialogControl
        {
            get { return true; }
        }

        /// <summary>
        /// The dialog text to display
        /// </summary>
        public MobilePropertyDescriptor Text
        {
            get { return text; }
            // Assigning a new descriptor through this or any sibling setter replaces only the
            // field. The new object is not added to properties and gets no change handler, because
            // the constructor does both only for the original.
            set { text = value; }
        }

        /// <summary>
        /// The dialog title text
        /// </summary>
        public MobilePropertyDescriptor Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Holds the text for the dialog's close action, restored from the saved ID
        /// closeDialogMessage.
        /// </summary>
        public MobilePropertyDescriptor CloseDialogMessage
        {
            get { return closeDialogMessage; }
            set { closeDialogMessage = value; }
        }

        /// <summary>
        /// Title font settings, restored from titleFontSize, titleFontStyle and titleFontWeight;
        /// each Value is an integer option number, not a string.
        /// </summary>
        public MobilePropertyDescriptor TitleFontSize
        {
            get { return titleFontSize; }
            set { titleFontSize = value; }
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

        /// <summary>
        /// Body text font settings, restored from the IDs midpFontSize, midpFontStyle and
        /// midpFontWeight.
        /// </summary>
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

        /// <summary>
        /// Colour descriptors whose Value is a long, as set in the constructor and copied back
        /// unchanged by InitialiseControl.
        /// </summary>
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

        /// <summary>
        /// This title text alignment for the title
        /// </summary>
        public MobilePropertyDescriptor TitleTextAlignment
        {
            get { return titleTextAlignment; }
            set { titleTextAlignment = value; }
        }


        /// <summary>
        /// Body text alignment; unlike TitleTextAlignment it defaults to option 0.
        /// </summary>
        public MobilePropertyDescriptor TextAlignment
        {
            get { return textAlignment; }
            set { textAlignment = value; }
        }

        private void OnTextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnTitleTextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnTitleFontSizePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnTitleFontStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnTitleFontWeightPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnMIDPFontFacePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnMIDPFontSizePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnMIDPFontStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnMIDPFontWeightPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnTextColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnTitleTextColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnTitleBackgroundColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnTextAlignmentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnTitleTextAlignmentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnCloseDialogMessagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
    #endregion
}
