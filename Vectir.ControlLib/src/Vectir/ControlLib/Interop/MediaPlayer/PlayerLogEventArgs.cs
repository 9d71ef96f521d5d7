/*
 * Event data for a log entry: a message and a LogCategory, both freely settable; Message starts
 * null and Category starts at the enum's zero value.
 */
using System;

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    public class PlayerLogEventArgs : EventArgs
    {
        private string message;
        private LogCategory category;

        public string Message
        {
            get 
            { 
                return message; 
            }
            set 
            { 
                message = value; 
            }
        }

        public LogCategory Category
        {
            get { return category; }
            set { category = value; }
        }
    }
}
