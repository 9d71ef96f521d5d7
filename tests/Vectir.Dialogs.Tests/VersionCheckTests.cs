using System.Collections.Generic;
using System.Reflection;
using Vectir.Settings;
using Vectir.VersionCheck;
using Xunit;

namespace Vectir.Dialogs.Tests
{
    // The version check's worker reads the version file (GetLatestVersionInfo), then has the UI
    // thread compare it with the running version and ask the user (IsNewVersionAvailable, a WPF
    // dialog): the reading is what runs here.
    [Collection("Dialogs")]
    public class VersionCheckTests
    {
        private static List<VectirVersionInfo> ReadVersionFile(string address)
        {
            SettingsManager.SaveApplicationSetting(SettingsManager.SETTING_VERSION_INFO_URL, address);
            MethodInfo read = typeof(VersionChecker).GetMethod("GetLatestVersionInfo", BindingFlags.NonPublic | BindingFlags.Instance);
            return (List<VectirVersionInfo>)read.Invoke(new VersionChecker(), null);
        }

        [Fact]
        public void TheVersionFileIsReadFromItsServer()
        {
            string file = "<Versions><MajorMinor>99.1</MajorMinor><ReleaseType>Beta</ReleaseType>"
                + "<DownloadUrl>http://localhost/VectirSetup.exe</DownloadUrl>"
                + "<ul><ReleaseNotes>Faster start</ReleaseNotes><ReleaseNotes>New remotes</ReleaseNotes></ul>"
                + "<MobileBle>2.1</MobileBle><MobileBtReleaseType>RC</MobileBtReleaseType>"
                + "<MobileBtDownloadUrl>http://localhost/bt.jad</MobileBtDownloadUrl><MobileBtSourceUrl>http://localhost/bt</MobileBtSourceUrl>"
                + "<MobileWifi>3.0</MobileWifi><MobileWifiReleaseType>GA</MobileWifiReleaseType></Versions>";
            List<VectirVersionInfo> versions;
            using (LocalServer server = new LocalServer(file))
            {
                versions = ReadVersionFile(server.Prefix + "files/setup/VectirSetupVersion.xml");
            }

            // The program's version, then the Bluetooth client's; the Wi-Fi client's is incomplete.
            Assert.Equal(2, versions.Count);
            Assert.Equal(new System.Version(99, 1), versions[0].AssemblyVersion);
            Assert.Equal(ReleaseType.Beta, versions[0].Release);
            Assert.Equal("http://localhost/VectirSetup.exe", versions[0].DownloadUrl);
            Assert.Equal(new[] { "Faster start", "New remotes" }, versions[0].ReleaseNotes);
            Assert.Equal(new System.Version(2, 1), versions[1].AssemblyVersion);
            Assert.Equal(ReleaseType.RC, versions[1].Release);
            Assert.Equal("http://localhost/bt", versions[1].DownloadUrl2);
        }

        [Fact]
        public void WithoutAVersionFileThereIsNoVersion()
        {
            Assert.Empty(ReadVersionFile("http://localhost:" + LocalServer.FreePort() + "/files/setup/VectirSetupVersion.xml"));

            // A file without the program's download address names no version, nor a client's.
            using (LocalServer server = new LocalServer("<Versions><MajorMinor>99.1</MajorMinor><ReleaseType>GA</ReleaseType>"
                + "<MobileBle>2.1</MobileBle><MobileBtReleaseType>RC</MobileBtReleaseType>"
                + "<MobileBtDownloadUrl>http://localhost/bt.jad</MobileBtDownloadUrl><MobileBtSourceUrl>http://localhost/bt</MobileBtSourceUrl></Versions>"))
            {
                Assert.Empty(ReadVersionFile(server.Prefix + "VectirSetupVersion.xml"));
            }
        }
    }
}
