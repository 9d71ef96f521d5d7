/*
 * Rewrites a remote design for a colour dialog: each control gets a transparency descriptor, and
 * its colour-name indexes become packed ARGB integers, with child controls handled recursively. A
 * timer tick saves to disk only when the configChanged flag is set. Close stops that timer and
 * then saves unconditionally. A static constructor sets the backup period and clears the
 * last-load-failure flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using VectirInterface.RemoteProfiles;
using Vectir.ConfigTreeView.Config;
using MsgBox = Vectir.ControlLib.Controls.VectirMessageBoxes;
using Vectir.Logs;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Controls;
using RemoteDesigner.Controls;
using VectirInterface;
using Vectir.Plugins;
using Vectir.Settings;
using Vectir.Core;
using RemoteDesigner.Controls.Layout;
using Vectir.ControlLib.Controls;
using System.Windows.Media;

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Select a transparency option for each control's colours to make
        /// them visible within Vectir.
        /// </summary>
        void UpdateProfileForColourDlg(List<SerializableMobileControl> remoteDesign)
        {
            // Each control gets its own descriptor list changed in place, so the caller's design
            // is modified directly.
            foreach (SerializableMobileControl remoteControl in remoteDesign)
            {
                //select a transparency attribute for hidden elements
                MobilePropertyDescriptor p = new MobilePropertyDescriptor
                {
                    Name = "Transparency",
                    ID = "TRCB",
                    PropertyType = typeof(string[]),
                    Description = "Used when colour is transparent",
                    Enabled = true,
                    ItemsSource = LayoutOptions.TransparentBackgroundOptions,
                    Value = 0
                };
                // The descriptor is appended before the scan below, so the SBCL handling can find
                // it. Its ID matches none of the colour substrings, so the scan leaves it alone.
                remoteControl.Properties.Add(p);

                foreach (MobilePropertyDescriptor pd in remoteControl.Properties)
                {
                    // IDs are matched by substring, so any ID containing one of these four codes
                    // is converted.
                    if (pd.ID.Contains("CCOL") || pd.ID.Contains("TCOL") || pd.ID.Contains("CDFC") || pd.ID.Contains("SBCL"))
                    {
                        // Value must still be an index into ColorOptions. After conversion it
                        // holds a long and the descriptor no longer offers a list.
                        int index = ((int)pd.Value);
                        String name = LayoutOptions.ColorOptions[index];
                        SolidColorBrush brush = MobileControl.GetBrushFromName(name);
                        if (brush.Color.A == 0)
                        {
                            //if transparent:
                            long clr = ((((long)brush.Color.A) << 24) & 0xFF000000L);
                            // Packs the colour as 0xAARRGGBB. For example, A=255, R=255, G=0, B=0
                            // gives 0xFFFF0000. Because A is 0 in this branch, the top byte is
                            // always 0.
                            clr |= ((((long)brush.Color.R) << 16) & 0xFF0000L);
                            clr |= ((((long)brush.Color.G) << 8) & 0xFF00L);
                            clr |= (brush.Color.B);
                            pd.ItemsSource = null;
                            pd.PropertyType = typeof(int);
                            pd.Value = clr;

                            //set transparency option (first setting is transparent)
                            if (pd.ID == "SBCL")
                                foreach (MobilePropertyDescriptor p2 in remoteControl.Properties)
                                    if (p2.ID == "TRCB")
                                        p2.Value = 0;
                        }
                        else
                        {
                            long clr = (((long)brush.Color.A) << 24) & 0xFF000000L;
                            clr |= (((long)brush.Color.R) << 16) & 0xFF0000L;
                            clr |= (((long)brush.Color.G) << 8) & 0xFF00L;
                            clr |= (brush.Color.B);
                            pd.ItemsSource = null;
                            pd.PropertyType = typeof(int);
                            pd.Value = clr;

                            //set transparency option (second setting is opaque)
                            if (pd.ID == "SBCL")
                                foreach (MobilePropertyDescriptor p2 in remoteControl.Properties)
                                    if (p2.ID == "TRCB")
                                        p2.Value = 1;
                        }
                    }
                }

                // Children are processed with the same rules, so each nested control also gets its
                // own descriptor.
                if (remoteControl.Children != null)
                    this.UpdateProfileForColourDlg(remoteControl.Children);
            }
        }

        private void autoSaveTmrTick(object sender)
        {
            // Runs on every tick, whether or not anything changed.
            CollectGarbage();

            if(configChanged)
            {
                SaveToDisk();
                // The flag is cleared only after SaveToDisk returns, so a save that throws leaves
                // it set.
                configChanged = false;
            }
        }

        public void Close()
        {
            //Stop timing
            if (autoSaveTmr != null)
                autoSaveTmr.Dispose();
            // Nulling the field after disposing lets a second Close skip the dispose.
            autoSaveTmr = null;

            // Saves even when configChanged is false.
            SaveToDisk();
        }

        static ConfigManager()
        {
            // The value is in milliseconds: 30 * 1000 = 30000, or 30 seconds.
            BACKUP_PERIOD = 30 * 1000;
            lastProfileLoadFail = false;
        }
    }
}
