using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using RemoteDesigner.Controls.Layout;
using Vectir.ControlLib.Controls;
using Vectir.ControlLib.Utility;
using VectirInterface.RemoteProfiles;

namespace RemoteDesigner.Controls
{
    /// <summary>
    /// Java ME (J2ME) Button control
    /// </summary>
    [Serializable]
    public class MobileButton : MobileControl
    {
        #region Fields
        private Border buttonBorder;
        private Grid buttonGrid;
        private TextBlock buttonTextBlock;
        private TextBlock embossTextBlock;
        private int lastFontSize = 12;
        protected Image lastButtonImg;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public MobileButton()
        {
            ControlSelectedEvent += MobileButton_ControlSelectedEvent;
            ControlDeselectedEvent += MobileButton_ControlDeselectedEvent;

            ControlWidth.Value = 80;
            ControlHeight.Value = 22;

            BackgroundColor.Value = 0L;

            // remove background brush drop down
            if (base.properties.Contains(BackgroundRepeat))
                base.properties.Remove(BackgroundRepeat);

            if (base.properties.Contains(BorderWidth))
                base.properties.Remove(BorderWidth);

            if (base.properties.Contains(BackgroundColor))
                base.properties.Remove(BackgroundColor);

            if (base.properties.Contains(BorderColor))
                base.properties.Remove(BorderColor);

            if (base.properties.Contains(BackgroundImage))
                base.properties.Remove(BackgroundImage);

            // add the default button image list property
            DefaultImages = new MobilePropertyDescriptor
            {
                Name = "Default button images",
                ID = "defaultBtnImages",
                PropertyType = typeof(List<System.Drawing.Image>),
                Description = "Default button images for each button state",
                Enabled = true,
                Value = new List<System.Drawing.Image>()
            };
            base.properties.Add(DefaultImages);
            DefaultImages.PropertyChanged += DefaultImages_PropertyChanged;

            // add the pressed button image list property
            PressedImages = new MobilePropertyDescriptor
            {
                Name = "Pressed button images",
                ID = "pressedBtnImages",
                PropertyType = typeof(List<System.Drawing.Image>),
                Description = "Pressed button images for each button state",
                Enabled = true,
                Value = new List<System.Drawing.Image>()
            };
            base.properties.Add(PressedImages);
            PressedImages.PropertyChanged += PressedImages_PropertyChanged;

            // add the text property
            Text = new MobilePropertyDescriptor
            {
                Name = "Text", 
                ID = "text",
                PropertyType = typeof(string),
                Description = "Text to show on the button",
                Enabled = true,
                Value = ""
            };
            base.properties.Add(Text);
            Text.PropertyChanged += OnTextPropertyChanged;

            // add the text colour property
            TextColor = new MobilePropertyDescriptor
            {
                Name = "Text Color",
                ID = "textColor",
                PropertyType = typeof(long),
                Description = "The button text color",
                Enabled = true,
                Value = 0xFF000000L
            };
            base.properties.Add(TextColor);
            TextColor.PropertyChanged += OnTextColorPropertyChanged;

            // MIDP font family
            Font = new MobilePropertyDescriptor
            {
                Name = "Font",
                ID = "buttonFont",
                PropertyType = typeof(string),
                Description = "The button text font",
                Enabled = true,
                Value = "Tahoma"
            };
            base.properties.Add(Font);
            Font.PropertyChanged += OnFontChanged;

            // add the Java SE font size property
            FontSize = new MobilePropertyDescriptor
            {
                Name = "Font Size (px)",
                ID = "fontSize", 
                PropertyType = typeof(int), 
                Description = "The font size in pixels. For J2ME (Java ME) phones use the J2ME Font Size property.", 
                Enabled = true, 
                Value = 12
            };
            base.properties.Add(FontSize);
            FontSize.PropertyChanged += OnFontSizePropertyChanged;

            // add the Java ME midp font size property
            J2MEFontSize = new MobilePropertyDescriptor
            {
                Name = "J2ME Font Size",
                ID = "j2meFontSize",
                PropertyType = typeof(string[]),
                Description = "Font size options for J2ME phones",
                Enabled = true,
                ItemsSource = LayoutOptions.MIDPFontSizeOptions,
                Value = 0
            };
            base.properties.Add(J2MEFontSize);
            J2MEFontSize.PropertyChanged += OnJ2MEFontSizePropertyChanged;

            // add the MIDP font style property
            MIDPFontStyle = new MobilePropertyDescriptor
            {
                Name = "Font Style",
                ID = "midpFontStyle",
                PropertyType = typeof(string[]),
                Description = "The button font style",
                Enabled = true,
                ItemsSource = LayoutOptions.MIDPFontStyleOptions,
                Value = 0
            };
            base.properties.Add(MIDPFontStyle);
            MIDPFontStyle.PropertyChanged += OnMIDPFontStylePropertyChanged;

            // add the MIDP font weight property
            MIDPFontWeight = new MobilePropertyDescriptor
            {
                Name = "Font Weight",
                ID = "midpFontWeight",
                PropertyType = typeof(string[]),
                Description = "The button font weight",
                Enabled = true,
                ItemsSource = LayoutOptions.MIDPFontWeightOptions,
                Value = 0
            };
            base.properties.Add(MIDPFontWeight);
            MIDPFontWeight.PropertyChanged += OnMIDPFontWeightPropertyChanged;

            // Horizontal text alignment
            HorizontalTextAlignment = new MobilePropertyDescriptor
            {
                Name = "Horizontal text alignment",
                ID = "horizontalTextAlignment",
                PropertyType = typeof(string[]),
                Description = "Horizontal text alignment within the button",
                Enabled = true,
                ItemsSource = LayoutOptions.TextAlignmentOptions,
                Value = LayoutOptions.TextAlignmentOptions.IndexOf("Center")
            };
            base.properties.Add(HorizontalTextAlignment);
            HorizontalTextAlignment.PropertyChanged += OnHorizontalTextAlignmentChanged;

            // Grid horizontal text offset
            HorizontalTextOffset = new MobilePropertyDescriptor
            {
                Name = "Horizontal text offset",
                ID = "horizontalTextOffset", 
                PropertyType = typeof(int), 
                Description = "Specifies a horizontal text offset position in pixels", 
                Enabled = true, 
                Value = 0
            };
            base.properties.Add(HorizontalTextOffset);
            HorizontalTextOffset.PropertyChanged += OnHorizontalTextOffsetChanged;

            // Text effects
            TextEffect = new MobilePropertyDescriptor
            {
                Name = "Text effects",
                ID = "textEffects",
                PropertyType = typeof(string[]),
                Description = "Specifies optional text effects for the button text",
                Enabled = true,
                ItemsSource = LayoutOptions.TextEffectOptions,
                Value = 0
            };
            base.properties.Add(TextEffect);
            TextEffect.PropertyChanged += OnTextEffectChanged;

            // Effect shadow depth
            EffectShadowDepth = new MobilePropertyDescriptor
            {
                Name = "Effect shadow depth", 
                ID = "effectShadowDepth",
                PropertyType = typeof(int),
                Description = "The text effect shadow depth for drop shadow and embossed", 
                Enabled = true, 
                Value = 2
            };
            base.properties.Add(EffectShadowDepth);
            EffectShadowDepth.PropertyChanged += OnEffectShadowDepthChanged;

            // Pressed text vertical offset
            PressedTextVerticalOffset = new MobilePropertyDescriptor
            {
                Name = "Pressed text vertical offset",
                ID = "pressedTextVerticalOffset",
                PropertyType = typeof(int),
                Description = "Vertical offset for rendering text in the button pressed state",
                Enabled = true,
                Value = 2
            };
            base.properties.Add(PressedTextVerticalOffset);
            PressedTextVerticalOffset.PropertyChanged += OnPressedTextVerticalOffsetChanged;

            // add the command code property
            CommandCode = new MobilePropertyDescriptor
            {
                Name = "Command Code",
                ID = "commandCode", 
                PropertyType = typeof(int), 
                Description = "Unique code that identifies the button", 
                Enabled = false, 
                Value = 0
            };
            base.properties.Add(CommandCode);
            CommandCode.PropertyChanged += CommandCode_PropertyChanged;

            // set up the drawing elements
            Canvas parentCanvas = Child as Canvas;

            buttonBorder = new Border();
            parentCanvas.Children.Add(buttonBorder);

            // size the border
            buttonBorder.Height = Height;
            buttonBorder.Width = Width;
            
            // twee the border to suit
            buttonBorder.BorderThickness = new Thickness(1.0);
            buttonBorder.CornerRadius = new CornerRadius(2.0);

            // set the border brush and background
            buttonBorder.BorderBrush = (Brush)FindResource("DefaultedBorderBrush");
            buttonBorder.Background = (Brush)FindResource("DarkBrush");

            // create a grid
            buttonGrid = new Grid();
            buttonGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            buttonGrid.VerticalAlignment = VerticalAlignment.Stretch;

            buttonBorder.Child = buttonGrid;

            // create a text block for the emboss text - behind the main text block
            embossTextBlock = new TextBlock();
            buttonGrid.Children.Add(embossTextBlock);

            // set alignments
            embossTextBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            embossTextBlock.TextAlignment = System.Windows.TextAlignment.Center;
            embossTextBlock.VerticalAlignment = VerticalAlignment.Center;

            // create a text block for the button text
            buttonTextBlock = new TextBlock();
            buttonGrid.Children.Add(buttonTextBlock);

            // set alignments
            buttonTextBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            buttonTextBlock.TextAlignment = System.Windows.TextAlignment.Center;
            buttonTextBlock.VerticalAlignment = VerticalAlignment.Center;

            // apply transparent background
            TransparentBackground.Value = 1;

            // monitor the size of the control so that the size changes can go onto the button
            SizeChanged += MobileButton_SizeChanged;

            // hide the grid lines
            ShowGridLines = false;
        }

