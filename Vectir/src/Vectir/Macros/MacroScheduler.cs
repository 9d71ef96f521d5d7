using System.Collections.Generic;
using System.Threading;
using Vectir.ConfigTreeView.Config;
using Vectir.Macros;
using Vectir.Plugins;

namespace MacroScheduling
{
    /// <summary>
    /// Runs the configuration tree's macros, each on a thread of its own through a MacroRunner.
    /// A macro node is active (MacroItemActive) while it runs; it is not started again until it
    /// has finished.
    /// </summary>
    public class MacroScheduler
    {
        private readonly object runningLock = new object();
        private readonly List<ConfigNode> runningMacros = new List<ConfigNode>();

        public IPluginManager PluginManager { get; set; }

        public void StartMacro(ConfigNode macroNode)
        {
            lock (runningLock)
            {
                if (runningMacros.Contains(macroNode))
                {
                    return;
                }
                runningMacros.Add(macroNode);
            }
            macroNode.MacroItemActive = true;

            Thread thread = new Thread(new MacroRunner().RunMacro);
            thread.IsBackground = true;
            thread.Start(new MacroRunData(macroNode, PluginManager, OnMacroFinished));
        }

        /// <summary>
        /// A stop event of the macro has come: a running macro stops.
        /// </summary>
        public void RefreshMacro(ConfigNode macroNode)
        {
            bool running;
            lock (runningLock)
            {
                running = runningMacros.Contains(macroNode);
            }
            if (running)
            {
                macroNode.StopMacro();
            }
        }

        private void OnMacroFinished(ConfigNode macroNode)
        {
            lock (runningLock)
            {
                runningMacros.Remove(macroNode);
            }
            macroNode.MacroItemActive = false;
        }
    }
}
