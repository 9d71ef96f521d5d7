using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using Hosting;
using LicenseActions;
using LicenseModel;
using Licensing;
using Vectir.Settings;

namespace Vectir
{
    /// <summary>
    /// The program's licence and trial state. A new installation runs in a trial of
    /// TRIAL_PERIOD_DAYS days from its first start; it is licensed only while the licence
    /// component holds a licence in force. The machine code is the licence provider's hash of
    /// this machine's values, chosen by the six flags. A licence key is activated by the activation
    /// server that the ActivationServer setting names (this machine unless set otherwise).
    /// </summary>
    public static class LicenseChecker
    {
        public const int TRIAL_PERIOD_DAYS = 30;
        private const string TRIAL_FILE = "trial.dat";
        private static bool[] machineCodeFlags = { true, true, false, true, true, false };

        public static bool IsLicensed
        {
            get { return LicenseStorage.LicenseInForce != null; }
        }

        public static string LicensedUser
        {
            get { return ActivationLicenseProvider.LicensedUser; }
        }

        public static string LicensedCompany
        {
            get { return ActivationLicenseProvider.LicensedCompany; }
        }

        /// <summary>
        /// The days of the trial left; below 0 once the trial is over.
        /// </summary>
        public static int TrialDaysLeft
        {
            get
            {
                DateTime start = DateTime.Today;
                if (File.Exists(TrialFile))
                {
                    start = new DateTime(long.Parse(File.ReadAllLines(TrialFile)[0]));
                }
                return TRIAL_PERIOD_DAYS - (DateTime.Today - start).Days;
            }
        }

        /// <summary>
        /// Records the first start of a new installation, the start of its trial.
        /// </summary>
        public static void BeginTrial()
        {
            if (!File.Exists(TrialFile))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(TrialFile));
                File.WriteAllText(TrialFile, DateTime.Today.Ticks + Environment.NewLine);
            }
        }

        public static string GetMachineCode(bool e, bool ap, bool aq, bool ar, bool @as, bool at)
        {
            return ActivationLicenseProvider.ComputeHashStringA(e, ap, aq, ar, @as, at);
        }

        /// <summary>
        /// Chooses the machine values that the machine code sent with a licence key is made of.
        /// </summary>
        public static void ApplyFlags(bool e, bool ap, bool aq, bool ar, bool @as, bool at)
        {
            machineCodeFlags = new bool[] { e, ap, aq, ar, @as, at };
        }

        public static string MachineCode
        {
            get
            {
                bool[] f = machineCodeFlags;
                return GetMachineCode(f[0], f[1], f[2], f[3], f[4], f[5]);
            }
        }

        /// <summary>
        /// Sends a licence key with this machine's code to the activation server and gives the
        /// licence it answers with to the licence component, which puts it in force if it is valid.
        /// </summary>
        /// <returns>Whether the program is now licensed.</returns>
        public static bool Activate(string licenseKey)
        {
            string server = SettingsManager.GetApplicationSetting(SettingsManager.SETTING_ACTIVATION_SERVER) ?? "http://localhost:8731/activate";
            try
            {
                using (WebClient client = new WebClient())
                {
                    NameValueCollection request = new NameValueCollection();
                    request.Add("key", licenseKey);
                    request.Add("machine", MachineCode);
                    LicenseStorage.SaveLicenseData(client.UploadValues(server, request));
                }
            }
            catch (WebException)
            {
                return false;
            }
            ILicenseStateMachine license = (ILicenseStateMachine)LicenseStorage.License;
            if (license.eXL62y0sG() != LicenseAction.Valid)
            {
                return false;
            }
            license.eWu6ZIVBOC();
            return true;
        }

        /// <summary>
        /// Where the trial's start is kept: one file per user, wherever the program is.
        /// </summary>
        private static string TrialFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Vectir", TRIAL_FILE); }
        }
    }
}
