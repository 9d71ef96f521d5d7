using System;
using System.IO;
using System.Drawing;
using Color = System.Windows.Media.Color;

namespace VectirInterface.RemoteProfiles
{
    /// <summary>
    /// Desktop settings object
    /// </summary>
    [Serializable]
    public class DesktopSettings
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DesktopSettings()
        {
            maxImageSize = 10000;
            navigationStepSize = 20;
        }

        /// <summary>
        /// Constructor taking desktop settings object
        /// </summary>
        /// <param name="obj">Desktop settings object</param>
        public DesktopSettings(DesktopSettings obj)
        {
            this.initialZoom = obj.InitialZoom;
            this.imageQuality = obj.ImageQuality;
            this.grayscale = obj.Grayscale;
            this.Landscape = obj.Landscape;
            this.maxImageSize = obj.MaxImageSize;
            this.navigationStepSize = obj.NavigationStepSize;
            this.leftNavKey = obj.LeftNavKey;
            this.rightNavKey = obj.RightNavKey;
            this.upNavKey = obj.UpNavKey;
            this.downNavKey = obj.DownNavKey;
            this.rotateKey = obj.RotateKey;
            this.zoomOutKey = obj.ZoomOutKey;
            this.zoomInKey = obj.ZoomInKey;
            this.zoom100PcntPrimaryKey = obj.Zoom100PcntPrimaryKey;
            this.zoom100PcntSecondaryKey = obj.Zoom100PcntSecondaryKey;
            this.rotatedLeftNavKey = obj.RotatedLeftNavKey;
            this.rotatedRightNavKey = obj.RotatedRightNavKey;
            this.rotatedUpNavKey = obj.RotatedUpNavKey;
            this.rotatedDownNavKey = obj.RotatedDownNavKey;
            this.rotatedRotateKey = obj.RotatedRotateKey;
            this.rotatedZoomOutKey = obj.RotatedZoomOutKey;
            this.rotatedZoomInKey = obj.RotatedZoomInKey;
            this.rotatedZoom100PcntPrimaryKey = obj.RotatedZoom100PcntPrimaryKey;
            this.rotatedZoom100PcntSecondaryKey = obj.RotatedZoom100PcntSecondaryKey;
            this.IconImage = obj.IconImage == null ? null : (Image)obj.IconImage.Clone();
            this.IconSerialized = obj.IconSerialized == null ? null : (byte[])obj.IconSerialized.Clone();
        }

        public const int NO_KEY = 65535;  // this should be a value that is not a user facing key

        /// <summary>
        /// Starting zoom for images
        /// </summary>
        int initialZoom;

        /// <summary>
        /// Image quality
        /// </summary>
        int imageQuality;

        /// <summary>
        /// Grayscale flag
        /// </summary>
        bool grayscale;

        /// <summary>
        /// Constrain width
        /// </summary>
        int maxImageSize;

        /// <summary>
        /// Navigation step size when zooming/panning images
        /// </summary>
        int navigationStepSize;

        /// <summary>
        /// Left key mapping
        /// </summary>
        int leftNavKey;
        
        /// <summary>
        /// Right mavigation key
        /// </summary>
        int rightNavKey;

        /// <summary>
        /// Up navigation key
        /// </summary>
        int upNavKey;

        /// <summary>
        /// Down navigation key
        /// </summary>
        int downNavKey;

        /// <summary>
        /// Rotate key
        /// </summary>
        int rotateKey;

        /// <summary>
        /// Zoom out key
        /// </summary>
        int zoomOutKey;

        /// <summary>
        /// Zoom in key
        /// </summary>
        int zoomInKey;

        /// <summary>
        /// 100 percent primary key
        /// </summary>
        int zoom100PcntPrimaryKey;

        /// <summary>
        /// 100 percent secondary key
        /// </summary>
        int zoom100PcntSecondaryKey;

        /// <summary>
        /// Left key mapping
        /// </summary>
        int rotatedLeftNavKey;

        /// <summary>
        /// Right mavigation key
        /// </summary>
        int rotatedRightNavKey;