        private void MobileButton_ControlDeselectedEvent(object sender, EventArgs e)
        {
            ShowHideGridLines(false);
        }

        private void MobileButton_ControlSelectedEvent(object sender, EventArgs e)
        {
            ShowHideGridLines(true);
        }

        private void ShowHideGridLines(bool controlSelected)
        {
            if (GetDefaultButtonImage() != null)
            {
                // if there is an image set the grid lines if the control is selected
                if (controlSelected)
                    ShowGridLines = true;
                else
                    ShowGridLines = false;
            }
            else
            {
                // fi there is no image, grid lines turned on by transparent background status
                int value = (int)TransparentBackground.Value;
                BackgroundTransparencyOption transBkgd = (BackgroundTransparencyOption)value;
                if (transBkgd == BackgroundTransparencyOption.Transparent)
                    ShowGridLines = true;
                else
                    ShowGridLines = false;
            }
        
            InvalidateVisual();
        }
        #endregion

        #region MobileControl Overrides
        /// <summary>
        /// Performs any initialisation actions on the control that are not related to setting the control
        /// properties from the controlProperties parameter values.
        /// </summary>
        public override void InitialiseControl()
        {
        }

        /// <summary>
        /// Updates the control properties via initialisation and their values are taken from the controlProperties parameter.
        /// </summary>
        /// <param name="controlProperties"></param>
        public override void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
            // initialise the size and main props
            SizeButton();

