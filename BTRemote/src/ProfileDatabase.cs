/*
 * Keeps the list of remote-control profiles in memory and persists it as a BinaryFormatter file in
 * the local application data folder. On disk, the list's last element is the command counter as a
 * string. Loading strips that element off, and saving appends it and then removes it again, so the
 * in-memory list only ever holds Profile objects. While the file is deserialized, a temporary
 * assembly-resolve hook supplies the profile types. GetCommandString is the main runtime path: it
 * returns a stored command string or allocates a new one from the counter, then rewrites the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;

using BTProfile;

namespace BTRemote
{
    public class ProfileDatabase
    {
        /// <summary>
        /// Holds only Profile objects while in memory. The foreach loops below cast every element
        /// to Profile, so any other element type makes them throw.
        /// </summary>
        private System.Collections.ArrayList profileDB;
        private string databaseFileName;
        /// <summary>
        /// Supplies the next sequence number for generated command strings. It is stored as the
        /// file's trailing element.
        /// </summary>
        private int CommandCntr;

        /// <summary>
        /// Loading runs in the constructor, so a new instance either reads the existing file or
        /// creates it with default profiles.
        /// </summary>
        public ProfileDatabase()
        {
           OpenProfileDB();
        }

        public void OpenProfileDB()
        {
            // use application data folder for profile database

            string Path = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Vectir\\Mobile Bluetooth plugin";

            // Determine whether the directory exists.
            if (!Directory.Exists(Path))
            {
                // create the vectir directory if it does not exist
                Directory.CreateDirectory(Path);
            }

            // If no file exists, SaveProfileDB runs while profileDB is still null, so the defaults
            // get created and written.
            databaseFileName = Path + "\\BTProfiles.bin";

            if (File.Exists(databaseFileName))
            {
                FileStream dbstream = null;

                try
                {
                    // fix the deserialize so that is looks for types in the local BTProfile type object ....

                    System.AppDomain.CurrentDomain.AssemblyResolve += new System.ResolveEventHandler(MyResolveEventHandler);
                    dbstream = new FileStream(databaseFileName, FileMode.Open, FileAccess.Read, FileShare.None);
                    BinaryFormatter bformatter = new BinaryFormatter();
                    // If the root object is not an ArrayList, this cast throws and the outer catch
                    // falls back to an empty list, leaving CommandCntr unchanged.
                    profileDB = (System.Collections.ArrayList) bformatter.Deserialize(dbstream);
                    if (profileDB == null)
                    {
                        profileDB = new System.Collections.ArrayList();
                        CommandCntr = 0;
                    }
                    else
                    {
                        string CommandCntrStr = "0";
                        try
                        {
                            // For example, a stored list [P1, P2, "42"] yields CommandCntr 42 and
                            // the list [P1, P2]. On an empty list, index -1 throws. If the last
                            // element is a Profile, the cast throws before RemoveAt, so that
                            // profile is kept. Both cases end with the counter at 0.
                            CommandCntrStr = (string) profileDB[profileDB.Count-1];
                            profileDB.RemoveAt(profileDB.Count-1);
                            CommandCntr = int.Parse(CommandCntrStr);
                        }
                        catch (Exception ex)
                        {
                            BTMessages.ShowError("Error loading command counter - " + ex.Message);
                            CommandCntr = 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    BTMessages.ShowError("Bluetooth plugin error while loading profile database - " + ex.Message);
                    // The damaged file is left in place, and the next save overwrites it with this
                    // empty list, without defaults.
                    profileDB = new System.Collections.ArrayList();
                }
                finally
                {
                    if (dbstream != null)
                    {
                        dbstream.Close();
                    }
                    System.AppDomain.CurrentDomain.AssemblyResolve -= new System.ResolveEventHandler(MyResolveEventHandler);
                }
            }
            else
            {
                SaveProfileDB();
            }
        }

        /// <summary>
        /// Serializing into memory first means a failed Serialize never reaches WriteAllBytes, so
        /// the existing file is not truncated.
        /// </summary>
        public void SaveProfileDB()
        {
            // save using a binary file.

            MemoryStream dbstream = new MemoryStream();
            BinaryFormatter bformatter = new BinaryFormatter();

            // If the database is empty then create a default profile
            if (profileDB == null)
            {
                profileDB = new System.Collections.ArrayList();

                profileDB.Add(CreateDefaultProfile());

                Profile profn = new Profile
                {
                    Name = "Media Player menu",
                    MenuItems = new string[]{
                        "Play/Pause",
                        "Stop",
                        "Next Track",
                        "Last Track",
                        "Volume up",
                        "Volume down",
                        "Mute"
                        }
                };

                profileDB.Add(profn);

                CommandCntr = 0;
            }

            // The counter is appended only for serialization. The finally block removes it even
            // when Serialize throws, so the in-memory list keeps only profiles.
            profileDB.Add(CommandCntr.ToString());
            try
            {
                bformatter.Serialize(dbstream, profileDB);
                File.WriteAllBytes(databaseFileName, dbstream.ToArray());
            }
            catch (Exception ex)
            {
                BTMessages.ShowError("Bluetooth plugin error while saving profile database - " + ex.Message);
            }
            finally
            {
                profileDB.RemoveAt(profileDB.Count - 1);
                dbstream.Close();
            }
        }

        /// <summary>
        /// Builds the default profile from an embedded skin image and five menu entries.
        /// </summary>
        private Profile CreateDefaultProfile()
        {
            // create the skin image

            Profile dp = new Profile
            {
                Name = "Media Player",
                Skin = BTRemote.Resources.Resource1.media_palyer_skin,
                MenuItems = new string[]{
                    "Playlist 1",
                    "Playlist 2",
                    "Playlist 3",
                    "Playlist 4",
                    "Playlist 5"
                    }
            };

            return dp;
        }

        /// <summary>
        /// Returns a new list that holds the same Profile objects. Edits to a profile affect the
        /// database, but adding or removing entries in the returned list does not.
        /// </summary>
        public ArrayList GetProfilesRecords()
        {
            // return a shallow copy

            ArrayList al = new ArrayList();

            foreach (Profile p in profileDB)
            {
                al.Add(p);
            }

            return al;
        }

        /// <summary>
        /// Adopts the caller's list by reference, so later changes to it also change the database.
        /// The list is saved immediately.
        /// </summary>
        public void UpdateDatabase(ArrayList updatedDatabase)
        {
            profileDB = updatedDatabase;
            SaveProfileDB();
        }

        /// <summary>
        /// Nothing is written to disk here, and duplicate names are not checked, so callers must
        /// call SaveProfileDB themselves.
        /// </summary>
        public void AddNewProfile(Profile profile)
        {
            if (profileDB == null)
            {
                profileDB = new System.Collections.ArrayList();
            }

            // add the profile
            profileDB.Add(profile);
        }

        /// <summary>
        /// The loop keeps the last profile whose name matches, so each call removes at most one
        /// entry. Nothing is saved.
        /// </summary>
        public bool DeleteProfile(string profileName)
        {
            bool deleted = false;

            Profile delProfile = null;

            // first find the profile
            foreach (Profile p in profileDB)
            {
                if (p.Name == profileName)
                {
                    delProfile = p;
                }
            }

            // if found then delete it...
            if (delProfile != null)
            {
                profileDB.Remove(delProfile);
                deleted = true;
            }

            return deleted;
        }

        /// <summary>
        /// The profile is replaced by removing it and appending it at the end, which changes list
        /// order. If no profile has that name, it is not added, but the file is still rewritten.
        /// </summary>
        private void UpdateProfile(Profile profile)
        {
            if (DeleteProfile(profile.Name))
            {
                AddNewProfile(profile);
            }

            SaveProfileDB();
        }

        /// <summary>
        /// Grows the array by one slot per profile, in list order. An empty database gives an empty
        /// array.
        /// </summary>
        public string[] GetAllProfileNames()
        {
            string[] profileNames = new string[0];

            foreach (Profile p in profileDB)
            {
                Array.Resize<string>(ref profileNames, profileNames.Length + 1);
                profileNames[profileNames.Length - 1] = p.Name;
            }

            return profileNames;
        }

        /// <summary>
        /// Returns an empty array when the profile is missing or has no menu items.
        /// </summary>
        public string[] GetProfileMenuItemNames(string profileName)
        {
            string[] profileMenuNames = new string[0];

            Profile profile = GetProfile(profileName);

            if (profile != null && profile.MenuItems != null)
            {
                foreach (string s in profile.MenuItems)
                {
                    Array.Resize<string>(ref profileMenuNames, profileMenuNames.Length + 1);
                    profileMenuNames[profileMenuNames.Length - 1] = s;
                }
            }
         
            return profileMenuNames;
        }

        /// <summary>
        /// Returns the last profile with a matching name, or null when none matches.
        /// </summary>
        public Profile GetProfile(string profileName)
        {
            Profile prof = null;

            foreach (Profile p in profileDB)
            {
                if (p.Name == profileName)
                {
                    prof = p;
                }
            }
            return prof;
        }

        /// <summary>
        /// Matches any requested assembly whose full name contains BTProfile and loads
        /// BTProfile.dll from the Plugins\Hardware folder under the executable's directory. For any
        /// other assembly it returns null, so normal resolution failure continues.
        /// </summary>
        private System.Reflection.Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            System.Reflection.Assembly myAssembly = null;

            string strTempAssmbPath = "";

            string strPluginName = "BTProfile";

            if (args.Name.IndexOf(strPluginName) != -1)
            {
                strTempAssmbPath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);

                strTempAssmbPath = strTempAssmbPath + "\\Plugins\\Hardware\\";

                string strPluginFileName = "BTProfile.dll";

                //This will load the sub assemblies from a different folder
                myAssembly = System.Reflection.Assembly.LoadFrom(strTempAssmbPath + strPluginFileName);
            }

            return myAssembly;
        }

        /// <summary>
        /// Returns "" for an unknown profile, without creating anything. If the profile has a
        /// command with the same address, type and remote code, the last such command's stored
        /// string is returned. Otherwise a new command is created, given a string, appended and
        /// saved.
        /// </summary>
        public string GetCommandString(RemoteCommand rc)
        {
            Profile prof = GetProfile(rc.ProfileName);

            string retStr = null;

            if (prof != null)
            {
                // find the command string

                if (prof.RemoteCommands == null)
                {
                    // An empty array is needed because the Length read in the resize step below
                    // would throw on null.
                    prof.RemoteCommands = new RemoteCommand[0];
                }
                else if (prof.RemoteCommands.Length > 0)
                {
                    foreach (RemoteCommand rcmd in prof.RemoteCommands)
                    {
                        if ((rcmd.BTAddress == rc.BTAddress) && (rcmd.CommandType == rc.CommandType) && (rcmd.RemoteCode == rc.RemoteCode))
                        {
                            // we already know this command
                            retStr = rcmd.CommandString;
                        }
                    }
                }
            }
            else
            {
                retStr = "";
            }

            // The command does not exist then create it.
            if (retStr == null)
            {
                RemoteCommand newRC = new RemoteCommand(rc);
                if (newRC.CommandType == OBEX.MENU_COMMAND)
                {
                    try
                    {
                        // RemoteCode is used as an index into MenuItems. If it is out of range, a
                        // message box is shown and the command is still stored, with no menu item
                        // name.
                        newRC.MenuItemName = prof.MenuItems[newRC.RemoteCode];
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Invalid menu command index");
                    }
                }
                retStr = GenerateCommandString(newRC);
                newRC.CommandString = retStr;
                RemoteCommand[] updatedRCs = prof.RemoteCommands;

                Array.Resize<RemoteCommand>(ref updatedRCs, updatedRCs.Length + 1);

                updatedRCs[updatedRCs.Length - 1] = newRC;

                prof.RemoteCommands = updatedRCs;

                // Update the database
                UpdateProfile(prof);
            }

            return retStr;
        }

        /// <summary>
        /// Appends the counter as at least six uppercase hex digits to the device address. For
        /// example, a counter of 26 adds "00001A" and leaves the counter at 27. Values above
        /// 0xFFFFFF produce more than six digits.
        /// </summary>
        private string GenerateCommandString(RemoteCommand rc)
        {
            // allocate a command string from the device address and the command counter
            string ret = rc.BTAddress + CommandCntr.ToString("X6");
            CommandCntr++;
            return ret;
        }
    }
}
