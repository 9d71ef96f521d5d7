/*
 * Declares the callback signature that carries ClientConnectArgs for client connection events.
 */
using System;

using System.Windows.Forms;

namespace BTRemote
{
    public delegate void ClientConnectHandler(Object sender, ClientConnectArgs e);

}