            MobilePropertyDescriptor defaultImageProp = null;
            MobilePropertyDescriptor pressedImageProp = null;

            foreach (MobilePropertyDescriptor currentProperty in controlProperties)
            {
                switch (currentProperty.ID)
                {
                    case "text":
                        // add the text string
                        Text.Value = currentProperty.Value;

                        // and update the rendering
                        buttonTextBlock.Text = currentProperty.Value.ToString();
                        break;
                    case "midpFontFace":
                        // this prop is ignored an no longer used
                        break;
                    case "midpFontSize":
                        // this belongs to version 2. Converts MIDPFontSize values to J2MEFontSize values
                        UpdateMidpFontProperty(currentProperty);
                        break;
                    case "fontSize":
                        FontSize.Value = currentProperty.Value;
                        break;
                    case "j2meFontSize":
                        J2MEFontSize.Value = currentProperty.Value;
                        break;
                    case "midpFontStyle":
                        MIDPFontStyle.Value = currentProperty.Value;
                        break;
                    case "midpFontWeight":
                        MIDPFontWeight.Value = currentProperty.Value;
                        break;
                    case "textColor":
                        TextColor.Value = currentProperty.Value;
                        break;
                    case "defaultBtnImage":
                        CheckDefaultButtonImage(currentProperty);
                        defaultImageProp = currentProperty;
                        // set the image in the display
                        SetDefaultButtonImage();
                        break;
                    case "defaultBtnImages":
                        if (currentProperty.Value != null)
                        {
                            var list = currentProperty.Value as List<System.Drawing.Image>;
                            DefaultImages.Value = Graphics.DeepCopyImages(list);
                        }
                        // set the image in the display
                        SetDefaultButtonImage();
                        break;
                    case "pressedBtnImage":
                        CheckPressedButtonImage(currentProperty);
                        pressedImageProp = currentProperty;
                        break;
                    case "pressedBtnImages":
                        if (currentProperty.Value != null)
                        {
                            var list = currentProperty.Value as List<System.Drawing.Image>;
                            PressedImages.Value = Graphics.DeepCopyImages(list);
                        }
                        break;
                    case "commandCode":
                        CommandCode.Value = currentProperty.Value;
                        break;
                    case "transparentBackground":
                        TransparentBackground.Value = currentProperty.Value;
                        break;
                    case "textEffects":
                        TextEffect.Value = currentProperty.Value;
                        break;
                    case "effectShadowDepth":
                        EffectShadowDepth.Value = currentProperty.Value;
                        break;
                    case "pressedTextVerticalOffset":
                        PressedTextVerticalOffset.Value = currentProperty.Value;
                        break;
                    case "horizontalTextOffset":
                        HorizontalTextOffset.Value = currentProperty.Value;
                        break;
                    case "horizontalTextAlignment":
                        HorizontalTextAlignment.Value = currentProperty.Value;
                        break;
                    case "buttonFont":
                        Font.Value = currentProperty.Value;
                        break;
                }
            }

