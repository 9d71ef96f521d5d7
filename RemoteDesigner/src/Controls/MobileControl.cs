/*
 * Implements the shared behaviour of designer controls: a WPF Border wrapping a Canvas surface,
 * whose name, size, position, border, colours, background image and alignment live in
 * MobilePropertyDescriptor objects that an editor changes. Each descriptor's PropertyChanged
 * handler pushes its value into the WPF element, so writing a Value in code acts like an edit.
 * Alignment is relative: Left, Right, Top, Bottom and Stretch find the nearest sibling
 * MobileControl on that side, subscribe to its size and move events, and realign when it changes;
 * moves are announced before and after they happen. LoadExistingProperties rebuilds a saved
 * control, then calls the subclass's InitialiseControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Shapes;
using System.Media;
using RemoteDesigner.Controls.Layout;
using System.Reflection;
using System.Threading;
using Vectir.ControlLib.Utility;

namespace RemoteDesigner.Controls
{
    /// <summary>
    /// Every instance owns a child Canvas (controlSurface) as its Border.Child, and the properties
    /// collection lists the thirteen shared descriptors in a fixed order. Neighbour tracking is per
    /// instance: each closest* field holds at most one sibling, and this control stays subscribed
    /// to that sibling's events until the matching Deselect method unsubscribes it.
    /// </summary>
    [Serializable]
    public abstract class MobileControl : Border
    {
        #region Private Members

        /// <summary>
        /// Canvas set as this Border's Child by InitialiseControlSurface. The background,
        /// background image element, dotted outline and content are placed here, and EnforceSize
        /// sizes it to the control minus the border on both sides.
        /// </summary>
        protected Canvas controlSurface;
        /// <summary>
        /// Nearest sibling above, set by FindTopAndBottomControls and cleared through
        /// DeselectTopControl, which also removes the SizeChanged and X-move subscriptions added
        /// when it was chosen. Top alignment puts this control's top edge on that sibling's bottom
        /// edge.
        /// </summary>
        protected MobileControl closestTopControl;
        /// <summary>
        /// Nearest sibling below; while held, this control listens to its size, X moves and Y
        /// moves. Bottom alignment puts this control's bottom edge on that sibling's top edge
        /// instead of the parent's bottom.
        /// </summary>
        protected MobileControl closestBottomControl;
        /// <summary>
        /// Nearest sibling to the left, chosen by FindSideControls; while held, this control
        /// listens to its SizeChanged and Y-move events, and Left alignment and Stretch place this
        /// control's left edge on that sibling's right edge.
        /// </summary>
        protected MobileControl closestLeftControl;
        /// <summary>
        /// Nearest sibling to the right; while held, this control listens to its size, Y moves and
        /// X moves, the last so a right-aligned control can move out of the way before the
        /// neighbour arrives.
        /// </summary>
        protected MobileControl closestRightControl;
        /// <summary>
        /// The Image element added to controlSurface for the current background image. It is kept
        /// even after tiling takes it off the canvas, so SetBackgroundRepeat can reuse its Source
        /// or put it back.
        /// </summary>
        protected Image lastBackgroundImg;
        /// <summary>
        /// Last X and Y applied by the position handlers, starting at 0; the before/after move
        /// events are raised only when a new position differs from these.
        /// </summary>
        protected int lastXPos;
        protected int lastYPos;
        /// <summary>
        /// Dotted outline created lazily by OnRender and added to controlSurface; set back to null
        /// when removed so a later render recreates it.
        /// </summary>
        protected Rectangle dottedBorderRect;
        /// <summary>
        /// Zoom transform from the enclosing Grid, fetched once in OnRender and subscribed so the
        /// outline thickness follows zoom changes.
        /// </summary>
        protected ScaleTransform scaleTransform;

        /// <summary>
        /// Assigned a fresh Guid in the constructor; the ControlGUID setter lets a rebuilt control
        /// take a stored value instead.
        /// </summary>
        private Guid controlGUID;
        private bool showGridLines;
        private bool ignoreAlignment;
        /// <summary>
        /// Backing fields for the descriptor properties below; each is created in
        /// LoadDefaultProperties and gets one change handler there.
        /// </summary>
        private MobilePropertyDescriptor controlName;
        private MobilePropertyDescriptor controlWidth;
        private MobilePropertyDescriptor controlHeight;
        private MobilePropertyDescriptor xLocation;
        private MobilePropertyDescriptor yLocation;
        private MobilePropertyDescriptor borderWidth;
        private MobilePropertyDescriptor backgroundColor;
        private MobilePropertyDescriptor borderColor;
        private MobilePropertyDescriptor horizontalAlignment;
        private MobilePropertyDescriptor alignmentVertical;
        private MobilePropertyDescriptor backgroundImage;
        private MobilePropertyDescriptor backgroundRepeat;
        private MobilePropertyDescriptor transparentBackground;
        /// <summary>
        /// Gate for the dotted outline in OnRender; when false, the outline is neither drawn nor
        /// removed.
        /// </summary>
        private bool allowGridLineRendering;

        /// <summary>
        /// Guard the horizontal and vertical alignment routines. Monitor is reentrant for the
        /// thread that holds it, so nested alignment calls on the same thread pass straight
        /// through; TryEnter gives up after 3000 ms, and the caller then skips its step without an
        /// error.
        /// </summary>
        protected object horizontalLock = new object();
        protected object verticalLock = new object();
        /// <summary>
        /// Descriptors exposed to the properties window; LoadDefaultProperties fills it with the
        /// base descriptors in a fixed order.
        /// </summary>
        protected ObservableCollection<MobilePropertyDescriptor> properties = new ObservableCollection<MobilePropertyDescriptor>();

        #endregion

        #region Abstract Members

        public abstract void InitialiseControl();

        /// <summary>
        /// Called last by LoadExistingProperties with the full loaded list, after the base has
        /// applied every ID it knows, so an implementation sees base size, position and colours
        /// already in place and can pick up its own IDs.
        /// </summary>
        public abstract void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties);

        /// <summary>
        /// Compared with typeof(MobileButton) by the background colour and transparency code, which
        /// lets a button handle its own transparency. It is first read during construction, from
        /// LoadDefaultProperties via SetBackgroundColor, before the subclass constructor body has
        /// run.
        /// </summary>
        public abstract Type ControlType
        {
            get;
        }
        
        public abstract bool DialogControl
        {
            get;
        }

        public abstract bool SupportsDataSink
        {
            get;
        }

        public abstract Type DataSinkDataType
        {
            get;
        }

        public abstract bool SupportsDataSource
        {
            get;
        }

        public abstract Type DataSourceDataType
        {
            get;
        }

        public abstract String GetTypeName();

        #endregion

        #region Public Events

        /// <summary>
        /// Signature for the Control X Position changed delegate.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ControlXPosChangedDelegate(object sender, EventArgs e);

        /// <summary>
        /// Delegate for when this control gets its X position changed
        /// </summary>
        public event ControlXPosChangedDelegate ControlXPosChangedEvent;

        /// <summary>
        /// Signature for the Control Y Position changed delegate.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ControlYPosChangedDelegate(object sender, EventArgs e);
        
        /// <summary>
        /// Delegate for when this control gets its Y position changed
        /// </summary>
        public event ControlYPosChangedDelegate ControlYPosChangedEvent;
        
        /// <summary>
        /// Signature for the Control name changed delegate.
        /// </summary>
        /// <param name="mc"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public delegate void ControlNameChangedDelegate(MobileControl mc, string oldName, string newName);

        /// <summary>
        /// Single name-change callback set by BindCntrlNameChangedDelegate; each bind replaces the
        /// previous one rather than adding to it. OnNamePropertyChanged invokes it with the old and
        /// new names before Name is updated.
        /// </summary>
        private ControlNameChangedDelegate controlNameChangedDlgte;

        public delegate void ControlSelectedDelegate(object sender, EventArgs e);

        /// <summary>
        /// Raised by ControlSelected and ControlDeselected respectively, with empty EventArgs.
        /// </summary>
        public event ControlSelectedDelegate ControlSelectedEvent;

        public delegate void ControlDeselectedDelegate(object sender, EventArgs e);

        public event ControlDeselectedDelegate ControlDeselectedEvent;

        #endregion

        #region Public Methods

        /// <summary>
        /// Every control gets a new Guid, becomes focusable, and receives the full default
        /// descriptor set with handlers wired, so even a control later rebuilt from saved
        /// properties starts from these defaults.
        /// </summary>
        public MobileControl()
        {
            controlGUID = Guid.NewGuid();
            
            //Enable hitbox for scale transforms
            this.Focusable = true;
           
            LoadDefaultProperties();
        }

        public void BindCntrlNameChangedDelegate(ControlNameChangedDelegate dlgt)
        {
            controlNameChangedDlgte = dlgt;
        }

        /// <summary>
        /// Gets/Sets the GUID for this control.
        /// </summary>
        public Guid ControlGUID
        {
            get { return controlGUID; }
            set { controlGUID = value; }
        }

        #endregion
        
        #region Protected Methods

        /// <summary>
        /// Loads the default properties for this mobile border
        /// </summary>
        private void LoadDefaultProperties()
        {
            // The outline is allowed from the start; LoadExistingProperties sets this again when a
            // saved control is rebuilt.
            allowGridLineRendering = true;

            ControlName = new MobilePropertyDescriptor()
            {
                Name = "Control Name",
                ID = "controlName",
                PropertyType = typeof(string),
                Description = "A unique name to identify the control",
                Enabled = true
            };

            // Width and Height are set before their descriptors are built so both descriptors
            // start from the same 40.
            this.Width = 40;
            ControlWidth = new MobilePropertyDescriptor()
            {
                Name = "Width",
                ID = "width",
                PropertyType = typeof(Int32),
                Description = "The width of the control in pixels",
                Enabled = true,
                Value = (int)this.Width
            };

            this.Height = 40;
            ControlHeight = new MobilePropertyDescriptor()
            {
                Name = "Height",
                ID = "height",
                PropertyType = typeof(Int32),
                Description = "The height of the control in pixels",
                Enabled = true,
                Value = (int)this.Height
            };

            Xlocation = new MobilePropertyDescriptor()
            {
                Name = "X location",
                ID = "xLocation",
                PropertyType = typeof(Int32),
                Description = "The X location of the control relative to its parent",
                Enabled = true,
                Value = 0
            };

            Ylocation = new MobilePropertyDescriptor()
            {
                Name = "Y location",
                ID = "yLocation",
                PropertyType = typeof(Int32),
                Description = "The Y location of the control relative to its parent",
                Enabled = true,
                Value = 0
            };

            BorderWidth = new MobilePropertyDescriptor()
            {
                Name = "Border width",
                ID = "borderWidth",
                PropertyType = typeof(Int32),
                Description = "The width of the controls border",
                Enabled = true,
                Value = 0
            };

            // Choice properties typed string[] keep the selected index, not the text, as Value;
            // ItemsSource supplies the option list, and the alignment code casts the stored int to
            // the option enum.
            AlignmentHorizontal = new MobilePropertyDescriptor()
            {
                Name = "Horizontal alignment",
                ID = "horizontalAlignment",
                PropertyType = typeof(string[]),
                Description = "The position to align the control in the horizontal direction",
                Enabled = true,
                ItemsSource = LayoutOptions.HorizontalAlignmentOptionList,
                Value = (int)HorizontalAlignmentOption.None
            };

            AlignmentVertical = new MobilePropertyDescriptor()
            {
                Name = "Vertical alignment",
                ID = "verticalAlignment",
                PropertyType = typeof(string[]),
                Description = "The position to align the control in the vertical direction",
                Enabled = true,
                ItemsSource = LayoutOptions.VerticalAlignmentOptionList,
                Value = (int)VerticalAlignmentOption.None
            };


            // Colours are stored as Int64 values and turned into brushes through
            // LayoutOptions.GetMediaColourFromARGB; the load and change code casts them with
            // (long), so a stored colour must be a boxed long.
            BackgroundColor = new MobilePropertyDescriptor()
            {
                Name = "Background color",
                ID = "backgroundColor",
                PropertyType = typeof(Int64),
                Description = "The color of the controls background",
                Enabled = true,
                Value = 0x0L
            };

            // Transparency starts as Transparent, so the SetBackgroundColor call near the end of
            // this method leaves the surface transparent for every control type except
            // MobileButton.
            TransparentBackground = new MobilePropertyDescriptor()
            {
                Name = "Transparent background",
                ID = "transparentBackground",
                PropertyType = typeof(string[]),
                Description = "Set to Yes to make the background transparent",
                Enabled = true,
                ItemsSource = LayoutOptions.TransparentBackgroundOptions,
                Value = (int)BackgroundTransparencyOption.Transparent
            };

            BorderColor = new MobilePropertyDescriptor()
            {
                Name = "Border color",
                ID = "borderColor",
                PropertyType = typeof(Int64),
                Description = "The color of the controls border",
                Enabled = true,
                Value = 0xFF000000L
            };
            // SetBackgroundImage reads this value as a System.Drawing.Image; null means no image.
            BackgroundImage = new MobilePropertyDescriptor()
            {
                Name = "Background image",
                ID = "backgroundImage",
                PropertyType = typeof(System.Windows.Controls.Image),
                Description = "An image to display on the controls background",
                Enabled = true,
                Value = null
            };
            BackgroundRepeat = new MobilePropertyDescriptor()
            {
                Name = "Background repeat",
                ID = "backgroundRepeat",
                PropertyType = typeof(string[]),
                Description = "Specifies how the background image should be repeated",
                Enabled = true,
                ItemsSource = LayoutOptions.RepeatOptions,
                Value = (int)RepeatOption.NoRepeat
            };
           
            // The order of these Add calls is the order of the descriptors in the collection.
            properties.Add(ControlName);
            properties.Add(ControlWidth);
            properties.Add(ControlHeight);
            properties.Add(Xlocation);
            properties.Add(Ylocation);
            properties.Add(BorderWidth);
            properties.Add(AlignmentHorizontal);
            properties.Add(AlignmentVertical);
            properties.Add(BackgroundColor);
            properties.Add(TransparentBackground);
            properties.Add(BorderColor);
            properties.Add(BackgroundImage);
            properties.Add(BackgroundRepeat);

            //Create margins for this border
            BorderThickness = new Thickness(int.Parse(BorderWidth.Value.ToString()));
            // The black brush is set directly; the border colour descriptor is applied through
            // SetBorderColor only when it changes or is loaded.
            BorderBrush = Brushes.Black;
            this.SnapsToDevicePixels = true;

            //Init the control surface canvas
            InitialiseControlSurface();

            //Set initial background color
            SetBackgroundColor(0x0);

            // Handlers are attached only after every descriptor and the surface exist, because
            // each handler reads other descriptors or controlSurface. From here on, assigning a
            // descriptor's Value in code runs the same logic as an edit in the properties window.
            this.SizeChanged += new SizeChangedEventHandler(MobileControl_SizeChanged);
            ControlName.PropertyChanged += new PropertyChangedEventHandler(OnNamePropertyChanged);
            ControlWidth.PropertyChanged += new PropertyChangedEventHandler(OnControlWidthChanged);
            ControlHeight.PropertyChanged += new PropertyChangedEventHandler(OnControlHeightChanged);
            Xlocation.PropertyChanged += new PropertyChangedEventHandler(OnXPosChanged);
            Ylocation.PropertyChanged += new PropertyChangedEventHandler(OnYPosChanged);
            BorderWidth.PropertyChanged += new PropertyChangedEventHandler(OnBorderWidthChanged);
            AlignmentHorizontal.PropertyChanged += new PropertyChangedEventHandler(OnHorizontalAlignmentChanged);
            AlignmentVertical.PropertyChanged += new PropertyChangedEventHandler(OnVerticalAlignmentChanged);
            BackgroundColor.PropertyChanged += new PropertyChangedEventHandler(OnBackgroundColorChanged);
            BorderColor.PropertyChanged += new PropertyChangedEventHandler(OnBorderColorChanged);
            BackgroundImage.PropertyChanged += new PropertyChangedEventHandler(OnBackgroundImageChanged);
            BackgroundRepeat.PropertyChanged += new PropertyChangedEventHandler(OnBackgroundRepeatChanged);
            TransparentBackground.PropertyChanged += new PropertyChangedEventHandler(OnTransparentBackgroundPropertyChanged);
        }

        /// <summary>
        /// Loads the existing properties without checking control names (the renderer's form).
        /// </summary>
        public void LoadExistingProperties(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
            // Names are taken as stored, without asking DesignWindow whether they are allowed.
            LoadExistingProperties(controlProperties, false);
        }

        /// <summary>
        /// Loads in the existing properties and sets everything up on this mobile control.
        /// </summary>
        /// <param name="controlProperties"></param>
        public void LoadExistingProperties(ObservableCollection<MobilePropertyDescriptor> controlProperties, bool checkControlNames)
        {
            allowGridLineRendering = true;

            // The alignment handlers are detached for the whole load so that assigning the stored
            // alignment indexes does not start neighbour searches and moves while size, position
            // and the siblings are only partly loaded. They are reattached after the loop without
            // being run.
            AlignmentHorizontal.PropertyChanged -= new PropertyChangedEventHandler(OnHorizontalAlignmentChanged);
            AlignmentVertical.PropertyChanged -= new PropertyChangedEventHandler(OnVerticalAlignmentChanged);


            // With name checking off, the name handler is detached so the stored name is applied
            // without a DesignWindow.CheckControlName call or the name-changed callback; with it
            // on, the assignment below goes through OnNamePropertyChanged just as an edit would.
            if (!checkControlNames)
            {
                ControlName.PropertyChanged -= new PropertyChangedEventHandler(OnNamePropertyChanged);
            }

            // Each stored descriptor is applied in list order; IDs not matched below are left to
            // the subclass through the InitialiseControl call at the end.
            foreach (MobilePropertyDescriptor cp in controlProperties)
            {
                //If this item's type is a string of array, references its source type
                if (cp.PropertyType == typeof(string[]))
                {
                    // For choice properties the ItemsSourceType tag is recovered by comparing the
                    // first entry of the stored option list with the first entry of each known
                    // LayoutOptions list. The first list that matches wins, so the order of these
                    // tests decides between lists that start with the same text. ItemsSource
                    // values that are not a List<string>, or are empty, keep their existing tag.
                    if (cp.ItemsSource != null)
                    {
                        List<string> tempList;
                        tempList = cp.ItemsSource as List<string>;

                        if (tempList != null)
                        {
                            if (tempList.Count > 0)
                            {
                                if (tempList[0] == LayoutOptions.HorizontalAlignmentOptionList[0])
                                {
                                    cp.ItemsSourceType = ItemsSourceType.HorizontalAlignmentOptions;
                                }
                                else if (tempList[0] == LayoutOptions.VerticalAlignmentOptionList[0])
                                {
                                    cp.ItemsSourceType = ItemsSourceType.VerticalAlignmentOptions;
                                }
                                else if (tempList[0] == LayoutOptions.RepeatOptions[0])
                                {
                                    cp.ItemsSourceType = ItemsSourceType.RepeatOptions;
                                }
                                else if (tempList[0] == LayoutOptions.MIDPFontFaceOptions[0])
                                {
                                    cp.ItemsSourceType = ItemsSourceType.MIDPFontFaceOptions;
                                }
                                else if (tempList[0] == LayoutOptions.MIDPFontSizeOptions[0])
                                {
                                    cp.ItemsSourceType = ItemsSourceType.MIDPFontSizeOptions;
                                }
                                else if (tempList[0] == LayoutOptions.MIDPFontWeightOptions[0])
                                {
                                    cp.ItemsSourceType = ItemsSourceType.MIDPFontWeightOptions;
                                }
                                else if (tempList[0] == LayoutOptions.MIDPFontStyleOptions[0])
                                {
                                    cp.ItemsSourceType = ItemsSourceType.MIDPFontStyleOptions;
                                }
                                else if (tempList[0] == LayoutOptions.TextAlignmentOptions[0])
                                {
                                    cp.ItemsSourceType = ItemsSourceType.TextAlignmentOptions;
                                }
                                else if (tempList[0] == LayoutOptions.OrientationOptions[0])
                                {
                                    cp.ItemsSourceType = ItemsSourceType.OrientationOptions;
                                }
                                else if (tempList[0] == LayoutOptions.ColorOptions[0])
                                {
                                    cp.ItemsSourceType = ItemsSourceType.ColorOptions;
                                }
                            }
                        }
                    }
                }

                //Apply the loaded property value to this control
                if (cp.ID == "controlName")
                {
                    // With name checking on, this assignment runs OnNamePropertyChanged, which may
                    // put the old name back into the descriptor; reading the descriptor again
                    // afterwards keeps Name in step with whatever it ended up holding.
                    ControlName.Value = cp.Value;
                    this.Name = ControlName.Value.ToString();
                }
                else if (cp.ID == "xLocation")
                {
                    // A null position is skipped and the default 0 stays. The value is parsed from
                    // its text, so a stored int and a string of digits both load. With the X
                    // handler still attached, the descriptor write may clamp the position to the
                    // parent canvas, and SetLeft then uses the descriptor's final value.
                    if (cp.Value != null)
                    {
                        Xlocation.Value = int.Parse(cp.Value.ToString());
                        Canvas.SetLeft(this, double.Parse(Xlocation.Value.ToString()));
                    }
                }
                else if (cp.ID == "yLocation")
                {
                    if (cp.Value != null)
                    {
                        Ylocation.Value = int.Parse(cp.Value.ToString());
                        Canvas.SetTop(this, double.Parse(Ylocation.Value.ToString()));
                    }
                }
                else if (cp.ID == "width")
                {
                    // Setting Width raises SizeChanged during layout, and its EnforceSize call
                    // resizes controlSurface and copies the size back into the descriptors.
                    ControlWidth.Value = cp.Value;
                    this.Width = double.Parse(ControlWidth.Value.ToString());
                }
                else if (cp.ID == "height")
                {
                    ControlHeight.Value = cp.Value;
                    this.Height = double.Parse(ControlHeight.Value.ToString());
                }
                else if (cp.ID == "borderWidth")
                {
                    BorderWidth.Value = cp.Value;
                    BorderThickness = new Thickness(int.Parse(BorderWidth.Value.ToString()));
                }
                else if (cp.ID == "borderColor")
                {
                    // The colour is cast straight to long, so the stored value must be a boxed
                    // long; a boxed int would throw InvalidCastException here.
                    BorderColor.Value = cp.Value;
                    SetBorderColor((long)borderColor.Value);
                }
                
                else if (cp.ID == "backgroundColor")
                {
                    BackgroundColor.Value = cp.Value;
                    SetBackgroundColor((long)BackgroundColor.Value);
                }
                else if (cp.ID == "backgroundImage")
                {
                    // Image and repeat may arrive in either order. If the image comes first,
                    // SetBackgroundImage tiles it once a Repeat value is already loaded; if repeat
                    // comes first, SetBackgroundRepeat finds no image yet and the later image load
                    // reads the stored repeat and tiles. Either way, a repeated image ends up
                    // tiled.
                    BackgroundImage.Value = cp.Value;
                    SetBackgroundImage();
                }
                else if (cp.ID == "backgroundRepeat")
                {
                    BackgroundRepeat.Value = cp.Value;
                    SetBackgroundRepeat();
                }
                else if (cp.ID == "transparentBackground")
                {
                    // Transparency is only stored here and applied once after the loop, because it
                    // depends on the image and repeat values, which may come later in the list.
                    TransparentBackground.Value = cp.Value;
                }
                else if (cp.ID == "horizontalAlignment")
                {
                    // Only the index is stored; with the alignment handlers detached, no alignment
                    // is performed during the load.
                    AlignmentHorizontal.Value = cp.Value;
                }
                else if (cp.ID == "verticalAlignment")
                {
                    AlignmentVertical.Value = cp.Value;
                }
            }

            //Set the background transparency
            SetBackgroundTransparency();

            // The handlers are reattached without being invoked, so the loaded alignment takes
            // effect at the next size, position, parent-size or alignment change.
            AlignmentHorizontal.PropertyChanged += new PropertyChangedEventHandler(OnHorizontalAlignmentChanged);
            AlignmentVertical.PropertyChanged += new PropertyChangedEventHandler(OnVerticalAlignmentChanged);

            if (!checkControlNames)
            {
                ControlName.PropertyChanged += new PropertyChangedEventHandler(OnNamePropertyChanged);
            }

            // Subclass setup runs last, with the complete stored list.
            InitialiseControl(controlProperties);
        }

        /// <summary>
        /// Creates the inner canvas that will be contained within the border for this control by setting the Child
        /// property on the border.
        /// </summary>
        private void InitialiseControlSurface()
        {
            // The Aquamarine fill is replaced straight away by the SetBackgroundColor call that
            // follows in LoadDefaultProperties.
            controlSurface = new Canvas();
            controlSurface.Background = new SolidColorBrush(Colors.Aquamarine);
            controlSurface.SnapsToDevicePixels = true;
            this.Child = controlSurface;
            // Grid lines are on by default; OnRender reads this flag together with the border
            // width.
            showGridLines = true;
        }

        #endregion

        #region Public Accessors

        /// <summary>
        /// Gets/Sets the properties collection for this mobile control
        /// </summary>
        public ObservableCollection<MobilePropertyDescriptor> ControlProperties
        {
            get { return properties; }
            // Replacing the collection does not change the individual descriptor properties below.
            // They keep referring to the descriptors created in LoadDefaultProperties, along with
            // the handlers attached to them.
            set { properties = value; }
        }

        /// <summary>
        /// Gets/Sets whether or not to show the grid lines around the border
        /// for this model.
        /// </summary>
        public bool ShowGridLines
        {
            // The value is only stored; OnRender reads it on the next render.
            get { return showGridLines; }
            set { showGridLines = value; }
        }

        /// <summary>
        /// Gets/Sets a value whether or not this mobile control ignores alignment of any kind.
        /// </summary>
        public bool IgnoreAlignment
        {
            get { return ignoreAlignment; }
            set 
            { 
                // Switching alignment back on reapplies both stored alignments at once. Switching
                // it off leaves the control where it is and makes SetHorizontalAlignment and
                // SetVerticalAlignment do nothing.
                ignoreAlignment = value;
                if (!ignoreAlignment)
                {
                    //Check the alignment on this control if not ignoring
                    CheckHorizontalAlignment();
                    CheckVerticalAlignment();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the control name property.
        /// </summary>
        public MobilePropertyDescriptor ControlName
        {
            get { return controlName; }
            set { controlName = value; }
        }

        /// <summary>
        /// Gets/Sets the control width property.
        /// </summary>
        public MobilePropertyDescriptor ControlWidth
        {
            get { return controlWidth; }
            set { controlWidth = value; }
        }

        /// <summary>
        /// Gets/Sets the control height property.
        /// </summary>
        public MobilePropertyDescriptor ControlHeight
        {
            get { return controlHeight; }
            set { controlHeight = value; }
        }

        /// <summary>
        /// Gets/Sets the X location property.
        /// </summary>
        public MobilePropertyDescriptor Xlocation
        {
            get { return xLocation; }
            set { xLocation = value; }
        }

        /// <summary>
        /// Gets/Sets the Y location property.
        /// </summary>
        public MobilePropertyDescriptor Ylocation
        {
            get { return yLocation; }
            set { yLocation = value; }
        }

        /// <summary>
        /// Gets/Sets the border width property.
        /// </summary>
        public MobilePropertyDescriptor BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }

        /// <summary>
        /// Gets/Sets the background color property.
        /// </summary>
        public MobilePropertyDescriptor BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; }
        }

        /// <summary>
        /// Gets/Sets the border color property.
        /// </summary>
        public MobilePropertyDescriptor BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        /// <summary>
        /// Gets/Sets the alignment horizontal property.
        /// </summary>
        public MobilePropertyDescriptor AlignmentHorizontal
        {
            get { return horizontalAlignment; }
            set { horizontalAlignment = value; }
        }

        /// <summary>
        /// Gets/Sets the alignment vertical property.
        /// </summary>
        public MobilePropertyDescriptor AlignmentVertical
        {
            get { return alignmentVertical; }
            set { alignmentVertical = value; }
        }

        /// <summary>
        /// Gets/Sets the background image.
        /// </summary>
        public MobilePropertyDescriptor BackgroundImage
        {
            get { return backgroundImage; }
            set { backgroundImage = value; }
        }

        /// <summary>
        /// Gets/Sets the background repeat.
        /// </summary>
        public MobilePropertyDescriptor BackgroundRepeat
        {
            get { return backgroundRepeat; }
            set { backgroundRepeat = value; }
        }

        /// <summary>
        /// Gets/Sets the transparent background property.
        /// </summary>
        public MobilePropertyDescriptor TransparentBackground
        {
            get { return transparentBackground; }
            set { transparentBackground = value; }
        }

        #endregion

        #region Control Event Handlers

        /// <summary>
        /// A new name is applied only if DesignWindow.CheckControlName accepts it for this
        /// ControlType. The callback gets the old name from this.Name, which is why Name is updated
        /// after it. A rejected name is written back into the descriptor; if that write raises this
        /// handler again, the value then equals Name and nothing more happens. Example: renaming
        /// button1 to okButton calls CheckControlName("button1", "okButton", ControlType) and, on
        /// acceptance, the callback, then sets Name.
        /// </summary>
        protected void OnNamePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //Notify the designer on this control so it can fire any events needed to mantain the controls dictionary

            string newName = ControlName.Value.ToString();

            if (newName != this.Name)
            {
                if (DesignWindow.CheckControlName(this.Name, newName, this.ControlType))
                {
                    if (controlNameChangedDlgte != null)
                    {
                        controlNameChangedDlgte(this, this.Name, newName);
                    }

                    this.Name = newName;
                }
                else
                {
                    ControlName.Value = this.Name;
                }
            }
        }

        private void MobileControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Sizes arrive as doubles and are truncated to whole pixels; note that EnforceSize
            // takes height before width.
            EnforceSize((int)e.NewSize.Height, (int)e.NewSize.Width);
        }

        /// <summary>
        /// Keeps controlSurface inside the border and mirrors the actual size and canvas position
        /// into the descriptors. The border thickness is built from one number, so its Left value
        /// serves for all four sides. Example: a 100 x 60 control with a 2-pixel border gets a 96 x
        /// 56 surface. The descriptor writes run their handlers: width and height are set to the
        /// same value again, and positions are clamped to the parent canvas.
        /// </summary>
        private void EnforceSize(int height, int width)
        {
            //The content area width/height needs to be set before the controls inside
            double surfaceWidth = width - (((double)BorderThickness.Left) * 2);
            double surfaceHeight = height - (((double)BorderThickness.Left) * 2);
            
            controlSurface.Width = surfaceWidth;
            controlSurface.Height = surfaceHeight;
            ControlWidth.Value = width;
            ControlHeight.Value = height;
            Xlocation.Value = (int)Canvas.GetLeft(this);
            Ylocation.Value = (int)Canvas.GetTop(this);
        }

        /// <summary>
        /// Public handler for a parent's SizeChanged; it reapplies both alignments so Center,
        /// Right, Bottom and Stretch follow the new parent size.
        /// </summary>
        public void OnParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            CheckHorizontalAlignment();
            CheckVerticalAlignment();
        }

        /// <summary>
        /// Handles any actions when the control width is changed via the properties window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnControlWidthChanged(object sender, PropertyChangedEventArgs e)
        {
            // The X descriptor is refreshed from the canvas so it matches where the control sits.
            // Horizontal alignment is re-run because Center, Right and Stretch positions depend on
            // width: with Right alignment, no right neighbour and a 240-wide parent, a width of 60
            // moves the control to X 180.
            this.Width = int.Parse(ControlWidth.Value.ToString());
            Xlocation.Value = (int)Canvas.GetLeft(this);
           
             CheckHorizontalAlignment();
        }

        /// <summary>
        /// Handles any actions when the control height is changed via the properties window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnControlHeightChanged(object sender, PropertyChangedEventArgs e)
        {
            // Height counterpart of the width handler: with Bottom alignment in a 320-high parent
            // and no bottom neighbour, a height of 40 puts the control at Y 280.
            this.Height = int.Parse(ControlHeight.Value.ToString());
            Ylocation.Value = (int)Canvas.GetTop(this);

            CheckVerticalAlignment();
        }

        /// <summary>
        /// Handles any actions when the X is changed via the properties window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnXPosChanged(object sender, PropertyChangedEventArgs e)
        {
            // Nothing happens unless the parent is a Canvas. When the control is narrower than the
            // parent, X is clamped into 0 to parent width minus control width: in a 240-wide
            // parent, a 100-wide control asked for X 180 goes to 140 (180 + 100 > 240), and X -5
            // goes to 0. A control as wide as its parent or wider is not clamped.
            Canvas parentCanvas = this.Parent as Canvas;
            if (parentCanvas != null)
            {
                int newX = int.Parse(Xlocation.Value.ToString());
                
                //Check the controls wont fall outside the parent canvas area.
                if (this.Width < parentCanvas.Width)
                {
                    if (newX + (int)this.Width > (int)parentCanvas.Width)
                    {
                        newX = (int)parentCanvas.Width - (int)this.Width;
                    }

                    if (newX < 0)
                    {
                        newX = 0;
                    }

                    //Temp remove change handler
                    Xlocation.PropertyChanged -= OnXPosChanged;
                    // The clamped value is written back with this handler detached so the write
                    // does not re-enter it.
                    Xlocation.Value = newX;
                    Xlocation.PropertyChanged += OnXPosChanged;
                }

                // Listeners hear about a move twice: before SetLeft, with NewX, so a right-aligned
                // neighbour can get out of the way first, and after it, so neighbours can recheck
                // and realign. They tell the two apart through BeforeXChange. Neither is raised
                // when X equals lastXPos.
                if (lastXPos != newX)
                {
                    if (ControlXPosChangedEvent != null)
                    {
                        XPosChangedEventArgs args = new XPosChangedEventArgs(true);
                        args.NewX = newX;
                        ControlXPosChangedEvent(this, args);
                    }
                }

                Canvas.SetLeft(this, newX);
                
                if (lastXPos != newX)
                {
                    if (ControlXPosChangedEvent != null)
                    {
                        XPosChangedEventArgs args = new XPosChangedEventArgs(false);
                        ControlXPosChangedEvent(this, args);
                    }
                }

                // This is recorded after both raises so the second comparison still sees the old
                // value.
                lastXPos = newX;
            }
        }

        /// <summary>
        /// Handles any actions when the Y is changed via the properties window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnYPosChanged(object sender, PropertyChangedEventArgs e)
        {
            // Y counterpart of the X handler, with the same clamp: in a 320-high parent, a 40-high
            // control asked for Y 300 goes to 280.
            Canvas parentCanvas = this.Parent as Canvas;
            if (parentCanvas != null)
            {
                int newY = int.Parse(Ylocation.Value.ToString());
                
                //Check the controls wont fall outside the parent canvas area.
                if ((int)this.Height < (int)parentCanvas.Height)
                {
                    if (newY + (int)this.Height > (int)parentCanvas.Height)
                    {
                        newY = (int)parentCanvas.Height - (int)this.Height;
                    }

                    if (newY < 0)
                    {
                        newY = 0;
                    }

                    Ylocation.PropertyChanged -= OnYPosChanged;
                    Ylocation.Value = newY;
                    Ylocation.PropertyChanged += OnYPosChanged;
                }

                // The move is announced before and after SetTop, with NewY on the first raise; a
                // bottom-aligned control above uses that first raise to move up before this one
                // arrives.
                if (lastYPos != newY)
                {
                    if (ControlYPosChangedEvent != null)
                    {
                        YPosChangedEventArgs args = new YPosChangedEventArgs(true);
                        args.NewY = newY;
                        ControlYPosChangedEvent(this, args);
                    }
                }
                
                Canvas.SetTop(this, newY);
                
                if (lastYPos != newY)
                {
                    if (ControlYPosChangedEvent != null)
                    {
                        YPosChangedEventArgs args = new YPosChangedEventArgs(false);
                        ControlYPosChangedEvent(this, args);
                    }
                }
                
                lastYPos = newY;
            }
        }

        /// <summary>
        /// Re-applies the stored horizontal alignment; the Value must be a boxed int for the cast.
        /// </summary>
        private void CheckHorizontalAlignment()
        {
            int index = (int)AlignmentHorizontal.Value;
            SetHorizontalAlignment((HorizontalAlignmentOption)index);
        }

        private void CheckVerticalAlignment()
        {
            int index = (int)AlignmentVertical.Value;
            SetVerticalAlignment((VerticalAlignmentOption)index);
        }

        /// <summary>
        /// Handles changes to the horizontal alignment property of this control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnHorizontalAlignmentChanged(object sender, PropertyChangedEventArgs e)
        {
            int index = (int)AlignmentHorizontal.Value;
            SetHorizontalAlignment((HorizontalAlignmentOption)index);
        }

        /// <summary>
        /// Does nothing unless the parent is a Canvas and IgnoreAlignment is off. None drops any
        /// left or right neighbour and its subscriptions, and Left, Right and Stretch go through
        /// neighbour-aware routines. Center uses integer division: a 101-wide control in a 240-wide
        /// parent gets X 120 - 50 = 70. Any option other than None marks the X descriptor disabled
        /// while the position is managed, and None enables it again.
        /// </summary>
        private void SetHorizontalAlignment(HorizontalAlignmentOption alignment)
        {
            Canvas parentCanvas = this.Parent as Canvas;

            if (parentCanvas != null)
            {
                if (!IgnoreAlignment)
                {
                    int newXPos = 0;
                    switch (alignment)
                    {
                        
                        case HorizontalAlignmentOption.None:
                            if (closestRightControl != null)
                            {
                                DeselectRightControl();
                            }
                            if (closestLeftControl != null)
                            {
                                DeselectLeftControl();
                            }
                            break;
                        case HorizontalAlignmentOption.Left:
                            SetLeftAlignment();
                            break;
                        case HorizontalAlignmentOption.Center:
                            if (Monitor.TryEnter(horizontalLock, 3000))
                            {
                                newXPos = (int)parentCanvas.Width / 2 - (int)this.Width / 2;
                                Xlocation.Value = newXPos;
                                Monitor.Exit(horizontalLock);
                            }
                            break;
                        case HorizontalAlignmentOption.Right:
                            SetRightAlignment();
                            break;
                        case HorizontalAlignmentOption.Stretch:
                            SetHorizontalStretch();
                            break;
                    }

                    if (alignment != HorizontalAlignmentOption.None)
                    {
                        Xlocation.Enabled = false;
                    }
                    else
                    {
                        Xlocation.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handles changes to the vertical alignment property of this control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnVerticalAlignmentChanged(object sender, PropertyChangedEventArgs e)
        {
            int index = (int)AlignmentVertical.Value;
            SetVerticalAlignment( (VerticalAlignmentOption)index );
        }

        /// <summary>
        /// Sets the vertical alignment to the specified option.
        /// </summary>
        /// <param name="alignment"></param>
        private void SetVerticalAlignment(VerticalAlignmentOption alignment)
        {
            // Vertical counterpart of SetHorizontalAlignment with the same guards. None drops the
            // top and bottom neighbours, Center computes parent height / 2 - height / 2 (320 and
            // 40 give 140), and Y is marked disabled for any managed option.
            Canvas parentCanvas = this.Parent as Canvas;

            if (parentCanvas != null)
            {
                if (!IgnoreAlignment)
                {
                    int newYPos = 0;
                    switch (alignment)
                    {
                        case VerticalAlignmentOption.None:
                            if (closestTopControl != null)
                            {
                                DeselectTopControl();
                            }
                            if (closestBottomControl != null)
                            {
                                DeselectBottomControl();
                            }
                            break;
                        case VerticalAlignmentOption.Top:
                            SetTopAlignment();
                            break;
                        case VerticalAlignmentOption.Center:
                            if (Monitor.TryEnter(verticalLock, 3000))
                            {
                                newYPos = (int)parentCanvas.Height / 2 - (int)this.Height / 2;
                                Ylocation.Value = newYPos;
                                Monitor.Exit(verticalLock);
                            }
                            break;
                        case VerticalAlignmentOption.Bottom:
                            SetBottomAlignment();
                            break;
                        case VerticalAlignmentOption.Stretch:
                            SetVerticalStretch();
                            break;
                    }

                    if (alignment != VerticalAlignmentOption.None)
                    {
                        Ylocation.Enabled = false;
                    }
                    else
                    {
                        Ylocation.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Places the top edge directly under the nearest sibling above, or at 0 if there is none:
        /// a neighbour at Y 20 that is 30 high gives Y 50. Moving vertically can take this control
        /// out of line with its side neighbour, so when X is Left- or Right-aligned and the held
        /// neighbour no longer qualifies, it is dropped and that side is realigned. Nothing else
        /// happens when Y is already correct.
        /// </summary>
        private void SetTopAlignment()
        {
            if (Monitor.TryEnter(verticalLock, 3000))
            {
                FindTopAndBottomControls();

                int newYPos = 0;
                //Get the closest control above this one in the stack
                if (closestTopControl != null)
                {
                    newYPos = (int)Canvas.GetTop(closestTopControl) + (int)closestTopControl.Height;
                }

                if ((int)Ylocation.Value != newYPos)
                {
                    Ylocation.Value = newYPos;

                    //Checking horizontal alignment property
                    HorizontalAlignmentOption haOption = (HorizontalAlignmentOption)((int)AlignmentHorizontal.Value);

                    if (haOption == HorizontalAlignmentOption.Left)
                    {
                        if (closestLeftControl != null)
                        {
                            if (!IsControlLeftOfThis(closestLeftControl))
                            {
                                DeselectLeftControl();
                                SetLeftAlignment();
                            }
                        }
                    }
                    else if (haOption == HorizontalAlignmentOption.Right)
                    {
                        if (closestRightControl != null)
                        {
                            if (!IsControlRightOfThis(closestRightControl))
                            {
                                DeselectRightControl();
                                SetRightAlignment();
                            }
                        }
                    }
                }

                Monitor.Exit(verticalLock);
            }

        }

        /// <summary>
        /// Places the bottom edge on the parent's bottom or, if a sibling lies below, on that
        /// sibling's top: a 40-high control in a 320-high parent goes to 280, or to 160 with a
        /// neighbour whose top is at 200. A negative result, when the space is shorter than the
        /// control, leaves Y unchanged. After a move, the side neighbour is rechecked as in
        /// SetTopAlignment.
        /// </summary>
        private void SetBottomAlignment()
        {
            if (Monitor.TryEnter(verticalLock, 3000))
            {
                Canvas parentCanvas = this.Parent as Canvas;

                int newYPos = (int)parentCanvas.Height - (int)this.Height;

                //Get the vertical position of the closest control below this one in the stack
                FindTopAndBottomControls();
                
                if (closestBottomControl != null)
                {
                    int closeBottomY = (int)Canvas.GetTop(closestBottomControl);
                    newYPos = closeBottomY - (int)this.Height;
                }

                if ((int)Ylocation.Value != newYPos)
                {
                    if (newYPos >= 0)
                    {
                        Ylocation.Value = newYPos;

                        //Checking horizontal alignment property
                        HorizontalAlignmentOption haOption = (HorizontalAlignmentOption)((int)AlignmentHorizontal.Value);

                        if (haOption == HorizontalAlignmentOption.Left)
                        {
                            if (closestLeftControl != null)
                            {
                                if (!IsControlLeftOfThis(closestLeftControl))
                                {
                                    DeselectLeftControl();
                                    SetLeftAlignment();
                                }
                            }
                        }
                        else if (haOption == HorizontalAlignmentOption.Right)
                        {
                            if (closestRightControl != null)
                            {
                                if (!IsControlRightOfThis(closestRightControl))
                                {
                                    DeselectRightControl();
                                    SetRightAlignment();
                                }
                            }
                        }
                    }
                }

                Monitor.Exit(verticalLock);
            }
        }

        /// <summary>
        /// Fills the gap between the sibling above (or 0) and the sibling below (or the parent's
        /// bottom). Example: a neighbour above ending at 50 and one below starting at 200 give Y 50
        /// and height 150; with no neighbours in a 320-high parent, the control becomes 320 high at
        /// Y 0. A height of zero or less keeps the current height. The new height reaches the
        /// descriptors through SizeChanged and EnforceSize.
        /// </summary>
        private void SetVerticalStretch()
        {
            if (Monitor.TryEnter(verticalLock, 3000))
            {
                //Check horizontal-alignment here, or the horizontal stretch will mess us up
                int hAlignment = (int)AlignmentHorizontal.Value;
                HorizontalAlignmentOption hAlignmentOption = (HorizontalAlignmentOption)hAlignment;

                // Left or Right horizontal alignment is applied first, because the horizontal
                // position decides which siblings share this control's columns, and so which ones
                // count as above or below.
                if (hAlignmentOption == HorizontalAlignmentOption.Right)
                {
                    SetRightAlignment();
                }
                else if (hAlignmentOption == HorizontalAlignmentOption.Left)
                {
                    SetLeftAlignment();
                }

                FindTopAndBottomControls();

                int newYPos = 0;
                //Get the closest control above this one in the stack
                if (closestTopControl != null)
                {
                    newYPos = (int)Canvas.GetTop(closestTopControl) + (int)closestTopControl.Height;
                }

                Canvas parentCanvas = this.Parent as Canvas;
                int height = (int)parentCanvas.Height - newYPos;

                //Get the vertical position of the closest control below this one in the stack
                if (closestBottomControl != null)
                {
                    int closeBottomY = (int)Canvas.GetTop(closestBottomControl);
                    height = closeBottomY - newYPos;
                }

                if (height > 0)
                {
                    //Alter the height of this control to fit
                    this.Height = height;
                }

                //Set the new Y position if any other controls committed to aligning above this one have now changed

                if ((int)Ylocation.Value != newYPos)
                {
                    Ylocation.Value = newYPos;
                }

                Monitor.Exit(verticalLock);
            }
        }

        /// <summary>
        /// Scans the sibling MobileControls on the parent canvas and keeps the nearest one above
        /// and below. A sibling already held as the left or right neighbour is never taken. Above,
        /// the sibling with the largest bottom edge wins; below, the one with the smallest top.
        /// Here a held neighbour is only replaced by a better one, never cleared, and each
        /// replacement first unsubscribes the old one. The parent must be a Canvas.
        /// </summary>
        private void FindTopAndBottomControls()
        {
            Canvas parentCanvas = this.Parent as Canvas;

            foreach (UIElement uie in parentCanvas.Children)
            {
                MobileControl mc = uie as MobileControl;
                if (mc != this && mc != null)
                {
                    // Bottom edge of the candidate, compared with the bottom edge of the current
                    // top neighbour.
                    int otherCtrlHeight = (int)Canvas.GetTop(mc) + (int)mc.Height;

                    //remain aligned with the 'closest' control above
                    if (IsControlAboveThis(mc))
                    {
                        if (closestTopControl == null)
                        {
                            //ignore left / right controls too
                            if (mc != closestLeftControl && mc != closestRightControl)
                            {
                                closestTopControl = mc;
                                // While held, a change in this neighbour's size or X position
                                // makes this control re-evaluate its vertical alignment.
                                closestTopControl.SizeChanged += new SizeChangedEventHandler(OnTopBottomControlSizeChanged);
                                closestTopControl.ControlXPosChangedEvent += new ControlXPosChangedDelegate(OnTopControlXPosChanged);
                            }
                        }

                        else if ((otherCtrlHeight > (int)Canvas.GetTop(closestTopControl) + (int)closestTopControl.Height) &&
                            mc != closestLeftControl &&
                            mc != closestRightControl)
                        {
                            DeselectTopControl();

                            closestTopControl = mc;
                            closestTopControl.SizeChanged += new SizeChangedEventHandler(OnTopBottomControlSizeChanged);
                            closestTopControl.ControlXPosChangedEvent += new ControlXPosChangedDelegate(OnTopControlXPosChanged);
                        }
                    }

                    //remain aligned with the 'closest' control below
                    if (IsControlBelowThis(mc))
                    {
                        if (closestBottomControl == null)
                        {
                            //ignore left / right controls too
                            if (mc != closestLeftControl && mc != closestRightControl)
                            {
                                closestBottomControl = mc;
                                closestBottomControl.SizeChanged += new SizeChangedEventHandler(OnTopBottomControlSizeChanged);
                                closestBottomControl.ControlXPosChangedEvent += new ControlXPosChangedDelegate(OnBottomControlXPosChanged);
                                // The bottom neighbour's Y moves are also watched, because a
                                // bottom-aligned control must move up when that neighbour moves
                                // up.
                                closestBottomControl.ControlYPosChangedEvent += new ControlYPosChangedDelegate(OnBottomControlYPosChanged);
                            }
                        }
                        else if ((int)Canvas.GetTop(mc) < (int)Canvas.GetTop(closestBottomControl) &&
                            mc != closestLeftControl &&
                            mc != closestRightControl)
                        {
                            DeselectBottomControl();

                            closestBottomControl = mc;
                            closestBottomControl.SizeChanged += new SizeChangedEventHandler(OnTopBottomControlSizeChanged);
                            closestBottomControl.ControlXPosChangedEvent += new ControlXPosChangedDelegate(OnBottomControlXPosChanged);
                            closestBottomControl.ControlYPosChangedEvent += new ControlYPosChangedDelegate(OnBottomControlYPosChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the sibling's bottom edge is at or above this control's top and their
        /// horizontal spans overlap. Before comparing, layout is updated for both controls and the
        /// parent so Canvas positions and sizes are current, and this control's Left or Right
        /// alignment is reapplied, which may move it. Example: with this control at Y 100, a
        /// sibling at Y 40 that is 60 high ends at 100, so it counts if the columns overlap.
        /// </summary>
        private bool IsControlAboveThis(MobileControl mc)
        {
            mc.RefreshPosition();
            mc.UpdateLayout();
            UpdateParentLayout();
            this.UpdateLayout();
            CheckLeftRightAlignment();

            bool result = false;

            int thisY = (int)Canvas.GetTop(this);
            int closestY = (int)Canvas.GetTop(mc) + (int)mc.Height;


            if (closestY <= thisY)
            {
                if (IsVerticalOverlap(mc))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// True when the sibling's top is at or below this control's bottom and their horizontal
        /// spans overlap; the same layout refresh and horizontal realignment happen first. Example:
        /// this control at Y 100 and 40 high ends at 140, so a sibling at Y 140 qualifies.
        /// </summary>
        private bool IsControlBelowThis(MobileControl mc)
        {
            mc.RefreshPosition();
            mc.UpdateLayout();
            UpdateParentLayout();
            this.UpdateLayout();
            CheckLeftRightAlignment();

            bool result = false;

            int thisY = (int)Canvas.GetTop(this) + (int)this.Height;
            int closestY = (int)Canvas.GetTop(mc);


            if (closestY >= thisY)
            {
                if (IsVerticalOverlap(mc))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Compares horizontal spans: true when the two controls share at least one pixel column,
        /// which is what lets one count as above or below the other. Spans are inclusive, so
        /// touching edges do not overlap: a control at X 0 and 50 wide covers 0..49, and a sibling
        /// at X 50 starts past it.
        /// </summary>
        private bool IsVerticalOverlap(MobileControl mc)
        {
            bool result = true;

            int leftX = (int)Canvas.GetLeft(this);
            int maxX = leftX + (int)this.Width - 1;

            int otherLeftX = (int)Canvas.GetLeft(mc);
            int otherMaxX = otherLeftX + (int)mc.Width - 1;

            if (otherMaxX < leftX || otherLeftX > maxX)
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// Handles a size change event on the top/bottom control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnTopBottomControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs when the held top or bottom neighbour changes size. Stretch is recomputed. For
            // Top or Bottom, a neighbour that no longer lies on its side is dropped first, then
            // the alignment is redone, which may pick a new neighbour.
            int yOption = (int)AlignmentVertical.Value;
            VerticalAlignmentOption vertAlign = (VerticalAlignmentOption)yOption;

            if (vertAlign == VerticalAlignmentOption.Stretch)
            {
                SetVerticalStretch();
            }
            else if (vertAlign == VerticalAlignmentOption.Top)
            {
                if (closestTopControl != null)
                {
                    if (!IsControlAboveThis(closestTopControl))
                    {
                        DeselectTopControl();
                    }
                }
                SetTopAlignment();
            }
            else if (vertAlign == VerticalAlignmentOption.Bottom)
            {
                if (closestBottomControl != null)
                {
                    if (!IsControlBelowThis(closestBottomControl))
                    {
                        DeselectBottomControl();
                    }
                }
                SetBottomAlignment();
            }


        }

        /// <summary>
        /// Handles a position change event on the closest top control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTopControlXPosChanged(object sender, EventArgs e)
        {
            // Only the after-move raise is acted on; event args of any other type are ignored. If
            // the held top neighbour has moved sideways out of this control's columns, it is
            // dropped, then vertical alignment runs again and may choose another sibling.
            bool afterChange = false;
            XPosChangedEventArgs args = e as XPosChangedEventArgs;
            if (args != null)
            {
                afterChange = !args.BeforeXChange;
            }

            if (afterChange)
            {
                if (closestTopControl != null)
                {
                    //Check that this control is still above us.
                    if (!IsControlAboveThis(closestTopControl))
                    {
                        DeselectTopControl();
                    }
                }

                CheckVerticalAlignment();
            }
        }

        /// <summary>
        /// Handles a position change event on the closest right control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRightControlXPosChanged(object sender, EventArgs e)
        {
            // Keeps a right-aligned control to the left of its right neighbour as that neighbour
            // moves. On the before-move raise, if the neighbour's new X is left of this control's
            // left edge, this control moves at once to the new X minus its width, floored at 0: at
            // X 150 and 40 wide, a neighbour moving to 120 sends it to 80. On the after-move raise
            // it realigns normally. A stretched control only re-stretches after the move.
            int xOption = (int)AlignmentHorizontal.Value;
            HorizontalAlignmentOption horizAlign = (HorizontalAlignmentOption)xOption;

            bool beforeChange = false;
            XPosChangedEventArgs args = e as XPosChangedEventArgs;
            if (args != null)
            {
                beforeChange = args.BeforeXChange;
            }


            if (closestRightControl != null)
            {
                if (horizAlign == HorizontalAlignmentOption.Right)
                {
                    if (beforeChange)
                    {
                        // NewX is read only on the before-move raise, which is the one that
                        // carries it.
                        int rControlX = args.NewX;
                        int localLeft = (int)Canvas.GetLeft(this);

                        if (localLeft > rControlX)
                        {
                            int newXIdeal = rControlX - (int)this.Width;

                            if (newXIdeal < 0)
                            {
                                newXIdeal = 0;
                            }

                            if (Monitor.TryEnter(horizontalLock, 3000))
                            {
                                Xlocation.Value = newXIdeal;
                                Canvas.SetLeft(this, newXIdeal);
                                Monitor.Exit(horizontalLock);
                            }
                        }
                    }
                    else
                    {
                        SetRightAlignment();
                    }
                }
                else if (horizAlign == HorizontalAlignmentOption.Stretch)
                {
                    if (!beforeChange)
                    {
                        SetHorizontalStretch();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a position change event on the closest bottom control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBottomControlXPosChanged(object sender, EventArgs e)
        {
            // After a sideways move of the bottom neighbour, the neighbour is dropped only once
            // the two controls no longer share any column; vertical alignment then runs again.
            bool afterChange = false;
            XPosChangedEventArgs args = e as XPosChangedEventArgs;
            if (args != null)
            {
                afterChange = !args.BeforeXChange;
            }

            if (afterChange)
            {
                if (closestBottomControl != null)
                {
                    //Check that this control is still below us.
                    if (!IsControlBelowThis(closestBottomControl))
                    {
                        if (!IsVerticalOverlap(closestBottomControl))
                        {
                            DeselectBottomControl();
                        }
                    }
                }


                CheckVerticalAlignment();
            }
        }

        /// <summary>
        /// Handles a position change event on the closest bottom control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBottomControlYPosChanged(object sender, EventArgs e)
        {
            // Bottom alignment reacts only to the before-move raise: if the neighbour's new top is
            // above this control's top, this control moves to the new top minus its height,
            // floored at 0, so a 40-high control at Y 150 goes to 60 when the neighbour moves to
            // 100. Stretch re-stretches after the move.
            int yOption = (int)AlignmentVertical.Value;
            VerticalAlignmentOption vertAlign = (VerticalAlignmentOption)yOption;

            bool beforeChange = false;
            YPosChangedEventArgs args = e as YPosChangedEventArgs;
            if (args != null)
            {
                beforeChange = args.BeforeYChange;
            }

            if (closestBottomControl != null)
            {
                if (vertAlign == VerticalAlignmentOption.Bottom)
                {
                    if (beforeChange)
                    {
                        int bControlY = args.NewY;
                        int localTop = (int)Canvas.GetTop(this);

                        if (localTop > bControlY)
                        {
                            int newYIdeal = bControlY - (int)this.Height;

                            if (newYIdeal < 0)
                            {
                                newYIdeal = 0;
                            }

                            if (Monitor.TryEnter(verticalLock, 3000))
                            {
                                Ylocation.Value = newYIdeal;
                                Canvas.SetTop(this, newYIdeal);
                                Monitor.Exit(verticalLock);
                            }
                        }
                    }
                }
                else if (!beforeChange)
                {
                    if (vertAlign == VerticalAlignmentOption.Stretch)
                    {
                        if (closestBottomControl != null)
                        {
                            SetVerticalStretch();
                        }
                    }
                }
            }
        }

        private void OnBackgroundImageChanged(object sender, PropertyChangedEventArgs e)
        {
            SetBackgroundImage();
        }

        /// <summary>
        /// Any previous image element is removed first. The value is then converted from a
        /// System.Drawing.Image to a WPF source, added as an Image on controlSurface and kept in
        /// lastBackgroundImg; if repeat is already Repeat, it is tiled at once. A null value
        /// removes any image element shown so far.
        /// </summary>
        private void SetBackgroundImage()
        {
            if (BackgroundImage.Value != null)
            {
                ClearBackgroundImage();

                System.Drawing.Image bmp = BackgroundImage.Value as System.Drawing.Image;

                Image img = new Image();
                img.Source = Graphics.GetWPFImageSource(bmp);
                img.SnapsToDevicePixels = true;
                lastBackgroundImg = img;

                if (img != null)
                {
                    controlSurface.Children.Add(img);
                    controlSurface.UpdateLayout();

                    int reptOption = (int)BackgroundRepeat.Value;
                    RepeatOption repeat = (RepeatOption)reptOption;
                    if (repeat == RepeatOption.Repeat)
                    {
                        SetBackgroundRepeat();
                    }
                }
            }
            else
            {
                ClearBackgroundImage();

                if (BackgroundImage.Value != null)
                {
                    System.Drawing.Image tempImg = BackgroundImage.Value as System.Drawing.Image;
                    if (tempImg != null)
                    {
                        tempImg.Dispose();
                        tempImg = null;
                    }

                    BackgroundImage.PropertyChanged -= OnBackgroundImageChanged;
                    BackgroundImage.Value = null;
                    BackgroundImage.PropertyChanged += OnBackgroundImageChanged;
                }
            }
        }

        /// <summary>
        /// Removes the current image element and drops its source, then reapplies the background
        /// colour, because tiling may have replaced controlSurface.Background with an image brush.
        /// Does nothing when no image is shown.
        /// </summary>
        private void ClearBackgroundImage()
        {
            if (lastBackgroundImg != null)
            {
                if (controlSurface.Children.Contains(lastBackgroundImg))
                {
                    controlSurface.Children.Remove(lastBackgroundImg);
                }

                lastBackgroundImg.Source = null;
                lastBackgroundImg = null;

                SetBackgroundColor((long)BackgroundColor.Value);
            }
        }

        /// <summary>
        /// Deselects the closest top control but cleaning up the event sinks
        /// </summary>
        public void DeselectTopControl()
        {
            // Removes every handler attached when the neighbour was chosen. A new delegate for the
            // same method on this instance compares equal, so -= finds the original subscription.
            if (closestTopControl != null)
            {
                closestTopControl.SizeChanged -= new SizeChangedEventHandler(OnTopBottomControlSizeChanged);
                closestTopControl.ControlXPosChangedEvent -= new ControlXPosChangedDelegate(OnTopControlXPosChanged);
            }

            closestTopControl = null;
        }

        /// <summary>
        /// Deselects the closest bottom control but cleaning up the event sinks
        /// </summary>
        public void DeselectBottomControl()
        {
            // Removes the size handler and both move subscriptions added for a bottom neighbour.
            if (closestBottomControl != null)
            {
                closestBottomControl.SizeChanged -= new SizeChangedEventHandler(OnTopBottomControlSizeChanged);
                closestBottomControl.ControlXPosChangedEvent -= new ControlXPosChangedDelegate(OnBottomControlXPosChanged);
                closestBottomControl.ControlYPosChangedEvent -= new ControlYPosChangedDelegate(OnBottomControlYPosChanged);
            }

            closestBottomControl = null;
        }

        /// <summary>
        /// Horizontal counterpart of SetVerticalStretch. Top or Bottom vertical alignment is
        /// applied first, then the control spans from the left neighbour's right edge (or 0) to the
        /// right neighbour's left edge (or the parent's width). Example: a left neighbour ending at
        /// 60 and a right neighbour starting at 200 give X 60 and width 140. A width of zero or
        /// less keeps the current width.
        /// </summary>
        private void SetHorizontalStretch()
        {
            if (Monitor.TryEnter(horizontalLock, 3000))
            {

                //Check alignment before stretching, or the height aligment and position will get messed up
                int vAlignment = (int)AlignmentVertical.Value;
                VerticalAlignmentOption vAlignOption = (VerticalAlignmentOption)vAlignment;

                if (vAlignOption == VerticalAlignmentOption.Bottom)
                {
                    SetBottomAlignment();
                }
                else if (vAlignOption == VerticalAlignmentOption.Top)
                {
                    SetTopAlignment();
                }

                FindSideControls();

                int newXPos = 0;
                //Get the closest control left of this one in the stack
                if (closestLeftControl != null)
                {
                    newXPos = (int)Canvas.GetLeft(closestLeftControl) + (int)closestLeftControl.Width;                 
                }

                Canvas parentCanvas = this.Parent as Canvas;
                int width = (int)parentCanvas.Width - newXPos;
                
                //Get the horizontal position of the closest control to the right of this one in the stack
                if (closestRightControl != null)
                {
                    int closeRightX = (int)Canvas.GetLeft(closestRightControl);
                    width = closeRightX - newXPos;
                }
                
                if (width > 0)
                {
                    //Alter the width of this control to fit
                    this.Width = width;
                }

                //Set the new X position if any other controls committed to aligning left of this one have now changed
                
                if ((int)Xlocation.Value != newXPos)
                {
                    Xlocation.Value = newXPos;
                }
                
                Monitor.Exit(horizontalLock);
            } 
        }

        /// <summary>
        /// Moves the left edge onto the nearest left neighbour's right edge, or to 0: a neighbour
        /// at X 10 that is 50 wide gives X 60. After a move, a Top- or Bottom-aligned control whose
        /// held vertical neighbour no longer qualifies drops it and realigns vertically.
        /// </summary>
        private void SetLeftAlignment()
        {
            if (Monitor.TryEnter(horizontalLock, 3000))
            {
                //Get the closest control left of this one in the stack
                int newXPos = 0;
                FindSideControls();
                if (closestLeftControl != null)
                {
                    newXPos = (int)Canvas.GetLeft(closestLeftControl) + (int)closestLeftControl.Width;
                }

                if ((int)Xlocation.Value != newXPos)
                {
                    Xlocation.Value = newXPos;

                    //Checking vertical alignment property
                    VerticalAlignmentOption haOption = (VerticalAlignmentOption)((int)AlignmentVertical.Value);

                    if (haOption == VerticalAlignmentOption.Top)
                    {
                        if (closestTopControl != null)
                        {
                            if (!IsControlAboveThis(closestTopControl))
                            {
                                DeselectTopControl();
                                SetTopAlignment();
                            }
                        }
                    }
                    else if (haOption == VerticalAlignmentOption.Bottom)
                    {
                        if (closestBottomControl != null)
                        {
                            if (!IsControlBelowThis(closestBottomControl))
                            {
                                DeselectBottomControl();
                                SetBottomAlignment();
                            }
                        }
                    }
                }
                Monitor.Exit(horizontalLock);
            }
        }

        /// <summary>
        /// Moves the right edge onto the nearest right neighbour's left edge, or onto the parent's
        /// right edge: 40 wide in a 240-wide parent gives X 200, or 160 with a neighbour at X 200.
        /// A negative result is still written, and the X handler then clamps it when the control is
        /// narrower than the parent. For Bottom vertical alignment, the neighbour below is kept
        /// while it still shares a column, and bottom alignment is redone either way.
        /// </summary>
        private void SetRightAlignment()
        {
            if (Monitor.TryEnter(horizontalLock, 3000))
            {
                Canvas parentCanvas = this.Parent as Canvas;
 
                int newXPos = (int)parentCanvas.Width - (int)this.Width;

                //Get the horizontal position of the closest control to the right of this one in the stack
                FindSideControls();
                if (closestRightControl != null)
                {
                    int closeRightX = (int)Canvas.GetLeft(closestRightControl);
                    newXPos = closeRightX - (int)this.Width;
                }

                if ((int)Xlocation.Value != newXPos)
                {
                    Xlocation.Value = newXPos;

                    //Checking vertical alignment property
                    VerticalAlignmentOption haOption = (VerticalAlignmentOption)((int)AlignmentVertical.Value);

                    if (haOption == VerticalAlignmentOption.Top)
                    {
                        if (closestTopControl != null)
                        {
                            if (!IsControlAboveThis(closestTopControl))
                            {
                                DeselectTopControl();
                                SetTopAlignment();
                            }
                        }
                    }
                    else if (haOption == VerticalAlignmentOption.Bottom)
                    {
                        if (closestBottomControl != null)
                        {
                            if (!IsControlBelowThis(closestBottomControl))
                            {
                                if (!IsVerticalOverlap(closestBottomControl))
                                {
                                    DeselectBottomControl();
                                }

                                SetBottomAlignment();
                            }
                        }
                    }
                }
                Monitor.Exit(horizontalLock);
            }
        }

        /// <summary>
        /// Side counterpart of FindTopAndBottomControls. The left neighbour is the sibling with the
        /// largest right edge, the right neighbour the one with the smallest left edge, and neither
        /// may be the held top or bottom neighbour. Left neighbours are watched for size and Y
        /// moves; right neighbours are also watched for X moves.
        /// </summary>
        private void FindSideControls()
        {
            Canvas parentCanvas = this.Parent as Canvas;

            foreach (UIElement uie in parentCanvas.Children)
            {
                MobileControl mc = uie as MobileControl;
                if (mc != null && mc != this)
                {
                    int otherCtrlWidth = (int)Canvas.GetLeft(mc) + (int)mc.Width;

                    //remain aligned with the 'closest' control to this one
                    if (IsControlLeftOfThis(mc))
                    {
                        if (closestLeftControl == null)
                        {
                            //ignore top / bottom controls too
                            if (mc != closestTopControl && mc != closestBottomControl)
                            {
                                closestLeftControl = mc;
                                closestLeftControl.SizeChanged += new SizeChangedEventHandler(OnSideControlSizeChanged);
                                closestLeftControl.ControlYPosChangedEvent += new ControlYPosChangedDelegate(OnLeftControlYPosChanged);
                            }
                        }

                        else if (mc != closestTopControl &&
                            mc != closestBottomControl &&
                            otherCtrlWidth > (int)Canvas.GetLeft(closestLeftControl) + (int)closestLeftControl.Width)
                        {
                            DeselectLeftControl();

                            closestLeftControl = mc;
                            closestLeftControl.SizeChanged += new SizeChangedEventHandler(OnSideControlSizeChanged);
                            closestLeftControl.ControlYPosChangedEvent += new ControlYPosChangedDelegate(OnLeftControlYPosChanged);
                        }
                    }

                    //remain aligned with the 'closest' control to this one
                    if (IsControlRightOfThis(mc))
                    {
                        if (closestRightControl == null)
                        {
                            //ignore top / bottom controls too
                            if (mc != closestTopControl && mc != closestBottomControl)
                            {
                                closestRightControl = mc;
                                closestRightControl.SizeChanged += new SizeChangedEventHandler(OnSideControlSizeChanged);
                                closestRightControl.ControlYPosChangedEvent += new ControlYPosChangedDelegate(OnRightControlYPosChanged);
                                closestRightControl.ControlXPosChangedEvent += new ControlXPosChangedDelegate(OnRightControlXPosChanged);
                            }
                        }
                        else if ((int)Canvas.GetLeft(mc) < (int)Canvas.GetLeft(closestRightControl) &&
                            mc != closestTopControl &&
                            mc != closestBottomControl)
                        {
                            DeselectRightControl();

                            closestRightControl = mc;
                            closestRightControl.SizeChanged += new SizeChangedEventHandler(OnSideControlSizeChanged);
                            closestRightControl.ControlYPosChangedEvent += new ControlYPosChangedDelegate(OnRightControlYPosChanged);
                            closestRightControl.ControlXPosChangedEvent += new ControlXPosChangedDelegate(OnRightControlXPosChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the sibling's right edge is at or left of this control's left edge and their
        /// vertical spans share a row. Layout is refreshed first so the positions read are current.
        /// </summary>
        private bool IsControlLeftOfThis(MobileControl mc)
        {
            mc.RefreshPosition();
            mc.UpdateLayout();
            UpdateParentLayout();
            this.UpdateLayout();
            CheckTopBottomAlignment();

            bool result = false;

            int thisX = (int)Canvas.GetLeft(this);
            int closestX = (int)Canvas.GetLeft(mc) + (int)mc.Width;

            if (closestX <= thisX)
            {
                if (IsHorizontalOverlap(mc))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// True when the sibling's left edge is at or right of this control's right edge and they
        /// share a row: a control at X 100 and 40 wide ends at 140, so a sibling at X 140
        /// qualifies.
        /// </summary>
        private bool IsControlRightOfThis(MobileControl mc)
        {
            mc.RefreshPosition();
            mc.UpdateLayout();
            UpdateParentLayout();
            this.UpdateLayout();
            CheckTopBottomAlignment();

            bool result = false;

            int thisX = (int)Canvas.GetLeft(this) + (int)this.Width;
            int closestX = (int)Canvas.GetLeft(mc);


            if (closestX >= thisX)
            {
                if (IsHorizontalOverlap(mc))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Compares vertical spans, inclusive of both ends, so controls that only touch top to
        /// bottom share no row: Y 0 with height 30 covers 0..29, and a sibling at Y 30 does not
        /// overlap.
        /// </summary>
        private bool IsHorizontalOverlap(MobileControl mc)
        {
            bool result = true;

            int topY = (int)Canvas.GetTop(this);
            int maxY = topY + (int)this.Height - 1;

            int otherTopY = (int)Canvas.GetTop(mc);
            int otherMaxY = otherTopY + (int)mc.Height - 1;

            if (otherMaxY < topY || otherTopY > maxY)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Handles a size change event on the left/right control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnSideControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Redoes horizontal alignment when a held side neighbour changes size, since its width
            // moves the edge this control is placed against.
            int xOption = (int)AlignmentHorizontal.Value;
            HorizontalAlignmentOption horizAlign = (HorizontalAlignmentOption)xOption;

            if (horizAlign == HorizontalAlignmentOption.Stretch)
            {
                SetHorizontalStretch();
            }
            else if (horizAlign == HorizontalAlignmentOption.Right)
            {
                SetRightAlignment();               
            }
            else if (horizAlign == HorizontalAlignmentOption.Left)
            {
                SetLeftAlignment();   
            }
        }

        /// <summary>
        /// Handles a Y position change event of the closest left control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLeftControlYPosChanged(object sender, EventArgs e)
        {
            // After the left neighbour moves vertically, it is dropped if it no longer lies to the
            // left within a shared row, and horizontal alignment then runs again.
            bool afterChange = false;
            YPosChangedEventArgs args = e as YPosChangedEventArgs;
            if (args != null)
            {
                afterChange = !args.BeforeYChange;
            }

            if (afterChange)
            {
                if (closestLeftControl != null)
                {
                    //Check that this control is still left of us.
                    if (!IsControlLeftOfThis(closestLeftControl))
                    {
                        DeselectLeftControl();
                    }
                }

                CheckHorizontalAlignment();
            }
        }

        /// <summary>
        /// Handles a Y position change event of the closest right control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRightControlYPosChanged(object sender, EventArgs e)
        {
            // The right neighbour is dropped only when it no longer shares a row with this control
            // and is not to its right; horizontal alignment then runs again.
            bool afterChange = false;
            YPosChangedEventArgs args = e as YPosChangedEventArgs;
            if (args != null)
            {
                afterChange = !args.BeforeYChange;
            }

            if (afterChange)
            {
                if (closestRightControl != null)
                {
                    //Check that this control is still right of us.
                    if (!IsHorizontalOverlap(closestRightControl))
                    {
                        if (!IsControlRightOfThis(closestRightControl))
                        {
                            DeselectRightControl();
                        }
                    }
                }

                CheckHorizontalAlignment();
            }
        }

        /// <summary>
        /// Deselects the closest left control but cleaning up the event sinks
        /// </summary>
        public void DeselectLeftControl()
        {
            // Removes the size and Y-move subscriptions added for a left neighbour.
            if (closestLeftControl != null)
            {
                closestLeftControl.SizeChanged -= new SizeChangedEventHandler(OnSideControlSizeChanged);
                closestLeftControl.ControlYPosChangedEvent -= new ControlYPosChangedDelegate(OnLeftControlYPosChanged);
            }
            closestLeftControl = null;
        }

        /// <summary>
        /// Deselects the closest right control but cleaning up the event sinks
        /// </summary>
        public void DeselectRightControl()
        {
            if (closestRightControl != null)
            {
                closestRightControl.SizeChanged -= new SizeChangedEventHandler(OnSideControlSizeChanged);
                closestRightControl.ControlYPosChangedEvent -= new ControlYPosChangedDelegate(OnRightControlYPosChanged);
                closestRightControl.ControlXPosChangedEvent -= new ControlXPosChangedDelegate(OnRightControlXPosChanged);
            }
            closestRightControl = null;
        }

        /// <summary>
        /// Handles a change to the background color of this control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBackgroundColorChanged(object sender, PropertyChangedEventArgs e)
        {
            SetBackgroundColor((long)BackgroundColor.Value);
        }

        /// <summary>
        /// Sets the background color of this control to the specified color.
        /// </summary>
        /// <param name="aarrggbb"></param>
        public void SetBackgroundColor(long aarrggbb)
        {
            // A transparent setting wins over the colour for every type except MobileButton, whose
            // surface always takes the colour. The colour stays in its descriptor, so turning
            // transparency off later restores it. The setting must be a boxed int. Nested controls
            // are then invalidated so they redraw.
            int curSetting = (int)TransparentBackground.Value;

            if ((BackgroundTransparencyOption)curSetting == BackgroundTransparencyOption.Transparent && this.ControlType != typeof(MobileButton))
            {
                controlSurface.Background = Brushes.Transparent;
            }
            else
            {
                controlSurface.Background = new SolidColorBrush(LayoutOptions.GetMediaColourFromARGB(aarrggbb));
            }
            this.InvalidateVisual();
        
            //Set background color property for all child controls
            if (this.Child != null)
            {
                RefreshChildControls(this.Child);
            }
        }

        /// <summary>
        /// Walks down nested controls: every element on a Canvas is invalidated, and Borders are
        /// followed into their Child, which is searched further only when it is itself a Canvas.
        /// </summary>
        private void RefreshChildControls(UIElement parentControl)
        {
            Canvas thisCanvas = parentControl as Canvas;

            if (thisCanvas != null)
            {
                if (thisCanvas.Children != null)
                {
                    foreach (UIElement uie in thisCanvas.Children)
                    {
                        uie.InvalidateVisual();

                        Border mobileBorder = uie as Border;
                        if (mobileBorder != null)
                        {
                            if (mobileBorder.Child != null)
                            {
                                RefreshChildControls(mobileBorder.Child);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a change to the transparent background property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTransparentBackgroundPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetBackgroundTransparency();
        }

        /// <summary>
        /// The update is skipped while a tiled background image is shown, because the tiled brush
        /// lives in controlSurface.Background and would be overwritten. A MobileButton handles its
        /// own transparency; other controls either clear the surface background or restore the
        /// stored colour.
        /// </summary>
        private void SetBackgroundTransparency()
        {
            int transSetting = (int)TransparentBackground.Value;
            BackgroundTransparencyOption option = (BackgroundTransparencyOption)transSetting;

            //Special case if this "is" a background image!
            bool performTransUpdate = true;
            if (this.BackgroundImage.Value != null)
            {
                int repeatSetting = (int)BackgroundRepeat.Value;
                if ((RepeatOption)repeatSetting == RepeatOption.Repeat)
                {
                    performTransUpdate = false;
                }
            }

            if (performTransUpdate == true)
            {
                if (this.ControlType == typeof(MobileButton))
                {
                    MobileButton mb = this as MobileButton;
                    if (option == BackgroundTransparencyOption.Transparent)
                    {
                        mb.SetTransparentBackground();
                    }
                    else
                    {
                        mb.ClearTransparentBackground();
                    }
                }
                else
                {
                    if (option == BackgroundTransparencyOption.Transparent)
                    {
                        //Remove the color from the background
                        controlSurface.Background = Brushes.Transparent;
                    }
                    else
                    {
                        //Restore the background color
                        SetBackgroundColor((long)BackgroundColor.Value);
                    }
                }
            }
        }

        private void OnBackgroundRepeatChanged(object sender, PropertyChangedEventArgs e)
        {
            SetBackgroundRepeat();
        }

        /// <summary>
        /// Repeat with a loaded image takes the Image element off the canvas and paints the surface
        /// with an ImageBrush tiled at the source's own size, so a 16 x 16 source repeats every 16
        /// units from the top-left corner. Any other case restores the colour background and puts
        /// the image element back if it was taken off.
        /// </summary>
        public void SetBackgroundRepeat()
        {
            int repeatSetting = (int)BackgroundRepeat.Value;
            RepeatOption option = (RepeatOption)repeatSetting;
            if (option == RepeatOption.Repeat && lastBackgroundImg != null)
            {
                Image backImage = lastBackgroundImg;
                
                //Have to remove the background image first
                if (controlSurface.Children.Contains(lastBackgroundImg))
                {
                    controlSurface.Children.Remove(lastBackgroundImg);
                }

                ImageBrush tiledImage = new ImageBrush();
                // The Image element's existing source is reused, so the stored image is not
                // converted a second time.
                tiledImage.ImageSource = backImage.Source; 
                tiledImage.TileMode = TileMode.Tile;
                tiledImage.ViewportUnits = BrushMappingMode.Absolute;
                tiledImage.Viewport = new Rect(0, 0, backImage.Source.Width, backImage.Source.Height);
                
                controlSurface.Background = tiledImage;
            }
            else
            {
               SetBackgroundColor((long)BackgroundColor.Value);

               if(lastBackgroundImg != null)
               {
                    if(!controlSurface.Children.Contains(lastBackgroundImg))
                    {
                        controlSurface.Children.Add(lastBackgroundImg);
                    }
               }
            }
        }

        /// <summary>
        /// Handles a change to the border color property.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBorderColorChanged(object sender, PropertyChangedEventArgs e)
        {
            SetBorderColor((long)BorderColor.Value);
        }

        /// <summary>
        /// Sets the border color to the specified color.
        /// </summary>
        /// <param name="aarrggbb"></param>
        public void SetBorderColor(long aarrggbb)
        {
            BorderBrush = new SolidColorBrush(LayoutOptions.GetMediaColourFromARGB(aarrggbb));
        }


        /// <summary>
        /// Looks a brush up by the name of a public static SolidColorBrush property of Brushes,
        /// such as "Red". The comparison is exact and case-sensitive, an unknown name returns null,
        /// and every property is checked even after a match.
        /// </summary>
        public static SolidColorBrush GetBrushFromName(string brushName)
        {
            SolidColorBrush brush = null;

            Type brushClass = typeof(Brushes);
            foreach (PropertyInfo pi in brushClass.GetProperties(BindingFlags.Static | BindingFlags.Public)) 
            { 
                if (pi.PropertyType == typeof(SolidColorBrush)) 
                { 
                    if (pi.Name == brushName) 
                    { 
                        brush = (SolidColorBrush)pi.GetValue(null, null); 
                    } 
                } 
            } 
            return brush;

        }

        /// <summary>
        /// Handles a change to border width property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBorderWidthChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changing the border changes the room inside it, so EnforceSize recomputes the
            // surface: a 100 x 60 control going from 0 to a 3-pixel border gets a 94 x 54 surface.
            int width = int.Parse(BorderWidth.Value.ToString());
            BorderThickness = new Thickness(width);

            EnforceSize((int)this.Height, (int)this.Width);
        }

        /// <summary>
        /// Lets other code stop OnRender from both drawing and removing the dotted outline;
        /// LoadDefaultProperties and LoadExistingProperties set it to true.
        /// </summary>
        public bool AllowGridLineRendering
        {
            get { return allowGridLineRendering; }
            set { allowGridLineRendering = value; }
        }

        /// <summary>
        /// With no border and grid lines on, the control shows a dashed rectangle the size of the
        /// control, drawn 1 on and 2 off, as a child of controlSurface so the designer can see its
        /// bounds. The stroke is black, or light grey when the first opaque ancestor's background
        /// is dark. Otherwise any existing outline is removed.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (int.Parse(BorderWidth.Value.ToString()) == 0 && showGridLines && allowGridLineRendering)
            {
                if (dottedBorderRect == null)
                {
                    dottedBorderRect = new Rectangle();
                    dottedBorderRect.StrokeThickness = 1;

                    Canvas thisCanvas = this.Child as Canvas;
                    thisCanvas.Children.Add(dottedBorderRect);
                }

                if (dottedBorderRect != null)
                {
                    dottedBorderRect.Height = this.Height;
                    dottedBorderRect.Width = this.Width;
                    dottedBorderRect.StrokeDashArray = new DoubleCollection() { 1, 2 };
                    dottedBorderRect.Stroke = Brushes.Black;

                    // The zoom transform is looked up once, from the layout transform of the Grid
                    // returned by GetScrollGrid; its Changed event keeps the stroke thickness in
                    // step with zoom.
                    if (scaleTransform == null)
                    {
                        //Obtain a reference to the scale transform element.
                        Grid scrollGrid = GetScrollGrid();
                        if (scrollGrid != null && scrollGrid.LayoutTransform != null)
                        {
                            scaleTransform = scrollGrid.LayoutTransform as ScaleTransform;
                            scaleTransform.Changed += new EventHandler(scaleTransform_Changed);
                        }
                    }

                    SetDottedBorder();

                    // Climbs from this control's Canvas to the MobileControl that owns it, then to
                    // that control's parent Canvas, until it reaches a control that is not
                    // transparent or is named DesignSurface. That control's colour decides the
                    // stroke: with red, green and blue all below 90, such as 30, 30, 30, the
                    // outline turns light grey. The loop also ends when a parent is missing.
                    Canvas parentCanvas = this.Parent as Canvas;
                    bool foundCanvas = true;
                    while (parentCanvas != null)
                    {
                        if (foundCanvas)
                        {
                            MobileControl pmc = parentCanvas.Parent as MobileControl;
                            if (pmc != null)
                            {
                                //Found the parent control, but check if it has a transparent background...
                                int aSetting = (int)pmc.TransparentBackground.Value;
                                BackgroundTransparencyOption transparent = (BackgroundTransparencyOption)aSetting;

                                if (transparent == BackgroundTransparencyOption.NotTransparent || pmc.ControlName.Value.ToString() == "DesignSurface")
                                {
                                    foundCanvas = false;

                                    long bgValue = (long)pmc.BackgroundColor.Value;
                                    SolidColorBrush bgBrush = new SolidColorBrush(LayoutOptions.GetMediaColourFromARGB(bgValue));
                                    Color col = bgBrush.Color;
                                    if (col.R < 90 && col.G < 90 && bgBrush.Color.B < 90)
                                    {
                                        dottedBorderRect.Stroke = Brushes.LightGray;
                                    }
                                }
                                else
                                {
                                    if (parentCanvas.Parent != null)
                                    {
                                        Border mb = parentCanvas.Parent as Border;
                                        if (mb.Parent != null)
                                        {
                                            parentCanvas = mb.Parent as Canvas;
                                        }
                                        else
                                        {
                                            parentCanvas = null;
                                        }
                                    }
                                    else
                                    {
                                        parentCanvas = null;
                                    }
                                }
                            }
                            else
                            {
                                if (parentCanvas.Parent != null)
                                {
                                    Border mb = parentCanvas.Parent as Border;
                                    if (mb.Parent != null)
                                    {
                                        parentCanvas = mb.Parent as Canvas;
                                    }
                                    else
                                    {
                                        parentCanvas = null;
                                    }
                                }
                                else
                                {
                                    parentCanvas = null;
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // The outline is removed only while its rendering is allowed; with
                // AllowGridLineRendering off, an existing outline stays as it is.
                if(dottedBorderRect != null && allowGridLineRendering)
                {
                    //Remove the rectangle...
                    Canvas thisCanvas = this.Child as Canvas;
                    if (thisCanvas.Children.Contains(dottedBorderRect))
                    {
                        thisCanvas.Children.Remove(dottedBorderRect);
                    }

                    dottedBorderRect = null;
                }
            }
        }

        private void scaleTransform_Changed(object sender, EventArgs e)
        {
            SetDottedBorder();
        }

        /// <summary>
        /// Thickens the dashes as the designer zooms out so they stay visible. Thickness is 4 ×
        /// (100 − zoom percent) / 100, at least 1: ScaleX 0.5 gives 2, 0.25 gives 3, and any value
        /// from 0.75 up, including 1.0 or more, gives 1.
        /// </summary>
        private void SetDottedBorder()
        {
            if (dottedBorderRect != null && scaleTransform != null)
            {
                //Adjust the thickness anyway
                //Scale transform value is either 1.0 for full scale, 0.95 for 95% etc.
                double whole = scaleTransform.ScaleX * 100;
                double extra = 100 - whole;

                if (extra <= 0)
                {
                    extra = 1;
                }

                double double_thickness = (extra * 4) / 100;
                if (double_thickness < 1)
                {
                    double_thickness = 1;
                }

                dottedBorderRect.StrokeThickness = double_thickness;
            }
        }

        /// <summary>
        /// Returns the Grid that VisualTreeWalker.FindVisualTreeRoot finds from this control, or
        /// null.
        /// </summary>
        private Grid GetScrollGrid()
        {
            DependencyObject tempDependancy = VisualTreeWalker.FindVisualTreeRoot<Grid>(this);
            if (tempDependancy == null)
            {
                return null;
            }

            return tempDependancy as Grid;
        }

        /// <summary>
        /// Updates the parent canvas layout
        /// </summary>
        private void UpdateParentLayout()
        {
            // Forces a layout pass on the parent canvas so the Canvas positions and sizes read
            // next reflect recent moves; the parent must be a Canvas.
            Canvas parentCanvas = this.Parent as Canvas;
            parentCanvas.UpdateLayout();
        }

       

        /// <summary>
        /// Flags this control as selected to other components that wish to perform visual tricks dependant on this control
        /// </summary>
        public void ControlSelected()
        {
            if (ControlSelectedEvent != null)
            {
                ControlSelectedEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Flags this control as deselected to other components that wish to perform visual tricks dependant on this control
        /// </summary>
        public void ControlDeselected()
        {
            if (ControlDeselectedEvent != null)
            {
                ControlDeselectedEvent(this, new EventArgs());
            }
        }

        public void RefreshPosition()
        {
        }

        /// <summary>
        /// Reapplies Left or Right horizontal alignment so that this control's X is settled before
        /// vertical neighbours are judged. The boxed Value is unboxed straight into the enum, which
        /// works for a boxed int.
        /// </summary>
        private void CheckLeftRightAlignment()
        {
            HorizontalAlignmentOption horizAlign = (HorizontalAlignmentOption)AlignmentHorizontal.Value;

            if (horizAlign == HorizontalAlignmentOption.Right)
            {
                SetRightAlignment();
            }
            else if (horizAlign == HorizontalAlignmentOption.Left)
            {
                SetLeftAlignment();
            }
        }

        private void CheckTopBottomAlignment()
        {
        }

        #endregion
    }
}
