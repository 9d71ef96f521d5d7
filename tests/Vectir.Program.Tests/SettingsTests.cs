using System.IO;
using Localization;
using Vectir.Settings;
using Xunit;

namespace Vectir.Program.Tests
{
    [Collection("Program")]
    public class SettingsTests
    {
        private static string SettingsFile
        {
            get { return SettingsManager.ApplicationPath + EmbeddedBlockVerifier.ebbNqkhUT(636); }
        }

        [Fact]
        public void SavedSettingsAreLoadedAgain()
        {
            SettingsManager.LoadSettings();
            SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_AUTO_UPDATE, SettingsManager.VALUE_YES);
            SettingsManager.SaveApplicationSetting("WindowWidth", 640);
            SettingsManager.SavePluginSetting(10003, "Library", "music.xml");
            SettingsManager.SavePluginSetting(10003, "Gone", "x");
            SettingsManager.DeletePluginSetting(10003, "Gone");
            string saved = File.ReadAllText(SettingsFile);
            SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_AUTO_UPDATE, SettingsManager.VALUE_NO);
            File.WriteAllText(SettingsFile, saved);

            SettingsManager.LoadSettings();

            Assert.False(SettingsManager.SettingLoadError);
            Assert.Equal(SettingsManager.VALUE_YES, SettingsManager.GetApplicationSetting(SettingsManager.SETTING_AUTO_UPDATE));
            Assert.Equal(640, SettingsManager.GetIntegerApplicationSetting("WindowWidth"));
            Assert.Equal("music.xml", SettingsManager.GetPluginSetting(10003, "Library"));
            Assert.Null(SettingsManager.GetPluginSetting(10003, "Gone"));
        }

        [Fact]
        public void ACorruptSettingsFileIsReportedAndWrittenAnew()
        {
            SettingsManager.LoadSettings();
            File.WriteAllText(SettingsFile, "<VectirSettings><ApplicationSettings>");

            SettingsManager.LoadSettings();

            Assert.True(SettingsManager.SettingLoadError);
            SettingsManager.LoadSettings();
            Assert.False(SettingsManager.SettingLoadError);
        }
    }
}