            SetTextBoxFont();
        }

        private void UpdateMidpFontProperty(MobilePropertyDescriptor midpPropertyDescriptor)
        {
            // version 2 of the controls

            // get the value
            int midpFontSize = (int)midpPropertyDescriptor.Value;
            
            J2MEFontSize.Value = midpFontSize;
            
            VectirInterface.RemoteProfiles.MIDPFontSize fontSizeOption = (VectirInterface.RemoteProfiles.MIDPFontSize)midpFontSize;

            switch (fontSizeOption)
            {
                case VectirInterface.RemoteProfiles.MIDPFontSize.Small:
                    FontSize.Value = 14;
                    break;
                case VectirInterface.RemoteProfiles.MIDPFontSize.Medium:
                    FontSize.Value = 16;
                    break;
                case VectirInterface.RemoteProfiles.MIDPFontSize.Large:
                    FontSize.Value = 18;
                    break;
            }
        }

        private void CheckDefaultButtonImage(MobilePropertyDescriptor defaultBtnDescriptor)
        {
            // process the default button image
            var defaultImage = defaultBtnDescriptor.Value as System.Drawing.Image;
            if (defaultImage == null)
                return;

            // add the image to the default button images list property use to
            List<System.Drawing.Image> defaultImages = null;

            if (DefaultImages.Value != null)
                defaultImages = DefaultImages.Value as List<System.Drawing.Image>;

            if (defaultImages == null)
            {
                defaultImages = new List<System.Drawing.Image>();
                DefaultImages.Value = defaultImages;
            }

            if (defaultImages.Count == 0)
                defaultImages.Add(defaultImage);
        }

        private void CheckPressedButtonImage(MobilePropertyDescriptor pressedBtnDescriptor)
        {
            var pressedImage = pressedBtnDescriptor.Value as System.Drawing.Image;
            if (pressedImage == null)
                return;

            // add the image to the default button images list property use to
            List<System.Drawing.Image> pressedImages = null;

            if (PressedImages.Value != null)
                pressedImages = PressedImages.Value as List<System.Drawing.Image>;

            if (pressedImages == null)
            {
                pressedImages = new List<System.Drawing.Image>();
                PressedImages.Value = pressedImages;
            }

            if (pressedImages.Count == 0)
            {
                pressedImages.Add(pressedImage);
            }
        }

        private void MobileButton_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SizeButton();
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Sets a transparent background, removing the default
        /// background image if it exists
        /// </summary>
        public void SetTransparentBackground()
        {
            buttonBorder.BorderBrush = Brushes.Transparent;
            buttonBorder.Background = Brushes.Transparent;

            // show the grid lines for the transparent selection
            ShowGridLines = true;
            
            // issue the update
            controlSurface.UpdateLayout();
            InvalidateVisual();
        }

        /// <summary>
        /// Clears a transparent background.
        /// </summary>
        public void ClearTransparentBackground()
        {
            buttonBorder.BorderBrush = (Brush)FindResource("DefaultedBorderBrush");
            buttonBorder.Background = (Brush)FindResource("DarkBrush");

            ShowGridLines = false;
            
            controlSurface.UpdateLayout();
            InvalidateVisual();
        }

        private System.Drawing.Image GetDefaultButtonImage()
        {
            System.Drawing.Image defaultImage = null;
            if (DefaultImages.Value != null)
            {
                // get the default images
                var defaultImages = DefaultImages.Value as List<System.Drawing.Image>;

                // remember to only apply the default image at index 0 because that is the default for all of them
                defaultImage = defaultImages.FirstOrDefault();
            }

            return defaultImage;
        }