        /// <summary>
        /// Up navigation key
        /// </summary>
        int rotatedUpNavKey;

        /// <summary>
        /// Down navigation key
        /// </summary>
        int rotatedDownNavKey;

        /// <summary>
        /// Rotate key
        /// </summary>
        int rotatedRotateKey;

        /// <summary>
        /// Zoom out key
        /// </summary>
        int rotatedZoomOutKey;

        /// <summary>
        /// Zoom in key
        /// </summary>
        int rotatedZoomInKey;
        
        /// <summary>
        /// 100 percent primary key
        /// </summary>
        int rotatedZoom100PcntPrimaryKey;

        /// <summary>
        /// 100 percent secondary key
        /// </summary>
        int rotatedZoom100PcntSecondaryKey;

        /// <summary>
        /// Function to be called after deserialization to convert icon.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext c)
        {
            if (this.IconImage != null && this.IconSerialized == null)
            {
                // Save current icon image in its raw format
                MemoryStream ms = new MemoryStream();
                this.IconImage.Save(ms, this.IconImage.RawFormat);
                this.IconSerialized = ms.ToArray();
                ms.Dispose();
                //dispose current image
                this.IconImage.Dispose();
                this.IconImage = null;
            }
        }

        #region Public Properties

        /// <summary>
        /// Starting zoom for images
        /// </summary>
        public int InitialZoom
        {
            get
            {
                return this.initialZoom;
            }

            set
            {
                this.initialZoom = value;
            }
        }

        /// <summary>
        /// Image quality
        /// </summary>
        public int ImageQuality
        {
            get
            {
                return this.imageQuality;
            }

            set
            {
                this.imageQuality = value;
            }
        }

        /// <summary>
        /// Grayscale flag
        /// </summary>
        public bool Grayscale
        {
            get
            {
                return this.grayscale;
            }

            set
            {
                this.grayscale = value;
            }
        }

        /// <summary>
        /// Landscape
        /// </summary>
        public bool Landscape { get; set; }

        /// <summary>
        /// Constrain width
        /// </summary>
        public int MaxImageSize
        {
            get
            {
                return this.maxImageSize;
            }

            set
            {
                this.maxImageSize = value;
            }
        }

        /// <summary>
        /// Navigation step size when zooming/panning images
        /// </summary>
        public int NavigationStepSize
        {
            get
            {
                return this.navigationStepSize;
            }

            set
            {
                this.navigationStepSize = value;
            }
        }

        /// <summary>
        /// Left key mapping
        /// </summary>
        public int LeftNavKey
        {
            get
            {
                return this.leftNavKey;
            }

            set
            {
                this.leftNavKey = value;
            }
        }

        /// <summary>
        /// Right mavigation key
        /// </summary>
        public int RightNavKey
        {
            get
            {
                return this.rightNavKey;
            }

            set
            {
                this.rightNavKey = value;
            }
        }

        /// <summary>
        /// Up navigation key
        /// </summary>
        public int UpNavKey
        {
            get
            {
                return this.upNavKey;
            }

            set
            {
                this.upNavKey = value;
            }
        }

        /// <summary>
        /// Down navigation key
        /// </summary>
        public int DownNavKey
        {
            get
            {
                return this.downNavKey;
            }

            set
            {
                this.downNavKey = value;
            }
        }

        /// <summary>
        /// Rotate key
        /// </summary>
        public int RotateKey
        {
            get
            {
                return this.rotateKey;
            }

            set
            {
                this.rotateKey = value;
            }
        }

        /// <summary>
        /// Zoom out key
        /// </summary>
        public int ZoomOutKey
        {
            get
            {
                return this.zoomOutKey;
            }

            set
            {
                this.zoomOutKey = value;
            }
        }

        /// <summary>
        /// Zoom in key
        /// </summary>
        public int ZoomInKey
        {
            get
            {
                return this.zoomInKey;
            }

            set
            {
                this.zoomInKey = value;
            }
        }

        /// <summary>
        /// 100 percent primary key
        /// </summary>
        public int Zoom100PcntPrimaryKey
        {
            get
            {
                return this.zoom100PcntPrimaryKey;
            }

            set
            {
                this.zoom100PcntPrimaryKey = value;
            }
        }

