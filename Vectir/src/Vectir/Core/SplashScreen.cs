using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace VectirSplash
{
    /// <summary>
    /// The splash screen shown while the program starts: the splash image with a line of
    /// progress text. It runs on a thread of its own, so it can be shown, updated and closed
    /// from any thread.
    /// </summary>
    public class SplashScreen
    {
        private readonly Form form;
        private readonly Label label;
        private readonly ManualResetEvent shown = new ManualResetEvent(false);

        public SplashScreen(Image image)
        {
            form = new Form();
            form.FormBorderStyle = FormBorderStyle.None;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.ShowInTaskbar = false;
            form.TopMost = true;
            form.BackgroundImage = image;
            form.ClientSize = image.Size;
            label = new Label();
            label.Dock = DockStyle.Bottom;
            label.BackColor = Color.Transparent;
            form.Controls.Add(label);
            form.Shown += (sender, e) => shown.Set();
        }

        public void Show()
        {
            Thread thread = new Thread(() => Application.Run(form));
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.WaitOne();
        }

        public void SetText(string text)
        {
            if (shown.WaitOne(0) && !form.IsDisposed)
            {
                form.Invoke(new MethodInvoker(() => label.Text = text));
            }
        }

        public void Close()
        {
            if (shown.WaitOne(0) && !form.IsDisposed)
            {
                form.Invoke(new MethodInvoker(form.Close));
            }
        }
    }
}