        /// <summary>
        /// Gets the default image at the specified index position
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private System.Drawing.Image GetImageAtIndex(int index)
        {
            System.Drawing.Image defaultImage = null;
            if (DefaultImages.Value != null)
            {
                // get the default images
                var defaultImages = DefaultImages.Value as List<System.Drawing.Image>;
                if (index < defaultImages.Count && defaultImages.Count > 0)
                {
                    defaultImage = defaultImages[index];
                }
                else
                {
                    // we do not have an image at the specified index so use the default
                    defaultImage = defaultImages.FirstOrDefault();
                }
            }

            return defaultImage;
        }

        
        private System.Drawing.Image GetPressedImageAtIndex(int index)
        {
            System.Drawing.Image pressedImage = null;
            if (PressedImages.Value != null)
            {
                // get the default images
                var pressedImages = PressedImages.Value as List<System.Drawing.Image>;
                if (index < pressedImages.Count && pressedImages.Count > 0)
                {
                    pressedImage = pressedImages[index];
                }
                else
                {
                    // we do not have an pressed image at the specified index so use the default
                    pressedImage = pressedImages.FirstOrDefault();
                }
            }

            return pressedImage;
        }

        /// <summary>
        /// Sets a default image for the button if there is one
        /// </summary>
        public void SetDefaultButtonImage()
        {
            SetButtonImage(0, false);
        }

        public void SetButtonImage(int index, bool pressedImage)
        {
            System.Drawing.Image defaultImage = null;

            if (pressedImage)
            {
                defaultImage = GetPressedImageAtIndex(index);
            }
            else
            {
                defaultImage = GetImageAtIndex(index);
            }

            if (defaultImage != null)
            {
                // sort out any previous image
                if (lastButtonImg != null && controlSurface.Children.Contains(lastButtonImg))
                {
                    controlSurface.Children.Remove(lastButtonImg);
                }

                // disable the transparent background property
                TransparentBackground.Enabled = false;

                //  clear the background
                buttonBorder.BorderBrush = Brushes.Transparent;
                buttonBorder.Background = Brushes.Transparent;

                // create the image and attach from the resources selected
                Image buttonImg = new Image();
                buttonImg.Source = Graphics.GetWPFImageSource(defaultImage);
                buttonImg.SnapsToDevicePixels = true;

                // store the image for future operations
                lastButtonImg = buttonImg;

                if (buttonImg != null)
                {
                    // ajust the canvas sizes
                    ControlWidth.Value = defaultImage.Width;
                    buttonBorder.Width = defaultImage.Width;
                    ControlWidth.Enabled = false;

                    ControlHeight.Value = defaultImage.Height;
                    buttonBorder.Height = defaultImage.Height;
                    ControlHeight.Enabled = false;

                    // need to remove and re-attach for rendering reasons (not visually)
                    controlSurface.Children.Remove(buttonBorder);

                    // add the image to the display layers
                    controlSurface.Children.Add(buttonImg);
                    controlSurface.Children.Add(buttonBorder);

                    // to build the overlay mask correctly
                    // assert:  needed to update the grid lines properly
                    controlSurface.UpdateLayout();
                }
            }
            else
            {
                // ensure image is cleared out after a reset to no image and the DLG type change
                ClearLastImage();
            }
        }

        public void ClearLastImage()
        {
            if (lastButtonImg != null)
            {
                // remove the image from the display
                if (controlSurface.Children.Contains(lastButtonImg))
                {
                    controlSurface.Children.Remove(lastButtonImg);
                }

                // clear the last image
                lastButtonImg = null;

                // reset the size
                buttonBorder.Width = 80;
                buttonBorder.Height = 22;

                // reinstate the transparent background properties
                TransparentBackground.Enabled = true;

                // update the transparency status
                int value = (int)TransparentBackground.Value;
                BackgroundTransparencyOption transBkgd = (BackgroundTransparencyOption)value;
                if (transBkgd == BackgroundTransparencyOption.Transparent)
                {
                    SetTransparentBackground();
                }
                else
                {
                    ClearTransparentBackground();
                }

                ControlWidth.Value = (int)buttonBorder.Width;
                ControlWidth.Enabled = true;

                ControlHeight.Value = (int)buttonBorder.Height;
                ControlHeight.Enabled = true;
            }
        }

        /// <summary>
        /// Flag when set to true makes the preview display a pressed button
        /// </summary>
        public bool PreviewButtonPressed { get; set; }

