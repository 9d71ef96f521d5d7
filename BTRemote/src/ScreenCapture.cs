using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Threading;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace BTRemote
{
    //used to capture screen and perform zoom and navigation
    public partial class ScreenCapture
    {
        private static int CmndEnableCount = 3;
        private int maxImageSize = 10240;
        private int navStepSize = 20;
        private int capturedImageQuality = 0;
        private int capturedImageSize = 0;
        private bool grayScale=false;
        private const int ZOOM_MAX = 900;
        private const int ZOOM_MIN = 100;
        private int xPos = 0, yPos = 0;
        private int imageQuality=0, captureCntr=0, zoomPercent=ZOOM_MIN;
        private int zoomStepSize = 20;
        private int primaryScrnWidth, primaryScrnHeight=0;
        private bool initialZoomSet = false;
        private bool touchScreen = false;
        private object scLock, imageLock;
        private DateTime lastPanTime;
        private System.Threading.Timer captureTimer = null;
        private int captureTime;
        private DateTime dt1, dt2;
        private PixelFormat pixelFormat;
        private Boolean landscape = false;
        private Size captureSize;
        private Image lastImage = null;
        private int cmndEnableCntr = 0;
        private MemoryStream ms;
        private MemoryStream imageMemStream;
        private Bitmap bmpScreenshot = null;
        private Graphics gfxScreenshot;
        private IntPtr hBitmap=IntPtr.Zero;
        private Image img;
        private IntPtr bmpHandle;
        private byte[] imageBytes = null;
        private byte[] copiedBytes = null;
        private int lastImgQuality = 0;
        private int mouseDownPhoneX, mouseDownPhoneY, mouseDownScreenX, mouseDownScreenY;
        private bool mouseDown = false;
        private int lastScreenWidth = 0;
        private int lastScreenHeight = 0;

        public ScreenCapture(int imgQuality, Size initialCaptureSize)
        {
            ImageQuality = imgQuality;
            captureSize = initialCaptureSize;
            lastScreenWidth = captureSize.Width;
            lastScreenHeight = captureSize.Height;
            touchScreen = false;
            xPos = 0;
            yPos = 0;
            scLock = new object();
            imageLock = new object();
            captureCntr = 0;
            zoomPercent = ZOOM_MIN;
            zoomStepSize = 20;
            maxImageSize = 10240;
            navStepSize = 20;
            initialZoomSet = false;
            landscape = false;
            pixelFormat = PixelFormat.Format24bppRgb;
            primaryScrnWidth = SystemInformation.PrimaryMonitorSize.Width;
            primaryScrnHeight = SystemInformation.PrimaryMonitorSize.Height;
            cmndEnableCntr = 0;
            grayScale = false;
            imageBytes = null;
            lastPanTime = DateTime.Now;
            lastImgQuality = 0;
            mouseDown = false;
        }//new async screen capture

        public Image GetImage()
        {
            MemoryStream ms2=null;
            Image ret=null;
            EncoderParameters encoderParameters=null;
            EncoderParameter eqp=null;

            //if no screen shot is pending take one
            if (lastImage == null) CaptureImage();
            
            //wait for screenshot to be completed
            Monitor.Enter(imageLock);                 
            
            //create a memory stream from the image
            ms2 = new MemoryStream();
            ms2.Flush();
            ms2.Position = 0;
            eqp = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, lastImgQuality);
            ImageCodecInfo imageCodecInfo = GetEncoderInfo("image/jpeg");
            encoderParameters = new EncoderParameters(1);
            encoderParameters.Param[0] = eqp;
            lastImage.Save(ms2, System.Drawing.Imaging.ImageFormat.Jpeg);
            ret = Image.FromStream(ms2,true);
            
            //dispose of the memory stream
            if (ms2 != null) ms2.Dispose();
            Monitor.Exit(imageLock);

            //start the capture timer if not already started
            if (captureTimer == null)
                captureTimer = new System.Threading.Timer(CaptureTmrTick, null, 200, 200);

            return ret;
        }//get image from capture

        public byte[] GetImageBytes()
        {
            //if no screen shot is pending take one
            if (imageBytes == null) CaptureImage();
            
            //wait for screenshot to be completed
            if (imageBytes == null) { Thread.Sleep(200); CaptureImage(); }
            if (imageBytes == null) { Thread.Sleep(200); CaptureImage(); }


            //return a copy of the current image                      
            if(copiedBytes != null)
            {
                if(Monitor.TryEnter(imageLock))
                {
                    copiedBytes = (byte[])imageBytes.Clone();
                    Monitor.Exit(imageLock);
                }
                else
                {
                    //use the previous copy since imageLock is busy
                }
            }
            else
            {
                Monitor.Enter(imageLock);
                copiedBytes = (byte[])imageBytes.Clone();
                Monitor.Exit(imageLock);   
            }

            //start the capture timer if not already started
            if(captureTimer==null)
                captureTimer = new System.Threading.Timer(CaptureTmrTick,null,200,200);
                        
            return copiedBytes;
        }//get image from capture

        public void StopAutoScreenShots()
        {
            //do nothing if already stopped
            if (captureTimer == null) return;                        
            
            //stop the capture timer
            captureTimer.Dispose();
            captureTimer = null;
        }//stop auto screen captures        

        public void PanScreen(PanCommand command)
        {
            //if time since the last pan is short then increase nav size
            if ((DateTime.Now - lastPanTime).TotalMilliseconds > 1500)
                navStepSize = 10;          
            else
            {
                navStepSize = navStepSize + 10;
                if (navStepSize > 200) navStepSize = 200;
            }
            lastPanTime = DateTime.Now;
            int increment = (int)(navStepSize / (zoomPercent / 100.0));
            switch (command)
            {
                case PanCommand.PanLeft:
                    xPos = xPos - increment;
                    break;
                case PanCommand.PanRight:
                    xPos = xPos + increment;
                    break;
                case PanCommand.PanUp:
                    yPos = yPos - increment;
                    break;
                case PanCommand.PanDown:
                    yPos = yPos + increment;
                    break;
            }            
            CenterMouse();
            CaptureImage();
        }//pan screen

        public void ZoomIn()
        {
            //get current size
            Size fromSize = GetAbsoluteCaptureSize();

            //increase the zoom percentage
            zoomPercent = zoomPercent + (zoomStepSize * (zoomPercent / ZOOM_MIN));
            
            //keep with in limit
            if (zoomPercent > ZOOM_MAX) zoomPercent = ZOOM_MAX;

            //get the size after changing zoom
            Size toSize = GetAbsoluteCaptureSize();

            //adjust xpos to keep the mouse location the same if possible
            xPos = xPos - ((toSize.Width - fromSize.Width) / 2);

            //adjust ypos to keep the mouse location the same if possible
            yPos = yPos - ((toSize.Height - fromSize.Height) / 2);

            CenterMouse();
            CaptureImage();
        }//zoom in

        public void ZoomOut()
        {
            //get current size
            Size fromSize = GetAbsoluteCaptureSize();

            //decrease the zoom percentage
            if ((zoomPercent - zoomStepSize) > 000000)
                zoomPercent = zoomPercent - (zoomStepSize * (zoomPercent / ZOOM_MIN));

            //keep with in limit
            if (zoomPercent < ZOOM_MIN) zoomPercent = ZOOM_MIN;

            //get the size after changing zoom
            Size toSize = GetAbsoluteCaptureSize();

            //adjust xpos to keep the mouse location the same if possible
            xPos = xPos + ((fromSize.Width - toSize.Width) / 2);

            //adjust ypos to keep the mouse location the same if possible
            yPos = yPos + ((fromSize.Height - toSize.Height) / 2);

            CenterMouse();
            CaptureImage();
        }//zoom out

        public void CenterMouse()
        {
            //get screen size at current zoom
            Size s = GetAbsoluteCaptureSize();

            //calculate center of screen
            int centerX = xPos + (s.Width / 2);
            int centerY = yPos + (s.Height / 2);
            
            //put the mouse in the center
            Mouse.MouseControl.SetCursorPosition(centerX, centerY);
        }//center mouse

        public void SetInitialZoom(int value)
        {
            if (initialZoomSet) return;
            initialZoomSet = true;
            if (value < ZOOM_MIN) value = ZOOM_MIN;
            if (value > ZOOM_MAX) value = ZOOM_MAX;
            zoomPercent = value;
            Size s = GetAbsoluteCaptureSize();
            xPos = primaryScrnWidth / 2 - s.Width / 2;
            yPos = primaryScrnHeight / 2 - s.Height / 2;
        }

        public void ResetInitialZoom()
        {
            initialZoomSet = false;
            zoomPercent = ZOOM_MIN;
        }

        public void Zoom100PcntPrimary()
        {
            if (cmndEnableCntr != 0) return;
            zoomPercent = ZOOM_MIN;
            Size s = GetAbsoluteCaptureSize();
            xPos = primaryScrnWidth / 2 - s.Width / 2;
            yPos = primaryScrnHeight / 2 - s.Height / 2;
            cmndEnableCntr = CmndEnableCount;
        }//zoom 100%

        public void Zoom100PcntSecondary()
        {
            Screen secondary = null;

            if (cmndEnableCntr != 0) return;
            if (Screen.AllScreens.Length <= 1) return;
            secondary = Screen.AllScreens[1];
            if (secondary == null) return;

            zoomPercent = ZOOM_MIN;
            Size s = GetAbsoluteCaptureSize();
            xPos = (secondary.WorkingArea.Width / 2) - (s.Width / 2) +
                secondary.WorkingArea.Location.X;
            yPos = (secondary.WorkingArea.Height / 2) - (s.Height / 2);
            cmndEnableCntr = CmndEnableCount;
        }//zoom 100% secondary

        public void Rotate(bool touchScreenActive)
        {
            touchScreen = touchScreenActive;
            if ((cmndEnableCntr == 0) || (touchScreenActive))
            {
                landscape = (landscape ? false : true);
                cmndEnableCntr = CmndEnableCount;
            }
        }

        public void SetCursorPos(int x, int y)
        {
            if (landscape == false)
            {
                
                int phoneX = (ZOOM_MIN * x)/ captureSize.Width;
                int phoneY = (ZOOM_MIN * y)/ captureSize.Height;

                Size s = GetAbsoluteCaptureSize();      
                int pcX = s.Width * phoneX / ZOOM_MIN;
                int pcY = s.Height * phoneY / ZOOM_MIN;
                Mouse.MouseControl.SetCursorPosition(pcX + xPos, pcY + yPos);
            }
            else
            {
                int phoneX = (ZOOM_MIN * x) / captureSize.Height;
                int phoneY = (ZOOM_MIN * y) / captureSize.Width;
                Size s = GetAbsoluteCaptureSize();
                int pcX = s.Width * phoneX / ZOOM_MIN;
                int pcY = s.Height * phoneY / ZOOM_MIN;
                Mouse.MouseControl.SetCursorPosition(pcX + xPos, pcY + yPos);
            }
        }//set cursor pos

        public void MouseDown(int x, int y)
        {
            SetCursorPos(x, y);
            Mouse.MouseControl.LeftMouseDown();
            mouseDown = true;
        }//mouse down

        public void MouseUp(int x, int y)
        {
            Mouse.MouseControl.LeftMouseUp();
            mouseDown = false;
        }//mouse up

        public void MouseLeftClick(int x, int y)
        {
            SetCursorPos(x, y);
            Mouse.MouseControl.LeftClick();
        }//mouse left click

        public void MouseLeftDoubleClick(int x, int y)
        {
            SetCursorPos(x, y);
            Mouse.MouseControl.LeftClick();
            Thread.Sleep(20);
            Mouse.MouseControl.LeftClick();
        }//mouse left double click

        public void MouseRightClick()
        {
            Mouse.MouseControl.RightClick();
        }//mouse right click

        public void DesktopDragged(int x, int y)
        {
            if (mouseDown)
            {
                SetCursorPos(x, y);
                return;
            }

            int newX = mouseDownScreenX;
            if (x > mouseDownPhoneX)
                newX = mouseDownScreenX - (x - mouseDownPhoneX);
            else if (x < mouseDownPhoneX)
                newX = mouseDownScreenX + (mouseDownPhoneX - x);

            int newY = mouseDownScreenY;
            if (y > mouseDownPhoneY)
                newY = mouseDownScreenY - (y - mouseDownPhoneY);
            else if (y < mouseDownPhoneY)
                newY = mouseDownScreenY + (mouseDownPhoneY - y);

            xPos = newX;
            yPos = newY;

            CaptureImage();
        }// desktop dragged

        public void DesktopDragStart(int x, int y)
        {
            mouseDownScreenX = xPos;
            mouseDownScreenY = yPos;
            mouseDownPhoneX = x;
            mouseDownPhoneY = y;
        }// desktop drag started

        public void CheckScreenDimensions(int screenWidth, int screenHeight, bool touchScreenDevice)
        {
            if(lastScreenWidth!=screenWidth && lastScreenHeight!=screenHeight)
            {
                Rotate(touchScreenDevice);
                lastScreenWidth = screenWidth;
                lastScreenHeight = screenHeight;
            }
        }//checkScreenDimensions
        
	    private void CaptureImage()
        {
            Image bitmapImage=null, capturedImage=null;
            int bitmapOffsetWidth = 0, bitmapOffsetHeight = 0;
            IntPtr screenPtr = IntPtr.Zero;
            IntPtr batch = IntPtr.Zero;
            IntPtr bitmapPtr = IntPtr.Zero;
            IntPtr tempPtr, oldObject, copyPtr;
            ImageCodecInfo ici = null;
            Bitmap b1;
            EncoderParameters ep = null;
            EncoderParameter eqp = null;

            if (Monitor.TryEnter(scLock, 50))
            {
                //establish new position according to mouse movements
                int top = yPos;
                int left = xPos;

                //get window handle for screenshot
                Size asSize = GetAbsoluteCaptureSize();
                                                
                screenPtr = NativeMethods.GetDesktopWindow();
                tempPtr = NativeMethods.GetWindowDC(screenPtr);
                batch = NativeMethods.CreateCompatibleDC(tempPtr);
                
                bitmapPtr = NativeMethods.CreateCompatibleBitmap(tempPtr, asSize.Width,asSize.Height);
                oldObject = NativeMethods.SelectObject(batch, bitmapPtr);
                var flag = NativeMethods.BitBlt(batch, 0, 0, asSize.Width, asSize.Height, tempPtr, left, top, 0x40CC0020);
                
                //capture the image
                capturedImage = Image.FromHbitmap(bitmapPtr);                  

                //copy the correct portion of the image
                Size cs = capturedImage.Size;
                b1 = new Bitmap(capturedImage.Size.Width, cs.Height, pixelFormat);
                Graphics g1 = Graphics.FromImage(b1);
                
                g1.DrawImage(capturedImage, new Point(0, 0));
                if(g1!=null) g1.Dispose();
                
                copyPtr = b1.GetHbitmap();
                bitmapImage = Image.FromHbitmap(copyPtr);

                //get cursor
                bitmapOffsetWidth = 0;
                bitmapOffsetHeight = 0;
                Image cursor = CaptureCursor(ref bitmapOffsetWidth, ref bitmapOffsetHeight);

                //draw the cursor if found
                if((cursor!=null)
                    && (bitmapOffsetWidth >= xPos)
                    && (bitmapOffsetWidth < xPos + asSize.Width)
                    && (bitmapOffsetHeight >= yPos)
                    && (bitmapOffsetHeight < yPos + asSize.Height)
                    )
                {                        
                    //correct position of cursor based on capture position
                    Rectangle drawRect;
                    drawRect = new Rectangle(bitmapOffsetWidth-xPos, 
                        bitmapOffsetHeight-yPos, cursor.Width, cursor.Height);

                    Graphics cursorG = Graphics.FromImage(bitmapImage);
                    cursorG.DrawImage(cursor, drawRect);
                    cursorG.Flush();
                }

                if (cursor != null) cursor.Dispose();
                cursor = null;
                
                if (lastImgQuality == 0) lastImgQuality = imageQuality;
                //increase quality gradually towards the requested quality
                if (lastImgQuality < (imageQuality - 5))
                    lastImgQuality = lastImgQuality + 5;

                //Create an EncoderParameters object.
                //An EncoderParameters object has an array of EncoderParameter
                //objects. In this case, there is only one
                //EncoderParameter object in the array.
                eqp = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, lastImgQuality);                
                                
                //get the correct codec
                ici = GetEncoderInfo("image/jpeg");                    
                
                //set encoder parameter
                ep = new EncoderParameters(1);
                ep.Param[0] = eqp;

                if (landscape)
                    bitmapImage = GetThumbnail(bitmapImage, captureSize.Height, captureSize.Width);
                else
                    bitmapImage = GetThumbnail(bitmapImage, captureSize.Width, captureSize.Height);
                
                if (landscape && !touchScreen) bitmapImage.RotateFlip(RotateFlipType.Rotate90FlipNone);

                //convert to grayscale if set to
                if (grayScale) bitmapImage = GetGrayscaleImage(bitmapImage);

                //save the image to a byte array
                ms = new MemoryStream();
                ms.Flush();
                ms.Position = 0;                
                bitmapImage.Save(ms, ici, ep);

                Monitor.Enter(imageLock);
                //get the encoded image
                imageBytes = ms.ToArray();
                capturedImageSize = imageBytes.Length;                                                        
                int q = lastImgQuality;

                //keep reducing the image size quality to keep the image size below the max threshold  
                while ((capturedImageSize > maxImageSize) & (q>5))
                {
                    //create another memory stream
                    ms = new MemoryStream();

                    //decrease quality
                    if (q > 10)
                        q = q - 5;
                    else
                        q = 5;

                    //prepare parameter                                                        
                    eqp = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, q);

                    //set encoder parameter
                    ep.Param[0] = eqp;
                    
                    //save image to byteified image stream
                    bitmapImage.Save(ms, ici, ep);
                    imageBytes = ms.ToArray();
                    if (ms != null) ms.Dispose();
                    ms = null;
                    capturedImageSize = imageBytes.Length;                        
                }//while                

                lastImgQuality = q;
                lastImage = bitmapImage;
                Monitor.Exit(imageLock);

                if (ms != null) ms.Dispose();
           
                //dispose of objects
                oldObject = NativeMethods.SelectObject(batch, oldObject);
                flag = NativeMethods.DeleteObject(bitmapPtr);
                flag = NativeMethods.DeleteDC(batch);
                flag = NativeMethods.ReleaseDC(screenPtr, tempPtr);                        
                flag = NativeMethods.DeleteObject(copyPtr);

                if (capturedImage != null) capturedImage.Dispose();
                captureCntr++;
                if (captureCntr > 3)
                {
                    System.GC.Collect();
                    captureCntr = 0;
                }
                Monitor.Exit(scLock);
            }//if not timed-out
        }//capture image

        private void CaptureTmrTick(object state)
        {            
            if (cmndEnableCntr > 0) cmndEnableCntr--;
            //take screen shot
            CaptureImage();                
        }//capture timer tick

        public int ImageQuality
        {
	        get { return imageQuality;}
	        set 
            {
                if(value<0 || value > 100)
                throw new ArgumentOutOfRangeException("Quality must be between 0 and 100.");
                imageQuality=value;
            }
        }

        public Size CaptureSize
        {
            get{return captureSize;}
            set { captureSize = value;
                lastScreenWidth = captureSize.Width;
                lastScreenHeight = captureSize.Height;
            }
        }//property Size

        public bool Landscape
        {
            get { return landscape; }
            set { landscape = value; }
        }

        private Size GetAbsoluteCaptureSize()
        {
            int w, h;
            int desiredWidth, desiredHeight;

            w=0;
            h=0;
            //screen dimensions in portrait
            desiredWidth = captureSize.Width;                        //width (potrait)
            desiredHeight = captureSize.Height;                     //height (potrait)            
            
            //calculate capture size of rotate based on current smart phone screen position
            if(landscape)
            {
                //in landscape
                h=primaryScrnHeight;
                double heightRatio = (double)primaryScrnHeight / (double)desiredWidth;
                w = (int)(desiredHeight * heightRatio);
            }
            else
            {
                //in portrait
                h = primaryScrnHeight;
                double heightRatio = (double)primaryScrnHeight / (double)desiredHeight;
                w = (int)(desiredWidth * heightRatio);
            }
            
            //calculate based on zoom
            Size ret = new Size();
            ret.Width = (int)(w / (zoomPercent / 100.0));
            ret.Height = (int)(h / (zoomPercent / 100.0));
            return ret;
        }//get absolute capture size
       
        public int LastCaptureTime
        {
            get { return captureTime; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private static bool ThumbnailCallback()
        {
            return false;
        }//thumbnail callback

        public int MaxImageSize
        {
            set 
            {
                if (value == 0) value = 10240; //set default max image size - corresponds to 10KB
                maxImageSize = value;

            }
        }//max image size to send

        public int NavStepSize
        {
            set {
                if (value == 0) value = 80;  //set default navigation step size
                navStepSize = value; }
        }

        public int CapturedImageQuality
        {
            get { return capturedImageQuality; }
        }
               
        public int CapturedImageSize
        {
            get { return capturedImageSize; }
        }

        public bool GrayScale
        {
            set { grayScale = value; }
        }

        public Image GetGrayscaleImage(Image image)
        {
            float[][] colorMatrixElements = {
                new float[]{0.299f, 0.299f, 0.299f,  0,  0},
                new float[]{0.587f, 0.587f, 0.587f,  0,  0},
                new float[]{0.114f, 0.114f, 0.114f,  0,  0},
                new float[]{      0,       0,       0,  1,  0},
                new float[]{      0,       0,       0,  0,  1}
            };

            ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
            Bitmap bitmap = null;

            try
            {
                Bitmap originalImage = new Bitmap(image);
                ImageAttributes attributes = new ImageAttributes();
                Rectangle imageRectangle = new Rectangle(0, 0,
                    image.Width, image.Height);
                bitmap = new Bitmap(image.Width, image.Height);
                Graphics grp = Graphics.FromImage(bitmap);
                attributes.SetColorMatrix(colorMatrix);
                grp.DrawImage(originalImage, imageRectangle, 0, 0, image.Width, image.Height,
                    GraphicsUnit.Pixel, attributes);
            }
            catch (Exception)
            {
            }
            return bitmap;
        }//greyscale image

        public static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }//get encoder info

        public static Image GetThumbnail(Image img, Int32 thumbX, Int32 thumbY)
        {
            Image imageResult = null;

            // If image is larger than thumbsize, then generate/save thumb image.
            Image.GetThumbnailImageAbort myCallback = new Image.GetThumbnailImageAbort(ThumbnailCallback);
            try
            {

                // Create a thumbnail based upon callbacked image information.
                imageResult = img.GetThumbnailImage(thumbX, thumbY,
                    myCallback, IntPtr.Zero);
            }
            catch
            {

            }
            return imageResult;
        }//get thubnail
    }//Capture Class

    internal static class NativeMethods
    {            
        [DllImport("gdi32.dll")]
        internal static extern int BitBlt(
            IntPtr hDestDc, // handle to destination DC
            int x, // destination x-coord
            int y, // destination y-coord
            int nWidth, // width
            int nHeight, // height
            IntPtr hSrcDc, // handle to source DC
            int sx, // source x-coord
            int sy, // source y-coord
            int dwRop
        // raster operation code
        );


        [DllImport("gdi32.dll")]
        internal static extern IntPtr CreateCompatibleDC(
            IntPtr hdc // handle to DC
        );

        [DllImport("gdi32.dll")]
        internal static extern IntPtr CreateCompatibleBitmap(
            IntPtr hdc,    // handle to DC
            int nWidth, // width of bitmap, in pixels
            int nHeight // height of bitmap, in pixels
        );
        
        [DllImport("gdi32.dll")]
        internal static extern int DeleteDC(
            IntPtr hdc   // handle to DC
        );
        [DllImport("gdi32.dll")]
        internal static extern int DeleteObject(
            IntPtr hObject // handle to graphic object
        );


        [DllImport("gdi32.dll")]
        internal static extern IntPtr SelectObject(
            IntPtr hdc,    // handle to DC
            IntPtr hgdiobj // handle to object    
        );

        [DllImport("user32.dll")]
        internal static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        internal static extern int ReleaseDC(
            IntPtr hWnd, // handle to window
            IntPtr hDC   // handle to device context
        );


        [DllImport("user32.dll", EntryPoint = "GetWindowDC")]
        internal static extern IntPtr GetWindowDC(
            IntPtr hWnd // handle to window
        );

    }//external functions
}
