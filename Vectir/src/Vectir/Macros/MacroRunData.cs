/*
 * Bundles what a macro run needs: the configuration node holding the macro, the plugin manager it
 * works through, and the delegate to call when it finishes. The constructor sets all three through
 * their properties, and each can be replaced afterwards.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using Vectir.ConfigTreeView.Config;
using Vectir.Plugins;
using Vectir.Macros;

namespace Vectir.Macros
{
    public class MacroRunData
    {
        private ConfigNode macroNode;
        private IPluginManager pmanager;

        public MacroRunData(ConfigNode node, IPluginManager pm, MacroFinishedDelegate mfd)
        {
            MacroNode = node;
            iPluginManager = pm;
            MacroFinishedDlgte = mfd;
        }

        public ConfigNode MacroNode
        {
            get { return macroNode; }
            set { macroNode = value; }
        }

        public IPluginManager iPluginManager
        {
            get { return pmanager; }
            set { pmanager = value; }
        }

        public MacroFinishedDelegate MacroFinishedDlgte { get; set; }
    }
}
