/*
 * Handles pasting of config and setup nodes into the config tree and picks names that keep new or
 * pasted nodes distinct. A pasted ConfigNode is cloned under the selection, remote profiles nested
 * in a cloned group are renamed, and the clone itself is renamed unless it is an event before it
 * is dropped. A pasted SetupNode is only validated and dropped. IsPasteOk runs the same checks
 * without changing anything. The naming helpers add "(n)" counters from 2 until nothing clashes,
 * and the CheckNodeName overloads warn when a remote profile name is already taken.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO.Compression;

using Vectir.ControlLib;
using Vectir.ConfigTreeView.Config;
using Vectir.SetupTreeView.Setup;
using System.Runtime.CompilerServices;

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        /// <summary>
        /// False when nothing is selected, for the fixed launch, close, search, desktop,
        /// profile-menu and profile-dialog types, and for groups whose GroupType is nonzero; every
        /// other node can be copied.
        /// </summary>
        public bool CanCopySelectedNode
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                if (SelectedCfgNode == null || SelectedCfgNode.NodeType == ConfigNodeType.LaunchMenuCommand ||
                    SelectedCfgNode.NodeType == ConfigNodeType.CloseProfileCommand || SelectedCfgNode.NodeType == ConfigNodeType.ProfileDialog
                    || SelectedCfgNode.NodeType == ConfigNodeType.DesktopCommand || SelectedCfgNode.NodeType == ConfigNodeType.ProfileMenuItem
                    || SelectedCfgNode.NodeType == ConfigNodeType.CloseMenuCommand || SelectedCfgNode.NodeType == ConfigNodeType.SearchMenuCommand)
                {                  
                    return false;
                }
                if (SelectedCfgNode.NodeType == ConfigNodeType.Group && SelectedCfgNode.GroupType != 0)
                    return false;
            
                return true;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PasteNode(object e)
        {
            ConfigNode c;
            string s;

            SetupNode cfgNode;
            if (e.GetType() == typeof(ConfigNode))
            {
                c = (ConfigNode)e;
                // Works on a fresh node built from the source and the current selection, so the
                // renaming below changes only the copy and never the node that was copied.
                c = new ConfigNode(c, SelectedCfgNode);
                if (c.NodeType == ConfigNodeType.Group)
                    CheckProfileNamesInGroup(c, true);
                // Events keep their name; every other type gets a "ClonedNode" name that is unique
                // among the clone's parent's children.
                if (c.NodeType != ConfigNodeType.Event)
                {
                    s = GenerateCopiedNodeName(c.ParentNode, c);
                    c.ItemName = s;
                }
            }
            else
            {
                if (e.GetType() != typeof(SetupNode))
                    return;
                cfgNode = (SetupNode)e;
                if (IsDropSetupNodeOk(cfgNode, SelectedCfgNode) == false)
                    return;
                // Setup nodes go straight to DropSetupNode; none of the cloning or renaming above
                // applies to them.
                DropSetupNode(cfgNode, SelectedCfgNode, true);
                return;

            }
            // With no selection, the single-argument DropConfigNode overload places the clone.
            if (SelectedCfgNode == null)
            {
                DropConfigNode(c);
                return;
            }
            if (IsDropConfigNodeOk(c, SelectedCfgNode) == false)
                return;

            DropConfigNode(c, SelectedCfgNode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPasteOk(object e)
        {
            bool isOk;
            ConfigNode c;
            SetupNode setupCfgNode;
            isOk = false;
            // GetType is compared exactly, so only objects whose runtime type is exactly
            // ConfigNode or SetupNode are accepted; anything else returns false.
            if (e.GetType() == typeof(ConfigNode))
            {
                c = (ConfigNode)e;
                // With no selection, a config node is judged by IsParentGroupDropOk, while a setup
                // node is refused below.
                if (SelectedCfgNode == null)
                    return IsParentGroupDropOk(c);
                isOk = IsDropConfigNodeOk(c, SelectedCfgNode);
                return isOk;
            }
            if (e.GetType() == typeof(SetupNode))
            {                
                if (SelectedCfgNode == null)
                    return false;
                setupCfgNode = (SetupNode)e;
                isOk = IsDropSetupNodeOk(setupCfgNode, SelectedCfgNode);
            }

            return isOk;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GenerateNodeName(ConfigNode cNode, ConfigNodeType nodeType)
        {
            string stemp, stemp1;
            bool done;
            int i;
            // Tries the base name first, then base(2), base(3) and so on. If "X" and "X(2)"
            // already exist under the parent, the loop returns "X(3)".
            stemp = CreateNodeName(cNode, nodeType);

            stemp1 = stemp;
            done = false;
            i = 2;
            while (done == false)
            {
                done = true;
                if (TryFindNodeInParent(cNode, stemp1, nodeType) != null)
                {
                    // Built from the base name rather than the last candidate, so a name never
                    // becomes "X(2)(3)".
                    stemp1 = stemp + "(" + i + ")";
                    done = false;
                }
                i++;
            }
            return stemp1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GenerateRmtProfileName(RemoteProfileType profileType)
        {
            string stemp1, stemp;
            List<ConfigNode> nodelst;
            bool busy;
            int i;
            stemp = null;
            stemp1 = null;
            nodelst = configSearch.GetAllRemoteProfileNodes();
            // Any other profile type leaves the base null, so the first candidate is null and
            // later ones become "(2)", "(3)".
            if (profileType == RemoteProfileType.Custom)
                stemp = "RDP";
            else if (profileType == RemoteProfileType.Desktop)
                stemp = "Desktop";
            else if (profileType == RemoteProfileType.FileBrowser)
                stemp = "FileBrowser";

            stemp1 = stemp;
            busy = false;
            i = 2;
            while (busy == false)
            {
                busy = true;
                // A match swaps the candidate mid-pass, and the rest of the list is compared with
                // the new value. The while loop repeats full passes until one finds no match. The
                // comparison is case-sensitive, unlike the CheckNodeName overloads.
                foreach(ConfigNode cnode in nodelst)
                {
                    if (cnode.ItemName == stemp1)
                    {
                        stemp1 = stemp + "(" + i + ")";
                        busy = false;
                    }
                }
                i++;
            }

            return stemp1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckNodeName(ConfigNode excludedNode, string s)
        {
            bool is_valid;
            List<ConfigNode> nodelst;
            bool busy;
            is_valid = true;
            if (excludedNode.NodeType != ConfigNodeType.RemoteProfile)
                return is_valid;
            nodelst = configSearch.GetAllRemoteProfileNodes();
            busy = false;
            foreach (ConfigNode c in nodelst)
            {
                if (string.Compare(c.ItemName, s, true) != 0)
                    continue;
                if (c == excludedNode)
                    continue;
                busy = true;
                break;
            }
            if (busy == false)
                return is_valid;
            is_valid = false;
            ShowWarningMessage("A remote profile named " + s + " already exists. Remote Profiles cannot have the same name.");
            return is_valid;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckNodeName(ConfigNodeType e, string s)
        {
            bool is_valid = true;
            List<ConfigNode> nodelst;
            bool hold = false;
            if (e != ConfigNodeType.RemoteProfile)
                return is_valid;
            nodelst = configSearch.GetAllRemoteProfileNodes();

            foreach(ConfigNode c in nodelst)
            {
                if (String.Compare(c.ItemName, s, true) == 0)
                {
                    hold = true;
                    break;
                }
            }
            if (hold == false)
                return is_valid;
            is_valid = false;
            ShowWarningMessage("A remote profile named " + s + " already exists. Remote Profiles cannot have the same name.");
            return is_valid;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckProfileNamesInGroup(ConfigNode cNode, bool retainSourceName)
        {
            ConfigNode subCNode;
            if (cNode.SubNodes == null)
                return;
            foreach (var subCNode_2 in cNode.SubNodes)
            {
                subCNode = subCNode_2;
                if (subCNode.NodeType != ConfigNodeType.RemoteProfile)
                { 
                    if (subCNode.NodeType == ConfigNodeType.Group)
                        CheckProfileNamesInGroup(subCNode, retainSourceName);
                    continue;
                }
                if (retainSourceName == false)
                { 
                    RenameRemoteProfile(subCNode, GenerateUniqueProfileName(subCNode.ItemName));
                    continue;
                }
                RenameRemoteProfile(subCNode, GenerateCopiedRemoteProfileName(subCNode.ItemName));
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GenerateCopiedNodeName(ConfigNode cNode, ConfigNode destNode)
        {
            string stemp;
            bool is_valid;
            int subi;
             
            // Despite its name, destNode is the clone being named, and cNode is the parent whose
            // children are searched for clashes of the same node type. For an item "Lamp", this
            // yields "ClonedNode- Lamp", then "ClonedNode(2)- Lamp", then "ClonedNode(3)- Lamp".
            stemp = "ClonedNode- " + destNode.ItemName;
                
            is_valid = false;
            subi = 2;
            while (is_valid == false)
            {
                is_valid = true;
                if (TryFindNodeInParent(cNode, stemp, destNode.NodeType) != null)
                {
                    stemp = "ClonedNode(" + subi + ")" + "- " + destNode.ItemName;
                    is_valid = false;
                }
                subi++;
            }           
            return stemp;
        }
    }
}