        /// <summary>
        /// Apply the selected font to the text block
        /// </summary>
        public void SetTextBoxFont()
        {
            // set the font size
            if (FontSize != null)
            {
                int fontSize = (int)FontSize.Value;
                buttonTextBlock.FontSize = fontSize;
                embossTextBlock.FontSize = fontSize;
            }
            else if (MIDPFontSize != null)
            {
                int midpFontSize = (int)MIDPFontSize.Value;
                var fontSizeOption = (VectirInterface.RemoteProfiles.MIDPFontSize)midpFontSize;

                switch (fontSizeOption)
                {
                    case VectirInterface.RemoteProfiles.MIDPFontSize.Small:
                        buttonTextBlock.FontSize = 12.0;
                        break;
                    case VectirInterface.RemoteProfiles.MIDPFontSize.Medium:
                        buttonTextBlock.FontSize = 14.0;
                        break;
                    case VectirInterface.RemoteProfiles.MIDPFontSize.Large:
                        buttonTextBlock.FontSize = 16.0;
                        break;
                }

                embossTextBlock.FontSize = buttonTextBlock.FontSize;
            }

            // set the font style
            int midpFontStyle = (int)MIDPFontStyle.Value;
            var fontStyle = (VectirInterface.RemoteProfiles.MIDPFontStyle)midpFontStyle;

            switch (fontStyle)
            {
                case VectirInterface.RemoteProfiles.MIDPFontStyle.Plain:
                    buttonTextBlock.TextDecorations = null;
                    buttonTextBlock.FontStyle = System.Windows.FontStyles.Normal;
                    break;
                case VectirInterface.RemoteProfiles.MIDPFontStyle.Italic:
                    buttonTextBlock.TextDecorations = null;
                    buttonTextBlock.FontStyle = System.Windows.FontStyles.Italic;
                    break;
                case VectirInterface.RemoteProfiles.MIDPFontStyle.Underlined:
                    buttonTextBlock.FontStyle = System.Windows.FontStyles.Normal;
                    buttonTextBlock.TextDecorations = System.Windows.TextDecorations.Underline;
                    break;
                case VectirInterface.RemoteProfiles.MIDPFontStyle.ItalicUnderlined:
                    buttonTextBlock.FontStyle = System.Windows.FontStyles.Italic;
                    buttonTextBlock.TextDecorations = System.Windows.TextDecorations.Underline;
                    break;
            }

            // do the same for the emboss text
            embossTextBlock.FontStyle = buttonTextBlock.FontStyle;
            embossTextBlock.TextDecorations = buttonTextBlock.TextDecorations;

            // get the selected font
            string fontFamily = Font.Value as string;
            try
            {
                buttonTextBlock.FontFamily = new System.Windows.Media.FontFamily(fontFamily);
                embossTextBlock.FontFamily = new System.Windows.Media.FontFamily(fontFamily);
            }
            catch (System.Exception)
            {
            }

            // horizontal text alignment
            int horTextAlign = (int)HorizontalTextAlignment.Value;
            var alignment = (VectirInterface.RemoteProfiles.TextAlignment)horTextAlign;

            switch (alignment)
            {
                case VectirInterface.RemoteProfiles.TextAlignment.Left:
                    buttonTextBlock.TextAlignment = System.Windows.TextAlignment.Left;
                    
                    break;
                case VectirInterface.RemoteProfiles.TextAlignment.Center:
                    buttonTextBlock.TextAlignment = System.Windows.TextAlignment.Center;
                    break;
                case VectirInterface.RemoteProfiles.TextAlignment.Right:
                    buttonTextBlock.TextAlignment = System.Windows.TextAlignment.Right;
                    break;
            }
            embossTextBlock.TextAlignment = buttonTextBlock.TextAlignment;

            // horizontal text offset
            int horzOffset = System.Convert.ToInt32(HorizontalTextOffset.Value);

            if (PreviewButtonPressed)
            {
                int vertTextOffset = System.Convert.ToInt32(PressedTextVerticalOffset.Value);
                buttonTextBlock.Padding = new System.Windows.Thickness(horzOffset, vertTextOffset, 0, 0);
            }
            else
            {
                buttonTextBlock.Padding = new System.Windows.Thickness(horzOffset, 0, 0, 0);
            }

            embossTextBlock.Padding = buttonTextBlock.Padding;

            // text effects
            int textEffectsValue = (int)TextEffect.Value;
            var textEffect = (RemoteDesigner.Controls.Layout.TextEffects)textEffectsValue;

            if (textEffect == RemoteDesigner.Controls.Layout.TextEffects.DropShadow
                || textEffect == RemoteDesigner.Controls.Layout.TextEffects.Embossed)
            {
                // creat a drop shadow effect of also an embossed effect
                int shadowDepth = System.Convert.ToInt32(EffectShadowDepth.Value);
                DropShadowEffect dropShadow = new DropShadowEffect();
                dropShadow.BlurRadius = textEffect == RemoteDesigner.Controls.Layout.TextEffects.DropShadow ? 3 : 2;
                dropShadow.ShadowDepth = shadowDepth;
                dropShadow.Direction = textEffect == RemoteDesigner.Controls.Layout.TextEffects.DropShadow ? 315 : 110;
                dropShadow.Opacity = 0.8;
                dropShadow.Color = System.Windows.Media.Colors.Black;

                buttonTextBlock.Effect = dropShadow;
            }

            if (textEffect == RemoteDesigner.Controls.Layout.TextEffects.None)
            {
                // remove the effect
                buttonTextBlock.Effect = null;
            }


            // clear the emboss text when the emboss effect is not selected
            if (textEffect != RemoteDesigner.Controls.Layout.TextEffects.Embossed)
            {
                embossTextBlock.Text = string.Empty;
            }
        }

