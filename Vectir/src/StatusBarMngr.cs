using System;
using System.Windows.Forms;

public partial class StatusBarMngr
{
    
    public bool FenravikState;
    public StatusBarPanel StatusBarPtr;
    private Timer StatusDisplayTimer;
    
    public StatusBarMngr(StatusBarPanel statusBarObj)
    {
        StatusBarPtr = statusBarObj;
        StatusDisplayTimer = new Timer();
        StatusDisplayTimer.Interval = 3000;
        StatusDisplayTimer.Tick += new System.EventHandler(this.timer1_Tick);
        FenravikState = false;
    }

    //Setter for FenravikState
    public bool State
    {
        set { FenravikState = value; }
    }

    // Display received IR command
    public void StatusBarShowCommand(string CommandText)
    {
        StatusBarPtr.Text = CommandText +" command received"  ;// Add text to Statusbar.
        StatusDisplayTimer.Stop();
        StatusDisplayTimer.Interval = 3000; //change the delay to clear the status area
        StatusDisplayTimer.Start(); //reset the timer
    }

    // Message display
    public void ShowMessage(string MessageText, bool TimeoutControl)
    {
        bool yes = true;
        StatusBarPtr.Text = MessageText; // Display Message
        if (TimeoutControl == yes) // Timer Control determine if screen should clear
        {
            StatusDisplayTimer.Stop();
            StatusDisplayTimer.Interval = 2000; //change the delay to clear the status area
            StatusDisplayTimer.Start(); //reset the timer again
        }
    }
}
