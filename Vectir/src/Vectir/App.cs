/*
 * Decides at construction whether this process becomes the running instance of the application or
 * hands off to one already running. If the Windows Run entry points at this executable with "
 * -minimized", the flag is removed and a second process is allowed to keep running. Otherwise a
 * second process asks the running one, over remoting through IShowApplication, to show its window,
 * and then shuts down. Only the process that keeps running gets a remoting registration, and
 * OnStartup uses that field to decide whether to open the main window.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using Vectir.Plugins;
using Vectir.Remoting;

namespace Vectir
{
    public partial class App : Application
    {
        /// <summary>
        /// These hold the Win32 system-command message id and its restore code, which are set in
        /// the constructor for use with SendMessage.
        /// </summary>
        public uint WM_SYSCOMMAND;
        public int SC_RESTORE;

        /// <summary>
        /// This is set only in the process that keeps running, and stays null after a hand-off or a
        /// failed start.
        /// </summary>
        private RemotingBootstrap.RemotingRegistration remotingRegistration;

        [DllImport("User32.DLL", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        public App()
            : base()
        {
            WM_SYSCOMMAND = 0x112;
            SC_RESTORE = 0xF120;

            try
            {
                bool restoredOtherInstance = false;
                RegistryKey rkApp = null;

                try
                {
                    rkApp = Registry.CurrentUser.OpenSubKey(
                            @"Software\Microsoft\Windows\CurrentVersion\Run", true);

                    if (rkApp != null)
                    {
                        if (rkApp.GetValue("Vectir") != null)
                        {
                            // This matches only this executable's exact quoted path followed by
                            // -minimized; any other value, including the bare path, leaves
                            // restoredOtherInstance false.
                            if (rkApp.GetValue("Vectir").ToString() == "\"" + System.Windows.Forms.Application.ExecutablePath + "\" -minimized")
                            {
                                restoredOtherInstance = true;
                                // Because the flag is removed, later launches from this entry are
                                // no longer treated as a restore, so a second copy started that
                                // way hands off.
                                rkApp.SetValue("Vectir", "\"" + System.Windows.Forms.Application.ExecutablePath + "\"");

                                Thread.Sleep(3000);
                            }
                        }

                        rkApp.Close();
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (rkApp != null)
                    {
                        rkApp.Close();
                    }
                }

                bool allowThisInstanceToLive = true;

                // The processes counted share this process's name and include this one, so a
                // length above one means another copy is running.
                Process[] runningProcesses = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);

                if (runningProcesses.Length > 1)
                {
                    if (restoredOtherInstance == false) { allowThisInstanceToLive = false; }
                }

                if (allowThisInstanceToLive)
                {
                    remotingRegistration = new RemotingBootstrap.RemotingRegistration();
                    RemotingBootstrap.SetHostedApp(this);
                }
                else
                {
                    using (RemotingBootstrap.RemotingClient remotingClient = new RemotingBootstrap.RemotingClient())
                    {
                        IShowApplication client = remotingClient.GetRemoteObject<IShowApplication>();

                        client.ShowApp();

                        // Shutdown is requested from the constructor, before OnStartup runs, and
                        // remotingRegistration stays null, so no window opens.
                        Shutdown();
                    }
                }
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();

                Exception toLog = ex;

                // Each exception in the InnerException chain gives one line, such as
                // "System.IO.IOException - (message)", and only the outermost stack trace is
                // added.
                while (toLog != null)
                {
                    sb.AppendFormat("{0} - ({1})\r\n", toLog.GetType().FullName, toLog.Message);

                    toLog = toLog.InnerException;
                }

                sb.AppendFormat("Stack: {0}", ex.StackTrace);

                MessageBox.Show(sb.ToString(), "Vectir Error");

                Shutdown();
            }
        }

        /// <summary>
        /// Shows the main window, unless another instance runs (its window was shown instead) or the
        /// start failed: then this instance ends.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            if (remotingRegistration == null)
            {
                return;
            }

            new MainWindow().Show();
        }

        public void ShowApp()
        {
            Vectir.MainWindow.ShowApp();
        }

        public void ProcessArgs(string[] args, bool maximized)
        {
        }

        public interface IShowApplication
        {
            void ShowApp();
        }
    }
}