        /// <summary>
        /// 100 percent secondary key
        /// </summary>
        public int Zoom100PcntSecondaryKey
        {
            get
            {
                return this.zoom100PcntSecondaryKey;
            }

            set
            {
                this.zoom100PcntSecondaryKey = value;
            }
        }

        /// <summary>
        /// Left key mapping
        /// </summary>
        public int RotatedLeftNavKey
        {
            get
            {
                return this.rotatedLeftNavKey;
            }

            set
            {
                this.rotatedLeftNavKey = value;
            }
        }

        /// <summary>
        /// Right mavigation key
        /// </summary>
        public int RotatedRightNavKey
        {
            get
            {
                return this.rotatedRightNavKey;
            }

            set
            {
                this.rotatedRightNavKey = value;
            }
        }

        /// <summary>
        /// Up navigation key
        /// </summary>
        public int RotatedUpNavKey
        {
            get
            {
                return this.rotatedUpNavKey;
            }

            set
            {
                this.rotatedUpNavKey = value;
            }
        }

        /// <summary>
        /// Down navigation key
        /// </summary>
        public int RotatedDownNavKey
        {
            get
            {
                return this.rotatedDownNavKey;
            }

            set
            {
                this.rotatedDownNavKey = value;
            }
        }

        /// <summary>
        /// Rotate key
        /// </summary>
        public int RotatedRotateKey
        {
            get
            {
                return this.rotatedRotateKey;
            }

            set
            {
                this.rotatedRotateKey = value;
            }
        }

        /// <summary>
        /// Zoom out key
        /// </summary>
        public int RotatedZoomOutKey
        {
            get
            {
                return this.rotatedZoomOutKey;
            }

            set
            {
                this.rotatedZoomOutKey = value;
            }
        }

        /// <summary>
        /// Zoom in key
        /// </summary>
        public int RotatedZoomInKey
        {
            get
            {
                return this.rotatedZoomInKey;
            }

            set
            {
                this.rotatedZoomInKey = value;
            }
        }

        /// <summary>
        /// 100 percent primary key
        /// </summary>
        public int RotatedZoom100PcntPrimaryKey
        {
            get
            {
                return this.rotatedZoom100PcntPrimaryKey;
            }

            set
            {
                this.rotatedZoom100PcntPrimaryKey = value;
            }
        }

        /// <summary>
        /// 100 percent secondary key
        /// </summary>
        public int RotatedZoom100PcntSecondaryKey
        {
            get
            {
                return this.rotatedZoom100PcntSecondaryKey;
            }

            set
            {
                this.rotatedZoom100PcntSecondaryKey = value;
            }
        }

        public Image IconImage { get; set; }

        public byte[] IconSerialized { get; set; }

