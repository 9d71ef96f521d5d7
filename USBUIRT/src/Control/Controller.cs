/*
 * One open USB-UIRT, driven through the device's driver library uuirtdrv.dll. Opening reads the
 * firmware information once; the LED settings are read from and written to the device's config.
 * Transmits and learns run on thread-pool threads and report through TransmitCompleted and
 * LearnCompleted; codes the device receives arrive through Received on the driver's thread.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace USBUIRT.Control
{
    public class Controller : IDisposable
    {
        public delegate void ReceivedEventHandler(object sender, ReceivedEventArgs e);
        public delegate void TransmitCompletedEventHandler(object sender, TransmitCompletedEventArgs e);
        public delegate void LearnCompletedEventHandler(object sender, LearnCompletedEventArgs e);

        public event ReceivedEventHandler Received;
        public event TransmitCompletedEventHandler TransmitCompleted;
        public event LearnCompletedEventHandler LearnCompleted;

        // config bits of the device
        private const uint LedRx = 0x01;
        private const uint LedTx = 0x02;

        // the driver writes a learned code into a buffer of the caller's
        private const int LearnBufferSize = 4096;

        private static readonly IntPtr InvalidHandle = new IntPtr(-1);

        private static ErrorCodes lastErrorCode = ErrorCodes.None;

        private IntPtr handle = InvalidHandle;
        private UUINFO info;

        // kept in a field so the collector leaves it alone while the driver holds it
        private UUCALLBACKPROC receiveCallback;

        private readonly object transmitLock = new object();
        private readonly object learnLock = new object();

        // the abort flag the running learn polls; zero when no learn runs
        private IntPtr learnAbort = IntPtr.Zero;

        /// <summary>
        /// Opens the first USB-UIRT. Throws when the driver can't open it or read its information;
        /// LastErrorCode then tells why.
        /// </summary>
        public Controller()
        {
            try
            {
                handle = UUIRTOpen();
                if (handle == InvalidHandle)
                {
                    throw DriverError("open the USB-UIRT");
                }

                if (!UUIRTGetUUIRTInfo(handle, out info))
                {
                    Exception error = DriverError("read the USB-UIRT's information");
                    UUIRTClose(handle);
                    handle = InvalidHandle;
                    throw error;
                }
            }
            catch (DllNotFoundException)
            {
                lastErrorCode = ErrorCodes.DrvNotFound;
                throw;
            }

            receiveCallback = new UUCALLBACKPROC(OnReceive);
            UUIRTSetReceiveCallback(handle, receiveCallback, IntPtr.Zero);
        }

        /// <summary>
        /// True when the driver library can be loaded.
        /// </summary>
        public static bool CheckDriver
        {
            get
            {
                try
                {
                    uint apiVersion;
                    return UUIRTGetDrvInfo(out apiVersion);
                }
                catch (DllNotFoundException)
                {
                    lastErrorCode = ErrorCodes.DrvNotFound;
                    return false;
                }
            }
        }

        /// <summary>
        /// Why the last driver check or open failed.
        /// </summary>
        public static ErrorCodes LastErrorCode
        {
            get
            {
                return lastErrorCode;
            }
        }

        /// <summary>
        /// True while the device is open and answers.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                uint config;
                return handle != InvalidHandle && UUIRTGetUUIRTConfig(handle, out config);
            }
        }

        public uint ProtocolVersion
        {
            get
            {
                return info.protVersion;
            }
        }

        public uint FirmwareVersion
        {
            get
            {
                return info.fwVersion;
            }
        }

        public DateTime FirmwareDate
        {
            get
            {
                return new DateTime(2000 + info.fwDateYear, info.fwDateMonth, info.fwDateDay);
            }
        }

        public bool BlinkOnTransmit
        {
            get
            {
                return (Config & LedTx) != 0;
            }
            set
            {
                Config = value ? (Config | LedTx) : (Config & ~LedTx);
            }
        }

        public bool BlinkOnReceive
        {
            get
            {
                return (Config & LedRx) != 0;
            }
            set
            {
                Config = value ? (Config | LedRx) : (Config & ~LedRx);
            }
        }

        private uint Config
        {
            get
            {
                uint config;
                UUIRTGetUUIRTConfig(handle, out config);
                return config;
            }
            set
            {
                UUIRTSetUUIRTConfig(handle, value);
            }
        }

        /// <summary>
        /// Sends a code repeatCount times on a thread-pool thread, one transmit at a time, then
        /// raises TransmitCompleted with the error, if any, and userState.
        /// </summary>
        public void TransmitAsync(string code, CodeFormat format, int repeatCount, TimeSpan inactivityWait, object userState)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                Exception error = null;
                lock (transmitLock)
                {
                    if (!UUIRTTransmitIR(handle, code, (int)format, repeatCount, (int)inactivityWait.TotalMilliseconds, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero))
                    {
                        error = DriverError("send the IR code");
                    }
                }

                TransmitCompletedEventHandler handler = TransmitCompleted;
                if (handler != null)
                {
                    handler(this, new TransmitCompletedEventArgs(error, userState));
                }
            });
        }

        /// <summary>
        /// Waits on a thread-pool thread for the device to learn a code, until LearnAsyncCancel,
        /// then raises LearnCompleted.
        /// </summary>
        public void LearnAsync(CodeFormat format, LearnCodeModifier modifier, object userState)
        {
            IntPtr abort = Marshal.AllocHGlobal(sizeof(int));
            Marshal.WriteInt32(abort, 0);
            lock (learnLock)
            {
                learnAbort = abort;
            }

            ThreadPool.QueueUserWorkItem(delegate
            {
                StringBuilder code = new StringBuilder(LearnBufferSize);
                bool learned = UUIRTLearnIR(handle, (int)format | (int)modifier, code, IntPtr.Zero, IntPtr.Zero, abort, 0, IntPtr.Zero, IntPtr.Zero);
                string error = learned ? null : DriverError("learn the IR code").Message;

                bool cancelled;
                lock (learnLock)
                {
                    cancelled = !learned && Marshal.ReadInt32(abort) != 0;
                    if (learnAbort == abort)
                    {
                        learnAbort = IntPtr.Zero;
                    }
                    Marshal.FreeHGlobal(abort);
                }

                LearnCompletedEventHandler handler = LearnCompleted;
                if (handler != null)
                {
                    handler(this, new LearnCompletedEventArgs(learned ? code.ToString() : null, cancelled, cancelled ? null : error, userState));
                }
            });
        }

        /// <summary>
        /// Stops the running learn, if any; it completes as cancelled.
        /// </summary>
        public void LearnAsyncCancel()
        {
            lock (learnLock)
            {
                if (learnAbort != IntPtr.Zero)
                {
                    Marshal.WriteInt32(learnAbort, 1);
                }
            }
        }

        /// <summary>
        /// Closes the device if it was left open, so the driver calls back no more.
        /// </summary>
        ~Controller()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (handle != InvalidHandle)
            {
                LearnAsyncCancel();
                UUIRTSetReceiveCallback(handle, null, IntPtr.Zero);
                UUIRTClose(handle);
                handle = InvalidHandle;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Runs on the driver's thread for each code the device receives.
        /// </summary>
        private void OnReceive(IntPtr irEventStr, IntPtr userData)
        {
            ReceivedEventHandler handler = Received;
            if (handler != null)
            {
                handler(this, new ReceivedEventArgs(Marshal.PtrToStringAnsi(irEventStr)));
            }
        }

        /// <summary>
        /// Takes the driver's error of the call just made into LastErrorCode and an exception.
        /// </summary>
        private static Exception DriverError(string action)
        {
            int code = Marshal.GetLastWin32Error();
            lastErrorCode = (ErrorCodes)code;
            return new IOException("Unable to " + action + " (driver error 0x" + code.ToString("X") + ")");
        }

        #region "Driver"

        private const string Driver = "uuirtdrv.dll";

        [StructLayout(LayoutKind.Sequential)]
        private struct UUINFO
        {
            public uint fwVersion;
            public uint protVersion;
            public byte fwDateDay;
            public byte fwDateMonth;
            public byte fwDateYear;
        }

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void UUCALLBACKPROC(IntPtr irEventStr, IntPtr userData);

        [DllImport(Driver, CallingConvention = CallingConvention.StdCall)]
        private static extern bool UUIRTGetDrvInfo(out uint apiVersion);

        [DllImport(Driver, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern IntPtr UUIRTOpen();

        [DllImport(Driver, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern bool UUIRTClose(IntPtr hHandle);

        [DllImport(Driver, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern bool UUIRTGetUUIRTInfo(IntPtr hHandle, out UUINFO puuInfo);

        [DllImport(Driver, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern bool UUIRTGetUUIRTConfig(IntPtr hHandle, out uint puConfig);

        [DllImport(Driver, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern bool UUIRTSetUUIRTConfig(IntPtr hHandle, uint uConfig);

        [DllImport(Driver, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern bool UUIRTSetReceiveCallback(IntPtr hHandle, UUCALLBACKPROC receiveProc, IntPtr userData);

        [DllImport(Driver, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern bool UUIRTTransmitIR(IntPtr hHandle, string irCode, int codeFormat, int repeatCount, int inactivityWaitTime, IntPtr hEvent, IntPtr reserved0, IntPtr reserved1);

        [DllImport(Driver, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern bool UUIRTLearnIR(IntPtr hHandle, int codeFormat, StringBuilder irCode, IntPtr progressProc, IntPtr userData, IntPtr pAbort, uint param1, IntPtr reserved0, IntPtr reserved1);

        #endregion
    }
}
