using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using RemoteDesigner.Controls;
using Vectir.ConfigTreeView.Config;
using Vectir.ControlLib.Controls;
using Vectir.Events;
using Vectir.Logs;
using Vectir.Macros;
using Vectir.Plugins;
using Vectir.RemoteProfiles;
using Vectir.Settings;
using VectirInterface;
using VectirInterface.RemoteProfiles;
using MacroScheduling;

namespace Vectir.ConfigTreeView
{
	public partial class ConfigManager : INotifyPropertyChanged
	{
		internal static void InitializeStartup()
		{
			Startup.Bootstrapper.Initialize();
		}

		/// <summary>
		/// An empty configuration until one is loaded (LoadVectirConfig).
		/// </summary>
		internal static void InitializeManager(ConfigManager manager)
		{
			manager.ConfigNodes = new ObservableCollection<ConfigNode>();
			manager.configSearch = new ConfigSearch(manager.configNodes);
		}

		internal static void InitializePluginHost(MacroScheduler scheduler, IPluginManager pluginManager)
		{
			scheduler.PluginManager = pluginManager;
		}

		internal static string GetApplicationPath()
		{
			return SettingsManager.ApplicationPath;
		}

		internal static string GetApplicationSetting(string name)
		{
			return SettingsManager.GetApplicationSetting(name);
		}

		internal static int GetIntegerApplicationSetting(string name)
		{
			return SettingsManager.GetIntegerApplicationSetting(name);
		}

		internal static void SaveIntegerApplicationSetting(string name, int value)
		{
			SettingsManager.SaveApplicationSetting(name, value);
		}

		internal static void SaveStringApplicationSetting(string name, string value)
		{
			SettingsManager.SaveApplicationSetting(name, value);
		}

		internal static bool AreStringsEqual(string first, string second)
		{
			return first == second;
		}

		internal bool AreStringsDifferent(string first, string second)
		{
			return first != second;
		}

		internal static int ParseInt(string text)
		{
			return int.Parse(text);
		}

		internal static void ShowWarningMessage(string message)
		{
			VectirMessageBoxes.ShowWarning(message);
		}

		internal static void ShowErrorMessage(string message)
		{
			VectirMessageBoxes.ShowError(message);
		}

		internal static void ReportErrorMessage(string message)
		{
			MainWindow.ReportError(message);
		}

		internal static void WriteLogEntry(string message, LogCategory category)
		{
			Logger.WriteEntry(message, category);
		}

		internal string GetNodeItemName(ConfigNode node)
		{
			return node.ItemName;
		}

		internal void SetItemName(ConfigNode node, string name)
		{
			node.ItemName = name;
		}

		internal ConfigNode GetParentNode(ConfigNode node)
		{
			return node.ParentNode;
		}

		internal static ConfigGroupType GetGroupType(ConfigNode node)
		{
			return node.GroupType;
		}

		internal bool IsNodeEnabled(ConfigNode node)
		{
			return node.Enabled;
		}

		internal static bool IsGroupEnabled(ConfigNode node)
		{
			return node.GroupEnabled;
		}

		internal static bool IsMacroItemActive(ConfigNode node)
		{
			return node.MacroItemActive;
		}

		internal static void StopMacroNode(ConfigNode node)
		{
			node.StopMacro();
		}

		internal static bool ContainsRepeatNode(ConfigNode node)
		{
			return ConfigSearch.ContainsRepeat(node);
		}

		internal static ConfigNode FindProfileParentNode(ConfigNode node)
		{
			return ConfigUtility.FindProfileParent(node);
		}

		internal static DataSinkLocation GetDataSinkLocation(ConfigNode node)
		{
			return node.DataSinkLocation;
		}

		internal static DataSourceLocation GetDataSourceLocation(ConfigNode node)
		{
			return node.DataSourceLocation;
		}