        private void SizeButton()
        {
            // size the border
            buttonBorder.Height = Height;
            buttonBorder.Width = Width;
        }

        /// <summary>
        /// Returns the control type name
        /// </summary>
        /// <returns></returns>
        public override string GetTypeName()
        {
            return "Button";
        }
        #endregion

        #region MobileControl Properties
        /// <summary>
        /// Flags the control as supporting a data sink
        /// </summary>
        public override bool SupportsDataSink
        {
            get
            {
                // need the default images set before sinking and command objects
                bool supportsDataSink = false;

                if (DefaultImages != null && DefaultImages.Value != null)
                {
                    var defaultImages = DefaultImages.Value as List<System.Drawing.Image>;
                    supportsDataSink = defaultImages.Count > 1;
                }

                return supportsDataSink;
            }
        }

        /// <summary>
        /// Gets the data sink data type that this control supports
        /// </summary>
        public override Type DataSinkDataType
        {
            get { return typeof(int); }
        }

        /// <summary>
        /// Flags the control as supporting a data source
        /// </summary>
        public override bool SupportsDataSource
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the data source data type that this control supports
        /// </summary>
        public override Type DataSourceDataType
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the type of this control
        /// </summary>
        public override Type ControlType
        {
            get { return typeof(MobileButton); }
        }

        /// <summary>
        /// If this is a control that opens a dialogue for further data entry then this property should be true so that the project is marked as 
        /// dirty
        /// </summary>
        /// <value>Default value is <c>false</c>.</value>
        public override bool DialogControl
        {
            get { return false; }
        }
        #endregion

        #region Control Specific Properties
        /// <summary>
        /// The button text
        /// </summary>
        public MobilePropertyDescriptor Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// The default button image in transparent gif format.
        /// Stored as a string encoded image
        /// </summary>
        /// <remarks>
        /// Kept for backwards compatibility
        /// </remarks>
        public MobilePropertyDescriptor DefaultImage
        {
            get { return defaultImage; }
            set { defaultImage = value; }
        }

        /// <summary>
        /// The default button images (at least one needs to be set).
        /// Stored as a list of string encoded image
        /// </summary>
        public MobilePropertyDescriptor DefaultImages { get; set; }

        /// <summary>
        /// The pressed button image in transparent gif format.
        /// Stored as a string encoded image.
        /// </summary>
        /// kep for backwards capability
        public MobilePropertyDescriptor PressedImage
        {
            get { return pressedImage; }
            set { pressedImage = value; }
        }

        /// <summary>
        /// The pressed button image in transparent gif format.
        /// Stored as a string encoded image.
        /// There will be a pressed button image for each item in the default button images
        /// </summary>
        public MobilePropertyDescriptor PressedImages { get; set; }

        /// <summary>
        /// MIDP font size to set the text height
        /// </summary>
        public MobilePropertyDescriptor MIDPFontSize
        {
            get { return midpFontSize; }
            set { midpFontSize = value; }
        }

        /// <summary>
        /// MIDP font size to set the text height
        /// </summary>
        public MobilePropertyDescriptor J2MEFontSize
        {
            get { return j2MEFontSize; }
            set { j2MEFontSize = value; }
        }

        /// <summary>
        /// The font size
        /// </summary>
        public MobilePropertyDescriptor FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        /// <summary>
        /// chooses the combined style of bold or italic (or both) to apply to the text
        /// </summary>
        public MobilePropertyDescriptor MIDPFontStyle
        {
            get { return midpFontStyle; }
            set { midpFontStyle = value; }
        }

        /// <summary>
        /// Whether to render the normal or bold font for the command
        /// </summary>
        public MobilePropertyDescriptor MIDPFontWeight
        {
            get { return midpFontWeight; }
            set { midpFontWeight = value; }
        }

        /// <summary>
        /// The text color as an RGB value
        /// </summary>
        public MobilePropertyDescriptor TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        /// <summary>
        /// The text command code
        /// </summary>
        /// <remarks>
        /// This code is to identify which button this is in response sent back to the server
        /// </remarks>
        public MobilePropertyDescriptor CommandCode
        {
            get { return commandCode; }
            set { commandCode = value; }
        }

        #endregion

