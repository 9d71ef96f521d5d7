/*
 * Reads configuration nodes (groups and remote profiles) from files and writes them back out with
 * BinaryFormatter. Each file holds two serialized objects in a fixed order: a DatabaseAssemblyInfo
 * record first, then the ConfigNode tree. ExportItem writes them in that order and ImportFile
 * reads them back the same way. ImportDefaultProfiles and ImportItem both hand their file to
 * ImportFile, which checks the tree, attaches it to the selected group, the root or a new group,
 * sets configChanged, and then passes the version record and the remote profiles it found to
 * CheckConfigVersion. Both directions register the same ObservableCollection surrogates, so they
 * must be changed together.
 */
#region Default Namespaces Import
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Vectir.ControlLib.Controls;
using RemoteDesigner.Controls;
using Vectir.Wizard;
#endregion
namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Import default profiles
        /// </summary>
        /// <param name="phoneCategory"></param>
        /// <param name="appendMode">should we import append mode or overwrite mode</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportDefaultProfiles(PhoneCategory phoneCategory, bool appendMode)
        {
            // Default profile files are resolved under
            // LocalApplicationData\Vectir\Default\<category folder>\.
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Vectir");
            // With no selection, ImportFile adds a default group to the root and offers to create
            // a new group for a default remote profile, instead of nesting it under whatever node
            // was selected before.
            SelectedCfgNode = null;
            // A category not listed in any case falls through the switch and imports nothing.
            switch (phoneCategory)
            {
                case PhoneCategory.BlackberryPearl:
                    // For categories that have default files, append mode returns without
                    // importing; only overwrite mode loads the file.
                    if (appendMode)
                    {
                        return;
                    }
                    // Passing false for destLastAsSelected means configNodeAddedDelegate is not
                    // called for default imports.
                    ImportFile(Path.Combine(dir, @"Default\BlackberryPearl\NewBlackberryProfile.vectirprofile"),
                                @"New Blackberry Profile", false);
                    break;
                case PhoneCategory.Blackberry8800Series:
                case PhoneCategory.BlackberryBoldCurveTour:
                    if (appendMode)
                    {
                        return;
                    }
                    ImportFile(Path.Combine(dir, @"Default\Blackberry8800Series\Default1.vectirprofile"),
                                @"Default1", false);
                    break;
                case PhoneCategory.BlackberryTorch:
                    if (appendMode)
                    {
                        return;
                    }
                    // The Torch category imports two files through two separate ImportFile calls,
                    // so the user may be asked twice to create a group, and each call gets its own
                    // "New Group".
                    ImportFile(Path.Combine(dir, @"Default\BlackberryTorch\NewBlackberryTorchProfile1.vectirprofile"),
                                @"New Torch Profile 1", false);

                    ImportFile(Path.Combine(dir, @"Default\BlackberryTorch\NewBlackberryTorchProfile2.vectirprofile"),
                                @"New Torch Profile 2", false);
                    break;
                // All keypad phone categories share one profile file.
                case PhoneCategory.Nokia:
                case PhoneCategory.LG:
                case PhoneCategory.SonyEricsson:
                case PhoneCategory.Samsung:
                case PhoneCategory.OtherKeypadPhone:
                    if (appendMode)
                    {
                        return;
                    }
                    ImportFile(Path.Combine(dir, @"Default\Phone\Dtmf2TextJ2ME.vectirprofile"),
                                @"Dtmf2TextJ2ME", false);
                    break;
                case PhoneCategory.Motorola:
                    if (appendMode)
                    {
                        return;
                    }
                    ImportFile(Path.Combine(dir, @"Default\Motorola\Dtmf2TextMidwareSMS.vectirprofile"),
                                @"Dtmf2TextMidwareSMS", false);
                    break;
                case PhoneCategory.NokiaTouchScreen:
                    if (appendMode)
                    {
                        return;
                    }
                    ImportFile(Path.Combine(dir, @"Default\NokiaTouchScreen\Dtmf2TextSymbian.vectirprofile"),
                                @"Dtmf2TextSymbian", false);
                    break;
                case PhoneCategory.BlackberryStorm:
                case PhoneCategory.HTC:
                case PhoneCategory.LGTouchScreen:
                case PhoneCategory.MotorolaTouchScreen:
                case PhoneCategory.SamsungTouchScreen:
                case PhoneCategory.SonyEricssonTouchScreen:
                case PhoneCategory.OtherTouchScreenPhone:
                    // These categories have no default files; append mode only warns, and
                    // overwrite mode does nothing.
                    if (appendMode)
                    {
                        ShowWarningMessage("No default profiles are available for this phone.");
                    }
                    break;
            }
        }

        /// <summary>
        /// Import an item command from the menu
        /// </summary>       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportItem()
        {
            System.Windows.Forms.OpenFileDialog openDlg = new System.Windows.Forms.OpenFileDialog();
            // Choosing "All Files" lets any extension through, and ImportFile treats an
            // unrecognised extension as a group.
            openDlg.Filter = ("Config Files (*.vectirconfig)|*.vectirconfig" +
                "|All Files (*.*)|*.*");

            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                // The file name without its extension becomes the node name, for example
                // C:\x\Home.vectirconfig gives "Home"; true makes ImportFile call
                // configNodeAddedDelegate after a successful add.
                ImportFile(openDlg.FileName, Path.GetFileNameWithoutExtension(openDlg.FileName), true);
            }
        }

        /// <summary>
        /// Import a file
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="name">The profile name to be imported with</param>
        /// <param name="destLastAsSelected"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportFile(string fileName, string name, bool destLastAsSelected)
        {
            DatabaseAssemblyInfo curVerInfo = null;
            // Collects the imported remote profiles for the version check at the end; it stays
            // empty if reading fails or a group has no sub nodes.
            List<Config.ConfigNode> remoteProfiles = new List<Config.ConfigNode>();
            Config.ConfigNode profile = null;
            bool needGroup = false;
            bool cancelled = false;

            // A missing file returns silently, with no message to the user.
            if (!File.Exists(fileName))
            {
                return;
            }

            //the file extension tells the kind of node
            ConfigNodeType nodeType = ConfigNodeType.Group;
            // The comparison is exact, so any other extension, including a differently cased one,
            // leaves nodeType as Group.
            if (System.IO.Path.GetExtension(fileName) == ".vectirconfig")
            {
                nodeType = ConfigNodeType.Group;
            }
            else if (System.IO.Path.GetExtension(fileName) == ".vectirprofile")
            {
                nodeType = ConfigNodeType.RemoteProfile;
            }

            //create deserialize format for mobile profile
            BinaryFormatter loadFormatter = new BinaryFormatter();

            //Create surrogate selector for ObservableCollection
            var surrogateSelector = new SurrogateSelector();
            // These surrogates handle the ObservableCollection fields on both sides and must match
            // the ones registered in ExportItem, or files written by export cannot be read here.
            surrogateSelector.AddSurrogate(
                typeof(ObservableCollection<Config.ConfigNode>),
                new StreamingContext(StreamingContextStates.All),
                new ObjectSurrogate<Config.ConfigNode>());

            surrogateSelector.AddSurrogate(
                typeof(ObservableCollection<MobilePropertyDescriptor>),
                new StreamingContext(StreamingContextStates.All),
                new ObjectSurrogate<MobilePropertyDescriptor>());

            loadFormatter.SurrogateSelector = surrogateSelector;
            // Types named in the file are resolved through ImportedFileBinder during
            // deserialization.
            loadFormatter.Binder = new ImportedFileBinder();

            //extract mobile profile
            using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None))
            {
                try
                {
                    //read in the structure and profile
                    curVerInfo = (DatabaseAssemblyInfo)loadFormatter.Deserialize(file);
                    profile = (Config.ConfigNode)loadFormatter.Deserialize(file);

                    if (nodeType == ConfigNodeType.Group)
                    {
                        // For a group, the nested nodes are checked and the profile names in the
                        // group handled, and then every remote profile found in the tree gets the
                        // refresh delegate.
                        if (profile.SubNodes != null)
                        {
                            CheckLoadedNodes(profile.SubNodes);
                            CheckProfileNamesInGroup(profile, false);
                            remoteProfiles = configSearch.GetRemoteProfilesInGroup(profile);
                            foreach (Config.ConfigNode remoteProfile in remoteProfiles)
                            {
                                remoteProfile.BindRefreshDataSrcDelegate(OnRefreshDataSources);
                            }
                        }
                    }
                    else if (nodeType == ConfigNodeType.RemoteProfile)
                    {
                        profile.BindRefreshDataSrcDelegate(OnRefreshDataSources);
                        remoteProfiles.Add(profile);
                    }
                }
                catch (Exception e)
                {
                    // If the error comes after the second Deserialize, profile and curVerInfo are
                    // already set, so the node is still added below and the version check still
                    // runs.
                    VectirMessageBoxes.ShowError("Unable to open file\r\n" + e.Message);
                }
            }

            if (profile != null)
            {
                // The caller's name replaces whatever name was stored in the file.
                profile.ItemName = name;

                if (nodeType == ConfigNodeType.Group)
                {
                    //paste to last selected group
                    if (SelectedCfgNode != null)
                    {
                        // A group is nested only under a Standard group; any other selection puts
                        // it at the root.
                        if (SelectedCfgNode.NodeType == ConfigNodeType.Group && GetGroupType(SelectedCfgNode) == ConfigGroupType.Standard)
                        {
                            SetNodeParent(profile, SelectedCfgNode);
                            SelectedCfgNode.SubNodes.Add(profile);
                        }
                        else
                        {
                            ConfigNodes.Add(profile);
                        }
                    }
                    else
                    {
                        ConfigNodes.Add(profile);
                    }
                }
                else if (nodeType == ConfigNodeType.RemoteProfile)
                {
                    if (SelectedCfgNode != null)
                    {
                        //rename remote profile to new name
                        string newName = GenerateUniqueProfileName(profile.ItemName);
                        if (newName != profile.ItemName)
                        {
                            RenameRemoteProfile(profile, newName);
                        }

                        // A remote profile cannot sit at the root, so any selection other than a
                        // Standard group falls through to the new-group prompt.
                        if (SelectedCfgNode.NodeType == ConfigNodeType.Group && GetGroupType(SelectedCfgNode) == ConfigGroupType.Standard)
                        {
                            SetNodeParent(profile, SelectedCfgNode);
                            SelectedCfgNode.SubNodes.Add(profile);
                        }
                        else
                        {
                            needGroup = true;
                        }
                    }
                    else
                    {
                        needGroup = true;
                    }
                }

                if (needGroup)
                {
                    if (ConfirmWarningOkCancel("The profile has to be placed in a group. Create a new group for it?") == MessageBoxResult.OK)
                    {
                        //create pseudo group
                        Config.ConfigNode group = CreateGroup(null);
                        ConfigNodes.Add(group);
                        group.ItemName = "New Group";

                        SetNodeParent(profile, group);
                        group.SubNodes.Add(profile);
                    }
                    else
                    {
                        // On cancel the profile is dropped, so neither the delegate nor
                        // configChanged is touched, but the version check below still runs.
                        cancelled = true;
                    }
                }

                if (!cancelled)
                {
                    if (destLastAsSelected && configNodeAddedDelegate != null)
                    {
                        // The true argument is passed straight to configNodeAddedDelegate.
                        configNodeAddedDelegate(profile, true);
                    }

                    //mark profile changed so that we can ask whether save the profile
                    configChanged = true;
                }
            }

            //for old version profile
            if (curVerInfo != null)
            {
                // This runs whenever the version record was read, even if the import was cancelled
                // or failed later.
                CheckConfigVersion(curVerInfo, remoteProfiles);
            }
        }

        /// <summary>
        /// Export a configuration node
        /// </summary>
        /// <remarks>
        /// It is for the export command
        /// </remarks>       
        /// <param name="node">the configuration node to be exported</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExportItem(Config.ConfigNode node)
        {
            SaveFileDialog saveDlg = new SaveFileDialog();
            ConfigNodeType nodeType = node.NodeType;
            Config.ConfigNode noParent = null;
            // The serialized object is a copy built with a null parent, not the live node, so the
            // exported tree is detached from the current hierarchy.
            Config.ConfigNode exportNode = new Config.ConfigNode(node, noParent);

            // For a non-Standard group or any other node type, the dialog keeps its default filter
            // and title.
            if (nodeType == ConfigNodeType.Group && GetGroupType(node) == ConfigGroupType.Standard)
            {
                saveDlg.Filter = ("Config Files (*.vectirconfig)|*.vectirconfig" +
                    "|All Files (*.*)|*.*");
                saveDlg.Title = "Save configurations as...";
            }
            else if (nodeType == ConfigNodeType.RemoteProfile)
            {
                saveDlg.Filter = ("Profile Files (*.vectirprofile)|*.vectirprofile" +
                    "|All Files (*.*)|*.*");
                saveDlg.Title = "Save profile as...";
            }

            //replace characters that are not allowed in file names
            string exportName = node.ItemName;
            // The file name and path invalid characters are merged into one regex character class,
            // and Regex.Escape keeps characters such as backslash or brackets literal inside it.
            string invalidChars = string.Format("{0}{1}", new string(Path.GetInvalidFileNameChars()), new string(Path.GetInvalidPathChars()));
            Regex invalidCharsRegex = new Regex(string.Format("[{0}]", Regex.Escape(invalidChars)));
            // Each invalid character becomes an underscore, for example "Home/Office: 1" becomes
            // "Home_Office_ 1".
            exportName = invalidCharsRegex.Replace(exportName, "_");
            saveDlg.FileName = exportName;

            if (saveDlg.ShowDialog() == DialogResult.OK)
            {
                //Use surrogate for ObservableCollection serialization
                var surrogateSelector = new SurrogateSelector();
                // These surrogates must match the set registered in ImportFile.
                surrogateSelector.AddSurrogate(typeof(ObservableCollection<Config.ConfigNode>), new StreamingContext(StreamingContextStates.All), new ObjectSurrogate<Config.ConfigNode>());
                surrogateSelector.AddSurrogate(typeof(ObservableCollection<MobilePropertyDescriptor>), new StreamingContext(StreamingContextStates.All), new ObjectSurrogate<MobilePropertyDescriptor>());

                BinaryFormatter bf = new BinaryFormatter();
                bf.SurrogateSelector = surrogateSelector;

                //export format
                try
                {
                    // FileMode.Create overwrites an existing file at the chosen path.
                    FileStream exportFs = new FileStream(saveDlg.FileName, FileMode.Create, FileAccess.Write, FileShare.None);
                    try
                    {
                        //record assembly info
                        DatabaseAssemblyInfo curVerInfo = new DatabaseAssemblyInfo();
                        // The version record goes first, so that ImportFile can read it before the
                        // node and pass it to CheckConfigVersion.
                        bf.Serialize(exportFs, curVerInfo);

                        bf.Serialize(exportFs, exportNode);

                        exportFs.Position = 0L;
                    }
                    finally
                    {                        
                        // Closing in finally releases the exclusive handle even when serialization
                        // throws; the exception is then reported by the outer catch.
                        exportFs.Close();                        
                    }
                }
                catch (Exception e)
                {
                    // A non-Standard group still gets the group message, because this check looks
                    // only at the node type.
                    if (nodeType == ConfigNodeType.Group)
                    {
                        VectirMessageBoxes.ShowError("Unable to save current group info to file\r\n" + e.Message);
                    }
                    else if (nodeType == ConfigNodeType.RemoteProfile)
                    {
                        VectirMessageBoxes.ShowError("Unable to save current remote profile info to file\r\n" + e.Message);
                    }
                    else
                    {
                        VectirMessageBoxes.ShowError("Unable to save current dataset info to file\r\n" + e.Message);
                    }
                }
            }
        }
    }
}
