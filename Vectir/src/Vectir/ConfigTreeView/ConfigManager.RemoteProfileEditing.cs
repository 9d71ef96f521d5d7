/*
 * Keeps the remote-profile branch of the configuration tree in step with edits the user makes.
 * SetNavCommandsFolder attaches a group of nine desktop navigation commands to a profile node and
 * resets each command's matching key in the profile's desktop settings. EditRemoteProfile opens
 * the designer window for custom profiles or the desktop dialog for desktop profiles, then writes
 * accepted changes back and raises the shared configChanged flag. OnRefreshDatasink gathers the
 * plugin-hosted data sources that feed a sink and asks the plugin manager to refresh them.
 */
using System;
using System.Collections.Generic;

using System.Windows;

using VectirInterface;
using Vectir.ConfigTreeView.Config;
using RemoteDesigner;
using Vectir.RemoteProfiles;
using Vectir.Plugins;
using RemoteDesigner.Controls;
using VectirInterface.RemoteProfiles;
using Vectir.ControlLib.Controls;


namespace Vectir.ConfigTreeView
{
  // This class provides the business logic for manipulation of the Configuration Tree.
  public partial class ConfigManager : System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// Creates and fills out the navigation commands folder.
    /// </summary>
    /// <param name="strLabel">The string label to use for the folder.</param>
    /// <param name="theRemoteProfileNode">The remote profile node.</param>
    /// <param name="bRotated">Whether the rotated key settings are set.</param>
    /// <returns>The navigation commands folder.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private ConfigNode SetNavCommandsFolder(string strLabel, ConfigNode theRemoteProfileNode, bool bRotated)
    {
      ConfigNode lastInputFolder = new ConfigNode(strLabel, ConfigNodeType.Group, theRemoteProfileNode);
      lastInputFolder.GroupType = ConfigGroupType.DesktopNavCommands;

      // A rotated folder goes in at index 1 only when the profile node has exactly three children,
      // so it becomes the second child and the old second and third shift to 2 and 3; with any
      // other count, or when not rotated, it is appended at the end.
      if (bRotated && theRemoteProfileNode.SubNodes.Count == 3)
        theRemoteProfileNode.SubNodes.Insert(1, lastInputFolder);
      else
        theRemoteProfileNode.SubNodes.Add(lastInputFolder);

      // The settings object is fetched once and changed in place; each command below sets its own
      // key, or the rotated counterpart when bRotated is true, to NO_KEY.
      VectirInterface.RemoteProfiles.DesktopSettings settings =
        theRemoteProfileNode.RmteProfile.DesktopProfileSettings;


      // Each command node is created with the folder as parent and then added to its SubNodes. The
      // order of these adds sets the folder's child order: left, right, up, down, zoom in, zoom
      // out, the two 100% zooms, then rotate.
      ConfigNode sendLeftKey = new ConfigNode(Localization.EmbeddedBlockVerifier.GetString(3020), ConfigNodeType.DesktopCommand, lastInputFolder);
      sendLeftKey.DesktopCommand = DesktopCommandType.MoveLeft;
      lastInputFolder.SubNodes.Add(sendLeftKey);

      if (bRotated)
        settings.RotatedLeftNavKey = DesktopSettings.NO_KEY;
      else
        settings.LeftNavKey = DesktopSettings.NO_KEY;


      ConfigNode sendRightKey = new ConfigNode(Localization.EmbeddedBlockVerifier.GetString(3024), ConfigNodeType.DesktopCommand, lastInputFolder);
      sendRightKey.DesktopCommand = DesktopCommandType.MoveRight;
      lastInputFolder.SubNodes.Add(sendRightKey);

      if (bRotated)
        settings.RotatedRightNavKey = DesktopSettings.NO_KEY;
      else
        settings.RightNavKey = DesktopSettings.NO_KEY;


      ConfigNode sendUpKey = new ConfigNode(Localization.EmbeddedBlockVerifier.GetString(3028), ConfigNodeType.DesktopCommand, lastInputFolder);
      sendUpKey.DesktopCommand = DesktopCommandType.MoveUp;
      lastInputFolder.SubNodes.Add(sendUpKey);

      if (bRotated)
        settings.RotatedUpNavKey = DesktopSettings.NO_KEY;
      else
        settings.UpNavKey = DesktopSettings.NO_KEY;


      ConfigNode sendDownKey = new ConfigNode(Localization.EmbeddedBlockVerifier.GetString(3032), ConfigNodeType.DesktopCommand, lastInputFolder);
      sendDownKey.DesktopCommand = DesktopCommandType.MoveDown;
      lastInputFolder.SubNodes.Add(sendDownKey);

      if (bRotated)
        settings.RotatedDownNavKey = DesktopSettings.NO_KEY;
      else
        settings.DownNavKey = DesktopSettings.NO_KEY;


      ConfigNode ZoomInCommand = new ConfigNode(Localization.EmbeddedBlockVerifier.GetString(3036), ConfigNodeType.DesktopCommand, lastInputFolder);
      ZoomInCommand.DesktopCommand = DesktopCommandType.ZoomIn;
      lastInputFolder.SubNodes.Add(ZoomInCommand);

      if (bRotated)
        settings.RotatedZoomInKey = DesktopSettings.NO_KEY;
      else
        settings.ZoomInKey = DesktopSettings.NO_KEY;


      ConfigNode ZoomOutCommand = new ConfigNode(Localization.EmbeddedBlockVerifier.GetString(3040), ConfigNodeType.DesktopCommand, lastInputFolder);
      ZoomOutCommand.DesktopCommand = DesktopCommandType.ZoomOut;
      lastInputFolder.SubNodes.Add(ZoomOutCommand);

      if (bRotated)
        settings.RotatedZoomOutKey = DesktopSettings.NO_KEY;
      else
        settings.ZoomOutKey = DesktopSettings.NO_KEY;


      ConfigNode Zoom100PrimaryCommand = new ConfigNode(Localization.EmbeddedBlockVerifier.GetString(3044), ConfigNodeType.DesktopCommand, lastInputFolder);
      Zoom100PrimaryCommand.DesktopCommand = DesktopCommandType.Zoom100Primary;
      lastInputFolder.SubNodes.Add(Zoom100PrimaryCommand);

      if (bRotated)
        settings.RotatedZoom100PcntPrimaryKey = DesktopSettings.NO_KEY;
      else
        settings.Zoom100PcntPrimaryKey = DesktopSettings.NO_KEY;


      ConfigNode Zoom100SecondaryCommand = new ConfigNode(Localization.EmbeddedBlockVerifier.GetString(3048), ConfigNodeType.DesktopCommand, lastInputFolder);
      Zoom100SecondaryCommand.DesktopCommand = DesktopCommandType.Zoom100Secondary;
      lastInputFolder.SubNodes.Add(Zoom100SecondaryCommand);

      if (bRotated)
        settings.RotatedZoom100PcntSecondaryKey = DesktopSettings.NO_KEY;
      else
        settings.Zoom100PcntSecondaryKey = DesktopSettings.NO_KEY;


      ConfigNode RotateCommand = new ConfigNode(Localization.EmbeddedBlockVerifier.GetString(3052), ConfigNodeType.DesktopCommand, lastInputFolder);
      RotateCommand.DesktopCommand = DesktopCommandType.Rotate;
      lastInputFolder.SubNodes.Add(RotateCommand);

      if (bRotated)
        settings.RotatedRotateKey = DesktopSettings.NO_KEY;
      else
        settings.RotateKey = DesktopSettings.NO_KEY;

      // The returned folder is already attached to theRemoteProfileNode, so callers need not
      // insert it again.
      return lastInputFolder;
    }