        #region Event Handlers
        private void OnTextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            buttonTextBlock.Text = Text.Value.ToString();
            SetTextBoxFont();
        }

        private void OnMIDPFontSizePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }

        private void OnFontSizePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // alert if the font size it out fo bounds (phone would otherwise cause crash)
            int fontSize = (int)FontSize.Value;

            if (fontSize < 8 || fontSize > 256)
            {
                VectirMessageBoxes.ShowWarning("Font size must be between 8 and 256");
                FontSize.Value = lastFontSize;
                
                return;
            }

            lastFontSize = fontSize;

            SetTextBoxFont();
        }

        private void OnJ2MEFontSizePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }

        private void OnMIDPFontStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }

        private void OnMIDPFontWeightPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            int midpFontWeight = (int)MIDPFontWeight.Value;
            var fontWeight = (VectirInterface.RemoteProfiles.MIDPFontWeight)midpFontWeight;

            switch (fontWeight)
            {
                case VectirInterface.RemoteProfiles.MIDPFontWeight.Normal:
                    buttonTextBlock.FontWeight = System.Windows.FontWeights.Regular;
                    break;
                case VectirInterface.RemoteProfiles.MIDPFontWeight.Bold:
                    buttonTextBlock.FontWeight = System.Windows.FontWeights.Bold;
                    break;
            }
        }

        private void OnTextColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            buttonTextBlock.Foreground = new SolidColorBrush(LayoutOptions.GetMediaColourFromARGB((long)TextColor.Value));
        }

        private void DefaultImage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetDefaultButtonImage();
        }

        private void DefaultImages_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetDefaultButtonImage();
        }

        private void PressedImages_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        private void PressedImage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }


        private void CommandCode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
        #endregion

        #region v2.7 Properties

        /// <summary>
        /// Embossed and Drop Shadow effects
        /// </summary>
        public MobilePropertyDescriptor TextEffect
        {
            get { return textEffect; }
            set { textEffect = value; }
        }

        private void OnTextEffectChanged(object sender, PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }

        /// <summary>
        /// Horizontal text offset from the left of the button
        /// </summary>
        public MobilePropertyDescriptor HorizontalTextOffset
        {
            get { return horizontalTextOffset; }
            set { horizontalTextOffset = value; }
        }

        private void OnHorizontalTextOffsetChanged(object sender, PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }

        
        /// <summary>
        /// Horizontal text alignment in the button
        /// </summary>
        public MobilePropertyDescriptor HorizontalTextAlignment
        {
            get { return horizontalTextAlignment; }
            set { horizontalTextAlignment = value; }
        }

        private void OnHorizontalTextAlignmentChanged(object sender, PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }


        /// <summary>
        /// The font for the text within the button
        /// </summary>
        public MobilePropertyDescriptor Font
        {
            get { return font; }
            set { font = value; }
        }

        private void OnFontChanged(object sender, PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }

        /// <summary>
        /// Applies a shadow effect to the button - emboss, drop shadow etc
        /// </summary>
        public MobilePropertyDescriptor EffectShadowDepth
        {
            get { return effectShadowDepth; }
            set { effectShadowDepth = value; }
        }

        private void OnEffectShadowDepthChanged(object sender, PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }


        /// <summary>
        /// Gets or sets the pressed text vertical offset.
        /// </summary>
        /// <value>The pressed text vertical offset.</value>
        public MobilePropertyDescriptor PressedTextVerticalOffset
        {
            get { return pressedTextVerticalOffset; }
            set { pressedTextVerticalOffset = value; }
        }

        private void OnPressedTextVerticalOffsetChanged(object sender, PropertyChangedEventArgs e)
        {
            SetTextBoxFont();
        }
        #endregion

        #region Control Property Fields
        // control props
        private MobilePropertyDescriptor text;
        private MobilePropertyDescriptor defaultImage;
        private MobilePropertyDescriptor pressedImage;
        private MobilePropertyDescriptor midpFontSize;   // vrs 2/3
        private MobilePropertyDescriptor j2MEFontSize;   // vrs 4
        private MobilePropertyDescriptor fontSize;    // vrs 4
        private MobilePropertyDescriptor midpFontStyle;
        private MobilePropertyDescriptor midpFontWeight;
        private MobilePropertyDescriptor textColor;
        private MobilePropertyDescriptor commandCode;

        // version 2.7
        private MobilePropertyDescriptor textEffect;
        private MobilePropertyDescriptor horizontalTextOffset;
        private MobilePropertyDescriptor horizontalTextAlignment;
        private MobilePropertyDescriptor font;
        private MobilePropertyDescriptor effectShadowDepth;
        private MobilePropertyDescriptor pressedTextVerticalOffset;
        #endregion
    }
}
