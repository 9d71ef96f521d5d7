/*
 * Static helpers for other processes and their windows, built on System.Diagnostics.Process and
 * Win32 calls made through Pinvoke. Processes are found by name; GetProcess prefers one that owns
 * a main window, and GetWindowHandle reads that handle. GetRootWindowsOfProcess lists top-level
 * windows through GetChildWindows, whose native callback EnumWindow fills a managed list, then
 * filters by process id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Vectir.ControlLib.Utility
{
    public static class ApplicationHelpers
    {
        public static bool IsAdminUser()
        {
            // True only when the current user's Shell Folders AppData value is exactly the literal
            // below; a missing key or value, or any registry exception, leaves it false.
            bool isAdmin = false;
            RegistryKey regKey = null;

            try
            {
                regKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders");
                if (regKey != null)
                {
                    object value = regKey.GetValue("AppData");
                    if (value != null)
                    {
                        isAdmin = value as string == @"%USERPROFILE%\Application Data";
                        regKey.Close();
                    }
                }
            }
            catch (Exception)
            {
                // Unable to access registry
            }
            finally
            {
                if (regKey != null)
                    regKey.Close();     
            }

            return isAdmin;
        }
        
        public static bool IsApplicationRunning(string processName)
        {
            try
            {
                Process[] processList = Process.GetProcessesByName(processName);
                // Any match counts, so several instances still give true;
                // InvalidOperationException from the lookup reads as not running.
                return (processList.Length > 0);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
        
        public static Process LaunchApplication(string exePath)
        {
            return Process.Start(exePath);
        }

        public static bool CloseApplication(string processName)
        {
            // Sends the close system command to each named process's main window; with no matching
            // process the result stays true, and only InvalidOperationException makes it false.
            bool shutDownComplete = true;
            try
            {
                Process[] processList = Process.GetProcessesByName(processName);

                foreach (Process process in processList)
                {
                    // Send the close message
                    IntPtr handle = process.MainWindowHandle;

                    Pinvoke.SendMessage((int)handle, Pinvoke.WM_SYSCOMMAND, Pinvoke.SC_CLOSE, 0);

                    shutDownComplete = true;
                }
            }
            catch (InvalidOperationException)
            {
                shutDownComplete = false;
            }

            return shutDownComplete;
        }

        /// <summary>
        /// Zero when no process is found; it can also be zero when GetProcess fell back to a
        /// process without a window.
        /// </summary>
        public static IntPtr GetWindowHandle(string processName)
        {
            IntPtr hwnd = IntPtr.Zero;
            Process process = GetProcess(processName);
            if (process != null)
                hwnd = process.MainWindowHandle;
            return hwnd;
        }

        public static Process GetProcess(string processName)
        {
            Process process = null;
            try
            {
                Process[] procList = Process.GetProcessesByName(processName);
                // Takes the first process with a non-zero main window handle, else the first in
                // the list, else null.
                for (int i = 0; i < procList.Count(); i++)
                {
                    if (procList[i].MainWindowHandle != IntPtr.Zero)
                    {
                        process = procList[i];
                        break;
                    }
                }
                
                if (process == null && procList.Count() > 0)
                    process = procList[0];
            }
            catch (InvalidOperationException)
            {
            }

            return process;
        }

        private delegate void FileOpenHandler(string fileName);
        
        public static void OpenFile(string filePath)
        {
            FileOpenHandler OpenFileInvoker = new
                    FileOpenHandler(InvokeOpenFile);
            // BeginInvoke runs InvokeOpenFile on a thread-pool thread and returns at once with no
            // callback, so the caller never learns whether the file opened.
            OpenFileInvoker.BeginInvoke(filePath, null, null);
        }

        private static void InvokeOpenFile(string fileName)
        {
            // A null name is ignored and any exception from Process.Start is swallowed on this
            // background thread.
            if (fileName != null)
            {
                try
                {
                    System.Diagnostics.Process.Start(fileName);
                }
                catch (Exception)
                {
                }
            }
        }

        public static List<IntPtr> GetRootWindowsOfProcess(int pid)
        {
            // A zero parent makes EnumChildWindows list top-level windows.
            List<IntPtr> rootWindows = GetChildWindows(IntPtr.Zero);
            List<IntPtr> dsProcRootWindows = new List<IntPtr>();
            foreach (IntPtr hWnd in rootWindows)
            {
                uint lpdwProcessId;
                Pinvoke.GetWindowThreadProcessId(hWnd, out lpdwProcessId);
                if (lpdwProcessId == pid)
                    dsProcRootWindows.Add(hWnd);
            }
            return dsProcRootWindows;
        }

        public static List<IntPtr> GetChildWindows(IntPtr parent)
        {
            List<IntPtr> result = new List<IntPtr>();
            // The GCHandle lets EnumWindow recover this list from the pointer argument; it is
            // freed in finally even if enumeration throws.
            GCHandle listHandle = GCHandle.Alloc(result);
            try
            {
                Pinvoke.Win32Callback childProc = new Pinvoke.Win32Callback(EnumWindow);
                Pinvoke.EnumChildWindows(parent, childProc, GCHandle.ToIntPtr(listHandle));
            }
            finally
            {
                if (listHandle.IsAllocated)
                    listHandle.Free();
            }
            return result;
        }

        private static bool EnumWindow(IntPtr handle, IntPtr pointer)
        {
            GCHandle gch = GCHandle.FromIntPtr(pointer);
            List<IntPtr> list = gch.Target as List<IntPtr>;
            if (list == null)
            {
                throw new InvalidCastException("GCHandle Target could not be cast as List<IntPtr>");
            }
            list.Add(handle);
            // Returning true keeps enumeration going through every window.
            return true;
        }

        public static string GetWindowTitle(IntPtr hwnd)
        {
            // Titles longer than the 256-character buffer come back cut short.
            StringBuilder sb = new StringBuilder(256);
            Pinvoke.GetWindowText(hwnd, sb, 256);
            return sb.ToString();
        }

        public static string GetWindowClassName(IntPtr hwnd)
        {
            StringBuilder sb = new StringBuilder(256);
            Pinvoke.GetClassName(hwnd, sb, 256);
            return sb.ToString();
        }

        public static bool FastByteArrayCompare(byte[] b1, byte[] b2)
        {
            // Lengths are compared first, so memcmp runs only on equal sizes; two empty arrays
            // compare equal.
            return (b1.Length == b2.Length) && Pinvoke.memcmp(b1, b2, b1.Length) == 0;
        }
    }
}
