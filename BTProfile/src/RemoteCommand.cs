/*
 * Holds one command record: two integer codes and four strings, exposed through plain get/set
 * properties with no validation. A copy constructor duplicates every field, and Profile's copy
 * constructor uses it so a copied profile gets its own command objects.
 */
using System;

namespace BTProfile
{
	[System.Serializable]
	public class RemoteCommand
	{
		private int commandType;
		private int remoteCode;
		private string menuItemName;
		private string btAddress;
		private string profileName;
		private string commandString;

		public RemoteCommand()
		{
		}

		/// <summary>
		/// Copies all six fields; the strings are shared references, which is harmless because .NET
		/// strings are immutable. A null argument throws NullReferenceException.
		/// </summary>
		public RemoteCommand(RemoteCommand existingObject)
		{
			this.commandType		= existingObject.commandType;
			this.remoteCode			= existingObject.remoteCode;
			this.menuItemName		= existingObject.menuItemName;
			this.btAddress			= existingObject.btAddress;
			this.profileName		= existingObject.profileName;
			this.commandString		= existingObject.commandString;
		}       
		
		public int CommandType
		{
			get
			{
				return this.commandType;
			}
			set
			{
				this.commandType = value;
			}
		}

		public int RemoteCode
		{
			get
			{
				return this.remoteCode;
			}
			set
			{
				this.remoteCode = value;
			}
		}

		public string MenuItemName
		{
			get
			{
				return this.menuItemName;
			}
			set
			{
				this.menuItemName = value;
			}
		}

		public string BTAddress
		{
			get
			{
				return this.btAddress;
			}
			set
			{
				this.btAddress = value;
			}
		}

		public string ProfileName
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

		public string CommandString
		{
			get
			{
				return this.commandString;
			}
			set
			{
				this.commandString = value;
			}
		}
	}
}
