/*
 * Reports the running Windows version and finds WPF windows and ancestors in the visual tree.
 * GetOSInfo turns the platform and version numbers from Environment.OSVersion into a readable name
 * with service pack and bitness, and IsWindowsXP tests that text. The window helpers read
 * Application.Current and its windows, so they must run on the application's UI thread, where
 * those objects live.
 */
namespace Vectir.ControlLib.Utility
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
	
	using MessageBox = System.Windows.MessageBox;

    public class UI
    {
        /// <summary>
        /// Get OS Info only - for MessageBox information
        /// </summary>
        /// <returns></returns>
        public static string GetOSInfo()
        {
            //Get Operating system information.  
            OperatingSystem os = Environment.OSVersion;
            //Get version information about the os.  
            Version vs = os.Version;

            //Variable to hold our return value  
            string operatingSystem = "";

            // Win32Windows covers the pre-NT line, which is told apart by minor version alone;
            // minor numbers other than 0, 10 and 90 leave the name empty.
            if (os.Platform == PlatformID.Win32Windows)
            {
                //This is a pre-NT version of Windows  
                switch (vs.Minor)
                {
                    case 0:
                        operatingSystem = "95";
                        break;
                    case 10:
                        if ((vs.Build & 0xFFFF) == 2222)
                            operatingSystem = "98SE";
                        else
                            operatingSystem = "98";
                        break;
                    case 90:
                        operatingSystem = "Me";
                        break;
                    default:
                        break;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                // Only major versions 3 to 6 are named. Any other major, such as 10, takes the
                // default branch and leaves the name empty, so the whole result is an empty
                // string.
                switch (vs.Major)
                {
                    case 3:
                        operatingSystem = "NT 3.51";
                        break;
                    case 4:
                        operatingSystem = "NT 4.0";
                        break;
                    case 5:
                        // Minor 0 is 2000 and every other minor is XP, so both 5.1 and 5.2 are
                        // reported as XP.
                        if (vs.Minor == 0)
                            operatingSystem = "2000";
                        else
                            operatingSystem = "XP";
                        break;
                    case 6:
                        // Minor numbers are tested from the highest down, so 6.2 gives "8" and
                        // anything from 6.4 upward gives "10".
                        if (os.Version.Minor >= 4)
                            operatingSystem = "10";
                        else if (os.Version.Minor == 3)
                            operatingSystem = "8.1";
                        else if (os.Version.Minor == 2)
                            operatingSystem = "8";
                        else if (vs.Minor == 1)
                            operatingSystem = "7";
                        else if (vs.Minor == 0)
                            operatingSystem = "Vista";
                        break;
                    default:
                        break;
                }
            }
            //Make sure we actually got something in our OS check  
            //We don't want to just return " Service Pack 2" or " 32-bit"  
            //That information is useless without the OS version.  
            if (operatingSystem != "")
            {
                //Got something.  Let's prepend "Windows" and get more info.  
                operatingSystem = "Windows " + operatingSystem;
                //See if there's a service pack installed.  
                if (os.ServicePack != "")
                {
                    //Append it to the OS name.  i.e. "Windows XP Service Pack 3"  
                    operatingSystem += " " + os.ServicePack;
                }
                //Append the OS architecture.  i.e. "Windows XP Service Pack 3 32-bit"  
                operatingSystem += " " + getOSArchitecture();
            }
            //Return the information we've gathered.  
            return operatingSystem;
        }

        public static bool IsWindowsXP()
        {
            // This is a substring test on the formatted text, so it is true for every 5.x version
            // except 5.0, whatever the service pack or bitness.
            return (GetOSInfo().Contains("Windows XP")); 
        }

        private static string getOSArchitecture()
        {
            // This reports the operating system, not the process, so a 32-bit process on 64-bit
            // Windows still gets "64-bit".
            if (!Environment.Is64BitOperatingSystem)
            {
                return "32-bit";
            }
            else
            {
                return "64-bit";
            }
        }

        public static Window GetActiveWindow()
        {
            Window window = null;
            if (Application.Current != null && Application.Current.Windows != null)
            {
                // Any focused or active window replaces the current choice, so the last such
                // window in the collection wins. A window titled "Program Manager" or "Desktop" is
                // taken only while nothing has been chosen, and a later active window can still
                // replace it. With no application or no match the result is null.
                foreach (Window wnd in Application.Current.Windows)
                {
                    if (wnd.IsFocused || wnd.IsActive)
                    {
                        window = wnd;
                    }
                    else if (window == null)
                    {
                        if (wnd.Title == "Program Manager" || wnd.Title == "Desktop")
                        {
                            window = wnd;
                        }
                    }
                }
            }
            return window;
        }

        public static Rect GetClientRect(Window containerWindow)
        {
            Point point1 = new Point(0.0, 0.0);
            // ActualWidth and ActualHeight are zero until the window has gone through layout, so a
            // window that has not been shown yields an empty rectangle at the origin.
            Point point2 = new Point(containerWindow.ActualWidth, containerWindow.ActualHeight);

            Rect returnRect = new Rect(point1, point2);

            return returnRect;
        }

        /// <summary>
        /// Used for getting up some children objects to find a designated visual child object, given a starting point object.  Et voila!
        /// 
        ///     Search for an element of a certain type in the visual tree:
        /// 
        ///     Thats helped me when I want to manipulate one part of WPF control's visual template in 
        ///     controls parent Style. It useful when neccessary element doesn't provide a public access to 
        ///     it's visual parent e.g. in TreeViewItem - there is no TreeView property.
        /// </summary>
        /// <param name="startObject"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static DependencyObject GetDependencyObjectFromVisualTree(DependencyObject startObject, Type type)
        {
            //Walk up the element tree to find the desired object type.
            DependencyObject foundedObject = startObject;
            while (foundedObject != null)
            {
                // The start object is tested first, so it is returned itself when it already
                // matches; IsInstanceOfType also accepts subclasses of type.
                if (type.IsInstanceOfType(foundedObject))
                {
                    break;
                }
                // GetParent throws for objects that are neither Visual nor Visual3D, such as
                // content elements inside a document. Reaching the root returns null, which ends
                // the loop and becomes the result.
                foundedObject = VisualTreeHelper.GetParent(foundedObject);
            }
            return foundedObject;
        }
    }
}
