using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;

namespace Vectir.Settings
{
	/// <summary>
	/// This is a class containing a list of Settings objects,
	/// one corresponding to each plugin.
	/// PluginSettnigsList = collection of Setting objects
	/// This class is serialized/de-serialized to XML
	/// </summary>
	public class PluginSettingList
	{
		/// List of settings for this plugin
		private List<Setting> m_Settings;

		/// <summary>
		/// PluginID uniquely identifies this plugin
		/// </summary>
		private int m_PluginID;

		#region Properties

		/// <summary>
		/// List of settings for this plugin
		/// </summary>
		public List<Setting> Settings
		{
			get { return m_Settings; }
			set { m_Settings = value; }
		}

		/// <summary>
		/// PluginID uniquely identifies this plugin
		/// </summary>
		[XmlAttribute("pluginID")]
		public int PluginID
		{
			get { return m_PluginID; }
			set { m_PluginID = value; }
		}

		#endregion

		/// <summary>
		/// This constructor is needed for de-serialization.
		/// Do not remove it!
		/// </summary>
		public PluginSettingList() {}

		/// <summary>
		/// Constructor for this class.
		/// </summary>
		/// <param name="myPluginID">ID of plugin to which these settings belong</param>
		public PluginSettingList(int myPluginID)
		{
			//set up list of settings for this plugin
			Settings = new List<Setting>();

			PluginID = myPluginID;
		}

	}
}