        #endregion
    }

    /// <summary>
    /// Class containing all of the information relating to a profile's general information nonspecific to commands, events, data 
    /// sources and such.
    /// </summary>
    public class ProfileDetails
    {
        /// <summary>
        /// Name of profile
        /// </summary>
        public string ProfileName { get; set; }

        /// <summary>
        /// Unique ID of profile
        /// </summary>
        public Guid ProfileID { get; set; }

        /// <summary>
        /// Author of profile
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Version of profile
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Description of profile
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Date time of last change
        /// </summary>
        public DateTime DateTimeLastChange { get; set; }

        /// <summary>
        /// Icon for remote profile
        /// </summary>
        public Image Icon { get; set; }

        /// <summary>
        /// Icon serialized for remote profile
        /// </summary>
        public byte[] IconSerialized { get; set; }

        /// <summary>
        /// Type of remote profile
        /// </summary>
        public RemoteProfileType RemoteProfileType { get; set; }

        /// <summary>
        /// Landscape
        /// </summary>
        public bool Landscape { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ProfileDetails() { }
    }

    /// <summary>
    /// Remote profile dialog
    /// </summary>
    public class ProfileDialog : ControlDescriptor
    {
        /// <summary>
        /// Dialog type
        /// </summary>
        private DialogType dialogType;

        /// <summary>
        /// Dialog launch code
        /// </summary>
        private int dialogLaunchCode;

        /// <summary>
        /// Dialog close code
        /// </summary>
        private int dialogCloseCode;

        /// <summary>
        /// Title of dialog
        /// </summary>
        private string title;

        /// <summary>
        /// Text of dialog
        /// </summary>
        private string text;

        /// <summary>
        /// Close message of dialog
        /// </summary>
        private string closeMessage;

        /// <summary>
        /// Title background color
        /// </summary>
        private Color titleBackgroundColor;

        /// <summary>
        /// Title text color
        /// </summary>
        private Color titleTextColor;

        /// <summary>
        /// Text color
        /// </summary>
        private Color textColor;

        /// <summary>
        /// Title font
        /// </summary>
        private MIDPFont titleFont;

        /// <summary>
        /// Text font
        /// </summary>
        private MIDPFont font;

        /// <summary>
        /// Title text alignment
        /// </summary>
        private TextAlignment titleTextAlignment;

        /// <summary>
        /// Text alignment
        /// </summary>
        private TextAlignment textAlignment;

        /// <summary>
        /// Help button tip index
        /// </summary>
        [NonSerialized]
        private string helpButtonTip;

        /// <summary>
        /// Constructor taking dialog type
        /// </summary>
        /// <param name="dlgType"></param>
        public ProfileDialog(DialogType dlgType)
        {
            this.dialogType = dlgType;
        }

        #region Public Methods

        /// <summary>
        /// Dialog type
        /// </summary>
        public DialogType DialogType
        {
            get
            {
                return dialogType;
            }
        }

        /// <summary>
        /// Dialog launch command code
        /// </summary>
        public int DialogLaunchCode
        {
            get
            {
                return dialogLaunchCode;
            }

            set
            {
                dialogLaunchCode = value;
            }
        }

        /// <summary>
        /// Dialog close code
        /// </summary>
        public int DialogCloseCode
        {
            get
            {
                return dialogCloseCode;
            }

            set
            {
                dialogCloseCode = value;
            }
        }

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Dialog text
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

        /// <summary>
        /// Close message
        /// </summary>
        public string CloseMessage
        {
            get
            {
                return closeMessage;
            }

            set
            {
                closeMessage = value;
            }
        }

        /// <summary>
        /// Title background color
        /// </summary>
        public Color TitleBackgroundColor
        {
            get
            {
                return titleBackgroundColor;
            }

            set
            {
                titleBackgroundColor = value;
            }
        }

        /// <summary>
        /// Title text color
        /// </summary>
        public Color TitleTextColor
        {
            get
            {
                return titleTextColor;
            }

            set
            {
                titleTextColor = value;
            }
        }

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
        /// Title font
        /// </summary>
        public MIDPFont TitleFont
        {
            get
            {
                return titleFont;
            }

            set
            {
                titleFont = value;
            }
        }

        /// <summary>
        /// Font
        /// </summary>
        public MIDPFont Font
        {
            get
            {
                return font;
            }

            set
            {
                font = value;
            }
        }

        /// <summary>
        /// Title text alignment
        /// </summary>
        public TextAlignment TitleTextAlignment
        {
            get
            {
                return titleTextAlignment;
            }

            set
            {
                titleTextAlignment = value;
            }
        }

        /// <summary>
        /// Text alignment
        /// </summary>
        public TextAlignment TextAlignment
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

        /// <summary>
        /// Help button tip
        /// </summary>
        public string HelpButtonTip
        {
            get
            {
                return helpButtonTip;
            }

            set
            {
                helpButtonTip = value;
            }
        }

        public override Type GetControlType()
        {
            return typeof(ProfileDialog);
        }

        #endregion

        /// <summary>
        /// Set data on dialog
        /// </summary>
        /// <param name="data">Data to set</param>
        public override void SetData(DataSourceDataWrapper data)
        {
            if (data.DataType == typeof(string))
            {
                this.text = data.StringData;
            }

            else if (data.DataType == typeof(int))
            {
                this.text = data.IntegerData.ToString();
            }
        }
    }
}
