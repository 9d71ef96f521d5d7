/*
 * Reads the configuration tree from vdb1.dat, restores the database from a backup when it is
 * corrupt, and upgrades trees saved by older builds. The file holds a DatabaseAssemblyInfo header
 * followed by an ObservableCollection<ConfigNode>, and both are read in that order from one stream
 * by a BinaryFormatter with surrogates for two observable collection types. LoadVectirConfig sets
 * ConfigNodes, dataBaseLoadedOk and databaseError, then starts the auto-save timer and rebuilds
 * configSearch. CheckConfigVersion compares the saved version against fixed thresholds and runs
 * each matching migration in turn, each on a fresh ConfigSearch over the current tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;
using RemoteDesigner.Controls;
using Vectir.ConfigTreeView.Config;

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Restores from backup in two steps. An existing backup file is first copied over a third
        /// file, overwriting it, and then deleted. Next, if the store file exists, it is copied to
        /// the backup path and CheckVectirDatabase is run. When that check fails, the new backup
        /// copy is removed, so no unreadable copy is left behind.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RecoverFromCorruptDatabase()
        {
            string path = GetApplicationPath() + "[unreadable string 1]";
            string backupPath = path + "[unreadable string 2]";
            string storePath = path + "[unreadable string 3]";

            if (File.Exists(backupPath))
            {
                // The true argument lets this copy replace a file that already exists at the
                // destination.
                File.Copy(backupPath, path + "[unreadable string 4]", true);
                // Deleting the backup here lets the later File.Copy into backupPath succeed,
                // because that call has no overwrite flag and would throw if the file were still
                // there.
                File.Delete(backupPath);
            }

            if (File.Exists(storePath))
            {
                File.Copy(storePath, backupPath);
                // CheckVectirDatabase reads its own fixed path, built from GetApplicationPath, and
                // does not take the copied file as an argument.
                if (CheckVectirDatabase() == false)
                {
                    if (File.Exists(backupPath))
                    {
                        File.Delete(backupPath);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when vdb1.dat is missing or when both the header and the node tree
        /// deserialize and the tree is non-null. Any exception during deserialization gives false.
        /// The FileStream is opened outside the try, so an error while opening the file, such as a
        /// sharing conflict under FileShare.None, is not caught here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckVectirDatabase()
        {
            bool bResult = true;
            string dbPath = GetApplicationPath() + "[unreadable string 5]";
            string vdbPath = dbPath + "\\vdb1.dat";
            BinaryFormatter bf1;
            SurrogateSelector ss;

            // A missing file counts as a valid database, and the method returns true without
            // opening anything.
            if (!File.Exists(vdbPath))
            {
                return bResult;
            }

            bf1 = new BinaryFormatter();
            ss = new SurrogateSelector();
            // These are the same two surrogates that LoadVectirConfig registers, so the check
            // decodes the collections the same way the real load does.
            ss.AddSurrogate(typeof(ObservableCollection<RemoteDesigner.Controls.MobilePropertyDescriptor>), new StreamingContext(StreamingContextStates.All), new ObjectSurrogate<RemoteDesigner.Controls.MobilePropertyDescriptor>());
            ss.AddSurrogate(typeof(ObservableCollection<ConfigNode>), new StreamingContext(StreamingContextStates.All), new ObjectSurrogate<ConfigNode>());
            bf1.SurrogateSelector = ss;

            using (FileStream fs = new FileStream(vdbPath, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                try
                {
                    // The header must be read even though it is not used here, because it comes
                    // first in the stream and this read moves the position to the start of the
                    // node collection.
                    DatabaseAssemblyInfo assemblyInfo = (DatabaseAssemblyInfo)bf1.Deserialize(fs);
                    ObservableCollection<ConfigNode> configNodes = (ObservableCollection<ConfigNode>)bf1.Deserialize(fs);
                    if (configNodes == null)
                    {
                        bResult = false;
                    }
                }
                catch (Exception)
                {
                    bResult = false;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Loads the saved tree into ConfigNodes. When there is no file, the tree is empty and the
        /// load counts as successful. When reading fails or the result is null, the tree is empty
        /// and dataBaseLoadedOk is false, with the reason in databaseError. After a clean read that
        /// includes a header, old-format data is upgraded by CheckConfigVersion. In every case the
        /// method then starts the auto-save timer, clears the selection and builds a new
        /// ConfigSearch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadVectirConfig()
        {
            ObservableCollection<ConfigNode> configNodes = null;
            DatabaseAssemblyInfo assemblyInfo = null;
            BinaryFormatter bf1;
            SurrogateSelector ss;
            string configPath;

            // Success is assumed at the start; each failure path below clears this flag.
            dataBaseLoadedOk = true;

            bf1 = new BinaryFormatter();
            ss = new SurrogateSelector();
            ss.AddSurrogate(typeof(ObservableCollection<RemoteDesigner.Controls.MobilePropertyDescriptor>), new StreamingContext(StreamingContextStates.All), new ObjectSurrogate<RemoteDesigner.Controls.MobilePropertyDescriptor>());
            ss.AddSurrogate(typeof(ObservableCollection<ConfigNode>), new StreamingContext(StreamingContextStates.All), new ObjectSurrogate<ConfigNode>());
            bf1.SurrogateSelector = ss;

            if (!Directory.Exists(dataBasePath))
            {
                // The directory is created even when no database file exists yet, so later saves
                // have somewhere to write.
                Directory.CreateDirectory(dataBasePath);
            }

            configPath = dataBasePath + "\\vdb1.dat";

            if (File.Exists(configPath))
            {
                using (FileStream fs = new FileStream(configPath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    try
                    {
                        fs.Seek(0, SeekOrigin.Begin);
                        assemblyInfo = (DatabaseAssemblyInfo)bf1.Deserialize(fs);
                        configNodes = (ObservableCollection<ConfigNode>)bf1.Deserialize(fs);
                        // The tree is checked before it is assigned. An exception thrown here is
                        // handled by the same catch as a deserialization failure.
                        CheckLoadedNodes(configNodes);
                    }
                    catch (Exception ex)
                    {
                        dataBaseLoadedOk = false;
                        databaseError = "There was a problem while reading the database: " + dataBasePath + "\r\r" +
                            "The System returned the message  " + ex.Message;
                        ConfigNodes = new ObservableCollection<ConfigNode>();
                    }
                }

                // configNodes is still null here when deserialization threw before the tree was
                // read, or when the stream held a null collection.
                if (configNodes == null)
                {
                    ConfigNodes = new ObservableCollection<ConfigNode>();
                    // The generic message is written only if the catch above has not already
                    // stored the more specific exception text.
                    if (dataBaseLoadedOk)
                    {
                        databaseError = "[unreadable string 6]" + dataBasePath + "[unreadable string 7]";
                    }
                    dataBaseLoadedOk = false;
                }
                else
                {
                    try
                    {
                        // Assigning through the property runs its setter, so any exception from
                        // that setter is caught and reported as a load problem.
                        ConfigNodes = configNodes;
                    }
                    catch (Exception ex)
                    {
                        dataBaseLoadedOk = false;
                        databaseError = "There was a problem while loading the database: " + dataBasePath + "\r\r" +
                            "The System returned the message  " + ex.Message;
                        ConfigNodes = new ObservableCollection<ConfigNode>();
                    }

                    // Migrations run only after a clean load that included a header. A failed load
                    // already left ConfigNodes empty, so there is nothing to upgrade.
                    if (assemblyInfo != null && dataBaseLoadedOk)
                    {
                        CheckConfigVersion(assemblyInfo);
                    }
                }
            }
            else
            {
                ConfigNodes = new ObservableCollection<ConfigNode>();
            }

            // With a due time of 0, System.Threading.Timer calls autoSaveTmrTick right away and
            // then every BACKUP_PERIOD milliseconds, passing an empty string as the state.
            autoSaveTmr = new Timer(autoSaveTmrTick, "", 0, BACKUP_PERIOD);
            SelectedCfgNode = null;

            // This reads the backing field, which the ConfigNodes assignments above have set,
            // rather than the local variable of the same name.
            configSearch = new ConfigSearch(this.configNodes);
            BindRemoteProfileDelegates();
        }

        #region configVersions
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckConfigVersion(DatabaseAssemblyInfo dbAssInfo, List<ConfigNode> importedProfileNodes = null)
        {
            // This is the only step gated on release type. It is limited to Beta and GA headers
            // and is inclusive, so a header of exactly 2.2.6 is still upgraded.
            if (dbAssInfo.ReleaseType == VersionCheck.ReleaseType.Beta || dbAssInfo.ReleaseType == VersionCheck.ReleaseType.GA)
            {
                Version v2 = new Version("2.2.6");
                if (dbAssInfo.VectirAsVersion <= v2)
                {
                    UpdateDesktopProfiles();
                    UpdateProfilesForDialogs();
                }
            }

            Version v1 = new Version("2.3.2");
            if (dbAssInfo.VectirAsVersion < v1)
            {
                // The search is rebuilt because UpdateDesktopProfiles sets configSearch to null,
                // and earlier steps may have changed the tree.
                configSearch = new ConfigSearch(configNodes);
                List<ConfigNode> remoteProfileNodes = configSearch.GetAllRemoteProfileNodes();
                foreach (ConfigNode remoteProfile in remoteProfileNodes)
                {
                    bool bAdd = false;
                    if (importedProfileNodes != null)
                    {
                        if (importedProfileNodes.Contains(remoteProfile))
                        {
                            bAdd = true;
                        }
                    }
                    else
                    {
                        bAdd = true;
                    }
                    if (bAdd)
                    {
                        if (remoteProfile.RmteProfileType == RemoteProfileType.Custom || remoteProfile.RmteProfileType == RemoteProfileType.Desktop)
                        {
                            if (remoteProfile.RemoteDesign != null)
                            {
                                if (remoteProfile.RemoteDesign.ProfileDialogs != null)
                                {
                                    UpdateProfileForColourDlg(remoteProfile.RemoteDesign.ProfileDialogs);
                                }

                                if (remoteProfile.RmteProfileType == RemoteProfileType.Custom)
                                {
                                    // A custom profile's own design is wrapped in a one-element
                                    // list so that the same routine used for its dialogs can
                                    // process it.
                                    List<SerializableMobileControl> mobleCtrlDummy = new List<SerializableMobileControl>();
                                    mobleCtrlDummy.Add(remoteProfile.RemoteDesign);
                                    UpdateProfileForColourDlg(mobleCtrlDummy);
                                }
                            }
                        }
                    }
                }
            }

            Version v4 = new Version("2.3.9");
            if (dbAssInfo.VectirAsVersion < v4)
            {
                configSearch = new ConfigSearch(configNodes);
                List<ConfigNode> remoteProfileNodes = configSearch.GetAllRemoteProfileNodes();
                foreach (ConfigNode remoteProfile in remoteProfileNodes)
                {
                    bool bAdd = false;
                    if (importedProfileNodes != null)
                    {
                        if (importedProfileNodes.Contains(remoteProfile))
                        {
                            bAdd = true;
                        }
                    }
                    else
                    {
                        bAdd = true;
                    }

                    if (bAdd)
                    {
                        if (remoteProfile.RmteProfileType == RemoteProfileType.Custom)
                        {
                            ConfigNode fixMenusfolder = configSearch.GetProfileMenusfolder(remoteProfile);
                            foreach (ConfigNode menu in fixMenusfolder.SubNodes)
                            {
                                bool needsToBInserted = false;
                                // A menu with exactly two subnodes gets the command appended. One
                                // with three or more gets it inserted at index 2 unless a
                                // SearchMenuCommand is already there, which keeps repeated runs
                                // from adding it twice. Menus with fewer than two subnodes are
                                // left unchanged.
                                if (menu.SubNodes.Count == 2)
                                {
                                    needsToBInserted = true;
                                }
                                else if (menu.SubNodes.Count > 2 && menu.SubNodes[2].NodeType != ConfigNodeType.SearchMenuCommand)
                                {
                                    needsToBInserted = true;
                                }

                                if (needsToBInserted)
                                {
                                    ConfigNode menuCommand = new ConfigNode("Menu", ConfigNodeType.SearchMenuCommand, menu);
                                    // The new command starts with the same enabled state as the
                                    // menu it is added to.
                                    menuCommand.Enabled = menu.Enabled;

                                    if (menu.SubNodes.Count > 2)
                                    {
                                        menu.SubNodes.Insert(2, menuCommand);
                                    }
                                    else
                                    {
                                        menu.SubNodes.Add(menuCommand);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            Version v5 = new Version("2.3.9.3");
            if (dbAssInfo.VectirAsVersion < v5)
            {
                configSearch = new ConfigSearch(configNodes);
                List<ConfigNode> remoteProfileNodes = configSearch.GetAllRemoteProfileNodes();
                foreach (ConfigNode remoteProfile in remoteProfileNodes)
                {
                    if (remoteProfile.RmteProfileType == RemoteProfileType.Custom)
                    {
                        bool needsToBInserted = false;
                        ConfigNode fixDatabindingsFolder = configSearch.GetDataBindingsFolder(remoteProfile);
                        // The fixed bindings group must sit at index 0. For example, a folder
                        // whose first child is not a Group gets a new group inserted ahead of that
                        // child, and an empty folder gets it as its only child.
                        if (fixDatabindingsFolder.SubNodes.Count == 0)
                        {
                            needsToBInserted = true;
                        }
                        else if (fixDatabindingsFolder.SubNodes[0].NodeType != ConfigNodeType.Group)
                        {
                            needsToBInserted = true;
                        }

                        if (needsToBInserted)
                        {
                            ConfigNode fixedDataBindingsFolder = new ConfigNode("MyFixedDatabindings", ConfigNodeType.Group, fixDatabindingsFolder);
                            fixedDataBindingsFolder.GroupType = ConfigGroupType.ProfileFixedDatabindings;
                            if (fixDatabindingsFolder.SubNodes.Count == 0)
                            {
                                fixDatabindingsFolder.SubNodes.Add(fixedDataBindingsFolder);
                            }
                            else
                            {
                                fixDatabindingsFolder.SubNodes.Insert(0, fixedDataBindingsFolder);
                            }
                            // The group is placed in the tree before it is filled with the fixed
                            // bindings.
                            AddFixedDataBindings(fixedDataBindingsFolder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings desktop profiles up to five subnodes. A profile with fewer than four gets a
        /// NavCommands folder. The count is then read again, and a profile still below five gets a
        /// dialogs folder inserted at index 3, disabled when the profile is disabled. Each change
        /// sets configChanged, and configSearch is set to null at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateDesktopProfiles()
        {
            if (ConfigNodes != null)
            {
                configSearch = new ConfigSearch(configNodes);
                List<ConfigNode> allRemoteProfiles = configSearch.GetAllRemoteProfileNodes();
                foreach (ConfigNode remoteProfile in allRemoteProfiles)
                {
                    //checking for two additional folder
                    if (remoteProfile.RmteProfileType == RemoteProfileType.Desktop)
                    {
                        ConfigNode subFldr = null;
                        if (remoteProfile.SubNodes.Count < 4)
                        {
                            SetNavCommandsFolder("NavCommands", remoteProfile, true);
                            configChanged = true;
                        }
                        if (remoteProfile.SubNodes.Count < 5)
                        {
                            subFldr = CreateDesktopDialogsFolder(remoteProfile);
                            if (!remoteProfile.Enabled)
                            {
                                subFldr.Enabled = false;
                            }
                            subFldr.GroupType = ConfigGroupType.DesktopDialogs;
                            remoteProfile.SubNodes.Insert(3, subFldr);
                            configChanged = true;
                        }
                    }
                }
                configSearch = null;
            }
        }

        /// <summary>
        /// Gives each custom profile that has exactly four subnodes a ProfileDialogs group at index
        /// 2 and sets configChanged. A profile that already has five subnodes is skipped, so
        /// running this again adds nothing. Unlike UpdateDesktopProfiles, this method leaves the
        /// new ConfigSearch in configSearch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProfilesForDialogs()
        {
            if (ConfigNodes != null)
            {
                configSearch = new ConfigSearch(configNodes);
                List<ConfigNode> allRemoteProfiles = configSearch.GetAllRemoteProfileNodes();
                foreach (ConfigNode remoteProfile in allRemoteProfiles)
                {
                    if (remoteProfile.RmteProfileType == RemoteProfileType.Custom)
                    {
                        if (remoteProfile.SubNodes.Count == 4)
                        {
                            ConfigNode fixedDataBindingsFolder = new ConfigNode("ProfileDialogs", ConfigNodeType.Group, remoteProfile);
                            fixedDataBindingsFolder.GroupType = ConfigGroupType.ProfileDialogs;
                            remoteProfile.SubNodes.Insert(2, fixedDataBindingsFolder);
                            configChanged = true;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
