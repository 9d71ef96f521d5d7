using System;

namespace Fenravik.Plugins
{
    public class PluginUnavailableException : Exception
    {
        public PluginUnavailableException()
            : base()
        {
        }
    }
}
