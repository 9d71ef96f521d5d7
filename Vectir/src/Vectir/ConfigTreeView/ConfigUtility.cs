/*
 * Converts the designer's controls, dialogs and menus, together with the configuration tree, into
 * the descriptor and profile objects that a remote profile carries. LoadControlDescriptors
 * rebuilds the profile's control descriptor list by passing each control to a loader chosen by its
 * type. Every loader also calls LoadStandardProperties to fill in the name, size, absolute
 * position, border and background. Images that progress bars and buttons need are serialized to
 * PNG and appended to profile.SerializedProfileImages. Each descriptor records its image's
 * position in that list, so the list's order is state shared across loaders. LoadProfileDialogs
 * and LoadProfileMenus pair configuration nodes with dialog controls or menu designs, and read
 * launch, close and search codes from the nodes' children by position.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Controls;
using VectirInterface;
using Vectir.Plugins;
using VectirInterface.RemoteProfiles;
using RemoteDesigner.Controls;
using RemoteDesigner.Controls.Layout;
using Vectir.ControlLib.Utility;

namespace Vectir.ConfigTreeView
{    
    /// <summary>
    /// Holds no fields, so each method works only through its arguments. Calls affect one another
    /// only through the lists they fill or clear, such as profile.SerializedProfileImages.
    /// </summary>
    public static class ConfigUtility
    {
        /// <summary>
        /// Decides whether a value of sourceType may feed a sink of sinkType. Identical types
        /// always match, and a String sink also accepts Int32, Int64 and List&lt;string&gt;
        /// sources. Any other pairing returns false: an Int32 sink with an Int64 source fails at
        /// the String check, while a String sink with an Int64 source passes the last test.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckDataCompatibility(Type sinkType, Type sourceType)
        {
            bool result = false;

            // The do/while(false) runs once and lets each test leave early with break, while
            // result keeps its starting value of false.
            do
            {
                if (sinkType == sourceType)
                {
                    result = true;
                    break;
                }

                // Past this point the types differ, so only a String sink can still be compatible.
                if (sinkType != typeof(String))
                {
                    break;
                }

                if(sourceType == typeof(Int32) || sourceType == typeof(List<string>))
                {
                    result = true;
                    break;
                }

                if (sourceType == typeof(Int64))
                {
                    result = true;
                    break;
                }
            } while (false);

            return result;

        }

        /// <summary>
        /// Rebuilds profile.ControlDescriptors from standardControls in list order, adding one
        /// descriptor per text box, progress bar, button, image box or touch pad; controls of any
        /// other type add nothing. Progress bars and buttons also append PNG images to
        /// profile.SerializedProfileImages, which is not cleared here. parent is used only to find
        /// progress bar data bindings.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void LoadControlDescriptors(RemoteProfile profile, List<MobileControl> standardControls, Config.ConfigNode parent)
        {
            // Clearing first makes the image box numbering below count only descriptors built in
            // this call.
            profile.ControlDescriptors.Clear();
           
            foreach (MobileControl mc in standardControls)
            {
                if (mc.ControlType == typeof(MobileTextBox))
                {
                    profile.ControlDescriptors.Add(LoadTextBoxDescriptor(mc));
                }
                else if (mc.ControlType == typeof(MobileProgressBar))
                {
                    profile.ControlDescriptors.Add(LoadProgressBarDescriptor(profile, mc, parent));
                }
                else if (mc.ControlType == typeof(MobileButton))
                {
                    profile.ControlDescriptors.Add(LoadButtonDescriptor(profile, mc));
                }
                else if (mc.ControlType == typeof(MobileImageBox))
                {
                    // Image boxes are numbered from 1000 upward by counting the button and image
                    // descriptors already in the list, so the numbering depends on the order of
                    // standardControls. For example, if a button and an image box came earlier,
                    // this image box gets 1000 + 2 = 1002.
                    int resourceIndex = 1000;
                    foreach (ControlDescriptor desc in profile.ControlDescriptors)
                    {
                        if (desc.GetControlType() == typeof(ButtonDescriptor) || desc.GetControlType() == typeof(ImageDescriptor))
                            resourceIndex++;
                    }

                    profile.ControlDescriptors.Add(LoadImageBoxDescriptor(profile, mc, resourceIndex));
                }
                else if (mc.ControlType == typeof(MobileTouchPad))
                {
                    profile.ControlDescriptors.Add(LoadTouchPadDescriptor(mc));
                }     
            }
        }


        /// <summary>
        /// A touch pad carries nothing beyond the standard properties shared by every control
        /// descriptor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TouchPadDescriptor LoadTouchPadDescriptor(MobileControl mc)
        {
            TouchPadDescriptor desc = new TouchPadDescriptor();
            LoadStandardProperties(desc, mc);
            return desc;
        }

        /// <summary>
        /// Builds a text box descriptor from the control's text, colour, alignment, data source
        /// text mode and font. mc is cast with as, so it must be a MobileTextBox;
        /// LoadControlDescriptors checks ControlType before calling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TextBoxDescriptor LoadTextBoxDescriptor(MobileControl mc)
        {
            TextBoxDescriptor desc = null;
            MobileTextBox mTextBox;
            MIDPFontFace face;
            MIDPFontSize size;
            MIDPFontStyle style;
            MIDPFontWeight weight;

            desc = new TextBoxDescriptor();

            mTextBox = mc as MobileTextBox;

            desc.Text = mTextBox.Text.Value.ToString();
            // The stored colour is a packed ARGB number, split into a WPF colour by
            // GetMediaColourFromARGB.
            desc.TextColor = GetMediaColourFromARGB((long)mTextBox.TextColor.Value);
            desc.TextAlignment = (TextAlignment)mTextBox.TextAlignment.Value;
            desc.DataSourceTextMode = (DataSourceTextMode)mTextBox.DatasourceTextMode.Value;    
            
            // Only the size, style and weight come from the control; the face is always
            // proportional.
            face = MIDPFontFace.Proportional;
            size = (MIDPFontSize)mTextBox.MIDPFontSize.Value;
            style = (MIDPFontStyle)mTextBox.MIDPFontStyle.Value;
            weight = (MIDPFontWeight)mTextBox.MIDPFontWeight.Value;

            desc.Font = new MIDPFont(face, size, style, weight);
            LoadStandardProperties(desc, mc);
       
            return desc;
        }


        /// <summary>
        /// Builds a progress bar descriptor holding the orientation, bar colour, optional thumb
        /// image and the data source bound to this control. A thumb image is appended to
        /// profile.SerializedProfileImages and referenced by its position there, so the descriptor
        /// and that list must stay together.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ProgressBarDescriptor LoadProgressBarDescriptor(RemoteProfile profile, MobileControl mc, Config.ConfigNode parent)
        {
            ProgressBarDescriptor desc = null;
            MobileProgressBar mPBar;
            OrientationOption vert;
            System.Drawing.Image thumbImage;
            System.Windows.Controls.Image imageHolder;
            List<Config.ConfigNode> dataBindingNodes;

            desc = new ProgressBarDescriptor();

            mPBar = mc as MobileProgressBar;
            // Only Vertical sets VerticalOrientation; every other orientation value is treated as
            // horizontal.
            vert = (OrientationOption)mPBar.Orientation.Value;
            if (vert == OrientationOption.Vertical)
            {
                desc.VerticalOrientation = true;
            }
            else
            {
                desc.VerticalOrientation = false;
            }

            desc.BarColor = GetMediaColourFromARGB((long)mPBar.BarColor.Value);

            if (mPBar.ThumbImage.Value != null)
            {
                desc.SupportsThumbImage = true;
                thumbImage = mPBar.ThumbImage.Value as System.Drawing.Image;

                imageHolder = new System.Windows.Controls.Image();
                // The System.Drawing image is turned into a WPF image source so it can be written
                // out as PNG bytes.
                imageHolder.Source = Graphics.GetWPFImageSource(thumbImage);
                profile.SerializedProfileImages.Add(Graphics.ConvertWpfImageSourceToSerializedPng(imageHolder.Source));

                // The index is taken right after the Add, so it points at the image just appended;
                // with three images already present, the thumb image gets index 3.
                desc.ThumbImageIndex = profile.SerializedProfileImages.Count - 1;
            }
            else
            {
                // Without a thumb image, ThumbImageIndex is not set.
                desc.SupportsThumbImage = false;
            }

            // Searches every data bindings folder under parent for a data source node tied to this
            // control by ProfileControlGUID. If several match, the last one visited wins; if none
            // does, DataSourceID keeps the value the new descriptor started with.
            foreach(Config.ConfigNode bindingFolder in parent.SubNodes)
            {
                if (bindingFolder.GroupType == ConfigGroupType.ProfileDataBindings)
                {
                    dataBindingNodes = ConfigSearch.GetDataSourcesFromBindingsFolder(bindingFolder);
                    foreach (Config.ConfigNode node in dataBindingNodes)
                    {
                        if (node.ProfileControlGUID == mc.ControlGUID)
                        {
                            desc.DataSourceID = node.DataDescriptor.DataID;
                        }
                    }
                }

            }

            LoadStandardProperties(desc, mc);
            return desc;
        }


        /// <summary>
        /// Builds a button descriptor with command code, text, font, text colour, and one or two
        /// images appended to profile.SerializedProfileImages. The default image is either a render
        /// of the designer's own visual or a copy of the configured image with the button text
        /// drawn on it. A pressed image, when set, is added as a second image and ImageCount
        /// becomes 2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ButtonDescriptor LoadButtonDescriptor(RemoteProfile profile, MobileControl mc)
        {
            ButtonDescriptor desc = null;
            MobileButton mButton;

            MIDPFontFace face;
            MIDPFontSize size;
            MIDPFontStyle style;
            MIDPFontWeight weight;
            System.Drawing.Image origImage;
            System.Windows.Controls.Image displayImage;
            int size2;
            System.Drawing.Graphics g;
            System.Drawing.Font font;
            System.Drawing.SolidBrush brush;
            System.Drawing.SizeF size3;
            System.Windows.Controls.Canvas orientationHolder;
            System.Windows.Size measureSize;
            System.Windows.Media.Imaging.RenderTargetBitmap rtb = null;
            System.Windows.Controls.Image adjImage;
            System.Drawing.Image pressedImage;
            System.Windows.Controls.Image pressedImageOut;

            desc = new ButtonDescriptor();

            // Standard properties are read before the button fields, from the same control.
            LoadStandardProperties(desc, mc);

            mButton = mc as MobileButton;
            desc.CommandCode = (int)mButton.CommandCode.Value;
            desc.Text = mButton.Text.Value.ToString();

            face = MIDPFontFace.Proportional;
            size = (MIDPFontSize)mButton.MIDPFontSize.Value;
            style = (MIDPFontStyle)mButton.MIDPFontStyle.Value;
            weight = (MIDPFontWeight)mButton.MIDPFontWeight.Value;

            desc.Font = new MIDPFont(face, size, style, weight);
            desc.TextColor = GetMediaColourFromARGB((long)mButton.TextColor.Value);
            desc.ImageCount = 1;

            if (mButton.DefaultImage.Value == null)
            {
                // With no default image, the button's child Canvas is captured as it is drawn in
                // the designer. Its LayoutTransform is set to null first so the capture is
                // untransformed, and the canvas keeps that change afterwards.
                orientationHolder = mButton.Child as System.Windows.Controls.Canvas;
                orientationHolder.LayoutTransform = null;
                // Measure and Arrange at the canvas's own Width and Height give it a laid-out size
                // before rendering. The bitmap is 96 DPI premultiplied BGRA of that size, and the
                // int casts truncate fractional sizes.
                measureSize = new System.Windows.Size(orientationHolder.Width, orientationHolder.Height);
                orientationHolder.Measure(measureSize);
                orientationHolder.Arrange(new System.Windows.Rect(measureSize));

                rtb = new System.Windows.Media.Imaging.RenderTargetBitmap((int)measureSize.Width, (int)measureSize.Height, 96, 96, PixelFormats.Pbgra32);
                rtb.Render(orientationHolder);

                if (rtb != null)
                {
                    adjImage = new System.Windows.Controls.Image();
                    adjImage.Source = rtb;
                    profile.SerializedProfileImages.Add(Graphics.ConvertWpfImageSourceToSerializedPng(adjImage.Source));
                    // As with the thumb image, DefaultButtonIndex is the position of the bitmap
                    // just appended.
                    desc.DefaultButtonIndex = profile.SerializedProfileImages.Count - 1;
                }
            }
            else
            {
                origImage = mButton.DefaultImage.Value as System.Drawing.Image;
                // The configured image is cloned so that drawing the text below changes only the
                // copy, not the image held by the control.
                origImage = origImage.Clone() as System.Drawing.Image;

                // Text is drawn only when the button has some; a null or empty text leaves the
                // cloned image unchanged.
                if (desc.Text != null && desc.Text.Length > 0)
                {
                    // Maps the MIDP font size to an Arial point size: Small 11, Medium 13, Large
                    // 15, and 12 for any other value.
                    switch (desc.Font.Size)
                    {
                        case MIDPFontSize.Small:
                            size2 = 11;
                            break;
                        case MIDPFontSize.Medium:
                            size2 = 13;
                            break;
                        case MIDPFontSize.Large:
                            size2 = 15;
                            break;
                        default:
                            size2 = 12;
                            break;
                    }
                    g = System.Drawing.Graphics.FromImage(origImage);
                    font = new System.Drawing.Font("Arial", size2);
                    brush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
                    size3 = g.MeasureString(desc.Text, font);
                    // Centres the text in white. With a 100 pixel wide image and text measuring 40
                    // pixels, x = 100 / 2 - 40 / 2 = 30, and y comes from the heights the same
                    // way. The image width and height are halved with integer division before the
                    // float text size is subtracted.
                    g.DrawString(desc.Text, font, brush, origImage.Width / 2 - size3.Width / 2, origImage.Height / 2 - size3.Height / 2);
                    // The GDI+ brush, font and graphics are disposed once the drawing is done.
                    brush.Dispose();
                    font.Dispose();
                    g.Dispose();
                }

                displayImage = new System.Windows.Controls.Image();
                displayImage.Source = Graphics.GetWPFImageSource(origImage);

                profile.SerializedProfileImages.Add(Graphics.ConvertWpfImageSourceToSerializedPng(displayImage.Source));
                desc.DefaultButtonIndex = profile.SerializedProfileImages.Count - 1;
            }

            // The pressed image is used as configured, without cloning or drawn text, and becomes
            // the button's second image.
            if (mButton.PressedImage.Value != null)
            {
                desc.ImageCount = 2;
                pressedImage = mButton.PressedImage.Value as System.Drawing.Image;
                pressedImageOut = new System.Windows.Controls.Image();
                pressedImageOut.Source = Graphics.GetWPFImageSource(pressedImage);
                
                profile.SerializedProfileImages.Add(Graphics.ConvertWpfImageSourceToSerializedPng(pressedImageOut.Source));
                desc.PressedButtonIndex = profile.SerializedProfileImages.Count - 1;
            }

            return desc;
        }


        /// <summary>
        /// An image box descriptor holds only the standard properties and the resource number
        /// chosen by LoadControlDescriptors; no image is serialized here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ImageDescriptor LoadImageBoxDescriptor(RemoteProfile profile, MobileControl mc, int resourceID)
        {
            ImageDescriptor desc = null;

            desc = new ImageDescriptor();

            LoadStandardProperties(desc, mc);

            desc.ImageID = resourceID;

            return desc;
        }


        /// <summary>
        /// Common function to load standard properties from a MobileControl object into a Control
        /// Descriptor object
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="control"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void LoadStandardProperties(ControlDescriptor descriptor, MobileControl control)
        {
            long lBackColor;
            int nTransBack;
            int width;
            BackgroundTransparencyOption option;


            descriptor.ControlName = control.ControlName.Value.ToString();


            // Width, height and border width are read by parsing each value's text, so a value
            // whose text is not a whole number makes int.Parse throw FormatException.
            descriptor.Width = int.Parse(control.ControlWidth.Value.ToString());
            descriptor.Height = int.Parse(control.ControlHeight.Value.ToString());

            // The position is absolute. retrieveLocations adds the X offsets of the control and
            // its enclosing controls, and width is reused as the running total, reset to 0 before
            // each sum.
            width = 0;
            retrieveLocations(control, ref width);

            descriptor.XLocation = width;
            width = 0;
            retrieveLocations2(control, ref width);

            descriptor.YLocation = width;
            descriptor.BorderWidth = int.Parse(control.BorderWidth.Value.ToString());
            descriptor.BorderColor = GetMediaColourFromARGB((long)control.BorderColor.Value);


            lBackColor = (long)control.BackgroundColor.Value;
            nTransBack = (int)control.TransparentBackground.Value;

            // TransparentBackground holds the option as a number, cast here to
            // BackgroundTransparencyOption.
            option = (BackgroundTransparencyOption)nTransBack;

            // For NotTransparent, the colour keeps only its low three bytes, so the alpha byte
            // becomes 0: 0xFF336699 turns into 0x00336699. Every other option passes the stored
            // colour through unchanged.
            switch (option)
            {
                case BackgroundTransparencyOption.NotTransparent:
                    lBackColor = lBackColor & 16777215;
                    break;
            }

            descriptor.BackgroundColor = GetMediaColourFromARGB(lBackColor);
        }


        /// <summary>
        /// Adds the control's Xlocation to width, then repeats for the enclosing control, reached
        /// through the control's Canvas parent and that canvas's own parent. The climb stops at a
        /// null control, a parent that is not a Canvas, a canvas parent that is not a
        /// MobileControl, or an ancestor whose GetTypeName is ActualWindowControl, whose offset is
        /// not added. For example, a control at X 10 inside a container at X 40 placed on such a
        /// window gives 50.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void retrieveLocations(MobileControl control, ref int width)
        {
            System.Windows.Controls.Canvas parentControl;
            MobileControl parentMobileControl;

            if (control != null)
            {
                width = width + int.Parse(control.Xlocation.Value.ToString());
                parentControl = control.Parent as System.Windows.Controls.Canvas;
                if (parentControl != null && (parentControl.Parent != null))
                {
                    parentMobileControl = parentControl.Parent as MobileControl;
                    if (parentMobileControl != null)
                    {
                        if (parentMobileControl.GetTypeName() != "ActualWindowControl")
                        {
                            retrieveLocations(parentMobileControl, ref width);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums Ylocation the same way retrieveLocations sums Xlocation. Here the climb stops at an
        /// ancestor whose GetTypeName is MobileWindowControl, and that ancestor's offset is not
        /// added.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void retrieveLocations2(MobileControl control, ref int value)
        {
            System.Windows.Controls.Canvas parentControl;
            MobileControl parentMobileControl;

            if (control != null)
            {
                value = value + int.Parse(control.Ylocation.Value.ToString());
                parentControl = control.Parent as System.Windows.Controls.Canvas;
                if (parentControl != null && (parentControl.Parent != null))
                {
                    parentMobileControl = parentControl.Parent as MobileControl;
                    if (parentMobileControl != null)
                    {
                        if (parentMobileControl.GetTypeName() != "MobileWindowControl")
                        {
                            retrieveLocations2(parentMobileControl, ref value);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds profileDialogs from dialogNodes, pairing each node with the dialog control
        /// whose ControlName text equals the node's ItemName. Nodes with no sub nodes or no
        /// matching control are skipped. A node's first sub node holds the launch event, and for
        /// help dialogs the second holds the close event.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void LoadProfileDialogs(List<MobileControl> dialogControls, List<Config.ConfigNode> dialogNodes, List<ProfileDialog> profileDialogs)
        {
            profileDialogs.Clear();
            

            // iterate through the dialog config nodes
            // match with a designer panel
            // use the designer panel for control settings

            foreach (Config.ConfigNode node in dialogNodes)
            {
                if (node.SubNodes == null || node.SubNodes.Count < 1)
                {
                    continue;
                }

                MobileControl mc = null;
                // If more than one control has the same name, the last one in dialogControls is
                // used.
                foreach (MobileControl mc2 in dialogControls)
                {
                    if (mc2.ControlName.Value.ToString() == node.ItemName)
                    {
                        mc = mc2;
                    }
                }

                if (mc == null)
                {
                    continue;
                }

                {
                    // The type starts as Help, so only a MobileTextEntryDialog control yields a
                    // TextEntry dialog.
                    DialogType type = DialogType.Help;
                    if (mc.ControlType == typeof(MobileHelpDialog))
                    {
                        type = DialogType.Help;
                    }
                    else if (mc.ControlType == typeof(MobileTextEntryDialog))
                    {
                        type = DialogType.TextEntry;
                    }

                    ProfileDialog dialog = new ProfileDialog(type);

                    Config.ConfigNode launchEventNode = null;

                    // The launch code is the integer text of the first event under the first sub
                    // node. Without one, DialogLaunchCode is not set and launchEventNode stays
                    // null, which the help tip below reports.
                    if (node.SubNodes[0].SubNodes != null && node.SubNodes[0].SubNodes.Count > 0 && (node.SubNodes[0].SubNodes[0].Event != null))
                    {
                        launchEventNode = node.SubNodes[0];
                        dialog.DialogLaunchCode = int.Parse(launchEventNode.SubNodes[0].Event.EventString);
                    }

                    if (dialog.DialogType == DialogType.Help)
                    {
                        // Help dialogs default to RemoteProfile.NoCloseCommand and take a close
                        // code only when a second sub node holds an event.
                        dialog.DialogCloseCode = RemoteProfile.NoCloseCommand;
                        if (node.SubNodes.Count > 1 && node.SubNodes[1].SubNodes != null && node.SubNodes[1].SubNodes.Count > 0 && (node.SubNodes[1].SubNodes[0].Event != null))
                        {
                            dialog.DialogCloseCode = int.Parse(node.SubNodes[1].SubNodes[0].Event.EventString);
                        }
                    }

                    switch (type)
                    {
                        case DialogType.Help:
                            LoadHelpDialog(dialog, mc);
                            if (launchEventNode != null)
                            { 
                                // The tip names the item under the launch node, which is the event
                                // whose code was parsed above.
                                dialog.HelpButtonTip = "Dialog triggered by " + launchEventNode.SubNodes[0].ItemName;
                            }
                            else
                            {
                                dialog.HelpButtonTip = "Untriggered dialog, will not display";
                            }
                            break;
                        case DialogType.TextEntry:
                            LoadTextEntryDialog(dialog, mc);
                            break;
                    }

                    profileDialogs.Add(dialog);
                }
            }
        }


        /// <summary>
        /// Copies a help dialog's standard properties, title, body text, close message, two fonts,
        /// colours and alignments into dialog. A null string from ToString is replaced with an
        /// empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void LoadHelpDialog(ProfileDialog dialog, MobileControl control)
        {            
            MobileHelpDialog helpDialog;

            MIDPFontFace face;
            MIDPFontSize size;
            MIDPFontStyle style;
            MIDPFontWeight weight;


            helpDialog = control as MobileHelpDialog;

            LoadStandardProperties(dialog, helpDialog);

            dialog.Title = helpDialog.Title.Value.ToString();
            if (dialog.Title == null)
            {
                dialog.Title = "";
            }

            dialog.Text = helpDialog.Text.Value.ToString();
            if (dialog.Text == null)
            {
                dialog.Text = "";
            }

            dialog.CloseMessage = helpDialog.CloseDialogMessage.Value.ToString();
            if (dialog.CloseMessage == null)
            {
                dialog.CloseMessage = "";
            }

            // Title Font
            face = MIDPFontFace.Proportional;
            // The title and body have separate fonts. Both use the proportional face, with size,
            // style and weight taken from the control's Title font settings and MIDP font settings
            // respectively.
            size = (MIDPFontSize)helpDialog.TitleFontSize.Value;
            style = (MIDPFontStyle)helpDialog.TitleFontStyle.Value;
            weight = (MIDPFontWeight)helpDialog.TitleFontWeight.Value;

            dialog.TitleFont = new MIDPFont(face, size, style, weight);

            // Font
            face = MIDPFontFace.Proportional;
            size = (MIDPFontSize)helpDialog.MIDPFontSize.Value;
            style = (MIDPFontStyle)helpDialog.MIDPFontStyle.Value;
            weight = (MIDPFontWeight)helpDialog.MIDPFontWeight.Value;


            dialog.Font = new MIDPFont(face, size, style, weight);

            // Colours are packed ARGB numbers, split by GetMediaColourFromARGB as for controls.
            dialog.TitleBackgroundColor = GetMediaColourFromARGB((long)helpDialog.TitleBackgroundColor.Value);
            dialog.TitleTextColor = GetMediaColourFromARGB((long)helpDialog.TitleTextColor.Value);
            dialog.TextColor = GetMediaColourFromARGB((long)helpDialog.TextColor.Value);
            dialog.TitleTextAlignment = (TextAlignment)helpDialog.TitleTextAlignment.Value;
            dialog.TextAlignment = (TextAlignment)helpDialog.TextAlignment.Value;
        }

        /// <summary>
        /// A text entry dialog carries only the standard properties and its title, with a null
        /// title replaced by an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void LoadTextEntryDialog(ProfileDialog dialog, MobileControl control)
        {
            MobileTextEntryDialog textEntryDialog;



            textEntryDialog = control as MobileTextEntryDialog;

            LoadStandardProperties(dialog, textEntryDialog);

            dialog.Title = textEntryDialog.Title.Value.ToString();
            if (dialog.Title == null)
            {
                dialog.Title = "";
            }
        }


        /// <summary>
        /// Rebuilds profileMenus from menuNodes. A node qualifies only if it has at least three sub
        /// nodes in the order launch, close and search command, and an Event node under the launch
        /// command. Everything else is read from the node's RemoteMenuDesign and any further sub
        /// nodes, which decide the menu type and items.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void LoadProfileMenus(List<Config.ConfigNode> menuNodes, List<ProfileMenu> profileMenus)
        {
            profileMenus.Clear();
            ProfileMenu profMenu;

            foreach (Config.ConfigNode node in menuNodes)
            {
                if (node.SubNodes == null || node.SubNodes.Count < 3)
                {
                    continue;
                }

                    profMenu = new ProfileMenu(node.ItemName);

                    //if child items are missing, don't include
                    if (!(node.SubNodes[0].NodeType == ConfigNodeType.LaunchMenuCommand &&
                        node.SubNodes[1].NodeType == ConfigNodeType.CloseMenuCommand &&
                        node.SubNodes[2].NodeType == ConfigNodeType.SearchMenuCommand)) continue;


                    //if launch event missing, don't include
                    if (!(node.SubNodes[0].SubNodes != null && node.SubNodes[0].SubNodes.Count > 0 && node.SubNodes[0].SubNodes[0].NodeType == ConfigNodeType.Event)) continue;
                    {
                        // The launch code must parse as an int; int.Parse throws otherwise.
                        profMenu.MenuLaunchCode = int.Parse(node.SubNodes[0].SubNodes[0].Event.EventString);
                    }

                    // Close and search default to RemoteProfile.NoCloseCommand and
                    // NoSearchCommand. Each is overridden by its first child's event string when
                    // that command has children.
                    profMenu.MenuCloseCode = RemoteProfile.NoCloseCommand;
                    if (node.SubNodes[1].SubNodes != null && node.SubNodes[1].SubNodes.Count > 0)
                    {
                        profMenu.MenuCloseCode = int.Parse(node.SubNodes[1].SubNodes[0].Event.EventString);
                    }

                    profMenu.MenuSearchCode = RemoteProfile.NoSearchCommand;
                    if (node.SubNodes[2].SubNodes != null && node.SubNodes[2].SubNodes.Count > 0)
                    {
                        profMenu.MenuSearchCode = int.Parse(node.SubNodes[2].SubNodes[0].Event.EventString);
                    }

                    // Without a RemoteMenuDesign, the font, messages and colours stay as
                    // ProfileMenu sets them. With one, null messages become empty strings and
                    // colours are converted with Graphics.GetColorFromRGB.
                    if (node.RemoteMenuDesign != null)
                    {
                        profMenu.Font = node.RemoteMenuDesign.Font;
                        profMenu.BackMessage = node.RemoteMenuDesign.BackMessage;
                        if (profMenu.BackMessage == null)
                        {
                            profMenu.BackMessage = "";
                        }
                        profMenu.SearchMessage = node.RemoteMenuDesign.SearchMessage;
                        if (profMenu.SearchMessage == null)
                        {
                            profMenu.SearchMessage = "";
                        }
                        profMenu.BackgroundColor = Graphics.GetColorFromRGB(node.RemoteMenuDesign.BackgroundColor);
                        profMenu.SelectedItemBackColor = Graphics.GetColorFromRGB(node.RemoteMenuDesign.SelectedBackgroundColor);
                        profMenu.TextColor = Graphics.GetColorFromRGB(node.RemoteMenuDesign.TextColor);
                        profMenu.SelectedItemTextColor = Graphics.GetColorFromRGB(node.RemoteMenuDesign.SelectedTextColor);
                    }

                    // A FileBrowser design is always added, with its base directory and no items.
                    // Other menus are added only when a fourth sub node exists: a DataBinding
                    // fourth node makes the menu Databound, with items read only when there are
                    // exactly five sub nodes, and anything else gives a Fixed menu whose items
                    // come from all sub nodes. A node with exactly three sub nodes and no
                    // FileBrowser design is not added.
                    profMenu.MenuType = MenuType.Fixed;
                    if (node.RemoteMenuDesign != null && node.RemoteMenuDesign.MenuType == RemoteDesigner.Menu.MenuType.FileBrowser)
                    {
                        profMenu.MenuType = MenuType.FileBrowser;
                        profMenu.FileBrowserInitialDir = node.RemoteMenuDesign.BaseDirectory;
                        profileMenus.Add(profMenu);
                    }
                    else if (node.SubNodes.Count > 3)
                    {
                        if (node.SubNodes[3].NodeType == ConfigNodeType.DataBinding)
                        {
                            profMenu.MenuType = MenuType.Databound;
                            if (node.SubNodes.Count == 5) {
                                // GetMenuItems receives all sub nodes and keeps only the
                                // ProfileMenuItem ones, so the command and binding nodes are
                                // passed over.
                                profMenu.MenuItems = GetMenuItems(node.SubNodes, null);
                            }
                        }
                        else
                        {
                            profMenu.MenuType = MenuType.Fixed;
                            profMenu.MenuItems = GetMenuItems(node.SubNodes, null);
                        }

                        profileMenus.Add(profMenu);
                    }
            }
        }


        /// <summary>
        /// Turns every ProfileMenuItem node in menuItems into a ProfileMenuItem linked to parent,
        /// in order, and recurses into sub menus, so the result is a tree with back links. The
        /// first sub node of each item decides its output. Nodes of other types are ignored, and
        /// items without sub nodes keep their default output.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<ProfileMenuItem> GetMenuItems(ObservableCollection<Config.ConfigNode> menuItems, ProfileMenuItem parent)
        {
            List<ProfileMenuItem> items = new List<ProfileMenuItem>();
            ProfileMenuItem pmi;

            foreach (Config.ConfigNode node in menuItems)
            {
                if (node.NodeType == ConfigNodeType.ProfileMenuItem)
                {
                    pmi = new ProfileMenuItem(node.ItemName);
                    pmi.ParentMenuItem = parent;
                    items.Add(pmi);

                    if (node.SubNodes != null && node.SubNodes.Count > 0)
                    {
                        switch (node.SubNodes[0].NodeType)
                        {
                            // A ProfileMenu child leaves the item's output at its default.
                            case ConfigNodeType.ProfileMenu:
                                break;
                            case ConfigNodeType.Command:
                                pmi.MenuOutput = MenuOutputType.Command;
                                pmi.MenuCommandID = node.MenuCommandID;
                                break;
                            // A data-bound item reads its command ID from the item node itself.
                            // When it has exactly two sub nodes, it also builds child items from
                            // them, with this item as their parent.
                            case ConfigNodeType.DataBinding:
                                pmi.MenuOutput = MenuOutputType.Databinding;
                                pmi.MenuCommandID = node.MenuCommandID;
                                if (node.SubNodes.Count == 2)
                                {
                                    pmi.SubMenu = GetMenuItems(node.SubNodes, pmi);
                                }
                                break;
                            // A ProfileMenuItem first child makes this item a sub menu whose items
                            // are built recursively from all of its sub nodes.
                            case ConfigNodeType.ProfileMenuItem:
                                pmi.MenuOutput = MenuOutputType.SubMenu;
                                pmi.SubMenu = GetMenuItems(node.SubNodes, pmi);
                                break;
                        }
                    }
                }
            }
            return items;
        }

        
        /// <summary>
        /// Returns the nearest ancestor of node whose NodeType is RemoteProfile, or null when no
        /// ancestor has it. The node itself is never tested, only its parents upward.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Config.ConfigNode FindProfileParent(Config.ConfigNode node)
        {
            Config.ConfigNode profileNode = null;
            Config.ConfigNode tempNode = null;

            // The outer loop runs a single search. Afterwards profileNode is either the profile
            // node, which the check at the top turns into a break, or null, which ends the loop.
            do
            {
                if (profileNode != null)
                {
                    break;
                }

                profileNode = null;
                tempNode = node;

                // Each step moves one level up. For a node two levels below its profile, the first
                // parent fails the test and the second is returned.
                while (tempNode != null)
                {
                    profileNode = tempNode.ParentNode;
                    if (profileNode == null)
                    {
                        break;
                    }

                    if (profileNode.NodeType == ConfigNodeType.RemoteProfile)
                    {
                        break;
                    }

                    tempNode = tempNode.ParentNode;
                }
            }
            while (profileNode != null);
            
            return profileNode;
        }

        /// <summary>
        /// Appends to buttonControls every MobileButton found in remoteDesign, searching children
        /// depth first in list order. The list is not cleared, and a button's own children are not
        /// searched.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetTouchScreenButtons(List<SerializableMobileControl> buttonControls, List<SerializableMobileControl> remoteDesign)
        {
            foreach (SerializableMobileControl smc in remoteDesign)
            {
                if (smc.ControlType == typeof(MobileButton))
                {
                    buttonControls.Add(smc);
                    continue;
                }

                if (smc.Children != null)
                {
                    GetTouchScreenButtons(buttonControls, smc.Children);
                }
            }
        }


        /// <summary>
        /// Splits a packed ARGB number into bytes, with blue in the lowest 8 bits and alpha in bits
        /// 24 to 31; the byte casts drop any higher bits. For example, 0x80FF0000 gives alpha 0x80,
        /// red 0xFF, green 0 and blue 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Windows.Media.Color GetMediaColourFromARGB(long argb)
        {
            byte a;  // Alpha
            byte r;  // Red
            byte g;  // Green
            byte b;  // Blue

            b = (byte)argb;
            g = (byte)(argb >> 8);
            r = (byte)(argb >> 16);
            a = (byte)(argb >> 24);

            return System.Windows.Media.Color.FromArgb(a, r, g, b);
        }


        /// <summary>
        /// Returns one more than the highest DataID among remote profile data sources, but never
        /// less than 1000. With IDs 1000 and 1005 the result is 1006; with no such nodes, or only
        /// IDs below 1000, it is 1000. Nodes at any other DataSourceLocation are ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GenerateDataSourceDataID(List<Config.ConfigNode> dataSourceNodes)
        {
            int max = 1000;

            foreach (Config.ConfigNode node in dataSourceNodes)
            {
                if (node.DataSourceLocation == DataSourceLocation.RemoteProfile)
                {
                    if (node.DataDescriptor.DataID >= max)
                    {
                        max = node.DataDescriptor.DataID + 1;
                    }
                }
            }

            return max;
        }
    }
}