		internal static DataSinkNodeType GetDataSinkNodeType(ConfigNode node)
		{
			return node.DataSinkNodeType;
		}

		internal static void SetDataSinkType(ConfigNode node, Type type)
		{
			node.DataSinkType = type;
		}

		internal static DataSinkSourceDescriptor GetDataDescriptorOfNode(ConfigNode node)
		{
			return node.DataDescriptor;
		}

		internal PluginCommand GetCommand(ConfigNode node)
		{
			return node.Command;
		}

		internal static int GetCommandEnableDelay(ConfigNode node)
		{
			return node.CommandEnableDelay;
		}

		internal static void SetCommandEnableDelay(ConfigNode node, int delay)
		{
			node.CommandEnableDelay = delay;
		}

		internal static DateTime GetLastCommandTime(ConfigNode node)
		{
			return node.LastCommandTime;
		}

		internal static void SetLastCommandTime(ConfigNode node, DateTime time)
		{
			node.LastCommandTime = time;
		}

		internal TimeSpan GetDelay(ConfigNode node)
		{
			return node.Delay;
		}

		internal void SetDelay(ConfigNode node, TimeSpan delay)
		{
			node.Delay = delay;
		}

		internal int GetNodeRepeatCount(ConfigNode node)
		{
			return node.RepeatCount;
		}

		internal static SerializableMobileControl GetNodeRemoteDesign(ConfigNode node)
		{
			return node.RemoteDesign;
		}

		internal static RemoteProfileType GetRemoteProfileType(ConfigNode node)
		{
			return node.RmteProfileType;
		}

		internal static void SetRemoteProfileType(ConfigNode node, RemoteProfileType type)
		{
			node.RmteProfileType = type;
		}

		internal ProfileDialogType GetProfileDialogType(ConfigNode node)
		{
			return node.ProfileDialogType;
		}

		internal static int GetMenuItemIndex(ConfigNode node)
		{
			return node.MenuCommandID;
		}

		internal static void BindRefreshDataSources(ConfigNode node, ConfigNode.RefreshDataSourcesDelegate refreshDataSources)
		{
			node.BindRefreshDataSrcDelegate(refreshDataSources);
		}

		internal static void FindEventNodes2(ConfigSearch search, string eventString, int pluginId, RemoteProfileEventType profileEventType, ConfigSearch.SearchCompleteDelegate searchComplete)
		{
			search.FindEventNodes(eventString, pluginId, profileEventType, searchComplete);
		}

		internal static ConfigNode FindMenuCommandInFolder2(ConfigSearch search, ConfigNode folder, string menuName, string menuCommandName, int menuCommandID)
		{
			return search.FindMenuCommandInFolder(folder, menuName, menuCommandName, menuCommandID);
		}

		internal static ConfigNode GetProfileKeyCommandsFolder2(ConfigSearch search, ConfigNode profileNode, RemoteProfileType profileType)
		{
			return search.GetProfileKeyCommandsFolder(profileNode, profileType);
		}

		internal static ConfigNode GetProfileMenusFolder(ConfigSearch search, ConfigNode profileNode)
		{
			return search.GetProfileMenusfolder(profileNode);
		}

		internal static ConfigNode GetRemoteProfileNodeByName(ConfigSearch search, string profileName)
		{
			return search.GetRemoteProfileNode(profileName);
		}

		internal static ConfigNode GetDataBindingsFolderOf(ConfigSearch search, ConfigNode profileNode)
		{
			return search.GetDataBindingsFolder(profileNode);
		}

		internal static ConfigNode GetDataSourceOfBinding(ConfigSearch search, ConfigNode bindingNode)
		{
			return search.GetDataSourceFromBinding(bindingNode);
		}

		internal static ConfigNode GetDataSinkOfBinding(ConfigSearch search, ConfigNode bindingNode)
		{
			return search.GetDataSinkFromBinding(bindingNode);
		}

