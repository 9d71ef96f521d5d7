// Stand-in for the licence activation server, which can't be had here: the program sends it a licence
// key with the machine code (LicenseChecker.Activate, at the address of the ActivationServer setting).
// It always refuses: every request is answered 403 Forbidden, so no licence is granted. It makes no key.
// Run it as "ActivationServer.exe [prefix]" (default http://localhost:8731/), or host it in a process.
using System;
using System.Net;
using System.Text;

namespace ActivationServer
{
    public class ActivationServer : IDisposable
    {
        public const string DefaultPrefix = "http://localhost:8731/";

        private readonly HttpListener listener = new HttpListener();

        public ActivationServer(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public static void Main(string[] args)
        {
            using (new ActivationServer(args.Length > 0 ? args[0] : DefaultPrefix))
            {
                Console.WriteLine("Refusing every activation; press Enter to stop.");
                Console.ReadLine();
            }
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return;
            }
            byte[] answer = Encoding.UTF8.GetBytes("Refused");
            context.Response.StatusCode = 403;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
