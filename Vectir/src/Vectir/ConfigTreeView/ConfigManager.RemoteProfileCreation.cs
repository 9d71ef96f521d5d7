using System.Collections.Generic;
using System.Windows;
using Vectir.ConfigTreeView.Config;
using System.ComponentModel;
using RemoteDesigner;
using RemoteDesigner.Controls;
using Vectir.RemoteProfiles;
using VectirInterface.RemoteProfiles;

namespace Vectir.ConfigTreeView
{
	public partial class ConfigManager : INotifyPropertyChanged
	{
        public bool CanExport(ConfigNode e)
        {

            switch (e.NodeType)
            {
                // allow export of remote profiles
                case ConfigNodeType.RemoteProfile:
                    return true;
                case ConfigNodeType.Group:
                    // allow export of remote profile folders

                    if (e.GroupType == ConfigGroupType.Standard)
                        return true;

                    // don't allow export of other folders

                    return false;
            }

            // do not allow export of things like images, layout files etc
            return false;
        }

        public ConfigNode AddRemoteProfile(ConfigNode e)
		{
			// create the node
			ConfigNode node = null;

            // show the profile dialog
			CreateProfileDialog profileDialog = new CreateProfileDialog();
			bool? result = profileDialog.ShowDialog();
			
			if (result.GetValueOrDefault())
			{
			    if (IsCustomProfileSelected(profileDialog))
			    {
			        // create a designer window
			        Size windowSize = new Size(GetIntegerApplicationSetting("DialogEditWidth"), GetIntegerApplicationSetting("DialogEditHeight"));
			        bool maximized = false;
			        if (AreStringsEqual(GetApplicationSetting("DialogEditWindowState"), "Maximized"))
			            maximized = true;

			        // show a new design window for this profile
			        DesignWindow designWindow = new DesignWindow(new VectirInterface.RemoteMetadata(), windowSize, maximized, MessageProvider.GetMessage, null, new Size(320, 480), 100);
			        bool? designResult = designWindow.ShowDialog();

			        // if user has clicked ok, add the new profile
			        if (designResult.GetValueOrDefault())
			        {
			            // create new profile node
			            node = new ConfigNode(GenerateRmtProfileName(RemoteProfileType.Custom), ConfigNodeType.RemoteProfile, e);
			            node.RemoteDesign = designWindow.RemoteDesign;
			            node.RmteProfile = new RemoteProfile(VectirInterface.RemoteProfiles.RemoteProfileType.Custom);
			            node.RmteProfile.RemoteMetadata = designWindow.GetRemoteMetaData();
			            BindRefreshDataSources(node, new ConfigNode.RefreshDataSourcesDelegate(OnRefreshDataSources));

			            e.SubNodes.Add(node);

			            // add key commands
			            ConfigNode keysNode = new ConfigNode("Key Commands", ConfigNodeType.Group, node);
			            keysNode.GroupType = ConfigGroupType.ProfileKeyCommands;
			            node.SubNodes.Add(keysNode);

			            // add menu commands
			            ConfigNode menusNode = new ConfigNode("Menu Commands", ConfigNodeType.Group, node);
			            menusNode.GroupType = ConfigGroupType.ProfileMenus;
			            node.SubNodes.Add(menusNode);

			            // add dialogs folder
			            ConfigNode dialogsFolder = new ConfigNode("Profile Dialogs", ConfigNodeType.Group, node);
			            dialogsFolder.GroupType = ConfigGroupType.ProfileDialogs;
			            node.SubNodes.Add(dialogsFolder);

			            // add data bindings folder
			            ConfigNode dataBindingsFolder = new ConfigNode("Data Bindings", ConfigNodeType.Group, node);
			            dataBindingsFolder.GroupType = ConfigGroupType.ProfileDataBindings;
			            node.SubNodes.Add(dataBindingsFolder);

			            // add fixed databindings folder to databindings
			            ConfigNode fixedBindingsFolder = new ConfigNode("Fixed Databindings", ConfigNodeType.Group, dataBindingsFolder);
			            fixedBindingsFolder.GroupType = ConfigGroupType.ProfileFixedDatabindings;
			            dataBindingsFolder.SubNodes.Add(fixedBindingsFolder);
			            AddFixedDataBindings(fixedBindingsFolder);

			            configChanged = true;

			            // add the dialogs and data bindings held in the design
			            AddDialogsFromDesign(node.RemoteDesign, dialogsFolder);
			            AddDataBindingsFromDesign(node, dataBindingsFolder);

			            // add close profile command
			            ConfigNode closeCommandNode = new ConfigNode("Ctrl+F4", ConfigNodeType.CloseProfileCommand, node);
			            node.SubNodes.Add(closeCommandNode);

			            // add a command to call the new profile 
			            if (configNodeAddedDelegate != null)
			                configNodeAddedDelegate.Invoke(node, true);
			        } // end of check for dialog result

			        // remember the size and state of the designer window
			        SaveIntegerApplicationSetting("DialogEditWidth", (int)designWindow.Width);
			        SaveIntegerApplicationSetting("DialogEditHeight", (int)designWindow.Height);

			        if (designWindow.WindowState == System.Windows.WindowState.Maximized)
			            SaveStringApplicationSetting("DialogEditWindowState", "Maximized");
			        else
			            SaveStringApplicationSetting("DialogEditWindowState", "Normal");
			    }
			    else if (IsDesktopProfileSelected(profileDialog))
			    {
			        // show the profile dialog for desktop profiles
			        DesktopProfileDialog desktopDialog = new DesktopProfileDialog(new CheckNodeNameDelegate(CheckNodeName));
			        desktopDialog.ProfileName = GenerateRmtProfileName(RemoteProfileType.Desktop);
			        bool? desktopResult = desktopDialog.ShowDialog();

			        if (desktopResult.GetValueOrDefault())
			        {
			            node = new ConfigNode(desktopDialog.ProfileName, ConfigNodeType.RemoteProfile, e);
			            SetRemoteProfileType(node, RemoteProfileType.Desktop);

			            // create standard desktop profile details
			            node.RmteProfile = new RemoteProfile(VectirInterface.RemoteProfiles.RemoteProfileType.Desktop);
			            node.RmteProfile.DesktopProfileSettings = new DesktopSettings();
			            SetImageQuality(node.RmteProfile.DesktopProfileSettings, desktopDialog.ImageQuality);
			            SetInitialZoom(node.RmteProfile.DesktopProfileSettings, GetDialogZoom(desktopDialog));
			            SetGrayscale(node.RmteProfile.DesktopProfileSettings, GetDialogGrayScale(desktopDialog));
			            SetMaxImageSize(node.RmteProfile.DesktopProfileSettings, GetDialogMaxImageSize(desktopDialog));

			            e.SubNodes.Add(node);

			            // add key and menu commands
			            SetNavCommandsFolder("Key Commands", node, false);
			            SetNavCommandsFolder("Menu Commands", node, true);

			            // add standard desktop menu commands
			            ConfigNode mainMenuNode = new ConfigNode("Main Menu", ConfigNodeType.Group, node);
			            mainMenuNode.GroupType = ConfigGroupType.DesktopStandardCommands;
			            node.SubNodes.Add(mainMenuNode);

			            // add dialogs folder
			            node.SubNodes.Add(CreateDesktopDialogsFolder(node));

			            // add close profile command
			            ConfigNode closeCommandNode = new ConfigNode("Ctrl+F4", ConfigNodeType.CloseProfileCommand, node);
			            node.SubNodes.Add(closeCommandNode);

			            configChanged = true;

			            // add a command to call the new profile 
			            if (configNodeAddedDelegate != null)
			                configNodeAddedDelegate.Invoke(node, true);
			        }
			    }
			}
			
			return node;
		}

