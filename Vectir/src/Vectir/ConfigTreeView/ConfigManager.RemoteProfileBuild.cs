/*
 * Builds the RemoteProfile sent to a client from a profile node in the configuration tree, for a
 * given screen size and client version. GetRemoteProfileInternal sets the profile name and close
 * key, then branches on profile type. A Custom profile is rendered to a PNG image and gets control
 * descriptors, dialogs and menus. A Desktop profile gets navigation key bindings and dialogs.
 * Rendering and descriptor loading go through the application's WPF dispatcher when called off the
 * UI thread, using the small OnUIThread wrappers. The getRemoteProfileDebug field is overwritten
 * before each step so the catch block can log where a failure happened.
 */
namespace Vectir.ConfigTreeView
{
	using RemoteDesigner;
	using RemoteDesigner.Controls;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;
	using Vectir.ConfigTreeView.Config;
	using Vectir.Logs;
	using Vectir.Plugins;
	using VectirInterface;
	using VectirInterface.RemoteProfiles;
	
	public partial class ConfigManager : System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// Returns the node's RmteProfile filled in for the client, or null when the node has no
		/// profile, a Custom profile fails to render, or any step throws. Profile types other than
		/// Custom and Desktop come back with only the name and close key set. Any exception raised
		/// here or in the helpers called here is caught, logged with the last breadcrumb and turned
		/// into a null result.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private RemoteProfile GetRemoteProfileInternal(Vectir.ConfigTreeView.Config.ConfigNode profileNode, System.Windows.Size screenSize, Version clientVersion)
		{
			RemoteProfile result = null;
			try
			{
				// Each breadcrumb replaces the previous one, so after a throw the field names the
				// last step that started.
				this.getRemoteProfileDebug = "Getting profile control";
				if (((profileNode.RmteProfile == null) == false))
				{
					this.getRemoteProfileDebug = "Profile not null";
					// result is the object the node returns; the fields below are set on it, and
					// it is what this method returns unless a later step sets it to null.
					result = profileNode.RmteProfile;
					result.ProfileName = profileNode.ItemName;
					// When no close-profile command node is found, the
					// RemoteProfile.NoCloseCommand marker is stored instead of a key.
					ConfigNode closeNode = this.configSearch.GetCloseProfileCommand(profileNode);
					if ((closeNode != null))
					{
						result.CloseProfileKey = this.configSearch.GetCloseProfileKeyCommand(closeNode);
					}
					else
					{
						result.CloseProfileKey = RemoteProfile.NoCloseCommand;
					}
					this.getRemoteProfileDebug = "Querying profile type";
					if ((result.ProfileType == RemoteProfileType.Custom))
					{
						this.getRemoteProfileDebug = "VecMobile profile type";
						// The renderer fills these two lists while drawing the design.
						// standardControls later feeds the control descriptors, and dialogControls
						// feeds the dialogs.
						List<MobileControl> standardControls = new List<MobileControl>();
						List<MobileControl> dialogControls = new List<MobileControl>();
						System.Windows.Controls.Image profileImage = null;
						object imgObj = null;
						// Rendering creates WPF objects, so off the UI thread it is marshalled
						// synchronously through the dispatcher with Send priority and an 8 second
						// timeout. imgObj is only set if the delegate actually runs.
						if ((System.Threading.Thread.CurrentThread != Application.Current.Dispatcher.Thread))
						{
							Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, TimeSpan.FromSeconds(8), new System.Windows.Forms.MethodInvoker(delegate
							{
								imgObj = this.GetProfileImageOnUIThread(profileNode.RemoteDesign, screenSize, standardControls, dialogControls, clientVersion);
							}));
						}
						else
						{
							imgObj = RemoteDesigner.Renderer.GetProfileImage(profileNode.RemoteDesign, screenSize, standardControls, dialogControls, clientVersion);
						}
						if ((imgObj != null))
						{
							profileImage = ((System.Windows.Controls.Image)(imgObj));
						}
						else
						{
							// Keeps the renderer's own debug text when it produced no image.
							this.profileRenderDebug = RemoteDesigner.Renderer.Debug;
						}
						this.getRemoteProfileDebug = "Adding profile image";
						if ((profileImage != null))
						{
							this.getRemoteProfileDebug = "Image not null";
							// A new list replaces any images from an earlier build, so the profile
							// holds exactly one image after this step.
							result.SerializedProfileImages = new List<byte[]>();
							this.getRemoteProfileDebug = "Added image to profile image list";
							result.SerializedProfileImages.Add(Vectir.ControlLib.Utility.Graphics.ConvertWpfImageSourceToSerializedPng(profileImage.Source));
							this.getRemoteProfileDebug = "Testing if there are control descriptors";
							if ((result.ControlDescriptors == null))
							{
								this.getRemoteProfileDebug = "Creating new control descriptors";
								result.ControlDescriptors = new List<ControlDescriptor>();
							}
							else
							{
								this.getRemoteProfileDebug = "Removing image descriptors";
								// Images held by old ImageDescriptor entries are disposed before
								// the list is cleared, so their resources are released before the
								// references are dropped. The check compares exact types, so only
								// entries whose runtime type is ImageDescriptor itself are
								// disposed.
								foreach (ControlDescriptor descriptor in result.ControlDescriptors)
								{
									if ((descriptor.GetType() == typeof(ImageDescriptor)))
									{
										ImageDescriptor imageDescriptor = ((ImageDescriptor)(descriptor));
										if ((imageDescriptor.Image != null))
										{
											imageDescriptor.Image.Dispose();
										}
									}
								}
								this.getRemoteProfileDebug = "Removing null control descriptors";
								result.ControlDescriptors.Clear();
							}
							this.getRemoteProfileDebug = "Executing LoadDesktopProfileMethod";
							// Descriptors are rebuilt from standardControls under the same
							// UI-thread rule as rendering. Rendering must come first because it is
							// what fills that list.
							if ((System.Threading.Thread.CurrentThread != Application.Current.Dispatcher.Thread))
							{
								Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, TimeSpan.FromSeconds(8), new System.Windows.Forms.MethodInvoker(delegate
								{
									this.LoadControlDescriptorsOnUIThread(result, standardControls, profileNode);
								}));
							}
							else
							{
								ConfigUtility.LoadControlDescriptors(result, standardControls, profileNode);
							}
							this.getRemoteProfileDebug = "Creating a profile menu";
							// Existing menu and dialog lists are reused, not replaced; only a
							// missing list is created before it is passed to the loaders.
							if ((result.Menus == null))
							{
								result.Menus = new List<ProfileMenu>();
							}
							this.getRemoteProfileDebug = "Creating a profile dialog";
							if ((result.Dialogs == null))
							{
								result.Dialogs = new List<ProfileDialog>();
							}
							this.getRemoteProfileDebug = "Getting profile dialog nodes";
							// The dialog nodes under the profile are passed to the loader together
							// with the dialog controls collected during rendering.
							System.Collections.Generic.List<ConfigNode> profileDialogNodes = this.configSearch.GetProfileDialogNodes(profileNode);
							this.getRemoteProfileDebug = "Getting the dialog controls";
							ConfigUtility.LoadProfileDialogs(dialogControls, profileDialogNodes, result.Dialogs);
							this.getRemoteProfileDebug = "Getting the profile menu nodes";
							System.Collections.Generic.List<ConfigNode> profileMenuNodes = this.configSearch.GetProfileMenuNodes(profileNode);
							this.getRemoteProfileDebug = "Generating profile menus";
							ConfigUtility.LoadProfileMenus(profileMenuNodes, result.Menus);
							this.getRemoteProfileDebug = "Clearing Desktop profile";
						}
						else
						{
							this.getRemoteProfileDebug = "Image was null, clearing profile";
							// A Custom profile without an image is returned as null, and the
							// failure is logged with the profile name and screen size.
							result = null;
							Vectir.Logs.Logger.WriteEntry(((("Remote Designer unable to render profile: " + profileNode.ItemName) + " for size: ") + screenSize.ToString()), Vectir.Logs.LogCategory.Error);
						}
					}
					else
					{
						if ((result.ProfileType == RemoteProfileType.Desktop))
						{
							this.getRemoteProfileDebug = "VecDesktop";
							// The first two sub-nodes may hold navigation command groups. Sub-node
							// 0 binds the normal keys and sub-node 1 binds the rotated keys. Each
							// is checked on its own, so either one may be absent.
							if ((profileNode.SubNodes.Count >= 2))
							{
								this.getRemoteProfileDebug = "SubNodes.Count >= 2";
								if ((profileNode.SubNodes[0].NodeType == ConfigNodeType.Group) 
											&& (profileNode.SubNodes[0].GroupType == ConfigGroupType.DesktopNavCommands))
								{
									this.getRemoteProfileDebug = "Binding navigation commands 1";
									this.BindNavigationCommands(profileNode.SubNodes[0], result, false);
								}
								if ((profileNode.SubNodes[1].NodeType == ConfigNodeType.Group) 
											&& (profileNode.SubNodes[1].GroupType == ConfigGroupType.DesktopNavCommands))
								{
									this.getRemoteProfileDebug = "Binding navigation commands 2";
									this.BindNavigationCommands(profileNode.SubNodes[1], result, true);
								}
								this.getRemoteProfileDebug = "Done with binding navigation commands";
							}
							this.getRemoteProfileDebug = "Getting the dialog controls";
							List<MobileControl> dialogControls = new List<MobileControl>();
							DialogControlsCallback dialogControlsCallback = new DialogControlsCallback(this.GetDialogControlsOnUIThread);
							// Unlike the Custom branch, this step always goes through the
							// dispatcher, even on the UI thread. The params array supplies
							// dialogControls as the callback's second argument, after the design's
							// ProfileDialogs.
							Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, TimeSpan.FromSeconds(8), dialogControlsCallback, profileNode.RemoteDesign.ProfileDialogs, new object[] { dialogControls });
							this.getRemoteProfileDebug = "Creating the profile dialog list";
							if ((result.Dialogs == null))
							{
								result.Dialogs = new List<ProfileDialog>();
							}
							this.getRemoteProfileDebug = "Getting the profile dialog nodes";
							System.Collections.Generic.List<ConfigNode> profileDialogNodes = this.configSearch.GetProfileDialogNodes(profileNode);
							ConfigUtility.LoadProfileDialogs(dialogControls, profileDialogNodes, result.Dialogs);
							this.getRemoteProfileDebug = "Done with Desktop profile load";
						}
					}
				}
				else
				{
					this.getRemoteProfileDebug = "Profile was null";
				}
				// Appends the outcome to the last breadcrumb, so the final debug text shows both
				// the last step reached and whether a profile is returned.
				if ((result == null))
				{
					this.getRemoteProfileDebug = (this.getRemoteProfileDebug + "Profile is null");
				}
				else
				{
					this.getRemoteProfileDebug = (this.getRemoteProfileDebug + "Profile is not null. " + result.ProfileName + ". Control Descriptors: null shows not null");
				}
			}
			catch (System.Exception ex)
			{
				// Logs to both the application log and trace; only the trace entry includes the
				// exception message.
				Vectir.Logs.Logger.WriteEntry(("GetRemoteProfileInternal failed: " + this.getRemoteProfileDebug), Vectir.Logs.LogCategory.Error);
				System.Diagnostics.Trace.TraceError(("GetRemoteProfileInternal failed: " + this.getRemoteProfileDebug + " Exception msg: " + ex.Message));
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Wrapper around Renderer.GetProfileImage, used as the dispatcher delegate target when
		/// rendering off the UI thread.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private System.Windows.Controls.Image GetProfileImageOnUIThread(RemoteDesigner.Controls.SerializableMobileControl profileControl, System.Windows.Size screenSize, System.Collections.Generic.List<RemoteDesigner.Controls.MobileControl> standardControls, System.Collections.Generic.List<RemoteDesigner.Controls.MobileControl> dialogControls, Version clientVersion)
		{
			return RemoteDesigner.Renderer.GetProfileImage(profileControl, screenSize, standardControls, dialogControls, clientVersion);
		}

		/// <summary>
		/// Wrapper around ConfigUtility.LoadControlDescriptors, run through the dispatcher when the
		/// build is not on the UI thread.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void LoadControlDescriptorsOnUIThread(RemoteProfile profile, System.Collections.Generic.List<RemoteDesigner.Controls.MobileControl> standardControls, Vectir.ConfigTreeView.Config.ConfigNode profileNode)
		{
			ConfigUtility.LoadControlDescriptors(profile, standardControls, profileNode);
		}

		/// <summary>
		/// Matches DialogControlsCallback and fills dialogControls from the designer's dialog
		/// controls; it is invoked through the dispatcher by the Desktop branch.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void GetDialogControlsOnUIThread(System.Collections.Generic.List<RemoteDesigner.Controls.SerializableMobileControl> dailogDesignerControls, System.Collections.Generic.List<RemoteDesigner.Controls.MobileControl> dialogControls)
		{
			RemoteDesigner.Renderer.LoadDialogControls(dailogDesignerControls, dialogControls);
		}

		/// <summary>
		/// Shows a message box on the UI thread from any thread. Invoke is synchronous, so the
		/// caller waits until MessageBox.Show returns, that is, until the box is closed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ShowMessageOnUIThread(string message)
		{
			Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new MessageHandler(this.ShowMessageOnUIThreadMethod), message);
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowMessageOnUIThreadMethod(string message)
		{
			global::System.Windows.MessageBox.Show(message);
		}

		/// <summary>
		/// For each command node in the group, binds the key from its single Event child, or NO_KEY
		/// otherwise. Example: a MoveUp node whose only child is an Event with EventString "38"
		/// sets UpNavKey, or RotatedUpNavKey when rotated, to 38. A non-numeric EventString makes
		/// int.Parse throw, which ends the whole profile build in the caller's catch.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void BindNavigationCommands(Vectir.ConfigTreeView.Config.ConfigNode commandGroupNode, RemoteProfile profile, bool rotated)
		{
			foreach (ConfigNode navNode in commandGroupNode.SubNodes)
			{
				// keyBound stays false when the node has no children, more than one child, or a
				// child that is not an event with a string. In those cases the key is set to
				// NO_KEY rather than left at an earlier value.
				bool keyBound = false;
				if (((navNode.SubNodes != null) 
							&& (navNode.SubNodes.Count == 1)))
				{
					if (((navNode.SubNodes[0].Event == null) == false))
					{
						if ((navNode.SubNodes[0].NodeType == ConfigNodeType.Event))
						{
							if ((navNode.SubNodes[0].Event.EventString != null))
							{
								keyBound = true;
								int keyCode = int.Parse(navNode.SubNodes[0].Event.EventString);
								this.BindNavigationKey(navNode, profile, keyCode, rotated);
							}
						}
					}
				}
				if ((keyBound == false))
				{
					this.BindNavigationKey(navNode, profile, DesktopSettings.NO_KEY, rotated);
				}
			}
		}

		/// <summary>
		/// Writes keyCode into the DesktopProfileSettings field matching the node's DesktopCommand,
		/// choosing the rotated variant when rotated is true. Commands without a case leave the
		/// settings unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void BindNavigationKey(Vectir.ConfigTreeView.Config.ConfigNode navNode, RemoteProfile profile, int keyCode, bool rotated)
		{
			DesktopCommandType commandType;
			// Without settings, a message box is shown on the current thread and nothing is bound.
			// The loop in BindNavigationCommands continues, so the box appears once for every
			// node.
			if ((profile.DesktopProfileSettings == null))
			{
				global::System.Windows.MessageBox.Show("Desktop profile settings are missing.");
				return;
			}
			commandType = navNode.DesktopCommand;
			switch (commandType)
			{
				case DesktopCommandType.MoveRight:
					if (rotated)
					{
						profile.DesktopProfileSettings.RotatedRightNavKey = keyCode;
					}
					else
					{
						profile.DesktopProfileSettings.RightNavKey = keyCode;
					}
					break;
                case DesktopCommandType.MoveLeft:
                    if (rotated)
                    {
                        profile.DesktopProfileSettings.RotatedLeftNavKey = keyCode;
                    }
                    else
                    {
                        profile.DesktopProfileSettings.LeftNavKey = keyCode;
                    }
                    break;
				case DesktopCommandType.Rotate:
					if (rotated)
					{
						profile.DesktopProfileSettings.RotatedRotateKey = keyCode;
					}
					else
					{
						profile.DesktopProfileSettings.RotateKey = keyCode;
					}
					break;
				case DesktopCommandType.Zoom100Secondary:
					if (rotated)
					{
						profile.DesktopProfileSettings.RotatedZoom100PcntSecondaryKey = keyCode;
					}
					else
					{
						profile.DesktopProfileSettings.Zoom100PcntSecondaryKey = keyCode;
					}
					break;
				case DesktopCommandType.Zoom100Primary:
					if (rotated)
					{
						profile.DesktopProfileSettings.RotatedZoom100PcntPrimaryKey = keyCode;
					}
					else
					{
						profile.DesktopProfileSettings.Zoom100PcntPrimaryKey = keyCode;
					}
					break;
				case DesktopCommandType.ZoomIn:
					if (rotated)
					{
						profile.DesktopProfileSettings.RotatedZoomInKey = keyCode;
					}
					else
					{
						profile.DesktopProfileSettings.ZoomInKey = keyCode;
					}
					break;
				case DesktopCommandType.ZoomOut:
					if (rotated)
					{
						profile.DesktopProfileSettings.RotatedZoomOutKey = keyCode;
					}
					else
					{
						profile.DesktopProfileSettings.ZoomOutKey = keyCode;
					}
					break;
				case DesktopCommandType.MoveDown:
					if (rotated)
					{
						profile.DesktopProfileSettings.RotatedDownNavKey = keyCode;
					}
					else
					{
						profile.DesktopProfileSettings.DownNavKey = keyCode;
					}
					break;
				case DesktopCommandType.MoveUp:
					if (rotated)
					{
						profile.DesktopProfileSettings.RotatedUpNavKey = keyCode;
					}
					else
					{
						profile.DesktopProfileSettings.UpNavKey = keyCode;
					}
					break;
			}
		}
	}
}
