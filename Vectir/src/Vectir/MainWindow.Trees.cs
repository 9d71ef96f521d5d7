/*
 * Handles the main window's tree and panel interactions: the setup tree of available items, the
 * configuration tree they are placed into, the log and setup-option expanders, and trial-period
 * messages. Selecting a node in either tree stores it on its manager (setupMngr or cfgMngr) and
 * updates a pair of static flags that record which tree was last used. Moving a setup item into
 * the configuration tree, by button or by drag and drop, is first checked with
 * cfgMngr.IsDropSetupNodeOk and then applied with cfgMngr.DropSetupNode. Expander state is saved
 * as "1"/"0" application settings, and closing the event dialog is marshalled onto the window's
 * dispatcher.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml;

using Drawing = System.Drawing;

using Vectir.Settings;

namespace Vectir
{
    public partial class MainWindow : Vectir.ControlLib.Controls.VectirWindow
    {
        #region Methods
        /// <summary>
        /// Called when someone tries to run the program for the first time
        /// </summary>
        /// <param name="args">list of command line arguments</param>
        private void OnFirstInstall(string args)
        {
            try
            {
                // Takes the text between the first and the last double quote, e.g. run "setup.xml"
                // gives setup.xml. With no quote or a single quote the computed length is -1,
                // Substring throws, and the catch below makes the whole call do nothing.
                string file = args.Substring(args.IndexOf('\"') + 1, 
                                             args.LastIndexOf('\"') - (args.IndexOf('\"') + 1));
                XmlTextReader reader = new XmlTextReader(file);
                // With no resolver, external references such as DTDs or entities named in the file
                // are not fetched while it is read.
                reader.XmlResolver = null;
                if (reader != null)
                {
                    // Only moves to the root element; the reader is not used further here, so the
                    // effect is that a missing or malformed file is silently ignored by the catch.
                    reader.MoveToContent();
                }
            }
            catch(Exception)
            {          
            }
        }

        /// <summary>
        /// Show a message telling the user how many trial days remain
        /// </summary>
        /// <param name="daysLeft">Number of trial days left</param>
        /// <param name="inCurrentSession">Whether the message is requested again within this session, in which case it is only shown in the last days of the trial</param>
        /// <remarks>While trial days remain the message offers registration (TrialRemainingDialog), once the trial is used up a licence (ILDialog).</remarks>
        private void ShowTrialMessage(int daysLeft, bool inCurrentSession)
        {
            // A repeat request within the same session shows only at 5 days or fewer, otherwise at
            // 28 or fewer: with 10 days left the message appears at startup but not again in the
            // session, with 3 days left it appears both times.
            bool show = false;
            if (inCurrentSession)
            {
                show = daysLeft <= 5;
            }
            else
            {
                show = daysLeft <= 28;
            }

            if (show && !closing)
            {
                // Set before the dialog opens, so it records that a message was shown even if the
                // dialog is closed straight away.
                trialMessageDisplayed = true;
                string str = "";
                // The button text is appended straight after the sentence with no separator added
                // here.
                string growl = Vectir.Domain.AppRegistry.EnterRegistrationKeyButtonText;
                if (daysLeft > 1)
                {
                    str = "You have " + daysLeft + " days left in your Fenravik trial period." + growl;
                }
                else if (daysLeft == 1)
                {
                    str = "You have only " + daysLeft + " day left in your Fenravik trial period." + growl;
                }
                else
                {
                    // Reached for zero and for any negative count, so an overrun trial reads the
                    // same as one just ended.
                    str = "Sorry, you have used all of your Fenravik trial period." + growl;
                }

                // Any remaining days open the TrialRemainingDialog and return; only an exhausted
                // trial falls through to the ILDialog.
                if (daysLeft > 0)
                {
                    new TrialRemainingDialog(str).ShowDialog();
                    return;
                }

                ILDialog warning = new ILDialog(str, false, true);
                warning.ShowDialog();
            }
        }


        #region Expander events

        /// <summary>
        /// Expanded and collapsed heights are fixed at 170 and 25.
        /// </summary>
        private void expanderLogs_Expanded(object sender, RoutedEventArgs e)
        {
            expanderLogs.Height = 170;
            // The setting is written only while the window is active, so expansion changes made
            // when it is not active are not saved.
            if (this.IsActive)
            {
                SettingsManager.SaveApplicationSetting(Vectir.Domain.AppRegistry.ShowLogsKey, "1");
                // The log box is filled from logStr only when the panel opens and is then scrolled
                // to the newest entry.
                textBoxLog.Text = logStr;
                scrollviewLog.ScrollToEnd();
            }
        }

        private void expanderLogs_Collapsed(object sender, RoutedEventArgs e)
        {
            expanderLogs.Height = 25;
            if (this.IsActive)
            {
                SettingsManager.SaveApplicationSetting(Vectir.Domain.AppRegistry.ShowLogsKey, "0");
            }
        }

        private void expanderSetupOptions_Expanded(object sender, RoutedEventArgs e)
        {
            expanderSetupOptions.Height = 170;
            if (this.IsActive)
            {
                SettingsManager.SaveApplicationSetting(Vectir.Domain.AppRegistry.ShowSetupOptsKey, "1");
            }
        }

        private void expanderSetupOptions_Collapsed(object sender, RoutedEventArgs e)
        {
            expanderSetupOptions.Height = 25;
            // Unlike the other three expander handlers, this one saves the setting whether or not
            // the window is active.
            SettingsManager.SaveApplicationSetting(Vectir.Domain.AppRegistry.ShowSetupOptsKey, "0");
        }
        #endregion Expander events
        #region Properties
        
        /// <summary>
        /// Static, so it reads the selection state of the shared fields rather than of one window;
        /// the two tree selection handlers always set this and IsConfigTreeSelected to opposite
        /// values.
        /// </summary>
        public static bool IsSetupTreeSelected
        {
            get { return setupTreeSelected; }
        }

        /// <summary>
        /// Indicates whether the application control configuration tree is selected
        /// </summary>
        public static bool IsConfigTreeSelected
        {
            get { return configTreeSelected; }
        }
        #endregion
        #region ConfigTree Events
        /// <summary>
        /// Called when the configuration tree selection has changed
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The event parameters</param>
        private void OnConfigTreeSelectedItemChanged(object sender, ConfigurationTree.RoutedTreeItemEventArgs<ConfigTreeView.Config.ConfigNode> e)
        {
            ConfigTreeView.Config.ConfigNode item = e.NewItem;
            // The new item, which may be null, is passed to the configuration manager unchanged.
            cfgMngr.SelectedCfgNode = item;
            setupTreeSelected = false;
            configTreeSelected = true;
        }
        #endregion
        #region SetupTreeEvents
        /// <summary>
        /// Called when the setup tree item selection has changed
        /// </summary>
        private void OnSetupTreeSelectedItemChanged(object o, ConfigurationTree.RoutedTreeItemEventArgs<SetupTreeView.Setup.SetupNode> e)
        {
            SetupTreeView.Setup.SetupNode item = e.NewItem;
            // Manager and flags are updated even when the new item is null; only the information
            // text below depends on there being an item.
            setupMngr.SelectedNode = item;
            setupTreeSelected = true;
            configTreeSelected = false;

            if (item != null)
            {
                // Only these four node types carry a name and description worth showing; for any
                // other type the text is cleared and a hint is shown instead.
                if (item.NodeType == SetupTreeView.SetupNodeType.Command       ||
                    item.NodeType == SetupTreeView.SetupNodeType.Event         ||
                    item.NodeType == SetupTreeView.SetupNodeType.DataSource    ||
                    item.NodeType == SetupTreeView.SetupNodeType.DataSink
                   )
                {
                    txtBlockSetupItem.Text = item.ItemName;

                    if (item.ItemDescription != null)
                    {
                        txtBlockSetupItemDescription.Text = "Description: " + item.ItemDescription;
                    }
                    else
                    {
                        // Shown when the item has no description, even though an item is selected.
                        txtBlockSetupItemDescription.Text = "No element selected."; 
                    }
                }
                else
                {
                    txtBlockSetupItem.Text = "";
                    txtBlockSetupItemDescription.Text = "Find an element to get information";
                }
            }
            return;
        }
        #endregion
        #region UIEvents
        /// <summary>
        /// Called when the user presses the "plugin options" button
        /// </summary>
        /// <param name="o">The source of the event</param>
        /// <param name="e">The event parameters</param>
        private void btnPluginOptions_Click(object o, RoutedEventArgs e)
        {
            // Plugin options exist only for SetupOption nodes; a missing selection or any other
            // node type gives the same message.
            bool go = true;
            if (setupMngr.SelectedNode == null)
            {
                go = false;
            }
            else if (setupMngr.SelectedNode.NodeType != SetupTreeView.SetupNodeType.SetupOption)
            {
                go = false;
            }

            if (go)
            {
                setupMngr.ShowPluginDialog(setupMngr.SelectedNode);
            }
            else
            {
                MessageBox.Show("Plugin options not available for this item.");
            }
        }

        private void btnSetupSelection_Click(object o, RoutedEventArgs e)
        {
            // Same four node types that the setup tree selection handler treats as describable
            // items; anything else is refused before the configuration tree is checked.
            bool dropEvent = true;
            if (setupTree.SelectedItem == null)
            {
                dropEvent = false;
            }
            else if (setupTree.SelectedItem.NodeType != SetupTreeView.SetupNodeType.Command    &&
                     setupTree.SelectedItem.NodeType != SetupTreeView.SetupNodeType.Event      &&
                     setupTree.SelectedItem.NodeType != SetupTreeView.SetupNodeType.DataSource &&
                     setupTree.SelectedItem.NodeType != SetupTreeView.SetupNodeType.DataSink)
            {
                dropEvent = false;
            }
            if (!dropEvent)
            {
                Vectir.ControlLib.Controls.VectirMessageBoxes.ShowWarning("Cannot send commands to an event.");
                return;
            }
            if (configTree.SelectedItem == null)
            {
                MessageBox.Show("Please select an item in the configuration tree.");
                return;
            }
            // Placement is checked before DropSetupNode runs, so an unsupported combination only
            // shows a message and changes nothing.
            if (!cfgMngr.IsDropSetupNodeOk(setupTree.SelectedItem, configTree.SelectedItem))
            {
                MessageBox.Show("This type of configination setup index is not supported.");
                return;
            }
            // Passes false as the last argument, whereas the drag-and-drop path in OnConfigDrop
            // passes true.
            cfgMngr.DropSetupNode(setupTree.SelectedItem, configTree.SelectedItem, false);
        }
        #endregion
        #region TreeManagement
        /// <summary>
        /// Handles the user double clicking on a setup tree item.
        /// </summary>
        private void OnSetupDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Acts only while the button is reported as pressed.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                setupMngr.SetupNodeDoubleClicked();
            }
        }

        /// <summary>
        /// Handles the user selecting or dropping a setup item onto the configuration tree.
        /// </summary>
        private void OnConfigDrop(object sender, System.Windows.DragEventArgs e)
        {
            Vectir.ConfigTreeView.Config.ConfigNode dst = null;
            Vectir.ConfigTreeView.Config.ConfigNode src = null;

            // A drop on empty space, with no node under the pointer, is handled apart: only a
            // configuration node payload is accepted, and the tree is refreshed only when the
            // manager reports success.
            if (configTree.TryFindNode(e.GetPosition(configTree)) == null)
            {
                if (configTree.AllowDrop)
                {
                    ConfigTreeView.Config.ConfigNode cfgNode = null;
                    try
                    {
                        // GetData failures are swallowed, leaving the payload null so the drop is
                        // ignored.
                        cfgNode = (Vectir.ConfigTreeView.Config.ConfigNode)e.Data.GetData(typeof(ConfigTreeView.Config.ConfigNode));
                    }
                    catch(Exception)
                    {
                    }
                    if (cfgNode != null && cfgMngr.DropConfigNode(cfgNode))
                    {
                        configTree.Refresh();
                    }
                }
                e.Handled = true;
                return;
            }

            // The target is the currently selected configuration item, not the node under the
            // pointer.
            src = configTree.SelectedItem;

            Vectir.SetupTreeView.Setup.SetupNode setupNode= null;
            try
            {
                setupNode = (Vectir.SetupTreeView.Setup.SetupNode)e.Data.GetData(typeof(SetupTreeView.Setup.SetupNode));
            }
            catch(Exception)
            {
            }
            // A setup node payload takes precedence; if one is present the event ends here whether
            // or not the drop was allowed.
            if (setupNode != null)
            {
                if (cfgMngr.IsDropSetupNodeOk(setupNode, src))
                {
                    cfgMngr.DropSetupNode(setupNode, src, true);
                }
                e.Handled = true;
                return;
            }

            try
            {
                dst = (Vectir.ConfigTreeView.Config.ConfigNode)e.Data.GetData(typeof(ConfigTreeView.Config.ConfigNode));
            }
            catch (Exception)
            {
            }

            // Dropping a configuration node onto itself is skipped by reference comparison before
            // the manager is asked.
            if (dst != null && !object.ReferenceEquals(dst, src) && cfgMngr.IsDropConfigNodeOk(dst, src))
            {
                cfgMngr.DropConfigNode(dst, src);
            }

            e.Handled = true;
        }

        private void OnConfigDragOver(object sender, System.Windows.DragEventArgs e)
        {

        }
        #endregion
        #region CloseEvent
        /// <summary>
        /// closes the Event dialog
        /// </summary>
        public void OnCloseEventDialog()
        {
            // Invoke runs the close on the window's dispatcher thread and blocks the caller until
            // it completes, so this method can be called from another thread.
            CloseEventDialogCallback d = new CloseEventDialogCallback(CloseEventDialogMethod);
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, d);
        }

        private void CloseEventDialogMethod()
        {
            eventManager.CloseEventDialog();
        }
        #endregion
        #region ConfigTreeManagment
        /// <summary>
        /// Called when a new configuration node was added 
        /// </summary>
        /// <param name="node">New configuration node</param>
        /// <param name="refresh">Whether to select the configuration node after the add</param>
        private void OnConfigNodeAdded(ConfigTreeView.Config.ConfigNode node, bool refresh)
        {
            // refresh only controls selecting the new node; the tree is refreshed in every case
            // below.
            if (refresh)
            {
                configTree.SelectedItem = node;
            }

            // For event, command and data source nodes the parent is expanded so the new child is
            // visible in the tree.
            if (node.NodeType == ConfigNodeType.Event   ||
                node.NodeType == ConfigNodeType.Command ||
                node.NodeType == ConfigNodeType.DataSource)
            {
                if (node.ParentNode != null)
                {
                    configTree.TryFindNode(node.ParentNode).IsExpanded = true;
                }
            }

            configTree.Refresh();
            return;
        }
        #endregion
        #endregion Methods
    }
}
