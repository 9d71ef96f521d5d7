/*
 * Holds the state of a license provider and declares the Win32 calls it can reach. Instance fields
 * hold five seed words and a state word. Static fields are shared by every instance in the process
 * and hold caches, load and validation flags, raw license and signature bytes, and the license
 * text fields. The native calls cover opening, sizing, reading, writing and closing files, looking
 * up the module path, ending the current process, enabling a window and reading adapter
 * information.
 */
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing
{
    [DesignTimeVisible(false)]
    internal partial class ActivationLicenseProvider : LicenseProvider
    {
        private const double RandomScale31 = 4.656612873077393E-10;
        private const double RandomScale32 = 2.32830643653869629E-10;
        /// <summary>
        /// The seed words are instance fields, so each provider object carries its own copy, unlike
        /// the static state declared below.
        /// </summary>
        private uint seedA;
        private uint seedB;
        private uint seedC;
        private uint seedD;
        private uint seedE;
        private uint licenseState;
        internal static object LockObject;
        internal static object SyncObject;
        private static SortedList licenseCache;
        private static SortedList keyCache;
        private static bool isValidated;
        private static bool isLoaded;
        private const uint InitialSeedY = 842502087;
        private const uint InitialSeedZ = 3579807591;
        private const uint InitialSeedW = 273326509;
        /// <summary>
        /// These are Win32 CreateFile arguments: the Generic values go in desiredAccess and can be
        /// combined with bitwise OR, the FileShare values go in shareMode, and the last four go in
        /// creationDisposition.
        /// </summary>
        private const uint GenericWrite = 1073741824;
        private const uint GenericRead = 2147483648;
        private const uint FileShareRead = 1;
        private const uint FileShareWrite = 2;
        private const uint CreateNew = 1;
        private const uint CreateAlways = 2;
        private const uint OpenExisting = 3;
        private const uint OpenAlways = 4;
        internal static byte[] LicenseData1;
        internal static byte[] LicenseData2;
        internal static byte[] SignatureData;
        internal static string LicenseKey;
        private static string machineName;
        internal static string ProductName;
        internal static string ProductVersion;
        private static string licenseText;
        private static bool isTrialExpired;
        /// <summary>
        /// Each license text field is paired with its own has flag, so code that sets one should
        /// set the other to keep them in step.
        /// </summary>
        private static string trialStatus;
        private static bool hasTrialStatus;
        private static string userName;
        private static bool hasUserName;
        private static string companyName;
        private static bool hasCompanyName;
        private static string serialNumber;
        private static bool hasSerialNumber;
        private static string expiryDate;
        private static bool hasExpiryDate;
        private static string activationCode;
        private static bool hasActivationCode;

        /// <summary>
        /// Returns true when the window was disabled before the call, not whether the change
        /// succeeded.
        /// </summary>
        [DllImport("User32.DLL", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(nint hWnd, bool enable);

        /// <summary>
        /// Copies at most size characters into fileName, so size must not exceed the builder's
        /// capacity. Returns the count copied, or 0 on failure, with the error readable through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
        public static extern uint GetModuleFileName([In] nint module, [Out] StringBuilder fileName, [In][MarshalAs(UnmanagedType.U4)] int size);

        /// <summary>
        /// Given the pseudo-handle from GetCurrentProcess, this ends the process at once with
        /// exitCode, and finally blocks do not run.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(nint process, int exitCode);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern nint GetCurrentProcess();

        /// <summary>
        /// These calls take uint handles, matching the first CreateFile overload, so a handle from
        /// the nint overload must be converted before use with them.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetFileSize", SetLastError = true)]
        private static extern uint GetFileSize(uint file, nint fileSizeHigh);

        [DllImport("kernel32", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern uint ReadFile(uint file, byte[] buffer, uint bytesToRead, ref uint bytesRead, nint overlapped);

        [DllImport("kernel32", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern uint CreateFile(string fileName, uint desiredAccess, uint shareMode, nint securityAttributes, uint creationDisposition, uint flagsAndAttributes, nint templateFile);

        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern nint CreateFile(string fileName, uint desiredAccess, int shareMode, nint securityAttributes, int creationDisposition, int flagsAndAttributes, nint templateFile);

        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(uint file, byte[] buffer, uint bytesToWrite, ref uint bytesWritten, nint overlapped);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(uint handle);

        /// <summary>
        /// bufferLength is read and written: when the buffer is too small the call fails and writes
        /// back the size it needs, so a second call with a buffer of that size follows.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo([In] nint adapterInfo, [In][Out] ref long bufferLength);
    }
}
