/*
 * A plain mutable record that pairs a window's title and owning process name with its native
 * handle, filled by the constructor and changeable afterward through the property setters.
 */
using System;

namespace Keyboard
{
    /// <summary>
    /// This class stores information of Windows including Name, Processname and Handle
    /// </summary>
    public class TargetWindow
    {
        /// <summary>
        /// Constructor to initialize all the member variables
        /// </summary>
        /// <param name="windowName">Name of Window</param>
        /// <param name="processName">Name of Process</param>
        /// <param name="handle">Handle of Window</param>
        public TargetWindow(string windowName, string processName, IntPtr handle)
        {
            // Values are stored exactly as passed, with no checks, so null names or IntPtr.Zero
            // are kept and come back unchanged through the properties.
            this.mWindowName = windowName;
            this.mProcessName = processName;
            this.mHandle = handle;
        }

        string mWindowName;
        /// <summary>
        /// Gets or sets the Window Name.
        /// </summary>
        public string WindowName
        {
            get { return mWindowName; }
            set { mWindowName = value; }
        }

        string mProcessName;
        /// <summary>
        /// Gets or sets the Process Name
        /// </summary>
        public string ProcessName
        {
            get { return mProcessName; }
            set { mProcessName = value; }
        }

        /// <summary>
        /// Nothing here confirms that the handle still refers to an open window; it is only the
        /// value last assigned.
        /// </summary>
        IntPtr mHandle;
        /// <summary>
        /// Gets or sets the Window Handle
        /// </summary>
        public IntPtr Handle
        {
            get { return mHandle; }
            set { mHandle = value; }
        }

    }
}
