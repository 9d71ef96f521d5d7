/*
 * Connects the main window's routed commands to handlers that act on the selected configuration or
 * setup tree node. RegisterCommandBindings adds one CommandBinding per LibraryCommands entry and
 * pairs each Execute handler with a CanExecute handler. WPF queries the CanExecute side to enable
 * menu items and buttons, then calls the Execute side. Most handlers read configTree.SelectedItem
 * and pass the real test or action to ConfigManager. Copy and the plugin dialog first check which
 * tree is selected and focused, and a few handlers reach MainWindow, VersionChecker or the plugin
 * manager. CheckVersions creates the version checker lazily and keeps it in a field, so the close
 * command can later stop its thread.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using Localization;
using Vectir;
using Vectir.ConfigTreeView;
using Vectir.ControlLib.Controls;
using Vectir.Logs;
using Vectir.Plugins;
using Vectir.Settings;
using Vectir.SetupTreeView;
using Vectir.UICommands;
using Vectir.VersionCheck;
using VectirInterface;

namespace CommandBindings {

    /// <summary>
    /// Shares the collaborators given at construction across all handlers. It keeps no selection of
    /// its own: handlers read the trees' current selection when they run rather than caching it.
    /// </summary>
    internal class MainCommandBinder {

        /// <summary>
        /// Performs the checks and edits for the configuration tree. Most Can/Execute pairs below
        /// are thin wrappers that hand it the selected item.
        /// </summary>
        private ConfigManager configManager;
        private ConfigTree configTree;
        /// <summary>
        /// Used only by ExecuteAddEvent.
        /// </summary>
        private Vectir.Events.EventManager eventManager;
        /// <summary>
        /// Supplies the selected setup node and whether it can be copied, for the copy and
        /// plugin-dialog handlers.
        /// </summary>
        private SetupManager setupManager;
        private SetupTree setupTree;
        /// <summary>
        /// Null until CheckVersions first runs, which creates it once and reuses it afterwards.
        /// ExecuteCloseVectir stops its thread only when it exists.
        /// </summary>
        private VersionChecker versionChecker;
        /// <summary>
        /// Not set by the constructor; it must be assigned through this public field, and
        /// ExecuteRunCommand does nothing while it is null.
        /// </summary>
        public IPluginManager PluginManager;

        /// <summary>
        /// Stores the trees and managers; versionChecker stays null until CheckVersions, and
        /// PluginManager stays null until assigned from outside.
        /// </summary>
        public MainCommandBinder(ConfigManager configManager, ConfigTree configTree, Vectir.Events.EventManager eventManager, SetupManager setupManager, SetupTree setupTree) {
            this.configManager = configManager;
            this.configTree = configTree;
            this.eventManager = eventManager;
            this.setupManager = setupManager;
            this.setupTree = setupTree;
        }

        /// <summary>
        /// Adds every binding to the given collection. When the embedded block check fails it
        /// returns before adding anything, so all these commands stay unbound and WPF reports them
        /// as unable to execute.
        /// </summary>
        public void RegisterCommandBindings(CommandBindingCollection bindings) {
            if (!EmbeddedBlockVerifier.VerifyEmbeddedBlock(32)) {
                return;
            }
            bindings.Add(new CommandBinding(LibraryCommands.AddGroupCommand, ExecuteAddGroup, CanExecuteAddGroup));
            bindings.Add(new CommandBinding(LibraryCommands.AddEventCommand, ExecuteAddEvent, CanExecuteAddEvent));
            bindings.Add(new CommandBinding(LibraryCommands.AddTouchScreenEventCommand, ExecuteAddTouchScreenEvent, CanExecuteAddTouchScreenEvent));
            bindings.Add(new CommandBinding(LibraryCommands.AddMacroCommand, ExecuteAddMacro, CanExecuteAddMacro));
            bindings.Add(new CommandBinding(LibraryCommands.AddRemoteProfileCommand, ExecuteAddRemoteProfile, CanExecuteAddRemoteProfile));
            bindings.Add(new CommandBinding(LibraryCommands.AddProfileMenuCommand, ExecuteAddProfileMenu, CanExecuteAddProfileMenu));
            bindings.Add(new CommandBinding(LibraryCommands.AddProfileMenuItemCommand, ExecuteAddProfileMenuItem, CanExecuteAddProfileMenuItem));
            bindings.Add(new CommandBinding(LibraryCommands.AddDelayCommand, ExecuteAddDelay, CanExecuteAddDelay));
            bindings.Add(new CommandBinding(LibraryCommands.AddRepeatCommand, ExecuteAddRepeat, CanExecuteAddRepeat));
            bindings.Add(new CommandBinding(LibraryCommands.AddDataBindingCommand, ExecuteAddDataBinding, CanExecuteAddDataBinding));
            bindings.Add(new CommandBinding(LibraryCommands.DeleteCommand, ExecuteDelete, CanExecuteDelete));
            bindings.Add(new CommandBinding(LibraryCommands.CopyCommand, ExecuteCopy, CanExecuteCopy));
            bindings.Add(new CommandBinding(LibraryCommands.PasteCommand, ExecutePaste, CanExecutePaste));
            bindings.Add(new CommandBinding(LibraryCommands.RenameCommand, ExecuteRename, CanExecuteRename));
            bindings.Add(new CommandBinding(LibraryCommands.EditItemCommand, ExecuteEditItem, CanExecuteEditItem));
            bindings.Add(new CommandBinding(LibraryCommands.EnableDelayCommand, ExecuteEditEnableDelay, CanExecuteEditEnableDelay));
            // EnableItemCommand is executed by ExecuteAddStubEvent, which enables the selected
            // node through ConfigManager.EnableNode; CanExecuteEnableItem gates it.
            bindings.Add(new CommandBinding(LibraryCommands.EnableItemCommand, ExecuteAddStubEvent, CanExecuteEnableItem));
            bindings.Add(new CommandBinding(LibraryCommands.DisableItemCommand, ExecuteDisableItem, CanExecuteDisableItem));
            bindings.Add(new CommandBinding(LibraryCommands.MoveUpCommand, ExecuteMoveUp, CanExecuteMoveUp));
            bindings.Add(new CommandBinding(LibraryCommands.MoveDownCommand, ExecuteMoveDown, CanExecuteMoveDown));
            bindings.Add(new CommandBinding(LibraryCommands.StartMacroCommand, ExecuteStartMacro, CanExecuteStartMacro));
            bindings.Add(new CommandBinding(LibraryCommands.StopMacroCommand, ExecuteStopMacro, CanExecuteStopMacro));
            bindings.Add(new CommandBinding(LibraryCommands.ExportCommand, ExecuteExport, CanExecuteExport));
            bindings.Add(new CommandBinding(LibraryCommands.ImportCommand, ExecuteImport, CanExecuteImport));
            bindings.Add(new CommandBinding(LibraryCommands.CloseVectirCommand, ExecuteCloseVectir, CanExecuteCloseVectir));
            bindings.Add(new CommandBinding(LibraryCommands.CheckForUpdatesCommand, ExecuteCheckForUpdates, CanExecuteCheckForUpdates));
            bindings.Add(new CommandBinding(LibraryCommands.HelpCommand, ExecuteHelp, CanExecuteHelp));
            bindings.Add(new CommandBinding(LibraryCommands.OpenPluginDialogCommand, ExecuteOpenPluginDialog, CanExecuteOpenPluginDialog));
            bindings.Add(new CommandBinding(LibraryCommands.BuyNowCommand, ExecuteBuyNow, CanExecuteBuyNow));
            // The options command uses ShowOptionsDialog as its execute handler.
            bindings.Add(new CommandBinding(LibraryCommands.OptionsDialogCommand, ShowOptionsDialog, CanExecuteOptionsDialog));
            bindings.Add(new CommandBinding(LibraryCommands.SetupPhoneOrHardwareCommand, ExecuteSetupPhoneOrHardware, CanExecuteSetupPhoneOrHardware));
            bindings.Add(new CommandBinding(LibraryCommands.RunCmndCommand, ExecuteRunCommand, CanExecuteRunCommand));
        }

        /// <summary>
        /// Help, import, close, update check, buy, options and hardware setup are always enabled.
        /// Setting Handled stops the query from routing further up the element tree.
        /// </summary>
        public void CanExecuteHelp(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
            e.Handled = true;
        }

        public void CanExecuteAddGroup(object sender, CanExecuteRoutedEventArgs e) {
            // Unlike the other add checks, CanAddGroup receives the selection even when it is
            // null. ExecuteAddGroup covers that case with the parameterless AddGroup overload.
            e.CanExecute = configManager.CanAddGroup(configTree.SelectedItem);
            e.Handled = true;
        }

        /// <summary>
        /// True only for a selected node whose NodeType equals the enum's default value and which
        /// is itself enabled with its group enabled. With no selection the result stays false.
        /// </summary>
        public void CanExecuteEnableGroup(object sender, CanExecuteRoutedEventArgs e) {
            bool canEnable = false;
            if (configTree.SelectedItem != null
                && configTree.SelectedItem.NodeType == default(ConfigNodeType)
                && configTree.SelectedItem.Enabled
                && configTree.SelectedItem.GroupEnabled) {
                canEnable = true;
            }
            e.CanExecute = canEnable;
            e.Handled = true;
        }

        public void CanExecuteAddEvent(object sender, CanExecuteRoutedEventArgs e) {
            // With no selection, CanExecute is never assigned and keeps its default of false, so
            // the command stays disabled. The same pattern repeats in the add, edit, delete,
            // rename, enable and disable checks below.
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanAddEvent(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteAddTouchScreenEvent(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanAddTouchScreenEvent(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteAddRemoteProfile(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanAddRemoteProfile(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteAddProfileMenu(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanAddProfileMenu(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteAddProfileMenuItem(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanAddProfileMenuItem(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteAddMacro(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanAddMacro(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteAddDelay(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanAddDelay(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteAddRepeat(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanAddRepeat(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteEditItem(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanEdit(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteEditEnableDelay(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanEditEnableDelay(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteDelete(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanDeleteItem(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteAddDataBinding(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanAddDataBinding(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteCopy(object sender, CanExecuteRoutedEventArgs e) {
            // The setup tree is tested first. When it is the selected tab, holds focus and has a
            // node, only that node counts, and the config branch is skipped even if the node
            // cannot be copied. Example: setup tree selected and focused, node present,
            // CanCopySelectedNode false, so CanExecute stays false.
            if (MainWindow.IsSetupTreeSelected && setupTree.ContainsFocus && setupManager.SelectedNode != null) {
                if (setupManager.CanCopySelectedNode) {
                    e.CanExecute = true;
                }
            } else if (MainWindow.IsConfigTreeSelected && configTree.ContainsFocus
                && configManager.SelectedCfgNode != null && configManager.CanCopySelectedNode) {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        public void CanExecuteOpenPluginDialog(object sender, CanExecuteRoutedEventArgs e) {
            // Enabled only when the focused, selected setup tree has a SetupOption node selected.
            if (MainWindow.IsSetupTreeSelected && setupTree.ContainsFocus
                && setupManager.SelectedNode != null
                && setupManager.SelectedNode.NodeType == SetupNodeType.SetupOption) {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        public void CanExecutePaste(object sender, CanExecuteRoutedEventArgs e) {
            // Enabled when the clipboard holds data that ConfigManager accepts; neither tree's
            // focus is considered.
            if (Vectir.Clipboard.Clipboard.IsDataOnClipboard && configManager.IsPasteOk(Vectir.Clipboard.Clipboard.ClipData)) {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        public void CanExecuteRename(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanRenameItem(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteEnableItem(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanEnableItem(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteDisableItem(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                e.CanExecute = configManager.CanDisableItem(configTree.SelectedItem);
            }
            e.Handled = true;
        }

        public void CanExecuteMoveUp(object sender, CanExecuteRoutedEventArgs e) {
            // Short-circuit evaluation keeps CanMoveItemUp from being called with a null
            // selection; the move-down, macro and export checks work the same way.
            if (configTree.SelectedItem != null && configManager.CanMoveItemUp(configTree.SelectedItem)) {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        public void CanExecuteMoveDown(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null && configManager.CanMoveItemDown(configTree.SelectedItem)) {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        public void CanExecuteStartMacro(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null && configManager.CanStartMacro(configTree.SelectedItem)) {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        public void CanExecuteStopMacro(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null && configManager.CanStopMacro(configTree.SelectedItem)) {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        public void CanExecuteExport(object sender, CanExecuteRoutedEventArgs e) {
            if (configTree.SelectedItem != null && configManager.CanExport(configTree.SelectedItem)) {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        public void CanExecuteImport(object sender, CanExecuteRoutedEventArgs e) {
            // Import is always allowed because ImportItem takes no selection.
            e.CanExecute = true;
            e.Handled = true;
        }

        public void CanExecuteCloseVectir(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
            e.Handled = true;
        }

        public void CanExecuteCheckForUpdates(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
            e.Handled = true;
        }

        public void CanExecuteBuyNow(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
            e.Handled = true;
        }

        public void ExecuteHelp(object sender, ExecutedRoutedEventArgs e) {
            // Returns silently when the embedded block check fails.
            if (!EmbeddedBlockVerifier.VerifyEmbeddedBlock(36)) {
                return;
            }
            string helpFile = null;
            // Searches the folder of the running executable, taken from the main module's file
            // path.
            string helpDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            helpDirectory += "";
            if (Directory.Exists(helpDirectory)) {
                // Search order: file paths containing the full UI culture name, then its
                // two-letter language, then a fallback culture's two-letter name. Within a pass
                // the loop does not stop at the first hit, so the last match in GetFiles order
                // wins. Example: for de-DE the first pass looks for "de-DE" and the second for
                // "de".
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
                string[] files = Directory.GetFiles(helpDirectory);
                foreach (string file in files) {
                    if (file.Contains(culture.Name)) {
                        helpFile = file;
                    }
                }
                if (helpFile == null) {
                    foreach (string file in files) {
                        if (file.Contains(culture.TwoLetterISOLanguageName)) {
                            helpFile = file;
                        }
                    }
                }
                // Each later pass runs only while nothing has been found, so a fallback never
                // replaces an earlier match.
                culture = new CultureInfo("");
                if (helpFile == null) {
                    foreach (string file in files) {
                        if (file.Contains(culture.TwoLetterISOLanguageName)) {
                            helpFile = file;
                        }
                    }
                }
            }
            // If no file matched or the folder does not exist, the command ends without any
            // message.
            if (helpFile == null) {
                return;
            }
            try {
                // Opens the chosen file with its associated program. A failure is shown in an
                // error box instead of propagating.
                Process.Start(helpFile);
            } catch (Exception ex) {
                VectirMessageBoxes.ShowError("" + ex.Message);
            }
        }

        /// <summary>
        /// With no selection, adds a group through the parameterless overload. Otherwise it adds
        /// the group under the selected item and expands that item's tree view container so the new
        /// child is visible. Any exception from the manager or from the expand step is shown in a
        /// message box.
        /// </summary>
        public void ExecuteAddGroup(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (configTree.SelectedItem == null) {
                    configManager.AddGroup();
                } else {
                    configManager.AddGroup(configTree.SelectedItem);
                    ((TreeViewItem)configTree.TryFindNode(configTree.SelectedItem)).IsExpanded = true;
                }
            } catch (Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds a command under the selected item and expands it, the same way as the group and
        /// macro handlers. With no selection it does nothing.
        /// </summary>
        public void ExecuteAddCommand(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (configTree.SelectedItem != null) {
                    configManager.AddCommand(configTree.SelectedItem);
                    ((TreeViewItem)configTree.TryFindNode(configTree.SelectedItem)).IsExpanded = true;
                }
            } catch (Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        public void ExecuteAddEvent(object sender, ExecutedRoutedEventArgs e) {
            // Passes the whole job to the event manager, which is not given the selection here.
            eventManager.SetupEvent();
        }

        public void ExecuteAddTouchScreenEvent(object sender, ExecutedRoutedEventArgs e) {
            // This handler and the other simple add handlers neither catch exceptions nor expand
            // the parent, unlike the group, command and macro handlers.
            if (configTree.SelectedItem != null) {
                configManager.AddTouchScreenEvent(configTree.SelectedItem);
            }
        }

        public void ExecuteAddRemoteProfile(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.AddRemoteProfile(configTree.SelectedItem);
            }
        }

        public void ExecuteAddProfileMenu(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.AddProfileMenu(configTree.SelectedItem);
            }
        }

        public void ExecuteAddProfileMenuItem(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.AddProfileMenuItem(configTree.SelectedItem);
            }
        }

        public void ExecuteAddMacro(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (configTree.SelectedItem != null) {
                    configManager.AddMacro(configTree.SelectedItem);
                    ((TreeViewItem)configTree.TryFindNode(configTree.SelectedItem)).IsExpanded = true;
                }
            } catch (Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        public void ExecuteAddDelay(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.AddDelay(configTree.SelectedItem);
            }
        }

        public void ExecuteAddRepeat(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.AddRepeat(configTree.SelectedItem);
            }
        }

        public void ExecuteAddDataBinding(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.AddDataBinding(configTree.SelectedItem);
            }
        }

        public void ExecuteEditItem(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.EditConfigItem(configTree.SelectedItem);
            }
        }

        public void ExecuteEditEnableDelay(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.EditEnableDelay(configTree.SelectedItem);
            }
        }

        public void ExecuteDelete(object sender, ExecutedRoutedEventArgs e) {
            try {
                // Passes the selection unchecked; CanExecuteDelete enables the command only when
                // an item is selected. Errors become a message box.
                configManager.DeleteNode(configTree.SelectedItem);
            } catch (Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        public void ExecuteCopy(object sender, ExecutedRoutedEventArgs e) {
            // Repeats the tests of CanExecuteCopy, so the setup node takes precedence whenever the
            // setup tree is selected and focused.
            if (MainWindow.IsSetupTreeSelected && setupTree.ContainsFocus && setupManager.SelectedNode != null) {
                if (setupManager.CanCopySelectedNode) {
                    Vectir.Clipboard.Clipboard.Copy(setupManager.SelectedNode);
                }
            } else if (MainWindow.IsConfigTreeSelected && configTree.ContainsFocus
                && configManager.SelectedCfgNode != null && configManager.CanCopySelectedNode) {
                Vectir.Clipboard.Clipboard.Copy(configManager.SelectedCfgNode);
            }
        }

        public void ExecuteOpenPluginDialog(object sender, ExecutedRoutedEventArgs e) {
            // Opens the plugin dialog for the selected setup node when the setup tree is selected
            // and focused.
            if (MainWindow.IsSetupTreeSelected && setupTree.ContainsFocus && setupManager.SelectedNode != null) {
                setupManager.ShowPluginDialog(setupManager.SelectedNode);
            }
        }

        public void ExecutePaste(object sender, ExecutedRoutedEventArgs e) {
            // Repeats the CanExecute test, because the clipboard contents may have changed since
            // WPF last queried it.
            if (Vectir.Clipboard.Clipboard.IsDataOnClipboard && configManager.IsPasteOk(Vectir.Clipboard.Clipboard.ClipData)) {
                configManager.PasteNode(Vectir.Clipboard.Clipboard.ClipData);
            }
        }

        public void ExecuteRename(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.RenameItem(configTree.SelectedItem);
            }
        }

        public void ExecuteAddStubEvent(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                // Enables the selected node; the command is bound as EnableItemCommand.
                configManager.EnableNode(configTree.SelectedItem);
            }
        }

        public void ExecuteDisableItem(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.DisableNode(configTree.SelectedItem);
            }
        }

        public void ExecuteMoveUp(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                // Moves the selected item; whether the move is possible was already decided by
                // CanMoveItemUp or CanMoveItemDown.
                configManager.MoveItemUp(configTree.SelectedItem);
            }
        }

        public void ExecuteMoveDown(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.MoveItemDown(configTree.SelectedItem);
            }
        }

        public void ExecuteStartMacro(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.StartMacro(configTree.SelectedItem);
            }
        }

        public void ExecuteStopMacro(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                configManager.StopMacro(configTree.SelectedItem);
            }
        }

        public void ExecuteExport(object sender, ExecutedRoutedEventArgs e) {
            if (configTree.SelectedItem != null) {
                // Exports only the selected item. Import, by contrast, needs no selection.
                configManager.ExportItem(configTree.SelectedItem);
            }
        }

        public void ExecuteImport(object sender, ExecutedRoutedEventArgs e) {
            configManager.ImportItem();
        }

        public void ExecuteCloseVectir(object sender, ExecutedRoutedEventArgs e) {
            // Looks up the hosting window from configTree. The result is null if that window is
            // not a MainWindow, and then only the version checker is stopped.
            MainWindow mainWindow = System.Windows.Window.GetWindow(configTree) as MainWindow;
            // Stops the checker's thread before the window's close path runs; this is skipped if
            // CheckVersions never created a checker.
            if (versionChecker != null) {
                versionChecker.StopThread();
            }
            if (mainWindow != null) {
                mainWindow.FileMenuClose();
            }
        }

        public void ExecuteCheckForUpdates(object sender, ExecutedRoutedEventArgs e) {
            // Passes silent=false, so the user-requested check runs in non-silent mode.
            CheckVersions(false);
        }

        public void ExecuteBuyNow(object sender, ExecutedRoutedEventArgs e) {
            try {
                // Shows a wait cursor while the external launch starts. A launch failure is
                // reported through an error box.
                MainWindow mainWindow = System.Windows.Window.GetWindow(configTree) as MainWindow;
                mainWindow.Cursor = Cursors.Wait;
                Process.Start("");
                mainWindow.Cursor = Cursors.Arrow;
            } catch (Exception) {
                VectirMessageBoxes.ShowError("");
            }
        }

        /// <summary>
        /// Returns without checking when the embedded block check fails. The silent flag is
        /// forwarded unchanged to VersionChecker.CheckVersion.
        /// </summary>
        public void CheckVersions(bool silent) {
            if (!EmbeddedBlockVerifier.VerifyEmbeddedBlock(40)) {
                return;
            }
            // Created lazily and kept in the field, so later checks reuse the same instance and
            // ExecuteCloseVectir can stop it.
            if (versionChecker == null) {
                versionChecker = new VersionChecker();
            }
            // Each remote's pair of settings is forwarded only when both reads return non-null. If
            // either is missing, that remote's version is not set, but the check still runs.
            string btFirst = SettingsManager.GetPluginSetting(PluginID.BTREMOTE, "");
            string btSecond = SettingsManager.GetPluginSetting(PluginID.BTREMOTE, "");
            if (btFirst != null && btSecond != null) {
                versionChecker.SetMobileBtVersion(btFirst, btSecond);
            }
            string wifiFirst = SettingsManager.GetPluginSetting(PluginID.WIFIREMOTE, "");
            string wifiSecond = SettingsManager.GetPluginSetting(PluginID.WIFIREMOTE, "");
            if (wifiFirst != null && wifiSecond != null) {
                versionChecker.SetMobileWiFiVersion(wifiFirst, wifiSecond);
            }
            // Writes a general log entry before the check starts.
            Logger.WriteEntry("", LogCategory.General);
            versionChecker.CheckVersion(silent);
        }

        public void CanExecuteOptionsDialog(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
            e.Handled = true;
        }

        public void CanExecuteSetupPhoneOrHardware(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
            e.Handled = true;
        }

        public void ShowOptionsDialog(object sender, ExecutedRoutedEventArgs e) {
            // ShowDialog blocks until the options dialog closes.
            OptionsDialog dialog = new OptionsDialog();
            dialog.ShowDialog();
        }

        public void ExecuteSetupPhoneOrHardware(object sender, ExecutedRoutedEventArgs e) {
            // Starts hardware setup on the main window; if configTree is not hosted in a
            // MainWindow, nothing happens.
            MainWindow mainWindow = System.Windows.Window.GetWindow(configTree) as MainWindow;
            if (mainWindow != null) {
                mainWindow.RunHardwareSetup();
            }
        }

        public void CanExecuteRunCommand(object sender, CanExecuteRoutedEventArgs e) {
            bool isCommand = false;
            // Enabled only for command nodes. Whether the node actually holds a Command object is
            // checked when the command runs, not here.
            if (configTree.SelectedItem != null && configTree.SelectedItem.NodeType == ConfigNodeType.Command) {
                isCommand = true;
            }
            e.CanExecute = isCommand;
            e.Handled = true;
        }

        public void ExecuteRunCommand(object sender, ExecutedRoutedEventArgs e) {
            try {
                // Runs the selected node's Command through the plugin manager, passing the default
                // RemoteProfileEventType value. Nothing happens if PluginManager is unassigned or
                // the node has no Command, and exceptions are shown in a message box.
                if (PluginManager != null) {
                    if (configTree.SelectedItem.NodeType == ConfigNodeType.Command && configTree.SelectedItem.Command != null) {
                        PluginManager.RunCommand(configTree.SelectedItem.Command, default(RemoteProfileEventType));
                    }
                }
            } catch (Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
    }
}
