using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Vectir.Dialogs.Tests
{
    /// <summary>
    /// A web server on this machine that answers every request with one text, as the version file's
    /// server or an activation server does.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly byte[] body;

        public LocalServer(string text)
        {
            body = Encoding.UTF8.GetBytes(text);
            Prefix = "http://localhost:" + FreePort() + "/";
            listener.Prefixes.Add(Prefix);
            listener.Start();
            Thread serve = new Thread(Serve);
            serve.IsBackground = true;
            serve.Start();
        }

        public string Prefix { get; private set; }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerResponse response = listener.GetContext().Response;
                    response.OutputStream.Write(body, 0, body.Length);
                    response.Close();
                }
            }
            catch (Exception)
            {
                // Closed.
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// The program keeps its settings under the user's local application data and its trial in
    /// isolated storage; the tests point both at a folder of their own and run one after the other.
    /// </summary>
    public class UserData
    {
        public UserData()
        {
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Vectir.Dialogs.Tests");
            System.IO.Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Environment.SetEnvironmentVariable("LOCALAPPDATA", folder);
            Settings.SettingsManager.LoadSettings();
        }
    }

    [CollectionDefinition("Dialogs")]
    public class DialogsCollection : ICollectionFixture<UserData>
    {
    }
}
