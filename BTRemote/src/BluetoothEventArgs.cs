/*
 * Event argument types that carry Bluetooth data to subscribers: one pairs a BTState with an
 * optional message, and the other wraps a communications message string.
 */
using System;

namespace BTRemote
{
    public class BTStateArgs : EventArgs
   {
        private string stateMssg;
        private BTState state;
        public BTStateArgs(BTState btState)
            : base()
        {
            state = btState;
        }
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public String Message
        {
            get { return stateMssg; }
            set { stateMssg = value; }
        }
        public BTState State
        {
            get { return state; }
        }
   }
    public class BTCommsArgs : EventArgs
    {
        private string commsMssg;
        public BTCommsArgs(string message)
            :base()
        { commsMssg = message; }
        public String Message
        {
            get { return commsMssg; }
            set { commsMssg = value; }
        }
    }
}
