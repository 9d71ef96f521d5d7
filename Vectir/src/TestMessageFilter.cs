/*
 * Windows Forms message filter that passes every message on unhandled.
 */
using System.IO;
using System.Windows.Forms;
using Dir = System.IO.Directory;

class TestMessageFilter : IMessageFilter {
    public bool PreFilterMessage(ref Message m)
    {
        // Returning false lets the message continue to its normal dispatch.
        return false;
    }
}
