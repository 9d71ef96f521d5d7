/*
 * Stand-in for the Bluetooth serial link between the PC and a phone: a pseudo-terminal pair made by
 * socat, each end a link at the path given. The plug-in opens one end as its port, the Phone the other.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace BTPhone
{
    public class PortPair : IDisposable
    {
        private Process socat;

        public PortPair(string pcPort, string phonePort)
        {
            socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + pcPort + " pty,raw,echo=0,link=" + phonePort) { UseShellExecute = false });
            for (int wait = 0; !(File.Exists(pcPort) && File.Exists(phonePort)); wait++)
            {
                if (wait == 100 || socat.HasExited) throw new IOException("socat made no pseudo-terminal pair");
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            if (!socat.HasExited) socat.Kill();
            socat.WaitForExit();
        }
    }
}
