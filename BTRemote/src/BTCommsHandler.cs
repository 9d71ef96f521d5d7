/*
 * Declares the callback signature for Bluetooth communication events, which carry BTCommsArgs.
 */
using System;

namespace BTRemote
{
    public delegate void BTCommsHandler(Object sender, BTCommsArgs e);
}
