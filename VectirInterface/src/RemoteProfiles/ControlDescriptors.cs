using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Runtime.InteropServices;
using Color = System.Windows.Media.Color;

namespace VectirInterface.RemoteProfiles
{
    /// <summary>
    /// Abstract control descriptor
    /// </summary>
    public abstract class ControlDescriptor
    {
        /// <summary>
        /// Name of control
        /// </summary>
        private string controlName;

        /// <summary>
        /// X location of control
        /// </summary>
        private int xPos;

        /// <summary>
        /// Y location of control
        /// </summary>
        private int yPos;

        /// <summary>
        /// Width of control
        /// </summary>
        private int width;

        /// <summary>
        /// Height of control
        /// </summary>
        private int height;

        /// <summary>
        /// Border width
        /// </summary>
        private int borderWidth;

        /// <summary>
        /// Color of border
        /// </summary>
        private Color borderColor;

        /// <summary>
        /// Color of background
        /// </summary>
        private Color backgroundColor;

        /// <summary>
        /// Control data access object
        /// </summary>
        [NonSerialized]
        public Object ControlDataAccess = new Object();

        #region Public Properties
        /// <summary>
        /// Control name
        /// </summary>
        public string ControlName
        {
            get
            {
                return this.controlName;
            }

            set
            {
                this.controlName = value;
            }
        }

        /// <summary>
        /// Whether the control has had updated data
        /// </summary>
        public bool DataChanged { get; set; }

        /// <summary>
        /// Data read counter for determining which controls need to be updated with new data
        /// </summary>
        public int DataReadCounter { get; set; }

        /// <summary>
        /// X location of control
        /// </summary>
        public int XLocation
        {
            get
            {
                return this.xPos;
            }

            set
            {
                this.xPos = value;
            }
        }

        /// <summary>
        /// Y location of control
        /// </summary>
        public int YLocation
        {
            get
            {
                return this.yPos;
            }

            set
            {
                this.yPos = value;
            }
        }

        /// <summary>
        /// Width of control
        /// </summary>
        public int Width
        {
            get
            {
                return this.width;
            }

            set
            {
                this.width = value;
            }
        }

        /// <summary>
        /// Height of control
        /// </summary>
        public int Height
        {
            get
            {
                return this.height;
            }

            set
            {
                this.height = value;
            }
        }

        /// <summary>
        /// Border width
        /// </summary>
        public int BorderWidth
        {
            get
            {
                return this.borderWidth;
            }

            set
            {
                this.borderWidth = value;
            }
        }

        /// <summary>
        /// Border color
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return this.borderColor;
            }

