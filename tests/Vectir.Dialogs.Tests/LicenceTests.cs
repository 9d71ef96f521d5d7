using System;
using System.IO;
using Vectir.Events;
using Vectir.Settings;
using Xunit;

namespace Vectir.Dialogs.Tests
{
    [Collection("Dialogs")]
    public class LicenceTests
    {
        /// <summary>
        /// Where the program keeps the start of its trial: one place per user, not tied to the program's folder.
        /// </summary>
        private static readonly string TrialFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Vectir", "trial.dat");

        /// <summary>
        /// Sets when the trial began (null: it never began).
        /// </summary>
        private static void SetTrialStart(DateTime? start)
        {
            if (File.Exists(TrialFile))
            {
                File.Delete(TrialFile);
            }
            if (start.HasValue)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(TrialFile));
                File.WriteAllText(TrialFile, start.Value.Ticks + Environment.NewLine);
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
            Assert.True(File.Exists(TrialFile));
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
