using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using Vectir.Events;
using Vectir.Settings;
using Xunit;

namespace Vectir.Dialogs.Tests
{
    [Collection("Dialogs")]
    public class LicenceTests
    {
        private static string TrialFile
        {
            get { return (string)typeof(LicenseChecker).GetField("TRIAL_FILE", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue(); }
        }

        /// <summary>
        /// The isolated storage the program records the start of its trial in.
        /// </summary>
        private static IsolatedStorageFile TrialStore()
        {
            return (IsolatedStorageFile)typeof(LicenseChecker).GetMethod("GetStore", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>
        /// Sets when the trial began (null: it never began).
        /// </summary>
        private static void SetTrialStart(DateTime? start)
        {
            using (IsolatedStorageFile store = TrialStore())
            {
                if (store.FileExists(TrialFile))
                {
                    store.DeleteFile(TrialFile);
                }
                if (start.HasValue)
                {
                    using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(TrialFile, FileMode.CreateNew, store)))
                    {
                        writer.WriteLine(start.Value.Ticks);
                    }
                }
            }
        }

        // MainWindow's constructor reads the licence state from EventManager and begins the trial in Initialize.
        [Fact]
        public void ANewInstallationRunsItsTrialUnlicensed()
        {
            SetTrialStart(null);
            EventManager events = new EventManager();

            Assert.False(events.IsValidLicenseAvailable());
            Assert.Equal(LicenseChecker.TRIAL_PERIOD_DAYS, events.gracePeriodLeft());

            events.Initialize();
            using (IsolatedStorageFile store = TrialStore())
            {
                Assert.True(store.FileExists(TrialFile));
            }
        }

        [Fact]
        public void PastTheTrialTheStartGateHolds()
        {
            SetTrialStart(DateTime.Today.AddDays(-LicenseChecker.TRIAL_PERIOD_DAYS - 1));
            EventManager events = new EventManager();
            events.Initialize();

            // A later start does not begin the trial again; MainWindow's constructor shows
            // ILDialog and throws TrialException on these two.
            Assert.False(events.IsValidLicenseAvailable());
            Assert.True(events.gracePeriodLeft() < 0);
            SetTrialStart(null);
        }

        [Fact]
        public void TheMachineCodeIsStableForThisMachine()
        {
            string code = LicenseChecker.GetMachineCode(true, true, false, true, true, false);

            Assert.Equal(code, LicenseChecker.GetMachineCode(true, true, false, true, true, false));
            LicenseChecker.ApplyFlags(true, true, false, true, true, false);
            Assert.Equal(code, LicenseChecker.MachineCode);
            Assert.NotEqual(code, LicenseChecker.GetMachineCode(false, true, false, true, true, false));
        }

        [Fact]
        public void NoActivationLicensesTheProgram()
        {
            string prefix = "http://localhost:" + LocalServer.FreePort() + "/";
            using (new ActivationServer.ActivationServer(prefix))
            {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_ACTIVATION_SERVER, prefix + "activate");
                Assert.False(LicenseChecker.Activate("AAAA-BBBB-CCCC"));
            }

            // Nothing answers: refused too.
            Assert.False(LicenseChecker.Activate("AAAA-BBBB-CCCC"));

            // Another server's answer is a licence the licence component checks, not a grant.
            using (LocalServer other = new LocalServer("licence"))
            {
                SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_ACTIVATION_SERVER, other.Prefix + "activate");
                Assert.False(LicenseChecker.Activate("AAAA-BBBB-CCCC"));
            }
            Assert.False(LicenseChecker.IsLicensed);
        }
    }
}
