/*
 * Holds application-wide settings and per-plugin settings in two lists that XmlSerializer can
 * write and read under a root element named VectirSettings. Lookups walk the lists one entry at a
 * time and compare keys or plugin ids. Saves either update the Value of a matching entry in place
 * or append a new one. Deletes remove the matched entry and report whether it is gone. Plugin
 * settings are grouped in one PluginSettingList per plugin id, which is created on demand by
 * saving or by reading through the id-based getter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Vectir.Settings
{
    [XmlRoot("VectirSettings")]
    public class VectirSettings
    {
        #region Object Constructor
        /// <summary>
        /// Both lists start empty so that the add and lookup methods never meet a null list; the
        /// public setters can still replace them, for example when XmlSerializer fills them from a
        /// file.
        /// </summary>
        public VectirSettings()
        {
            this.ApplicationSettings = new List<Setting>();
            this.PluginSettings = new List<PluginSettingList>();
        }
        #endregion

        #region Application Settings Methods, Events and Variables
        private List<Setting> _applicationSettings;
        public List<Setting> ApplicationSettings
        {
            get { return _applicationSettings; }
            set { _applicationSettings = value; }
        }
        /// <summary>
        /// Upsert by key: when GetApplicationSetting finds an entry with the same key, only its
        /// Value is copied onto that entry, so the stored object keeps its identity; otherwise the
        /// passed object itself is appended.
        /// </summary>
        public void SaveApplicationSetting(Setting applicationSetting)
        {
            Setting settingToUpdate = GetApplicationSetting(applicationSetting.Key);

            if (settingToUpdate != null)
            {
                settingToUpdate.Value = applicationSetting.Value;
            }
            else
            {
                this.ApplicationSettings.Add(applicationSetting);
            }
        }

        public Setting GetApplicationSetting(string key)
        {
            Setting setting = null;

            // The loop does not stop at the first hit, so if duplicate keys exist the last
            // matching entry wins; no match, or an empty list, gives null.
            foreach (Setting tempSetting in this.ApplicationSettings)
            {
                if (tempSetting.Key == key)
                {
                    setting = tempSetting;
                }
            }

            return setting;
        }

        /// <summary>
        /// Returns true only when a setting with the key was found and, after Remove, Contains no
        /// longer reports it; an unknown key returns false and leaves the list unchanged.
        /// </summary>
        public bool DeleteApplicationSetting(string key)
        {

            bool settingExited = false;
            Setting settingToDelete = GetApplicationSetting(key);

            if (settingToDelete != null)
            {
                this.ApplicationSettings.Remove(settingToDelete);
                if (!this.ApplicationSettings.Contains(settingToDelete))
                {
                    settingExited = true;
                }
            }

            return settingExited;

        }

        #endregion

        #region Plugin Settings Methods, Events and Variables
        private List<PluginSettingList> _pluginSettings;
        public List<PluginSettingList> PluginSettings
        {
            get { return _pluginSettings; }
            set { _pluginSettings = value; }
        }

        /// <summary>
        /// Makes sure a list exists for the plugin id, then upserts the setting into it the same
        /// way SaveApplicationSetting does.
        /// </summary>
        public bool SavePluginSetting(int pluginId, Setting pluginSetting)
        {
            bool saved = false;

            PluginSettingList pluginSettingList = GetPluginSettingList(pluginId);
            if (pluginSettingList == null)                              //no setting list exists for this plugin
            {                                                           //so we need to create one
                pluginSettingList = new PluginSettingList(pluginId);
                this.PluginSettings.Add(pluginSettingList);
            }

            Setting settingToUpdate = GetPluginSetting(pluginSettingList, pluginSetting.Key);
            if (settingToUpdate == null)                                //if not then add it.. .else update it with new values.
            {
                pluginSettingList.Settings.Add(pluginSetting);
            }
            else
            {
                settingToUpdate.Value = pluginSetting.Value;
            }

            // Success is judged by reading the key back; for example, saving key "X" for plugin 3
            // returns true once GetPluginSetting finds "X" in plugin 3's list.
            if (GetPluginSetting(pluginSettingList, pluginSetting.Key) != null)
            {
                saved = true;
            }
            return saved;
        }

        /// <summary>
        /// Like the key lookups, this keeps the last list whose PluginID matches and returns null
        /// when none does.
        /// </summary>
        private PluginSettingList GetPluginSettingList(int pluginId)
        {
            PluginSettingList toGet = null;
            foreach (PluginSettingList temp in this.PluginSettings)
            {
                if (temp.PluginID == pluginId)
                {
                    toGet = temp;
                }
            }
            return toGet;
        }

        /// <summary>
        /// Expects pluginSettingList to be non-null, since its Settings are enumerated directly.
        /// </summary>
        public Setting GetPluginSetting(PluginSettingList pluginSettingList, string key)
        {
            Setting toGet = null;
            foreach (Setting setting in pluginSettingList.Settings)
            {
                if (setting.Key == key)
                {
                    toGet = setting;
                }
            }
            return toGet;
        }

        public Setting GetPluginSetting(int pluginId, string key)
        {
            Setting toGet = null;
            PluginSettingList pluginSettingList = GetPluginSettingList(pluginId);

            // Reading a setting for an unknown plugin has a side effect: an empty list for that id
            // is added to PluginSettings, and the method then returns null.
            if (pluginSettingList == null)
            {
                pluginSettingList = new PluginSettingList(pluginId);
                this.PluginSettings.Add(pluginSettingList);
            }

            toGet = GetPluginSetting(pluginSettingList, key);
            return toGet;
        }

        public bool DeletePluginSetting(int pluginId, string key)
        {
            bool settingExists = false;

            PluginSettingList pluginSettingList = GetPluginSettingList(pluginId);
            // Checked first so that an unknown plugin returns false without the id-based getter
            // adding an empty list for it.
            if (pluginSettingList != null)
            {
                Setting toDelete = GetPluginSetting(pluginId, key);
                if (toDelete != null)
                {
                    pluginSettingList.Settings.Remove(toDelete);
                    if (!pluginSettingList.Settings.Contains(toDelete))
                    {
                        settingExists = true;
                    }
                }
            }
            return settingExists;
        }

        /// <summary>
        /// Removes the whole per-plugin list together with all its settings; returns false when no
        /// list has that id.
        /// </summary>
        public bool DeletePluginSettingList(int pluginId)
        {
            PluginSettingList pluginSettingList = GetPluginSettingList(pluginId);
            bool deleted = false;

            if (pluginSettingList != null)
            {
                this.PluginSettings.Remove(pluginSettingList);
                if (!this.PluginSettings.Contains(pluginSettingList))
                {
                    deleted = true;
                }
            }
            return deleted;
        }
        #endregion
    }
}
