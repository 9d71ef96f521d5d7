/*
 * Declares the state-change callback and two enums: link states (offline, waiting, the OBEX
 * connect, receive, transmit and disconnect phases, error) and error causes.
 */
using System;
using System.Windows.Forms;

namespace BTRemote
{
    public delegate void BTStateHandler(Object sender, BTStateArgs e);

    public enum BTState
    {
        Offline = 0x00,
        Waiting = 0x01,
        OBEX_connect = 0x02,
        OBEX_receive = 0x03,
        OBEX_transmit = 0x04,
        OBEX_disconnect = 0x05,
        Error = 0x06,
    }

    public enum BTError
    {
        Unknown = 0x00,
        CommsTimeout = 0x01,
        InvalidMessage = 0x02
    }
}
