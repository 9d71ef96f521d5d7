/*
 * Code-behind for a WMPDialog window that derives from PluginDialog; its only constructor takes no
 * arguments and does no setup.
 */
using System.Windows;
using System.Windows.Controls;
using Vectir.ControlLib.Controls;
using VectirInterface;
using Vectir.ControlLib.Windows;
using Microsoft.Win32;
using System.Windows.Interop;
using Vectir.ControlLib.XTCustomControls;
using WMPPlugin.Commands;

namespace WMP
{
    /// <summary>
    /// Interaction logic for WMPDialog.xaml
    /// </summary>
    public partial class WMPDialog : PluginDialog
    {
        public WMPDialog()
        {
        }
    }
}
