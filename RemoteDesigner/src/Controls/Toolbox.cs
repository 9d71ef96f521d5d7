/*
 * Supplies the designer's palette of eight control kinds and creates new controls from it. Toolbox
 * fills itself with fixed ToolboxItem entries, each pairing a display name, an icon path and a
 * control type. ToolboxItem.CreateControl instantiates that type, initialises it and gives it a
 * generated name. It then multiplies the control's default width, height and font sizes by 1, 2, 3
 * or 4, depending on the design surface's area.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;

namespace RemoteDesigner.Controls
{
    public class Toolbox : ObservableCollection<ToolboxItem>
    {
        public Toolbox()
        {
            // The order of these Add calls is the order of the entries in the collection.
            this.Add(new ToolboxItem() { Name = "Panel", ControlType = typeof(MobilePanel), ImageURI = @"Controls/Images/panel.png" });
            this.Add(new ToolboxItem() { Name = "TextBox", ControlType = typeof(MobileTextBox), ImageURI = @"Controls/Images/text_box.png" });
            this.Add(new ToolboxItem() { Name = "ProgressBar", ControlType = typeof(MobileProgressBar), ImageURI = @"Controls/Images/prog_bar.png" });
            this.Add(new ToolboxItem() { Name = "Button", ControlType = typeof(MobileButton),ImageURI = @"Controls/Images/button.png" });
            this.Add(new ToolboxItem() { Name = "ImageBox", ControlType = typeof(MobileImageBox), ImageURI = @"Controls/Images/ImageBox.png" });
            this.Add(new ToolboxItem() { Name = "TouchPad", ControlType = typeof(MobileTouchPad),ImageURI = @"Controls/Images/touchpad.png" });
            this.Add(new ToolboxItem() { Name = "TextViewDialog", ControlType = typeof(MobileTextViewDialog), ImageURI = @"Controls/Images/TextViewDialog.png" });
            this.Add(new ToolboxItem() { Name = "KeyboardDialog", ControlType = typeof(MobileTextEntryDialog), ImageURI = @"Controls/Images/TextDialog.png" });
        }
    }

    public class ToolboxItem
    {
        private string name;
        private string imgURI;
        private Type cntrlType;

        /// <summary>
        /// Areas computed from the size passed to CreateControl are compared against these: below
        /// area1 nothing is scaled, [area1, area2) doubles, [area2, area3) triples, and area3 or
        /// more quadruples.
        /// </summary>
        private const double area1 = 384000;
        private const double area2 = 614400;
        private const double area3 = 2073600;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string ImageURI
        {
            get
            {
                return imgURI;
            }
            set
            {
                imgURI = value;
            }
        }

        /// <summary>
        /// cntrlType must be set to a MobileControl subclass with a public parameterless
        /// constructor; otherwise Activator.CreateInstance or the cast throws.
        /// </summary>
        public MobileControl CreateControl(Size designSurfaceSize)
        {
            MobileControl ctrl = (MobileControl)Activator.CreateInstance(cntrlType);
            ctrl.InitialiseControl();
            // Naming must come after InitialiseControl, and a button's Text copies this generated
            // name, so these steps stay in this order.
            ctrl.ControlName.Value = DesignWindow.GenerateControlName(ctrl.GetTypeName(), ctrl.GetType());
            
            //Hacks for initialising certain control properties on creation:
            if (ctrl.ControlType == typeof(MobileButton))
            {
                // New buttons take the generated name as their caption and a freshly generated
                // command code.
                MobileButton button = ctrl as MobileButton;
                button.Text.Value = ctrl.ControlName.Value;
                button.CommandCode.Value = DesignWindow.GenerateUniqueButtonCode();
            }

            // Example: a 700 by 600 surface has area 420000, which falls in [area1, area2), so a
            // 100 by 40 control becomes 200 by 80 and font size 12 becomes 24.
            double surfaceArea = designSurfaceSize.Width * designSurfaceSize.Height;
            
            //Default control size and font size
            int ctrlWidth = (int)ctrl.ControlWidth.Value;
            // Sizes are truncated to int before scaling, so a height of 40.7 becomes 40 and then
            // 80.
            int ctrlHeight = (int)ctrl.ControlHeight.Value;
            int srcSurfaceFontSize = 0;
            
            if (ctrl is MobileButton)
            {
                MobileButton btn = ctrl as MobileButton;
                srcSurfaceFontSize = (int)btn.FontSize.Value;
                btn.FontSize.Value = ScaleFontSize(srcSurfaceFontSize, surfaceArea);
            }
            else if (ctrl is MobileTextBox)
            {
                MobileTextBox txtbox = ctrl as MobileTextBox;
                srcSurfaceFontSize = (int)txtbox.FontSize.Value;
                txtbox.FontSize.Value = ScaleFontSize(srcSurfaceFontSize, surfaceArea);
            }
            else if (ctrl is MobileTextViewDialog)
            {
                MobileTextViewDialog txtViewDlg = ctrl as MobileTextViewDialog;
                srcSurfaceFontSize = (int)txtViewDlg.TitleFontSizePixels.Value;
                txtViewDlg.TitleFontSizePixels.Value = ScaleFontSize(srcSurfaceFontSize, surfaceArea);
                // The body font is derived from the title font rather than from its own default,
                // so both end up the same scaled size.
                txtViewDlg.FontSizePixels.Value = ScaleFontSize(srcSurfaceFontSize, surfaceArea);
            }
            
            // Same bands as ScaleFontSize; a surface below area1 keeps the default size.
            if (surfaceArea >= area1 && surfaceArea < area2)
            {
                ctrlWidth *= 2;
                ctrlHeight *= 2;
            }
            else if (surfaceArea >=area2 && surfaceArea < area3)
            {
                ctrlWidth *= 3;
                ctrlHeight *= 3;
            }
            else if (surfaceArea >= area3)
            {
                ctrlWidth *= 4;
                ctrlHeight *= 4;
            }

            ctrl.ControlWidth.Value = ctrlWidth;
            ctrl.ControlHeight.Value = ctrlHeight;

            return ctrl;
        }

        /// <summary>
        /// Uses the same band factors as the control size and returns fontSize unchanged below
        /// area1, so the result is always a whole multiple of the input.
        /// </summary>
        private int ScaleFontSize(int fontSize, double surfaceArea)
        {
            int newFontSize = fontSize;

            if (surfaceArea >= area1 && surfaceArea < area2)
            {
                newFontSize = fontSize * 2;
            }
            else if (surfaceArea >= area2 && surfaceArea < area3)
            {
                newFontSize = fontSize * 3;
            }
            else if (surfaceArea >= area3)
            {
                newFontSize = fontSize * 4;
            }

            return newFontSize;
        }

        public Type ControlType
        {
            get { return cntrlType; }
            set { cntrlType = value; }
        }

    }
}
