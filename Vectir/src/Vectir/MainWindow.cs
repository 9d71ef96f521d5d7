/*
 * Provides the main window's support code. Registry helpers under the current user's key record
 * the app state and a first-install flag. Static helpers expose the entry assembly version and a
 * fixed release type, and ShowApp queues a restore-and-activate request onto the UI dispatcher.
 * The dispatcher exception handler reads the startupProgress, shutdownProgress and SetOwnerDebug
 * fields to build an error dialog and a report string, then closes the window and marks the
 * exception handled. ReportError builds a similar string on a background delegate call, and
 * GetOSInfo maps the OS version to a descriptive string. Every method is marked NoInlining, so the
 * JIT keeps each one as a separate call frame.
 */
using System;
using System.Windows; 
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Diagnostics;
using Microsoft.Win32;
using Vectir;
using Vectir.ControlLib;
using Vectir.VersionCheck;
using Vectir.ControlLib.Controls;
using System.Reflection;
using System.Runtime.Remoting;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using VectirSplash;
using System.Xml;
using Vectir.Core;
using System.Windows.Shell;

namespace Vectir
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : VectirWindow
    {
        /// <summary>
        /// Builds an image from a path made by joining StringTable.VectirBasePath,
        /// StringTable.ControlLibBasePath and the given name, with no separator added between them.
        /// The Uri constructor used here needs an absolute URI, so a joined string that is not one
        /// throws, and the exception reaches the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BitmapImage GetToolbarImage(string e)
        {
            BitmapImage bufferImage = new BitmapImage();
            // UriSource only takes effect when it is set between BeginInit and EndInit;
            // BitmapImage rejects changes made outside that pair.
            bufferImage.BeginInit();
            bufferImage.UriSource = new Uri(StringTable.VectirBasePath +
            StringTable.ControlLibBasePath + e);
            bufferImage.EndInit();
            return bufferImage;
        }

        /// <summary>
        /// Stores the state as its decimal text under the app's key in HKEY_CURRENT_USER, so 3
        /// becomes "3", and creates the key when it does not exist yet. Any registry failure is
        /// swallowed, so the caller gets no sign that the write did not happen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteRegAppState(int appState)
        {
            RegistryKey regKey = null;
            try
            {
                regKey = Registry.CurrentUser.OpenSubKey(StringTable.RegKeyPath, true);
                // OpenSubKey returns null rather than throwing when the key is absent, which is
                // the first-run case handled here by creating it.
                if (regKey == null)
                    regKey = Registry.CurrentUser.CreateSubKey(StringTable.RegKeyPath,
                        RegistryKeyPermissionCheck.ReadWriteSubTree);

                regKey.SetValue(StringTable.RegAppState, appState.ToString());

                regKey.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after the Close inside the try as well, so the handle is released even when
                // SetValue throws.
                if (regKey != null)
                    regKey.Close();
            }
        }

        /// <summary>
        /// Returns true only when the key exists and its first-install value equals the "yes"
        /// string. A missing key, any other value or a read error all give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsFirstInstall()
        {
            bool ret = false;

            RegistryKey regKey = null;

            try
            {
                regKey = Registry.CurrentUser.OpenSubKey(StringTable.RegKeyPath);
                if (regKey != null)
                {
                    // When the value name does not exist, GetValue returns null, so ToString
                    // throws here and the catch leaves ret at false.
                    String str = regKey.GetValue(StringTable.RegFirstInstall).ToString();
                    if (str.Equals(StringTable.RegFirstInstallYes))
                        ret = true;
                    else
                        ret = false;
                    regKey.Close();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (regKey != null)
                    regKey.Close();
            }

            return ret;
        }

        /// <summary>
        /// Marks first install as done by writing the "no" string, so later IsFirstInstall calls
        /// return false. The key is created if missing, and errors are swallowed as in
        /// WriteRegAppState.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearFirstInstall()
        {
            RegistryKey regKey = null;

            try
            {
                regKey = Registry.CurrentUser.OpenSubKey(StringTable.RegKeyPath, true);
                if (regKey == null)
                    regKey = Registry.CurrentUser.CreateSubKey(StringTable.RegKeyPath,
                        RegistryKeyPermissionCheck.ReadWriteSubTree);

                regKey.SetValue(StringTable.RegFirstInstall, StringTable.RegFirstInstallNo);

                regKey.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (regKey != null)
                    regKey.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Version GetVectirVersion()
        {
            // Reads the version of the entry assembly, which is the executable that started the
            // process and not necessarily the assembly holding this class.
            return Assembly.GetEntryAssembly().GetName().Version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReleaseType GetReleaseType()
        {
            // Fixed value: every call reports a GA release.
            return ReleaseType.GA;
        }

        /// <summary>
        /// Can be called from a non-UI thread, because the work is queued on the application
        /// dispatcher and runs later on the UI thread. The call returns before the window is shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowApp()
        {
            ShowAppCallback dh = new ShowAppCallback(ShowAppFromUIThread);

            App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, dh);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowAppFromUIThread()
        {
            // if the window is NULL, it means that we are being shutdown
            // return immediately in this case
            if (windowRef == null)
                return;

            // Restoring happens only for a minimized window that is not active. A normal or
            // maximized window skips straight to Activate.
            if (windowRef.WindowState == WindowState.Minimized)
            {
                if (!windowRef.IsActive)
                {
                    // Set before the owner change; the unhandled exception handler appends
                    // SetOwnerDebug to its report string.
                    SetOwnerDebug = 9;

                    try
                    {
                        // Assigning Owner can throw, so a failure here is only traced and the
                        // restore continues.
                        windowRef.Owner = null;
                    }
                    catch (Exception)
                    {
                        Trace.WriteLine(StringTable.ReferenceToWindowStateFailed);
                    }

                    // toggling the state from minimized to normal
                    // will cause the window to be restored
                    windowRef.WindowState = WindowState.Normal;
                }
            }

            // this call is still required, because the app might not
            // be in the front, even if we are resetting the windowstate
            // to normal from minimized
            windowRef.Activate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Checks two levels down, so only a FatalApplicationException that is the inner
            // exception of the inner exception triggers the kill. One thrown directly, or only one
            // level deep, falls through to the dialog.
            Exception innerException = e.Exception.InnerException;

            if (innerException != null && innerException.InnerException != null &&
                innerException.InnerException.GetType() == typeof(FatalApplicationException))
            {
                Process currentProcess = Process.GetCurrentProcess();
                // Kill ends the process at once, so no dialog, report or Close happens in this
                // case.
                currentProcess.Kill();
            }

            // Closes the splash first so the error box is not hidden behind it.
            if (splash != null)
                splash.Close();

            string details = "Error Message: " + e.Exception.Message;

            string[] args1 = new string[5];

            args1[0] = "OnStartup: ";

            args1[1] = startupProgress.ToString();

            args1[2] = "Shutdown progress: ";

            args1[3] = shutdownProgress.ToString();

            args1[4] = StringTable.NewlineCharacter;

            // Joins into text such as "OnStartup: 12Shutdown progress: 0" followed by the newline
            // string, with no space between a number and the next label.
            string progress = String.Concat(args1);

            if (e.Exception.InnerException != null)
            {
                details = details + "\nInner Exception" + e.Exception.InnerException.Message;
            }

            if (e.Exception.StackTrace != null)
            {
                details = details + StringTable.StackTraceLabel + e.Exception.StackTrace;
            }

            string header = "Progress: ";

            // Below 20, the box offers OK and Cancel, and OK sets rebootRequest. At 20 or above
            // only OK is offered, and rebootRequest is left as it was.
            if (startupProgress < 20)
            {
                details += StringTable.ErrorReportPrompt;

                if (MessageBox.Show(header + progress + StringTable.ErrorDetailsSeparator + details,
                    StringTable.AppName, MessageBoxButton.OKCancel, MessageBoxImage.Hand) == MessageBoxResult.OK)
                {
                    rebootRequest = true;
                }
            }
            else
            {
                MessageBox.Show(header + progress + StringTable.ErrorDetailsSeparator + details,
                    StringTable.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            try
            {
                string message = e.Exception.Message;

                if (message == null)
                    message = "";

                // The message is percent-encoded before joining; for example, a space becomes %20.
                message = Uri.EscapeDataString(message);

                if (e.Exception.StackTrace != null)
                {
                    message = message + StringTable.FormatLineBreak;

                    int index = e.Exception.StackTrace.IndexOf(StringTable.StackTraceCutMarker);

                    // Only the part of the stack trace before the cut marker is added. If the
                    // marker is missing (-1) or sits at index 0, no stack text is appended.
                    if (index > 0)
                        message = message + Uri.EscapeDataString(e.Exception.StackTrace.Substring(0, index));
                }

                string[] emailarg = new string[9];

                emailarg[0] = StringTable.VectirVersion;
                emailarg[1] = GetVectirVersion().ToString();
                emailarg[2] = StringTable.FormatUriFeedBack;
                emailarg[3] = Environment.NewLine;
                emailarg[4] = StringTable.FormatUriFormat;
                emailarg[5] = SetOwnerDebug.ToString();
                emailarg[6] = StringTable.FormatEqual;
                emailarg[7] = message;
                emailarg[8] = StringTable.FormatLink;

                // The nine pieces join in this order: version label, version, feedback text,
                // newline, format text, SetOwnerDebug value, equals text, escaped message and link
                // text.
                string xml = String.Concat(emailarg);

                using (XmlTextReader overflow = new XmlTextReader(xml))
                {
                    // DTD processing is turned off before MoveToContent reads anything. Any
                    // exception from building or reading the string ends in the empty catch below.
                    overflow.DtdProcessing = DtdProcessing.Ignore;

                    overflow.MoveToContent();
                }
            }
            catch (Exception)
            {
                // No logger yet to report this exception
            }

            // The window is closed after the dialog. Handled is then set so the dispatcher does
            // not treat the exception as unhandled and skips its default crash path.
            Close();

            e.Handled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReportError(string msg)
        {
            // Returns at once, because the delegate's BeginInvoke runs ReportErrorMethod on a
            // thread-pool thread. Callers are not blocked while the report string is built.
            ReportErrorDelegate rh = new ReportErrorDelegate(ReportErrorMethod);

            rh.BeginInvoke(msg, null, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ReportErrorMethod(string msg)
        {
            string xml;

            try
            {
                // Joins the newline string, the version, the newline string again,
                // Environment.NewLine, the caller's message and the machine info string. A null
                // msg adds nothing, because String.Concat treats null as empty.
                string[] errorReportParts = new string[6];
                errorReportParts[0] = StringTable.NewlineCharacter;
                errorReportParts[1] = GetVectirVersion().ToString();
                errorReportParts[2] = StringTable.NewlineCharacter;
                errorReportParts[3] = Environment.NewLine;
                errorReportParts[4] = msg;
                errorReportParts[5] = StringTable.ErrorReportMachineInfo;

                xml = String.Concat(errorReportParts);

                using (XmlTextReader overflow = new XmlTextReader(xml))
                {
                    overflow.DtdProcessing = DtdProcessing.Ignore;

                    overflow.MoveToContent();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns an empty string for any platform or version not listed, such as NT major version
        /// 10. Only a recognised version gets the prefix, service pack and processor count added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetOSInfo()
        {
            OperatingSystem os = Environment.OSVersion;

            Version ver = os.Version;

            string OsInfo = "";

            switch (os.Platform)
            {
                // Windows 95, 98 etc
                case PlatformID.Win32Windows:
                    {
                        // The 9x family is told apart by its minor number of 0, 10 or 90. Any
                        // other minor leaves OsInfo empty.
                        switch (ver.Minor)
                        {
                            case 0:
                                {
                                    OsInfo = StringTable.OsInfoBasic95;
                                    break;
                                }

                            case 10:
                                {
                                    // Only the low 16 bits of the build are compared, so higher
                                    // bits in the reported build do not affect the match.
                                    if ((ver.Build & 0xFFFF) == 2222)
                                        OsInfo = StringTable.OsInfoBasic98Se;
                                    else
                                        OsInfo = StringTable.OsInfoBasic98;
                                    break;
                                }

                            case 90:
                                {
                                    OsInfo = StringTable.OsInfoBasicMe;
                                    break;
                                }
                        } // inner switch
                    }
                    break;

                // Windows NT/2K/XP etc
                case PlatformID.Win32NT:
                    {
                        switch (ver.Major)
                        {
                            case 3:
                                {
                                    OsInfo = StringTable.OsInfoBasicNt351;
                                    break;
                                }

                            case 4:
                                {
                                    OsInfo = StringTable.OsInfoBasicNt40;
                                    break;
                                }

                            case 5:
                                {
                                    // Minor 0 picks the 2000 string and any other minor picks the
                                    // XP string, so 5.2 also reports XP.
                                    if (ver.Minor == 0)
                                        OsInfo = StringTable.OsInfoBasicWin2K;
                                    else
                                        OsInfo = StringTable.OsInfoBasicWinXp;
                                }
                                break;

                            case 6:
                                {
                                    // Major 6 is split the same way: 6.0 gives the Vista string,
                                    // while 6.1, 6.2 or 6.3 all give the Windows 7 string.
                                    if (ver.Minor == 0)
                                        OsInfo = StringTable.OsInfoBasicVista;
                                    else
                                        OsInfo = StringTable.OsInfoBasicWin7;
                                }
                                break;
                        } // inner switch
                    }
                    break;
            } // outer switch

            // Traced case: NT 6.1 with "Service Pack 1" gives the prefix, the Win7 text, the SP
            // label and "Service Pack 1". Then come the version label, the processor count (for
            // example 8) and the process-file text.
            if (OsInfo != "")
            {
                OsInfo = StringTable.OsInfoPrefix + OsInfo;

                if (os.ServicePack != "")
                {
                    OsInfo = OsInfo + StringTable.OsInfoBasicSp + os.ServicePack;
                }

                string[] osinfo = new string[4];
                osinfo[0] = OsInfo;
                osinfo[1] = StringTable.OsInfoVersion;

                int div = Environment.ProcessorCount;

                osinfo[2] = div.ToString();

                osinfo[3] = StringTable.OsInfoProcessFile;

                OsInfo = String.Concat(osinfo);
            }

            return OsInfo;
        }
    }
}
