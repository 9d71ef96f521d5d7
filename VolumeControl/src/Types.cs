/*
 * Declares the volume command and channel enums and the delegates for log messages and data-source
 * events. It also holds a process-wide stack of shutdown handlers that runs when the app domain
 * unloads or the process exits. Last, it defines an exception that carries a nested exception
 * beside its inner one and keeps both through serialization and text output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using VectirInterface;

namespace VolumeControl
{
    public enum VolumeCommand
    {
        Increase,
        Decrease,
        Preset,
        Mute,
    }

    public enum VolumeChannel
    {
        Master,
        Wave,
        SwSynth,
        CDPlayer,
        LineIn,
    }
    
    // Delegate declaration.
    public delegate void LogMessageDelegate(string mssg, PluginLogCategory category);
    public delegate void VolumeEventDelegate(DataSourceEventArgs evArgs);
}

namespace ShutdownHandling
{
    using System.Data.Common;

    internal class ShutdownHandlerStack : Stack
    {
        private static readonly object locker = new object();
        /// <summary>
        /// The single instance; the private constructor hooks one exit handler to both DomainUnload
        /// and ProcessExit.
        /// </summary>
        internal static readonly ShutdownHandlerStack Instance = new ShutdownHandlerStack();

        [System.Security.SecuritySafeCritical]
        private ShutdownHandlerStack()
        {
            EventHandler handler = new EventHandler(App_Exit);
            System.AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }


        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
        [System.Security.SecurityCritical]
        private void App_Exit(object sender, EventArgs e)
        {
            // Enumerating a Stack yields the last pushed item first, so handlers run in reverse
            // order of registration. The shared lock keeps RegisterHandler from changing the stack
            // during the loop.
            lock (locker)
                foreach (EventHandler handler in this)
                    handler(sender, e);
        }


        [System.Security.SecuritySafeCritical]
        internal void RegisterHandler(EventHandler handler)
        {
            lock (locker)
            {
                // Prepares the handler for constrained execution before storing it, so it is ready
                // to run at exit.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
        }
    }
}

namespace NestedExceptions
{
    [Serializable]
    class NestedException : az.ChainedExceptionBase
    {
        protected NestedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the value under the same key that GetObjectData writes; the two keys must stay
            // equal.
            SecondaryException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public NestedException(string message, Exception inner, Exception nested) : base(message, inner)
        {
            SecondaryException = nested;
        }

        public Exception SecondaryException
        {
            get;
            set;
        }

        private const string KernelChainFormat = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        public override string ToString()
        {
            string primary = InnerException != null ? InnerException.ToString() : string.Empty;
            string nested = SecondaryException != null ? SecondaryException.ToString() : string.Empty;
            // Writes the type and message, then InnerException as the primary section and
            // SecondaryException as the nested section. A null exception leaves its section empty.
            return string.Format(KernelChainFormat, GetType(), Message ?? string.Empty, primary ?? string.Empty, nested ?? string.Empty);
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", SecondaryException, typeof(Exception));
        }
    }
}