        // create a desktop dialogs folder
        private ConfigNode CreateDesktopDialogsFolder(ConfigNode profileNode)
        {
            // create the node to hold the dialogs
            ConfigNode dialogsNode = new ConfigNode("Profile Dialogs", ConfigNodeType.Group, profileNode);
            dialogsNode.GroupType = ConfigGroupType.DesktopDialogs;

            // create the profile settings
            profileNode.RemoteDesign = new SerializableMobileControl();
            profileNode.RemoteDesign.ProfileDialogs = new List<SerializableMobileControl>();

            // create a help dialog
            MobileHelpDialog helpDialog = new MobileHelpDialog();

            // initialise controls so they have the correct fields
            helpDialog.InitialiseControl();

            helpDialog.ControlName.Value = "HelpDialog";
            helpDialog.TitleFontWeight.Value = 1;
            helpDialog.TextAlignment.Value = (int)VectirInterface.RemoteProfiles.TextAlignment.Right;

            // add dialog to profile
            profileNode.RemoteDesign.ProfileDialogs.Add(DesignWindow.BuildSerializableDesign(helpDialog));

            // add dialog node
            ConfigNode helpDialogNode = new ConfigNode("HelpDialog", ConfigNodeType.ProfileDialog, dialogsNode);
            helpDialogNode.ProfileDialogType = ProfileDialogType.Help;
            helpDialogNode.ProfileControlGUID = helpDialog.ControlGUID;

            // add launch dialog command
            ConfigNode helpDialogLaunchCommandNode = new ConfigNode("Launch", ConfigNodeType.LaunchMenuCommand, helpDialogNode);
            helpDialogNode.SubNodes.Add(helpDialogLaunchCommandNode);

            // add close dialog command
            ConfigNode closeDialogCommandNode = new ConfigNode("Exit", ConfigNodeType.CloseMenuCommand, helpDialogNode);
            helpDialogNode.SubNodes.Add(closeDialogCommandNode);

            dialogsNode.SubNodes.Add(helpDialogNode);
            
            // create a generic text entry window
            MobileTextEntryDialog genericTextEntryDialog = new MobileTextEntryDialog();

            // initialise controls so they have the correct fields
            genericTextEntryDialog.InitialiseControl();

            genericTextEntryDialog.ControlName.Value = "NewItem";

            // add dialog to profile
            profileNode.RemoteDesign.ProfileDialogs.Add(DesignWindow.BuildSerializableDesign(genericTextEntryDialog));

            // add dialog node
            ConfigNode textEntryDialogNode = new ConfigNode("NewItem", ConfigNodeType.ProfileDialog, dialogsNode);
            textEntryDialogNode.ProfileDialogType = ProfileDialogType.TextEntry;
            textEntryDialogNode.ProfileControlGUID = genericTextEntryDialog.ControlGUID;

            ConfigNode textEntryDialogLaunchCommandNode = new ConfigNode("Launch", ConfigNodeType.LaunchMenuCommand, textEntryDialogNode);
            textEntryDialogNode.SubNodes.Add(textEntryDialogLaunchCommandNode);
            dialogsNode.SubNodes.Add(textEntryDialogNode);
            
            return dialogsNode;
        }
	}
}
