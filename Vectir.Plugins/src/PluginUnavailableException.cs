/*
 * Exception marking a plugin as unavailable; it carries no message.
 */
using System;

namespace Vectir.Plugins
{
    public class PluginUnavailableException : Exception
    {
        public PluginUnavailableException()
            : base()
        {
        }
    }
}
