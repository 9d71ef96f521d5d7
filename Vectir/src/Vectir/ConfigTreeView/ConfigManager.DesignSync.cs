/*
 * Keeps a profile's config tree in step with a remote design and collects the data sources that
 * need refreshing. OnRefreshDataSources builds a list of plugin and data-ID locators from two
 * places: enabled local data sources under the profile's data-binding group, and enabled bindings
 * found in the menus folder. It then passes that list to the plugin manager. AddDialogsFromDesign
 * matches dialog nodes under a root to the design's dialogs by control GUID, removing nodes that
 * have no match, renaming matched nodes and creating nodes for new dialogs. AddFixedDataBindings
 * appends five runtime trigger bindings, each holding one remote-profile data sink.
 */
using RemoteDesigner.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Vectir.ConfigTreeView.Config;
using Vectir.Plugins;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Vectir.ConfigTreeView
{
	public partial class ConfigManager : INotifyPropertyChanged
	{
		#region Private Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
		void OnRefreshDataSources(ConfigNode e)
		{
			// The loop does not break, so if several subnodes have the ProfileDataBindings group
			// type, the last one is used.
			ConfigNode master = null;
			foreach (var tempMaster in e.SubNodes)
			{
				if (tempMaster.GroupType == ConfigGroupType.ProfileDataBindings)
				{
					master = tempMaster;
				}
			}

			var refreshSources = new List<DataLocator>();

			if (master != null)
			{
				foreach (var binding in master.SubNodes)
				{
					if (binding.NodeType == ConfigNodeType.DataBinding)
					{
						foreach (var child in binding.SubNodes)
						{
							// Only enabled data sources that are direct children of a DataBinding
							// node, and whose location is not RemoteProfile, are collected.
							if (child.NodeType == ConfigNodeType.DataSource && child.Enabled && child.DataSourceLocation != DataSourceLocation.RemoteProfile)
							{
								// This cast throws InvalidCastException if the node's descriptor
								// is of any other type.
								var descriptor = (DataSinkSourceDescriptor)child.DataDescriptor;
								refreshSources.Add(new DataLocator(descriptor.PluginID, descriptor.DataID));
							}
						}
					}
				}
			}

			var menus = (ConfigNode)configSearch.GetProfileMenusfolder(e);
			// When the menus folder has no SubNodes, the menu pass is skipped and only the
			// binding-group sources are refreshed.
			if (menus.SubNodes != null)
			{
				foreach (var binding in configSearch.FindDataBindingNodesInGroup(menus, true))
				{
					if (binding.Enabled)
					{
						var source = (ConfigNode)configSearch.GetDataSourceFromBinding(binding);
						var descriptor = (DataSinkSourceDescriptor)source.DataDescriptor;
						var p = new DataLocator(descriptor.PluginID, descriptor.DataID);
						// Contains skips a locator the list already holds, for example one added
						// by the binding-group pass.
						if (!refreshSources.Contains(p))
							refreshSources.Add(p);
					}
				}
			}

			// Without a plugin manager, the collected list is discarded.
			if (iPluginManager != null)
				iPluginManager.RefreshDataSources(refreshSources);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddDialogsFromDesign(SerializableMobileControl desigOutput, ConfigNode root)
		{
			// A null dialog list leaves root untouched, but an empty list removes every child in
			// the next loop.
			if (desigOutput.ProfileDialogs == null)
				return;

			// Stale nodes are removed after the scan because removing from root.SubNodes while
			// enumerating it would invalidate the enumerator.
			var deleteDialogs = new List<ConfigNode>();

			// remove all nodes whose dialog is no longer part of the design
			foreach (var child in root.SubNodes)
			{
				bool found = false;
				foreach (var dialog in desigOutput.ProfileDialogs)
				{
					if (dialog.ControlGUID == child.ProfileControlGUID)
						found = true;
				}

				if (!found)
					deleteDialogs.Add(child);
			}

			foreach (var d in deleteDialogs)
				root.SubNodes.Remove(d);

			foreach (var dialog in desigOutput.ProfileDialogs)
			{
				bool handled = false;
				foreach (var child in root.SubNodes)
				{
					if (child.ProfileControlGUID == dialog.ControlGUID)
					{
						handled = true;
						// If a dialog has several "Name" properties, the last one sets ItemName.
						foreach (var p in dialog.Properties)
						{
							if (p.ID == "Name")
								child.ItemName = p.Value.ToString();
						}
					}
				}

				if (!handled)
				{
					// The name stays null when the dialog has no "Name" property.
					string name = null;
					foreach (var p in dialog.Properties)
						if (p.ID == "Name")
							name = p.Value.ToString();	

					// if we are here it is a new design. create a node that honors its type, and add the sub nodes specific to the config tree view, launch and close
					var newD = new ConfigNode(name, ConfigNodeType.ProfileDialog, root);
					root.SubNodes.Add(newD);
					newD.ProfileControlGUID = dialog.ControlGUID;
					// Control types other than the two checked here leave ProfileDialogType at its
					// default.
					if (dialog.ControlType == typeof(MobileHelpDialog))
						newD.ProfileDialogType = ProfileDialogType.Help;
					else if (dialog.ControlType == typeof(MobileTextEntryDialog))
						newD.ProfileDialogType = ProfileDialogType.TextEntry;

					// Add the App Open Command
					var menuCommand = new ConfigNode("Open Dialog", ConfigNodeType.LaunchMenuCommand, newD);
					newD.SubNodes.Add(menuCommand);

					// Add the Close Command
					if (newD.ProfileDialogType == ProfileDialogType.Help)
					{
						menuCommand = new ConfigNode("Close Dialog", ConfigNodeType.CloseMenuCommand, newD);
						newD.SubNodes.Add(menuCommand);

					}
				}
			}

		}

        /// <summary>
        /// Nothing is checked before adding, so each call appends another full set of bindings with
        /// new GUIDs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddFixedDataBindings(ConfigNode groupNode)
		{

			// Runtime Triggers
			ConfigNode dataBindingNode = new ConfigNode("Runtime Triggers and Variables", ConfigNodeType.DataBinding, groupNode);
			groupNode.SubNodes.Add(dataBindingNode);

			ConfigNode dataSinkNode = new ConfigNode("Is App Installed", ConfigNodeType.DataSink, dataBindingNode);
			dataSinkNode.DataSinkNodeType = DataSinkNodeType.AppInstalled;
			dataSinkNode.DataSinkLocation = DataSinkLocation.RemoteProfile;
			dataSinkNode.DataSinkType = typeof(bool);
			dataSinkNode.DataSinkControlName = "AppInstalled";
			// A fresh GUID is generated for each sink, so repeated calls never produce sinks with
			// the same identity.
			dataSinkNode.DataSinkControlGUID = Guid.NewGuid();
			dataBindingNode.SubNodes.Add(dataSinkNode);

			dataBindingNode = new ConfigNode("App Open", ConfigNodeType.DataBinding, groupNode);
			groupNode.SubNodes.Add(dataBindingNode);
			// This is the only binding whose ItemName is replaced after construction.
			dataBindingNode.ItemName = "App Open Triggers";

			dataSinkNode = new ConfigNode("Is App Open", ConfigNodeType.DataSink, dataBindingNode);
			dataSinkNode.DataSinkNodeType = DataSinkNodeType.AppOpen;
			dataSinkNode.DataSinkLocation = DataSinkLocation.RemoteProfile;
			dataSinkNode.DataSinkType = typeof(bool);
			dataSinkNode.DataSinkControlName = "AppOpen";
			dataSinkNode.DataSinkControlGUID = Guid.NewGuid();
			dataBindingNode.SubNodes.Add(dataSinkNode);

			dataBindingNode = new ConfigNode("App Opening", ConfigNodeType.DataBinding, groupNode);
			groupNode.SubNodes.Add(dataBindingNode);

			dataSinkNode = new ConfigNode("Is App Opening", ConfigNodeType.DataSink, dataBindingNode);
			dataSinkNode.DataSinkNodeType = DataSinkNodeType.AppOpening;
			dataSinkNode.DataSinkLocation = DataSinkLocation.RemoteProfile;
			dataSinkNode.DataSinkType = typeof(bool);
			dataSinkNode.DataSinkControlName = "AppOpening";
			dataSinkNode.DataSinkControlGUID = Guid.NewGuid();
			dataBindingNode.SubNodes.Add(dataSinkNode);

			dataBindingNode = new ConfigNode("App Closing", ConfigNodeType.DataBinding, groupNode);
			groupNode.SubNodes.Add(dataBindingNode);

			dataSinkNode = new ConfigNode("Is App Closing", ConfigNodeType.DataSink, dataBindingNode);
			dataSinkNode.DataSinkNodeType = DataSinkNodeType.AppClosing;
			dataSinkNode.DataSinkLocation = DataSinkLocation.RemoteProfile;
			dataSinkNode.DataSinkType = typeof(bool);
			dataSinkNode.DataSinkControlName = "AppClosing";
			dataSinkNode.DataSinkControlGUID = Guid.NewGuid();
			dataBindingNode.SubNodes.Add(dataSinkNode);

			dataBindingNode = new ConfigNode("App Name", ConfigNodeType.DataBinding, groupNode);
			groupNode.SubNodes.Add(dataBindingNode);

			dataSinkNode = new ConfigNode("App Resize Value", ConfigNodeType.DataSink, dataBindingNode);
			dataSinkNode.DataSinkNodeType = DataSinkNodeType.AppName;
			dataSinkNode.DataSinkLocation = DataSinkLocation.RemoteProfile;
			// The AppName sink carries a string, while the other four sinks are bool.
			dataSinkNode.DataSinkType = typeof(string);
			dataSinkNode.DataSinkControlName = "AppName";
			dataSinkNode.DataSinkControlGUID = Guid.NewGuid();
			dataBindingNode.SubNodes.Add(dataSinkNode);
		}

		#endregion

    }
}
