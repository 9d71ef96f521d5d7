/*
 * Decides which configuration tree nodes may be disabled or edited, and carries out edits through
 * a modal dialog chosen by node type. CanEdit is the gate: EditConfigItem checks it again and then
 * routes by node type in the same order. Each editor returns without changes when its dialog is
 * cancelled, writes the new values back to the node or its design, and sets configChanged. The
 * delay and repeat editors also call configNodeAddedDelegate with true.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using RemoteDesigner;
using RemoteDesigner.Controls;
using Vectir.Macros;
using Vectir.Plugins;

namespace Vectir.ConfigTreeView
{
  public partial class ConfigManager : INotifyPropertyChanged
  {
    /// <summary>
    /// Fixed navigation commands and the DesktopNavCommands group can never be disabled; every
    /// other node follows IsNodeEnabled. An Event under one of those fixed commands is also
    /// blocked, so an enabled Event under a LaunchMenuCommand still returns false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanDisableItem(Config.ConfigNode e)
    {
      bool canDisable;
      ConfigNodeType nodeType = e.NodeType;
      if (nodeType == ConfigNodeType.DesktopCommand || nodeType == ConfigNodeType.CloseProfileCommand || nodeType == ConfigNodeType.LaunchMenuCommand || nodeType == ConfigNodeType.CloseMenuCommand || nodeType == ConfigNodeType.SearchMenuCommand)
        canDisable = false;
      else if (nodeType == ConfigNodeType.Group && e.GroupType == ConfigGroupType.DesktopNavCommands)
        canDisable = false;
      else
        canDisable = this.IsNodeEnabled(e);

      if (e.NodeType != ConfigNodeType.Event)
        return canDisable;

      // Only Event nodes reach this point, and ParentNode is dereferenced without a null check, so
      // an Event node must always have a parent.
      ConfigNodeType parentType = e.ParentNode.NodeType;
      if (parentType == ConfigNodeType.LaunchMenuCommand || parentType == ConfigNodeType.CloseMenuCommand || parentType == ConfigNodeType.SearchMenuCommand || parentType == ConfigNodeType.CloseProfileCommand || parentType == ConfigNodeType.DesktopCommand)
        return false;
      return canDisable;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanEdit(Config.ConfigNode e)
    {
      // A disabled node is never editable, whatever its type.
      if (!this.IsNodeEnabled(e))
        return false;
      if (e.NodeType == ConfigNodeType.Command && this.GetCommand(e) != null)
        return this.GetCommand(e).TypeOfCommand == VectirInterface.CommandType.Extended;
      if (e.NodeType == ConfigNodeType.MacroItem)
        return e.MacroItemType == ConfigMacroItemType.Delay || e.MacroItemType == ConfigMacroItemType.Repeat;
      if (e.NodeType == ConfigNodeType.RemoteProfile || e.NodeType == ConfigNodeType.ProfileMenu || e.NodeType == ConfigNodeType.Event)
        return true;
      if (e.NodeType == ConfigNodeType.ProfileDialog)
        return this.GetProfileDialogType(e) == ProfileDialogType.Help && e.ParentNode.GroupType == ConfigGroupType.DesktopDialogs;
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EditConfigItem(Config.ConfigNode e)
    {
      // Checking CanEdit again here means callers that skip the UI check still cannot edit a node
      // that is not editable.
      if (!this.CanEdit(e))
        return;
      if (e.NodeType == ConfigNodeType.Command && this.GetCommand(e) != null)
      {
        // EditExtendedCommand checks the Extended type again, so a non-extended command reaching
        // this branch is left unchanged.
        this.EditExtendedCommand(e);
        return;
      }
      if (e.NodeType == ConfigNodeType.MacroItem)
      {
        if (e.MacroItemType == ConfigMacroItemType.Delay)
          this.EditDelay(e);
        else if (e.MacroItemType == ConfigMacroItemType.Repeat)
          this.EditRepeat(e);
        return;
      }
      if (e.NodeType == ConfigNodeType.RemoteProfile)
      {
        this.EditRemoteProfile(e);
        return;
      }
      if (e.NodeType == ConfigNodeType.ProfileMenu)
      {
        this.EditProfileMenu(e);
        return;
      }
      if (e.NodeType == ConfigNodeType.Event)
      {
        this.EditEvent(e);
        return;
      }
      if (e.NodeType == ConfigNodeType.ProfileDialog && this.GetProfileDialogType(e) == ProfileDialogType.Help && e.ParentNode.GroupType == ConfigGroupType.DesktopDialogs)
        this.EditDesktopHelpDialog(e);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void EditDesktopHelpDialog(Config.ConfigNode e)
    {
      // The grandparent node owns the RemoteDesign, so the node sits two levels below that owner.
      Config.ConfigNode parentNode = (Config.ConfigNode) this.GetParentNode(this.GetParentNode(e));
      List<MobileControl> mobileControlList = new List<MobileControl>();
      Renderer.LoadDialogControls(parentNode.RemoteDesign.ProfileDialogs, mobileControlList);
      RemoteDesigner.Controls.MobileHelpDialog dialog = (RemoteDesigner.Controls.MobileHelpDialog) null;
      foreach (RemoteDesigner.Controls.MobileControl listedControl in mobileControlList)
      {
        // Controls are matched by name against the node's item name, and the last match wins. A
        // control with a matching name that is not a MobileHelpDialog gives null through the as
        // cast, and the method then returns.
        if (listedControl.ControlName.Value.ToString() == this.GetNodeItemName(e))
          dialog = listedControl as RemoteDesigner.Controls.MobileHelpDialog;
      }
      if (dialog == null)
        return;
      RemoteDesigner.HelpTextDialog helpTextDialog = new RemoteDesigner.HelpTextDialog(dialog, 250, 200);
      // ShowDialog returns a nullable bool, so a null result is treated the same as a cancel.
      if (!helpTextDialog.ShowDialog().GetValueOrDefault())
        return;
      dialog.Title.Value = (object) helpTextDialog.TitleText;
      dialog.Text.Value = (object) helpTextDialog.DialogText;
      dialog.CloseDialogMessage.Value = (object) helpTextDialog.CloseText;
      SerializableMobileControl mobileControl = (SerializableMobileControl) null;
      // The serialized entry of type MobileHelpDialog (the last one, if there are several) is
      // swapped for a fresh serialization of the edited control. Remove followed by Add moves that
      // entry to the end of the list.
      foreach (SerializableMobileControl mobileControl1 in parentNode.RemoteDesign.ProfileDialogs)
      {
        if (mobileControl1.ControlType == typeof (RemoteDesigner.Controls.MobileHelpDialog))
          mobileControl = mobileControl1;
      }
      parentNode.RemoteDesign.ProfileDialogs.Remove(mobileControl);
      parentNode.RemoteDesign.ProfileDialogs.Add(DesignWindow.BuildSerializableDesign((MobileControl) dialog));
      this.configChanged = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EditDelay(Config.ConfigNode e)
    {
      // The dialog opens with the node's current delay.
      DelayDialog delayDialog = new DelayDialog(this.GetDelay(e));
      MainWindow.SetOwnerDebug = 4;
      if (!delayDialog.ShowDialog().GetValueOrDefault())
        return;
      // The display name is the formatted time followed by a localized suffix, and it is set
      // before the stored delay is updated.
      this.SetItemName(e, this.FormatTimeString(this.GetDelayTime(delayDialog)) + Localization.EmbeddedBlockVerifier.GetString(3412));
      this.SetDelay(e, this.GetDelayTime(delayDialog));
      this.configChanged = true;
      if (this.configNodeAddedDelegate != null)
        this.configNodeAddedDelegate(e, true);
      this.configChanged = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EditRepeat(Config.ConfigNode e)
    {
      RepeatDialog repeatDialog = new RepeatDialog(this.GetNodeRepeatCount(e));
      MainWindow.SetOwnerDebug = 5;
      if (!repeatDialog.ShowDialog().GetValueOrDefault())
        return;
      this.SetItemName(e, this.GetRepeatName(repeatDialog));
      // The repeat count is written straight to the node property, unlike the delay, which goes
      // through SetDelay.
      e.RepeatCount = this.GetDialogRepeatCount(repeatDialog);
      this.configChanged = true;
      if (this.configNodeAddedDelegate != null)
        this.configNodeAddedDelegate(e, true);
      this.configChanged = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EditExtendedCommand(Config.ConfigNode e)
    {
      // The cast assumes the node's command is a PluginCommand; the type check below then rejects
      // any command that is not Extended.
      PluginCommand pluginCommand = (PluginCommand) this.GetCommand(e);
      if (pluginCommand.TypeOfCommand != VectirInterface.CommandType.Extended)
        return;
      // The request carries the existing payload and current name, with the updated flag cleared,
      // so the plugin must set that flag to report a change.
      VectirInterface.ExtendedCommand parameters = new VectirInterface.ExtendedCommand();
      parameters.Payload = pluginCommand.Payload;
      this.SetCommandName(parameters, this.GetNodeItemName(e));
      this.SetCommandUpdated(parameters, false);
      VectirInterface.ExtendedCommand result = this.iPluginManager.EditExtendedCommand(pluginCommand.TypeOfPlugin, pluginCommand.PluginID, pluginCommand.CommandID, parameters);
      // A null result, or one not marked as updated, leaves the node unchanged.
      if (result == null || !this.IsCommandUpdated(result))
        return;
      if (this.AreStringsDifferent(this.GetCommandName(result), this.GetNodeItemName(e)))
      {
        // The new name is prefixed with the plugin name and a backslash, so plugin "Media" with
        // result name "Play" gives "Media\Play".
        string pluginName = this.iPluginManager.GetPluginName(pluginCommand.TypeOfPlugin, e.Command.PluginID) + "\\";
        this.SetItemName(e, pluginName + result.Name);
      }
      // Once the plugin reports an update, the payload is always replaced, even when the name is
      // unchanged.
      this.GetCommand(e).Payload = result.Payload;
      this.configChanged = true;
    }
  }
}
