/*
 * Builds unique names for remote profiles and random menu command IDs unique among sibling items,
 * clears active flags across a loaded node tree, and packs or unpacks a string through a
 * 16-position index table. It also writes the node tree to disk under a lock and keeps a backup
 * copy. The naming and ID helpers read current nodes through configSearch. The two GetTreeConfig
 * methods are inverses and must be given the same index table.
 */
using RemoteDesigner.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using Vectir.Logs;
using Vectir.ConfigTreeView.Config;
using System.Xml.Serialization;

namespace Vectir.ConfigTreeView
{
    public partial class ConfigManager : INotifyPropertyChanged
    {
        #region Private Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GenerateCopiedRemoteProfileName(string existingName)
        {
            string newName = "";
            string destinNodeName = existingName;
            List<ConfigNode> allRemoteNodes = configSearch.GetAllRemoteProfileNodes();
            newName = destinNodeName;
            bool uniqueName = false;
            int retryCount = 1;
            while (!uniqueName)
            {
                uniqueName = true;
                foreach (ConfigNode node in allRemoteNodes)
                {
                    if (node.ItemName == newName)
                    {
                        if (retryCount == 1)
                            newName = String.Format("{0} - copy", destinNodeName);
                        else
                            newName = String.Format("{0} - copy({1})", destinNodeName, retryCount.ToString());

                        uniqueName = false;
                    }
                }
                retryCount++;
            }

            return newName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GenerateUniqueProfileName(string existingName)
        {
            string newName = "";
            string destinNodeName = existingName;
            List<ConfigNode> allRemoteNodes = configSearch.GetAllRemoteProfileNodes();
            newName = destinNodeName;
            bool uniqueName = false;
            int retryCount = 2;
            while (!uniqueName)
            {
                uniqueName = true;
                foreach (ConfigNode node in allRemoteNodes)
                {
                    if (node.ItemName == newName)
                    {
                        newName = String.Format("{0}.{1}", destinNodeName, retryCount.ToString());
                        uniqueName = false;
                    }
                }
                retryCount++;
            }

            return newName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GenerateMenuCmndID(ConfigNode menuNode)
        {
            int cmndID = 0;
            ConfigNode parentNode = FindParentMenuNode(configSearch, menuNode);
            List<ConfigNode> menuItemNodes = new List<ConfigNode>();
            Random rng;
            bool uniqueName = false;

            if (parentNode != null)
            {
                menuItemNodes = configSearch.GetMenuItemNodes(parentNode);
                rng = new Random();
                cmndID = rng.Next(65535);

                if (menuItemNodes.Count > 0)
                {
                    while (!uniqueName)
                    {
                        uniqueName = true;
                        foreach (ConfigNode node in menuItemNodes)
                        {
                            if (node.MenuCommandID == cmndID)
                            {
                                uniqueName = false;
                                cmndID = rng.Next(65535);
                            }
                        }
                    }
                }
            }

            return cmndID;
        }   
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckLoadedNodes(ObservableCollection<ConfigNode> nodes)
        {
            foreach (ConfigNode node in nodes)
            {
                node.MacroItemActive = false;
                if (node.NodeType == ConfigNodeType.RemoteProfile)
                {
                    if (node.RmteProfile != null)
                        node.RmteProfile.ProfileActive = false;
                }
                else if (node.SubNodes != null)
                    CheckLoadedNodes(node.SubNodes);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetTreeConfig(String value, int[] indexes)
        {
            int i;
            char[] value_chars;
            char[] length_chars;
            char[] encoded_chars;
            int buffer_length;
            byte[] buffer;
            System.Random random;
            int j;
            ASCIIEncoding ascii_enc;
            int value_chars_length;

            j = 0;
            value_chars = value.ToCharArray();
            encoded_chars = new char[value_chars.Length + 4];
            value_chars_length = value_chars.Length;
            length_chars = value_chars_length.ToString("D4").ToCharArray();
            Array.Copy(length_chars, 0, encoded_chars, 0, length_chars.Length);
            Array.Copy(value_chars, 0, encoded_chars, length_chars.Length, value_chars.Length);

            buffer_length = 16;
            while (buffer_length < encoded_chars.Length)
                buffer_length += 16;

            buffer = new byte[buffer_length];
            random = new System.Random();
            random.NextBytes(buffer);

            // Character i goes to position indexes[i - j] + j, where j is the start of its
            // 16-character block. The index table therefore needs at least 16 entries in 0..15,
            // and they must be distinct or later characters overwrite earlier ones. Each character
            // is shifted by the constant offset before it is stored.
            for (i = 0; i < encoded_chars.Length; i++)
            {
                if ((i > 0) && (i % 16 == 0))
                    j += 16;

                buffer[(indexes[(i - j)] + j)] = (byte)((encoded_chars[i] + 0x35) - 48);
            }

            ascii_enc = new ASCIIEncoding();
            return ascii_enc.GetString(buffer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetTreeConfig2(String value, int[] indexes)
        {
            int i;
            String decoded_str;
            int j;
            byte[] decoded_bytes;
            char[] value_chars;
            ASCIIEncoding ascii_enc;
            int value_chars_length;

            j = 0;
            value_chars = value.ToCharArray();
            decoded_bytes = new byte[value_chars.Length];

            for (i = 0; i < value_chars.Length; i++)
            {
                if ((i != 0) && ((i % 16) == 0))
                    j += 16;
                decoded_bytes[i] = (byte)((int)(value_chars[(indexes[(i - j)] + j)] - 0x35 + 48));
            }

            ascii_enc = new ASCIIEncoding();
            decoded_str = ascii_enc.GetString(decoded_bytes);
            value_chars_length = int.Parse(decoded_str.Substring(0, 4));
            decoded_str = decoded_str.Remove(0, 4);
            return decoded_str.Substring(0, value_chars_length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveToDisk()
        {            
            // The lock is not waited on. If another thread is already saving, this call returns at
            // once without writing.
            if (!System.Threading.Monitor.TryEnter(configSaveLock))
                return;

            try
            {

            BinaryFormatter formatter = new BinaryFormatter();
            if (!Directory.Exists(dataBasePath))
                Directory.CreateDirectory(dataBasePath);

            String fileName = dataBasePath + @"\vdb1.dat";

            SurrogateSelector ss = new SurrogateSelector();
            // The surrogates take over serialization of the ObservableCollection types of
            // ConfigNode and MobilePropertyDescriptor for the formatter.
            ss.AddSurrogate(typeof(ObservableCollection<ConfigNode>), new StreamingContext(StreamingContextStates.All), new ObjectSurrogate<ConfigNode>());
            ss.AddSurrogate(typeof(ObservableCollection<MobilePropertyDescriptor>), new StreamingContext(StreamingContextStates.All), new ObjectSurrogate<MobilePropertyDescriptor>());
            formatter.SurrogateSelector = ss;

            if (configNodes != null)
            {
                bool saved = false;
                try
                {
                    // FileMode.Create truncates any existing vdb1.dat before writing, so a failure
                    // part-way leaves a partial file. The backup below is refreshed only after a
                    // complete write.
                    FileStream oFileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);

                    try
                    {
                        // The header object is written before the node collection, so a reader
                        // must deserialize the two in that same order.
                        DatabaseAssemblyInfo header = new DatabaseAssemblyInfo();
                        formatter.Serialize(oFileStream, header);
                        formatter.Serialize(oFileStream, configNodes);

                        oFileStream.Flush();
                        oFileStream.Position = 0L;
                        saved = true;
                    }
                    finally
                    {
                        if (oFileStream != null)
                            oFileStream.Close();
                    }
                }
                catch (Exception exc)
                {
                    // Write errors are logged and not rethrown. saved stays false, so the existing
                    // backup is left untouched.
                    Logger.WriteEntry("Exception saving to Disk : " + exc.Message, LogCategory.Error);
                }

                if (saved)
                {
                    // vdb1.bak is overwritten with the file just written, so it holds the last
                    // save that finished.
                    if (File.Exists(fileName))
                        File.Copy(fileName, dataBasePath + @"\vdb1.bak", true);
                }
            }

            }
            finally
            {
                // Runs even when directory creation or file creation throws, so a failure never
                // leaves the save lock held.
                System.Threading.Monitor.Exit(configSaveLock);
            }
        }       
    }
}
