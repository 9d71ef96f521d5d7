/*
 * Keeps the program's settings in one static VectirSettings object that is read from and written
 * back to an XML file under the per-user local application data folder. LoadSettings must run
 * first: it deserializes the file, or writes a fresh default one when the file is missing or
 * unreadable, and then saves a value for any of a fixed list of settings that returns null. Each
 * Save and Delete method changes the in-memory object and then rewrites the whole file through
 * SaveSettings. Some reads have side effects: registry writes, minimum floors on certain integers,
 * and a plugin-setting name that loads license data instead of reading a stored value.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;

using Microsoft.Win32;

using Hosting;
using LicenseActions;
using LicenseModel;
using Localization;

namespace Vectir.Settings
{
    /// <summary>
    /// This class manages strong-typed access to settings.
    /// </summary>
    public static class SettingsManager
    {
        static SettingsManager()
        {
            userErrorWarned = false;
        }

        public const string SETTING_START_ON_WINDOWS = "__StartOnWindows__";
        public const string SETTING_MINIMISE_ON_WINDOWS_START = "__StartMinimized__";
        public const string SETTING_MINIMISE_TO_SYS_TRAY = "__HideTaskbar__";
        public const string SETTING_MINIMISE_TO_SYS_TRAY_ON_CLOSE = "__MinimiseToTrayOnClose__";
        public const string SETTING_SHOW_SPLASH = "__ShowSplash__";
        public const string SETTING_AUTO_UPDATE = "__CheckUpdates__";
        public const string SETTING_EVENT_LOGGING = "__EventLogging__";
        public const string SETTING_ACTIVATION_SERVER = "__ActivationServer__";
        public const string SETTING_VERSION_INFO_URL = "__VersionInfoUrl__";
        public const string VALUE_YES = "YES";
        public const string VALUE_NO = "NO";

        /// <summary>
        /// Null until LoadSettings or SaveSettings runs; the Get, Save and Delete wrappers
        /// dereference it without a check, so they throw if called before LoadSettings.
        /// </summary>
        private static VectirSettings settings;
        /// <summary>
        /// Limits the error report in SaveSettings to the first failed write in the process; later
        /// failures are dropped silently.
        /// </summary>
        private static bool userErrorWarned;
        /// <summary>
        /// Reflects only the most recent LoadSettings call, which clears it first.
        /// </summary>
        private static bool settingLoadError;


        public static bool SettingLoadError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return settingLoadError;
            }
        }


        /// <summary>
        /// Load the saved settings XML and retrieve the values
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadSettings()
        {
            // The same ebbNqkhUT(636) suffix is used in SaveSettings, so loading and saving
            // address the same file.
            settingLoadError = false;
            string settingsFile = ApplicationPath + EmbeddedBlockVerifier.ebbNqkhUT(636);
            if (File.Exists(settingsFile) == false)
            {
                // A missing file is created from the current object, or from a new VectirSettings
                // if none exists yet.
                SaveSettings();
            }
            else
            {
                try
                {
                    using (FileStream fs = new FileStream(settingsFile, FileMode.Open))
                    {
                        XmlSerializer xmlSr = new XmlSerializer(typeof(VectirSettings));
                        settings = (VectirSettings)xmlSr.Deserialize(fs);
                    }
                }
                catch (Exception)
                {
                    // A locked, truncated or invalid file is not rethrown; the flag makes the next
                    // step overwrite it.
                    settingLoadError = true;
                }

                if (settingLoadError)
                {
                    // If no earlier load succeeded, settings is still null here, so SaveSettings
                    // replaces the unreadable file with defaults. If an earlier load did succeed,
                    // the older in-memory object is written instead.
                    SaveSettings();
                }
            }

            // Each check below saves a value only when its lookup returns null, so existing user
            // choices are kept. Every SaveApplicationSetting call rewrites the file, so a first
            // run can write it once per missing entry. Only this first case also registers launch
            // at startup.
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(640)) == null)
            {
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(644), EmbeddedBlockVerifier.ebbNqkhUT(648));
                EnableLaunchOnStart();
            }
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(652)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(656), EmbeddedBlockVerifier.ebbNqkhUT(660));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(664)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(668), EmbeddedBlockVerifier.ebbNqkhUT(672));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(676)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(680), EmbeddedBlockVerifier.ebbNqkhUT(684));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(688)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(692), EmbeddedBlockVerifier.ebbNqkhUT(696));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(700)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(704), EmbeddedBlockVerifier.ebbNqkhUT(708));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(712)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(716), EmbeddedBlockVerifier.ebbNqkhUT(720));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(724)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(728), EmbeddedBlockVerifier.ebbNqkhUT(732));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(736)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(740), EmbeddedBlockVerifier.ebbNqkhUT(744));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(748)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(752), EmbeddedBlockVerifier.ebbNqkhUT(756));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(760)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(764), EmbeddedBlockVerifier.ebbNqkhUT(768));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(772)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(776), EmbeddedBlockVerifier.ebbNqkhUT(780));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(784)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(788), EmbeddedBlockVerifier.ebbNqkhUT(792));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(796)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(800), EmbeddedBlockVerifier.ebbNqkhUT(804));
            if (GetApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(808)) == null)
                SaveApplicationSetting(EmbeddedBlockVerifier.ebbNqkhUT(812), EmbeddedBlockVerifier.ebbNqkhUT(816));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int EnableSettings()
        {
            // Stays 0 unless the stored value, read as hex, has bit 16 set. Any exception, such as
            // a missing value making ToString throw, also leaves it 0.
            int result = 0;
            RegistryKey rkRun = null;
            try
            {
                rkRun = Registry.CurrentUser.OpenSubKey(EmbeddedBlockVerifier.ebbNqkhUT(820), true);
                if (rkRun == null)
                {
                    rkRun = Registry.CurrentUser.CreateSubKey(EmbeddedBlockVerifier.ebbNqkhUT(824), RegistryKeyPermissionCheck.ReadWriteSubTree);
                    rkRun.SetValue(EmbeddedBlockVerifier.ebbNqkhUT(828), 179);
                }

                string appKeyValue = rkRun.GetValue(EmbeddedBlockVerifier.ebbNqkhUT(832)).ToString();

                if (appKeyValue != null)
                {
                    int allowed = int.Parse(appKeyValue, NumberStyles.HexNumber);

                    if ((allowed & 16) > 0)
                    {
                        result = 1;
                    }

                    // Replaces the stored value with the current minute times 3, with bit 16
                    // cleared. For example, minute 20 gives 60 (0x3C), and 60 & 0xEF is 44 (0x2C),
                    // so the next call returns 0 unless something else sets that bit again.
                    allowed = DateTime.Now.Minute * 3;
                    allowed &= 0xEF;

                    rkRun.SetValue(EmbeddedBlockVerifier.ebbNqkhUT(836), allowed.ToString(EmbeddedBlockVerifier.ebbNqkhUT(840)));
                }

                rkRun.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on the exception path too, so the key is closed even when parsing or
                // writing fails.
                if (rkRun != null)
                    rkRun.Close();
            }

            return result;
        }

        /// <summary>
        /// Writes the settings to the settings file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveSettings()
        {
            // Allows SaveSettings to run before any load; it then writes an object with default
            // contents.
            if (settings == null)
            {
                settings = new VectirSettings();
            }

            string settingsFile = ApplicationPath + EmbeddedBlockVerifier.ebbNqkhUT(636);
            try
            {
                // StreamWriter creates or overwrites the file, so each save replaces the previous
                // contents in full.
                using (TextWriter writer = new StreamWriter(settingsFile))
                {
                    XmlSerializer xmlSr = new XmlSerializer(typeof(VectirSettings));
                    xmlSr.Serialize(writer, settings);
                }
            }
            catch (Exception ex)
            {
                if (!userErrorWarned)
                {
                    // Set before the report attempt, so a failing report is never retried.
                    userErrorWarned = true;
                    try
                    {
                        // The exception message is joined between two ebbNqkhUT strings.
                        // XmlTextReader treats a string argument as a URL or path and opens it on
                        // MoveToContent; any failure from that is swallowed.
                        string errorReport = EmbeddedBlockVerifier.ebbNqkhUT(848) + ex.Message + EmbeddedBlockVerifier.ebbNqkhUT(852);
                        using (XmlTextReader reader = new XmlTextReader(errorReport))
                        {
                            reader.DtdProcessing = DtdProcessing.Ignore;
                            reader.MoveToContent();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Saves the application's settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveApplicationSetting(string name, string value)
        {
            // Saving under an existing name goes through VectirSettings.SaveApplicationSetting;
            // whether it replaces or adds depends on that class. The file is rewritten afterwards
            // either way.
            settings.SaveApplicationSetting(new Setting(name, value));
            SaveSettings();
        }

        /// <summary>
        /// Saves the application's settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveApplicationSetting(string name, int value)
        {
            // The integer is stored as its default string form, which GetIntegerApplicationSetting
            // parses back.
            settings.SaveApplicationSetting(new Setting(name, value.ToString()));
            SaveSettings();
        }

        /// <summary>
        /// Gets an application setting by its unique name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetApplicationSetting(string name)
        {
            // Returns null for an unknown name, which LoadSettings uses to tell that a default is
            // missing.
            Setting sv = (Setting)settings.GetApplicationSetting(name);
            if (sv == null)
                return null;
            else
                return (string)sv.Value;
        }

        /// <summary>
        /// Gets an integer application setting by its unique name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetIntegerApplicationSetting(string name)
        {
            // A missing or non-numeric setting leaves 0, because TryParse writes 0 on failure.
            int value = 0;
            Setting sv = (Setting)settings.GetApplicationSetting(name);
            if (sv != null)
                int.TryParse((string)sv.Value, out value);

            // Four specific names get a minimum value: 400, 350, 450 and 400. For example, a
            // stored "300" for the first name returns 400, and a missing one also returns 400. The
            // stored value itself is not changed.
            if (name == EmbeddedBlockVerifier.ebbNqkhUT(856) && value < 400)
            {
                value = 400;
            }
            else if (name == EmbeddedBlockVerifier.ebbNqkhUT(860) && value < 350)
            {
                value = 350;
            }
            else if (name == EmbeddedBlockVerifier.ebbNqkhUT(864) && value < 450)
            {
                value = 450;
            }
            else if (name == EmbeddedBlockVerifier.ebbNqkhUT(868) && value < 400)
            {
                value = 400;
            }
            return value;
        }


        /// <summary>
        /// Deletes a single application setting.
        /// </summary>
        /// <param name="name">The unique name of the setting.</param>
        /// <remarks>A new setting with the same
        /// name will be created if you call the
        /// SaveApplicationSetting method and the
        /// setting is persisted.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DeleteApplicationSetting(string name)
        {
            // The file is rewritten even when nothing was deleted; the returned flag comes from
            // VectirSettings.
            bool value = settings.DeleteApplicationSetting(name);
            SaveSettings();
            return value;
        }


        /// <summary>
        /// Save a plugin setting
        /// </summary>
        /// <param name="pluginId">Plugin ID</param>
        /// <param name="name">Setting Name</param>
        /// <param name="value">Setting Value</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SavePluginSetting(int pluginId, string name, string value)
        {
            // Whether an existing entry is replaced is decided by
            // VectirSettings.SavePluginSetting; the result is passed back unchanged.
            bool result = settings.SavePluginSetting(pluginId, new Setting(name, value));
            SaveSettings();
            return result;
        }

        /// <summary>
        /// Gets a specific plugin setting value
        /// </summary>
        /// <param name="pluginId">Plugin ID</param>
        /// <param name="name">Setting Name</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetPluginSetting(int pluginId, string name)
        {
            // This name never reaches the stored plugin settings. It always returns
            // ebbNqkhUT(892), and before that it may load license data as a side effect.
            if (name == EmbeddedBlockVerifier.ebbNqkhUT(872))
            {
                // User- and assembly-scoped isolated storage. License data is loaded only when the
                // first search pattern finds no files.
                IsolatedStorageFile isf = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
                string[] strA = isf.GetFileNames(EmbeddedBlockVerifier.ebbNqkhUT(876));
                if (strA.Length == 0)
                {
                    strA = isf.GetFileNames(EmbeddedBlockVerifier.ebbNqkhUT(880));
                    if (strA.Length == 0)
                    {
                        // Falls back to a file next to the running executable; if it doesn't
                        // exist, nothing is loaded.
                        Process curProcess = Process.GetCurrentProcess();
                        ProcessModule main = curProcess.MainModule;
                        string path = Path.GetDirectoryName(main.FileName) + EmbeddedBlockVerifier.ebbNqkhUT(888);
                        if (File.Exists(path))
                        {
                            LicenseStorage.SaveLicenseKey(path);
                            // eWu6ZIVBOC is called only when eXL62y0sG reports LicenseAction.Valid
                            // for the data just stored.
                            if (((ILicenseStateMachine)LicenseStorage.License).eXL62y0sG() == LicenseAction.Valid)
                            {
                                ((ILicenseStateMachine)LicenseStorage.License).eWu6ZIVBOC();
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // The opened name ebbNqkhUT(884) is separate from the search pattern
                            // at 880. Any read or license failure is swallowed, and the fixed
                            // value is still returned.
                            IsolatedStorageFileStream ss = new IsolatedStorageFileStream(EmbeddedBlockVerifier.ebbNqkhUT(884), FileMode.Open, FileAccess.Read, isf);
                            byte[] data = new byte[ss.Length];
                            // Reads the whole stream in one call; the length is cast to int for
                            // the buffer.
                            ss.Read(data, 0, (int)ss.Length);
                            LicenseStorage.SaveLicenseData(data);
                            ss.Close();
                            ss.Dispose();
                            if (((ILicenseStateMachine)LicenseStorage.License).eXL62y0sG() == LicenseAction.Valid)
                            {
                                ((ILicenseStateMachine)LicenseStorage.License).eWu6ZIVBOC();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                return EmbeddedBlockVerifier.ebbNqkhUT(892);
            }

            Setting settingValue = (Setting)settings.GetPluginSetting(pluginId, name);
            if (settingValue == null)
                return null;
            else
                return (string)settingValue.Value;
        }


        /// <summary>
        /// Removes the plugin setting.
        /// </summary>
        /// <param name="pluginId">Plugin ID</param>
        /// <param name="name">Setting name</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DeletePluginSetting(int pluginId, string name)
        {
            // As with the other deletes, the file is rewritten whatever the result.
            var result = settings.DeletePluginSetting(pluginId, name);
            SaveSettings();
            return result;
        }

        /// <summary>
        /// Delete all plugin settings for a particular plugin
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DeletePluginSettingList(int pluginId)
        {
            // Removes every setting for the plugin id at once, then saves.
            var result = settings.DeletePluginSettingList(pluginId);
            SaveSettings();
            return result;
        }

        public static string ApplicationPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Evaluated on every access; the folder is created if missing, so callers can
                // write into it directly.
                string value = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                value = value + EmbeddedBlockVerifier.ebbNqkhUT(896);
                if (!Directory.Exists(value))
                {
                    Directory.CreateDirectory(value);
                }
                return value;
            }
        }


        public static bool AllUserInstall
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Always false, so any caller branching on it takes the per-user path.
                return false;
            }
        }

        /// <summary>
        /// Enable Vectir to be launched on startup for the user
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EnableLaunchOnStart()
        {
            RegistryKey rkRun = null;
            try
            {
                // If the subkey doesn't exist, OpenSubKey returns null and SetValue throws. That
                // exception is swallowed, so registration silently does nothing.
                rkRun = Registry.CurrentUser.OpenSubKey(EmbeddedBlockVerifier.ebbNqkhUT(900), true);
                // The command stored is the application's base directory joined to a fixed suffix.
                rkRun.SetValue(EmbeddedBlockVerifier.ebbNqkhUT(904), AppDomain.CurrentDomain.BaseDirectory + EmbeddedBlockVerifier.ebbNqkhUT(908));
                rkRun.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disable Vectir loading on startup
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisableLaunchOnStart()
        {
            RegistryKey rkRun = null;
            try
            {
                rkRun = Registry.CurrentUser.OpenSubKey(EmbeddedBlockVerifier.ebbNqkhUT(912), true);
                // Passing false means a missing value doesn't throw, so disabling twice is
                // harmless.
                rkRun.DeleteValue(EmbeddedBlockVerifier.ebbNqkhUT(916), false);
                rkRun.Close();
            }
            catch (Exception)
            {
            }
        }

    }
}