		internal static int GetWrapperDataId(DataSourceDataWrapper wrapper)
		{
			return wrapper.DataID;
		}

		internal static bool GetWrapperBooleanData(DataSourceDataWrapper wrapper)
		{
			return wrapper.BooleanData;
		}

		internal static string GetWrapperStringData(DataSourceDataWrapper wrapper)
		{
			return wrapper.StringData;
		}

		internal static void SetApplicationInstalled(RemoteProfile profile, bool installed)
		{
			profile.ApplicationInstalled = installed;
		}

		internal static void SetApplicationOpen(RemoteProfile profile, bool open)
		{
			profile.ApplicationOpen = open;
		}

		internal static void SetApplicationOpening(RemoteProfile profile, bool opening)
		{
			profile.ApplicationOpening = opening;
		}

		internal static void SetApplicationClosing(RemoteProfile profile, bool closing)
		{
			profile.ApplicationClosing = closing;
		}

		internal static void SetApplicationName(RemoteProfile profile, string name)
		{
			profile.ApplicationName = name;
		}

		internal static void SetImageQuality(DesktopSettings settings, int quality)
		{
			settings.ImageQuality = quality;
		}

		internal static void SetInitialZoom(DesktopSettings settings, int zoom)
		{
			settings.InitialZoom = zoom;
		}

		internal static void SetGrayscale(DesktopSettings settings, bool grayscale)
		{
			settings.Grayscale = grayscale;
		}

		internal static void SetMaxImageSize(DesktopSettings settings, int size)
		{
			settings.MaxImageSize = size;
		}

		internal string GetCommandName(ExtendedCommand command)
		{
			return command.Name;
		}

		internal void SetCommandName(ExtendedCommand command, string name)
		{
			command.Name = name;
		}

		internal bool IsCommandUpdated(ExtendedCommand command)
		{
			return command.CommandUpdated;
		}

		internal void SetCommandUpdated(ExtendedCommand command, bool updated)
		{
			command.CommandUpdated = updated;
		}

		internal string FormatTimeString(TimeSpan time)
		{
			return TimeFormatter.GetTimeString(time);
		}

		internal TimeSpan GetDelayTime(DelayDialog dialog)
		{
			return dialog.DelayTime;
		}

		internal string GetRepeatName(RepeatDialog dialog)
		{
			return dialog.RepeatName;
		}

		internal int GetDialogRepeatCount(RepeatDialog dialog)
		{
			return dialog.RepeatCount;
		}

		internal static string GetEventName(EditEventDialog dialog)
		{
			return dialog.EventName;
		}

		internal static string GetSelectedButton(AddTouchScreenEventDialog dialog)
		{
			return dialog.SelectedButton;
		}

		internal static bool IsCustomProfileSelected(CreateProfileDialog dialog)
		{
			return dialog.CustomProfileSelected;
		}

		internal static bool IsDesktopProfileSelected(CreateProfileDialog dialog)
		{
			return dialog.DesktopProfileSelected;
		}

		internal static int GetDialogZoom(DesktopProfileDialog dialog)
		{
			return dialog.Zoom;
		}

		internal static bool GetDialogGrayScale(DesktopProfileDialog dialog)
		{
			return dialog.Grayscale;
		}

		internal static int GetDialogMaxImageSize(DesktopProfileDialog dialog)
		{
			return dialog.MaxImageSize;
		}
	}

	/// <summary>
	/// The name a new node of a type gets before it is made unique among its siblings.
	/// </summary>
	internal static class ConfigNameGen
	{
		internal static string GenerateNodeName(ConfigNode parent, ConfigNodeType nodeType)
		{
			switch (nodeType)
			{
				case ConfigNodeType.ProfileMenu:
					return "Menu";
				case ConfigNodeType.ProfileMenuItem:
					return "Menu Item";
				case ConfigNodeType.DataBinding:
					return "Data Binding";
				default:
					return nodeType.ToString();
			}
		}
	}
}