            set
            {
                this.borderColor = value;
            }
        }

        /// <summary>
        /// Background color
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }

            set
            {
                this.backgroundColor = value;
            }
        }
        #endregion

        /// <summary>
        /// Set data on control
        /// </summary>
        /// <param name="data">Data to set on control</param>
        public abstract void SetData(DataSourceDataWrapper data);

        /// <summary>
        /// Get type of control
        /// </summary>
        /// <returns>Type of control</returns>
        public abstract Type GetControlType();
    }

    /// <summary>
    /// Button descriptor
    /// </summary>
    public class ButtonDescriptor : ControlDescriptor
    {
        /// <summary>
        /// Button command code
        /// </summary>
        int commandCode;

        /// <summary>
        /// Number of images
        /// </summary>
        int imageCount;

        /// <summary>
        /// Default Button image
        /// </summary>
        int defaultBtnIndex;

        /// <summary>
        /// Default pressed button image
        /// </summary>
        int pressedBtnIndex;

        /// <summary>
        /// Text color
        /// </summary>
        private Color textColor;

        /// <summary>
        /// Font object in MIDP terms
        /// </summary>
        private MIDPFont midpFont;

        /// <summary>
        /// Text associated with button
        /// </summary>
        private string text;

        #region Contructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ButtonDescriptor()
        {
            this.textColor = Colors.Black;
            this.midpFont = new MIDPFont(MIDPFontFace.Proportional, MIDPFontSize.Medium, MIDPFontStyle.Plain, MIDPFontWeight.Normal);
            this.text = "";
            this.imageCount = 0;
            this.ButtonState = 0;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Button command code
        /// </summary>
        public int CommandCode
        {
            get
            {
                return commandCode;
            }

            set
            {
                commandCode = value;
            }
        }

        /// <summary>
        /// Button command paramters
        /// </summary>
        public int CommandParameters { get; set; }

        /// <summary>
        /// Button command name
        /// </summary>
        public string CommandName { get; set; }

        /// <summary>
        /// Button image count
        /// </summary>
        public int ImageCount
        {
            get
            {
                return imageCount;
            }

            set
            {
                imageCount = value;
            }
        }

        /// <summary>
        /// Default button image index
        /// </summary>
        public int DefaultButtonIndex
        {
            get
            {
                return defaultBtnIndex;
            }

            set
            {
                defaultBtnIndex = value;
            }
        }

        /// <summary>
        /// Button state
        /// </summary>
        public int ButtonState { get; set; }

        /// <summary>
        /// Default button image index
        /// </summary>
        public List<int> DefaultButtonIndexes { get; set; }

        /// <summary>
        /// Pressed button image index
        /// </summary>
        public int PressedButtonIndex
        {
            get
            {
                return pressedBtnIndex;
            }

            set
            {
                pressedBtnIndex = value;
            }
        }

        /// <summary>
        /// Default pressed button image index
        /// </summary>
        public List<int> PressedButtonIndexes { get; set; }

        /// <summary>
        /// Text color
        /// </summary>
        public Color TextColor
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

        /// <summary>
        /// Font object in MIDP terms
        /// </summary>
        public MIDPFont Font
        {
            get
            {
                return midpFont;
            }

            set
            {
                midpFont = value;
            }
        }

        /// <summary>
        /// Text associated with button
        /// </summary>
        public string Text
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
        #endregion

        /// <summary>
        /// Set control data
        /// </summary>
        /// <param name="data">Data to set on control</param>
        public override void SetData(DataSourceDataWrapper data)
        {
            if (data.DataType == typeof(Int32))
            {
                ButtonState = data.IntegerData;
            }
        }

        /// <summary>
        /// Bound to load profile command
        /// </summary>
        public bool BoundToLoadProfileCommand { get; set; }

        /// <summary>
        /// Gets/sets remote profile ID
        /// </summary>
        public Guid RemoteProfileID { get; set; }

        /// <summary>
        /// Sub remote mode (Vectir 1.3+)
        /// </summary>
        public SubRemoteMode SubRemoteMode { get; set; }

        public override Type GetControlType()
        {
            return typeof(ButtonDescriptor);
        }
    }

    /// <summary>
    /// Command parameters
    /// </summary>
    public class CommandParameters
    {
        public const int NONE = 0;
        public const int CONFIRM_COMMAND = 1;
        public const int POWER_COMMAND = 2;
        public const int CLOSE_MENU_COMMAND = 4;
    }

    /// <summary>
    /// Image descriptor
    /// </summary>
    public class ImageDescriptor : ControlDescriptor
    {
        /// <summary>
        /// Image
        /// </summary>
        [NonSerialized]
        private Image image;

        /// <summary>
        /// Image changed flag
        /// </summary>
        private bool imageChanged;

        /// <summary>
        /// Image id
        /// </summary>
        private int imageID;

        /// <summary>
        /// Constructor
        /// </summary>
        public ImageDescriptor()
        {
            this.imageChanged = false;
            this.ImageResizeOption = ImageResizeOption.Down;
        }

        /// <summary>
        /// Image resizing option
        /// </summary>
        public ImageResizeOption ImageResizeOption { get; set; }

        /// <summary>
        /// Actual image
        /// </summary>
        public Image Image
        {
            get
            {
                return this.image;
            }
        }

        /// <summary>
        /// Set data
        /// </summary>
        /// <param name="data">Data to set</param>
        public override void SetData(DataSourceDataWrapper data)
        {
            if (data.DataType == typeof(Image))
            {
                Image oldImage = this.image;
                int height = this.Height - this.BorderWidth * 2;
                int width = this.Width - this.BorderWidth * 2;

                switch (this.ImageResizeOption)
                {
                    case ImageResizeOption.None:
                        this.image = ResizeImage(data.ImageData, data.ImageData.Width, data.ImageData.Height);
                        break;
                    case ImageResizeOption.Down:
                        if ((data.ImageData.Width > width) || (data.ImageData.Height > height))
                        {
                            this.image = ResizeImage(data.ImageData, width, height);
                        }
                        else
                        {
                            this.image = ResizeImage(data.ImageData, data.ImageData.Width, data.ImageData.Height);
                        }
                        break;
                    case ImageResizeOption.UpAndDown:
                        this.image = ResizeImage(data.ImageData, width, height);
                        break;
                }

                this.imageChanged = true;

                if (oldImage != null)
                {
                    oldImage.Dispose();
                    oldImage = null;
                }
            }

            else if (data.DataType == typeof(int))
            {
                this.ImageState = data.IntegerData;
            }
        }

        /// <summary>
        /// Current image state
        /// </summary>
        public int ImageState { get; set; }

        /// <summary>
        /// Image indexes
        /// </summary>
        public List<int> ImageIndexes { get; set; }

        /// <summary>
        /// Resize image function
        /// </summary>
        /// <param name="originalImage">image to resize</param>
        /// <param name="newWidth">new width</param>
        /// <param name="maxHeight">new height</param>
        /// <returns></returns>
        private static Image ResizeImage(Image originalImage, int newWidth, int maxHeight)
        {
            // Do not remove. Handles exif orientation. Required for GetThumbnailImage method.
            originalImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
            originalImage.RotateFlip(RotateFlipType.Rotate180FlipNone);

            int newHeight = originalImage.Height * newWidth / originalImage.Width;
            if (newHeight > maxHeight)
            {
                // Resize with height instead
                newWidth = originalImage.Width * maxHeight / originalImage.Height;
                newHeight = maxHeight;
            }

            Image thumb = originalImage.GetThumbnailImage(newWidth, newHeight, null, IntPtr.Zero);

            return thumb;
        }

        /// <summary>
        /// Image changed flag
        /// </summary>
        public bool ImageChanged
        {
            get
            {
                return this.imageChanged;
            }

            set
            {
                this.imageChanged = value;
            }
        }

        /// <summary>
        /// Image id
        /// </summary>
        public int ImageID
        {
            get
            {
                return this.imageID;
            }

            set
            {
                this.imageID = value;
            }
        }

        public override Type GetControlType()
        {
            return typeof(ImageDescriptor);
        }
    }

    /// <summary>
    /// MIDP font object (simple version
    /// </summary>
    [Serializable]
    public class MIDPFont
    {
        /// <summary>
        /// Font face
        /// </summary>
        private MIDPFontFace face;

        /// <summary>
        /// Fonst size
        /// </summary>
        private MIDPFontSize size;

        /// <summary>
        /// Font style
        /// </summary>
        private MIDPFontStyle style;

        /// <summary>
        /// Font weight
        /// </summary>
        private MIDPFontWeight weight;

        #region Constructors
        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="fontFace">Font face</param>
        /// <param name="fontSize">Font size</param>
        /// <param name="fontStyle">Font style</param>
        /// <param name="fontWeight">Font weight</param>
        public MIDPFont(MIDPFontFace fontFace, MIDPFontSize fontSize, MIDPFontStyle fontStyle, MIDPFontWeight fontWeight)
        {
            this.face = fontFace;
            this.size = fontSize;
            this.style = fontStyle;
            this.weight = fontWeight;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="obj">Another MIDPFont object</param>
        public MIDPFont(MIDPFont obj)
        {
            this.face = obj.Face;
            this.size = obj.Size;
            this.style = obj.Style;
            this.weight = obj.Weight;
            this.FontSizePixels = obj.FontSizePixels;
        }
        #endregion

        /// <summary>
        /// Font face property
        /// </summary>
        public MIDPFontFace Face
        {
            get
            {
                return face;
            }

            set
            {
                face = value;
            }
        }

        /// <summary>
        /// Font size in pixels
        /// </summary>
        public int FontSizePixels { get; set; }

        /// <summary>
        /// Font size property
        /// </summary>
        public MIDPFontSize Size
        {
            get
            {
                return size;
            }

            set
            {
                size = value;
            }
        }

        /// <summary>
        /// Font style property
        /// </summary>
        public MIDPFontStyle Style
        {
            get
            {
                return style;
            }

            set
            {
                style = value;
            }
        }

        /// <summary>
        /// Font weight property
        /// </summary>
        public MIDPFontWeight Weight
        {
            get
            {
                return weight;
            }

            set
            {
                weight = value;
            }
        }
    }
}