    /// <summary>
    /// Edits the remote profile.
    /// </summary>
    /// <param name="cn">The config node with the remote profile to edit.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void EditRemoteProfile(ConfigNode cn)
    {
      // An active profile cannot be edited; the user gets a warning and nothing is changed.
      if (cn.RmteProfile.ProfileActive)
      {
        VectirMessageBoxes.ShowWarning(Localization.EmbeddedBlockVerifier.GetString(3056));
        return;
      }

      // Custom profiles are handled entirely in this block, which always returns at its end, so
      // the desktop handling below never runs for them.
      if (cn.RmteProfile.ProfileType == VectirInterface.RemoteProfiles.RemoteProfileType.Custom)
      {
        // With no stored design there is nothing to open, so the method returns without feedback.
        if (cn.RemoteDesign == null)
          return;

        try
        {

          // The window size comes from two integer application settings. Centering is enabled only
          // when the string setting exactly equals the localized comparison string.
          Size theSize = new Size(GetIntegerApplicationSetting(Localization.EmbeddedBlockVerifier.GetString(3060)), GetIntegerApplicationSetting(Localization.EmbeddedBlockVerifier.GetString(3064)));
          bool useCenter = false;
          if ((string)GetApplicationSetting(Localization.EmbeddedBlockVerifier.GetString(3068)) == Localization.EmbeddedBlockVerifier.GetString(3072))
            useCenter = true;

          DesignWindow design = new DesignWindow(cn.RemoteDesign, cn.RmteProfile.RemoteMetadata, theSize, useCenter, MessageProvider.GetMessage, null);
            bool? dr3 = design.ShowDialog();

          // ShowDialog returns a nullable bool, and only an explicit true counts as acceptance;
          // false or null leaves the node untouched.
          if (dr3.HasValue && dr3.Value)
          {
            // The designer's result is wrapped in a new SerializableMobileControl. The profile is
            // replaced by a fresh Custom profile whose only copied data is the metadata taken from
            // the designer.
            cn.RemoteDesign = new RemoteDesigner.Controls.SerializableMobileControl(design.RemoteDesign);
            cn.RmteProfile = new VectirInterface.RemoteProfiles.RemoteProfile(VectirInterface.RemoteProfiles.RemoteProfileType.Custom);
            cn.RmteProfile.RemoteMetadata = design.GetRemoteMetaData();

            // The data-binding and dialog groups are rebuilt from the new design. This must follow
            // the assignments above so that both helpers see cn.RemoteDesign as it now stands.
            foreach (ConfigNode cnTemp in cn.SubNodes)
            {
              if (cnTemp.GroupType == ConfigGroupType.ProfileDataBindings)
                AddDataBindingsFromDesign(cn, cnTemp);

              if (cnTemp.GroupType == ConfigGroupType.ProfileDialogs)
                AddDialogsFromDesign(cn.RemoteDesign, cnTemp);
            }

            configChanged = true;
          }


          // Window size and maximized state are saved whether or not the design was accepted.
          // Casting truncates the size, so an ActualWidth of 812.6 is stored as 812.
          SaveIntegerApplicationSetting(Localization.EmbeddedBlockVerifier.GetString(3076), (int)design.ActualWidth);
          SaveIntegerApplicationSetting(Localization.EmbeddedBlockVerifier.GetString(3080), (int)design.ActualHeight);

            if (design.WindowState == System.Windows.WindowState.Maximized)
            {
                SaveStringApplicationSetting(Localization.EmbeddedBlockVerifier.GetString(3084), Localization.EmbeddedBlockVerifier.GetString(3088));
            }
            else
            {
                SaveStringApplicationSetting(Localization.EmbeddedBlockVerifier.GetString(3092), Localization.EmbeddedBlockVerifier.GetString(3096));
            }

        }
        catch (Exception e)
        {
          // Any failure while opening the designer or saving settings is shown to the user as an
          // error. The stack trace is appended only when the exception carries one.
          string msg = Localization.EmbeddedBlockVerifier.GetString(3100) + e.Message;

          if ( e.StackTrace != null )
            msg += Localization.EmbeddedBlockVerifier.GetString(3104) + e.StackTrace;

          VectirMessageBoxes.ShowError(Localization.EmbeddedBlockVerifier.GetString(3108) + msg);
        }
        return;
      }

      // Profile types other than Custom and Desktop are not editable here and are ignored.
      if (cn.RmteProfile.ProfileType != VectirInterface.RemoteProfiles.RemoteProfileType.Desktop)
        return;

      // CheckNodeName is passed to the dialog as a delegate so the edited profile name can be
      // validated against the tree.
      DesktopProfileDialog dialog = new DesktopProfileDialog(cn,
                                                             new CheckEditedNodeNameDelegate(
                                                               CheckNodeName));

      bool? dr2 = dialog.ShowDialog();

      // A null dialog result ends the method, the same as a cancel.
      if (dr2 == null)
        return;


      if ((dr2.HasValue) && (dr2.Value))
      {
        // On acceptance the node name and four desktop settings are copied from the dialog onto
        // the existing settings object, which is changed in place rather than replaced.
        cn.ItemName = dialog.ProfileName;

        VectirInterface.RemoteProfiles.DesktopSettings settings =
          cn.RmteProfile.DesktopProfileSettings;
        settings.ImageQuality = dialog.ImageQuality;
        settings.InitialZoom = dialog.Zoom;
        settings.Grayscale = dialog.Grayscale;
        settings.MaxImageSize = dialog.MaxImageSize;

        configChanged = true;
      }
    }


    /// <summary>
    /// Refreshes the local data sources that feed the given data sink.
    /// </summary>
    /// <param name="pluginId">The plugin id of the data sink.</param>
    /// <param name="dataId">The data id of the data sink.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnRefreshDatasink(int pluginId, int dataId)
    {
      // Only sources whose location is Plugin are kept; each becomes a DataLocator built from its
      // descriptor's plugin and data ids.
      List<ConfigNode> dataSources = configSearch.FindDatasourcesForDataSink(pluginId, dataId);
      List<DataLocator> dataLocators = new List<DataLocator>();

      foreach (ConfigNode dataSource in dataSources)
      {
        if (dataSource.DataSourceLocation != DataSourceLocation.Plugin)
          continue;

        DataSinkSourceDescriptor descriptor = dataSource.DataDescriptor;
        dataLocators.Add(new DataLocator(descriptor.PluginID, descriptor.DataID));
      }

      // With no plugin manager there is no one to ask for a refresh, so the locators collected
      // above are discarded.
      if (iPluginManager == null)
        return;

      // An empty list, for example when no source of the sink is plugin-hosted, causes no refresh
      // call at all.
      if (dataLocators.Count > 0)
        iPluginManager.RefreshDataSources(dataLocators);
    }
  }
}
