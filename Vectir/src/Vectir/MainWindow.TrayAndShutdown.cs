/*
 * Handles the main window's minimize, restore and tray actions, keeps a bounded log text that the
 * log panel shows, and switches the event manager between allowing and blocking events. Log lines
 * build up in the shared logStr and logLineCntr fields. The log box is refreshed from those fields
 * only when the panel can be seen, and again whenever the window is restored. A close can be
 * turned into a minimize. Otherwise the first real close saves the window size and state, cancels
 * itself and hides the window. A background thread then closes the configuration and the plugins,
 * and hands back to the window's thread to end the application. The fileMenuClose and appClosing
 * flags steer which path a close takes.
 */
#region

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

using Localization;

using Microsoft.Win32;

using Vectir.ControlLib.Controls;
using Vectir.ConfigTreeView;
using Vectir.Core;
using Vectir.Events;
using Vectir.Logs;
using Vectir.Plugins;
using Vectir.Settings;

using MessageBox = System.Windows.MessageBox;

#endregion

namespace Vectir
{
   /// <summary>
   ///    Interaction logic for MainWindow.xaml
   /// </summary>
   public partial class MainWindow
   {
      #region Event Handlers

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void MainWindow_StateChanged( object sender, EventArgs e )
      {
         // When minimized, the window leaves the taskbar only if the looked-up setting equals the
         // compared string; in every minimized case the restore steps below are skipped.
         if( WindowState == WindowState.Minimized )
         {
            string trayMode = (string)SettingsManager.GetApplicationSetting( EmbeddedBlockVerifier.GetString( 2052 ) );
            if( trayMode == EmbeddedBlockVerifier.GetString( 2056 ) )
            {
               ShowInTaskbar = false;
            }
            return;
         }

         // Setting Topmost to true and then to false brings the window to the front without
         // leaving it pinned there. The log box is filled here because OnLogEvent skips UI updates
         // while the window is minimized.
         ShowInTaskbar = true;
         BringIntoView();
         Topmost = true;
         Activate();
         Focus();
         Topmost = false;
         textBoxLog.Text = logStr;
         scrollviewLog.ScrollToBottom();

         // The trial message needs no valid license, a loaded window and no earlier display.
         // winLaunchTrialCheck is passed as it stands once and then cleared, so later calls pass
         // false.
         if( eventManager.IsValidLicenseAvailable() )
         { return; }

         if( !trialMessageDisplayed && windowLoaded )
         {
            ShowTrialMessage( eventManager.License, winLaunchTrialCheck );
            winLaunchTrialCheck = false;
         }
      }

