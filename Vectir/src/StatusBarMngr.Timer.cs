using System;

public partial class StatusBarMngr
{
    // Clears the status area once the display time of a message is over
    private void timer1_Tick(object sender, EventArgs e)
    {
        StatusDisplayTimer.Stop();
        StatusBarPtr.Text = "";
    }
}
