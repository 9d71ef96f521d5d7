using System;
using System.Xml.Serialization;

namespace BTProfile
{
	/// <summary>
	///     This collects together a profile and its remote keys.
	/// </summary>
	[System.Serializable]
	public class Profile
	{
		private string                 profileName;
		private System.Drawing.Image   profileSkin;
		private string[]               menuItems;
		private RemoteCommand[]        remoteCommands;

		public Profile()
		{
		}

		public Profile(Profile existingProfile)
		{
			this.Name = existingProfile.Name;
			this.profileSkin = existingProfile.profileSkin;
			this.menuItems = new string[existingProfile.menuItems.Length];
			int count = 0;
			foreach(string item in existingProfile.menuItems)
			{
				this.menuItems[count] = item;
				count++;
			}

			this.remoteCommands = new RemoteCommand[existingProfile.remoteCommands.Length];
			count = 0;
			foreach(RemoteCommand rc in existingProfile.remoteCommands)
			{
				this.remoteCommands[count] = new RemoteCommand(rc);
				count++;
			}
		}

		public string Name
		{
			get
			{
				return this.profileName;
			}
			set
			{
				this.profileName = value;
			}
		}

		public System.Drawing.Image Skin
		{
			get
			{
				return this.profileSkin;
			}
			set
			{
				this.profileSkin = value;
			}
		}

		public string[] MenuItems
		{
			get
			{
				return this.menuItems;
			}
			set
			{
				this.menuItems = value;
			}
		}

		/// <summary>
		/// 	Store the remote commands that map particular remote keys to 
		///     particular menu items, as well as how to switch a PocketPC
		///     profile.
		/// </summary>
		public RemoteCommand[] RemoteCommands
		{
			get
			{
				return this.remoteCommands;
			}
			set
			{
				this.remoteCommands = value;
			}
		}
	}
}