      /// <summary>
      ///    Eventhandler when a plugin gets setup
      /// </summary>
      /// <param name="e">The event arguments</param>
      [MethodImpl( MethodImplOptions.NoInlining )]
      public void OnEventSetup( PluginEvent e )
      {
         // Dispatcher.Invoke runs OnEventSetupMethod on the window's thread and blocks the caller
         // until it returns, so this can be called from any thread.
         OnEventSetupHandler delg = new OnEventSetupHandler( OnEventSetupMethod );
         Dispatcher.Invoke( DispatcherPriority.Normal, delg, e );
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void OnEventSetupMethod( PluginEvent e )
      {
         // The second argument is the plugin name with a fixed string appended.
         cfgMngr.OnEventSetup( e, e.PluginName + EmbeddedBlockVerifier.GetString( 2060 ) );
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void OnLogEvent( object sender, LogEventArgs e )
      {
         if( logStr == null )
         {
            logStr = "";
         }

         // Each entry is the timestamp, a separator and the message. A different separator is
         // placed between entries only when logStr already holds text.
         string line = string.Concat( e.TimeStamp.ToString(), EmbeddedBlockVerifier.GetString( 2064 ), e.Message );
         if( logStr.Length != 0 )
         {
            logStr = string.Concat( logStr, EmbeddedBlockVerifier.GetString( 2068 ), line );
         }
         else
         {
            logStr = line;
         }

         // The counter grows until it passes MAX_LOGPANEL_LENGTH, and from then on each new entry
         // drops the oldest text. For example, with a maximum of 3 and a counter starting at 0,
         // the first four entries raise the counter to 4, and the fifth entry finds 4 > 3 and
         // trims.
         if( logLineCntr <= Settings.DefaultSettings.MAX_LOGPANEL_LENGTH )
         {
            logLineCntr++;
         }
         else
         {
            // The removal runs up to and including the first '\n'. If logStr has no '\n', IndexOf
            // gives -1 and Remove(0, 0) leaves it unchanged.
            int firstLineEnd = logStr.IndexOf( '\n' );
            logStr = logStr.Remove( 0, firstLineEnd + 1 );
         }

         // logStr is updated on the calling thread, but the text box is set on the window's
         // thread. That step is skipped while the log expander is collapsed or the window is
         // minimized.
         Dispatcher.Invoke( DispatcherPriority.Normal, new System.Windows.Forms.MethodInvoker( () =>
         {
            if( !expanderLogs.IsExpanded )
            { return; }
            if( WindowState == WindowState.Minimized )
            { return; }
            textBoxLog.Text = logStr;
            scrollviewLog.ScrollToBottom();
         } ) );
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void sysTrayRestore( object sender, RoutedEventArgs e )
      {
         RestoreFromSysTray();
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void RestoreFromSysTray()
      {
         // Topmost is raised before the state change; MainWindow_StateChanged then activates the
         // window and lowers Topmost again.
         this.Topmost = true;
         WindowState = WindowState.Normal;
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void sysTrayClose( object sender, RoutedEventArgs e )
      {
         // Going through FileMenuClose applies its shutdown-block check and sets fileMenuClose, so
         // the close isn't turned into a minimize.
         FileMenuClose();
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void OnSysTrayEnableEvents( object sender, RoutedEventArgs e )
      {
         EnableEvents();
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void OnSysTrayDisableEvents( object sender, RoutedEventArgs e )
      {
         DisableEvents();
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void AboutVectirMenuClick( object sender, RoutedEventArgs e )
      {
         AboutWindow aboutWindow;
         // Without an event manager, the About window gets the product name and version from the
         // WinForms Application; otherwise it gets the license.
         if( eventManager == null )
         {
            aboutWindow = new AboutWindow( System.Windows.Forms.Application.ProductName, System.Windows.Forms.Application.ProductVersion );
         }
         else
         {
            aboutWindow = new AboutWindow( eventManager.License );
         }
         aboutWindow.ShowDialog();
      }

      #endregion

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void EnableEvents()
      {
         // The mode switch, toolbar image and log entry stay in step here and in DisableEvents, so
         // the tray menu and the toolbar button show the same state.
         eventManager.EventMode = EventMode.Allow;
         ControlAdapter.SetImageSource( eventModeImage, GetToolbarImage( EmbeddedBlockVerifier.GetString( 2072 ) ) );
         Logger.WriteEntry( EmbeddedBlockVerifier.GetString( 2076 ), LogCategory.General );
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void DisableEvents()
      {
         eventManager.EventMode = EventMode.Disallow;
         ControlAdapter.SetImageSource( eventModeImage, GetToolbarImage( EmbeddedBlockVerifier.GetString( 2080 ) ) );
         Logger.WriteEntry( EmbeddedBlockVerifier.GetString( 2084 ), LogCategory.General );
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void OnEventModeToolbarBtnClick( object sender, RoutedEventArgs e )
      {
         // Any mode other than Allow is treated as disabled, so a click enables events.
         if( eventManager.EventMode == EventMode.Allow )
         {
            DisableEvents();
         }
         else
         {
            EnableEvents();
         }
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void OnNotifyIconDoubleClick( object sender, System.Windows.Input.MouseButtonEventArgs e )
      {
         // A left double-click minimizes a window that isn't minimized. Otherwise it restores the
         // window, and Show() brings it back in case it was hidden.
         if( e.ChangedButton != MouseButton.Left )
         { return; }

         if( WindowState != WindowState.Minimized )
         {
            WindowState = WindowState.Minimized;
            return;
         }

         RestoreFromSysTray();
         this.Show();
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void MainWindow_Closing( object sender, System.ComponentModel.CancelEventArgs e )
      {
         // shutdownProgress records how far the close got, from 1 up to 13.
         shutdownProgress = 1;

         // The close becomes a minimize only when both settings match the compared values, the
         // window isn't already minimized, and the close didn't come from FileMenuClose or
         // VersionCheckerClose.
         if( (string)SettingsManager.GetApplicationSetting( EmbeddedBlockVerifier.GetString( 2088 ) ) == EmbeddedBlockVerifier.GetString( 2092 )
             && (string)SettingsManager.GetApplicationSetting( EmbeddedBlockVerifier.GetString( 2096 ) ) == EmbeddedBlockVerifier.GetString( 2100 )
             && WindowState != WindowState.Minimized && !fileMenuClose )
         {
            shutdownProgress = 2;
            e.Cancel = true;
            WindowState = WindowState.Minimized;
            return;
         }

         // Window state and size are saved on every close that gets past the minimize branch. The
         // casts truncate, so a width of 812.6 is stored as 812.
         if( WindowState == WindowState.Maximized )
         {
            SettingsManager.SaveApplicationSetting( EmbeddedBlockVerifier.GetString( 2104 ), EmbeddedBlockVerifier.GetString( 2108 ) );
         }
         else
         {
            SettingsManager.SaveApplicationSetting( EmbeddedBlockVerifier.GetString( 2112 ), EmbeddedBlockVerifier.GetString( 2116 ) );
         }
         SettingsManager.SaveApplicationSetting( EmbeddedBlockVerifier.GetString( 2120 ), (int)Width );
         SettingsManager.SaveApplicationSetting( EmbeddedBlockVerifier.GetString( 2124 ), (int)Height );

         // Once shutdown has started, a later close returns here without setting e.Cancel, so that
         // close goes ahead.
         if( appClosing )
         { return; }

         appClosing = true;
         shutdownProgress = 3;
         // The first real close is cancelled, which keeps the window alive while the background
         // thread does the cleanup. The window is only made transparent.
         e.Cancel = true;
         shutdownProgress = 4;
         SetOwnerDebug = 8;
         try
         {
            // Any exception from clearing Owner is swallowed. SetOwnerDebug is set to 8 before the
            // call and 88 after it, so its value shows whether the call returned.
            Owner = null;
         } catch( Exception )
         {
         }
         SetOwnerDebug = 88;
         shutdownProgress = 5;
         shutdownProgress = 6;
         altTabHiderWindow = null;
         shutdownProgress = 7;
         Opacity = 0d;
         shutdownProgress = 8;
         shutdownWindow = new ShutdownWindow();
         shutdownProgress = 9;
         shutdownWindow.Show();
         shutdownProgress = 10;
         // A background thread does not keep the process running if the application ends first.
         Thread thread = new Thread( new ThreadStart( ShutdownThread ) );
         shutdownProgress = 11;
         thread.IsBackground = true;
         shutdownProgress = 12;
         thread.Start();
         shutdownProgress = 13;
      }

      /// <summary>
      ///    Method to handle the file menu exit event
      /// </summary>
      [MethodImpl( MethodImplOptions.NoInlining )]
      public void FileMenuClose()
      {
         // When shutdown is blocked, the request is only logged and the window stays open.
         if( IsShutdownBlocked() )
         {
            Logger.WriteEntry( EmbeddedBlockVerifier.GetString( 2128 ), LogCategory.General );
            return;
         }

         fileMenuClose = true;
         Close();
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void ShutdownThread()
      {
         // The steps run off the window's thread in this order: configuration close, app state
         // written as 0, plugins closed with their messages forwarded, then ShutdownRequest on the
         // window's thread.
         shutdownWindow.ShowMessage( EmbeddedBlockVerifier.GetString( 2132 ) );
         shutdownWindow.ShowMessage( EmbeddedBlockVerifier.GetString( 2136 ) );
         cfgMngr.Close();
         WriteRegAppState( 0 );
         shutdownWindow.ShowMessage( EmbeddedBlockVerifier.GetString( 2140 ) );

         PluginCloseLogDelegate closeLog = new PluginCloseLogDelegate( OnPluginCloseMessage );
         pluginMngr.ClosePlugins( closeLog );
         shutdownWindow.ShowMessage( EmbeddedBlockVerifier.GetString( 2144 ) );

         ShutdownRequestHandler shutdownRequest = new ShutdownRequestHandler( ShutdownRequest );
         // Invoke blocks this thread until ShutdownRequest has run.
         this.Dispatcher.Invoke( DispatcherPriority.Normal, shutdownRequest );
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void OnPluginCloseMessage( string message )
      {
         // With no shutdown window, plugin close messages are dropped.
         if( shutdownWindow == null )
         { return; }
         shutdownWindow.ShowMessage( message );
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void ShutdownRequest()
      {
         // on the window's thread: a window's events can't be changed from another
         Closing -= new CancelEventHandler( MainWindow_Closing );
         // With the handler removed, the window closing during Shutdown doesn't run the save and
         // cancel steps of MainWindow_Closing again.
         Application.Current.Shutdown();
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      public static void VersionCheckerClose()
      {
         // This does nothing when there is no window reference. Unlike FileMenuClose, it does not
         // check IsShutdownBlocked before closing.
         if( windowRef == null )
         { return; }

         windowRef.fileMenuClose = true;
         windowRef.Close();
      }
   }
}
