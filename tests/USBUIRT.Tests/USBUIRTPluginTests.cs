using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace USBUIRT.Tests
{
    /// <summary>
    /// The USB-UIRT plug-in in the plug-in host, over the driver stand-in (stubs/uuirtdrv), whose folder shows what the
    /// device was told and takes the codes it receives.
    /// </summary>
    public class USBUIRTPluginTests : IDisposable
    {
        private const string ProntoCode = "0000 006C 0000 0002 0060 0018 0030 0018";

        // as the stand-in chooses it
        private static readonly string DeviceDir = Environment.GetEnvironmentVariable("UUIRTDRV_DIR") ?? "/tmp/uuirtdrv-" + Process.GetCurrentProcess().Id;

        private static readonly string ProgramFolder = AppDomain.CurrentDomain.BaseDirectory;

        private AppDomain domain;
        private PluginHost host;
        private string programCopy;

        public void Dispose()
        {
            host.Close();
            AppDomain.Unload(domain);
            if (programCopy != null)
                Directory.Delete(programCopy, true);
        }

        [Fact]
        public void ThePluginConnectsAndSetsTheDeviceLedsFromItsSettings()
        {
            host = PluginHost.Create(ProgramFolder, out domain);
            host.SetSetting("TxBlink", "false");

            Assert.True(host.Load());

            // blink on receive only: a missing setting means blink
            Assert.Equal("1", File.ReadAllText(Path.Combine(DeviceDir, "config")).Trim());
            Assert.Equal("true", host.GetSetting("RxBlink"));
        }

        [Fact]
        public void SendIRTransmitsTheCodeWithItsRepeatCount()
        {
            host = PluginHost.Create(ProgramFolder, out domain);
            host.Load();

            host.SendIR(ProntoCode, 3);

            Assert.NotEmpty(host.WaitFor("30001 log IR code sent ok"));
            Assert.Contains("16 3 " + ProntoCode, File.ReadAllLines(Path.Combine(DeviceDir, "transmitted")));
        }

        [Fact]
        public void ATransmitTheDeviceRefusesIsLoggedAsAnError()
        {
            host = PluginHost.Create(ProgramFolder, out domain);
            host.Load();

            host.SendIR("", 3);

            Assert.NotEmpty(host.WaitFor("30001 log Error sending IR code - "));
        }

        [Fact]
        public void ACodeTheDeviceReceivesReachesTheHostAsAnEvent()
        {
            host = PluginHost.Create(ProgramFolder, out domain);
            host.Load();
            string code = "1E0F0A0B" + (DateTime.Now.Ticks & 0xFFFF).ToString("X4");

            using (FileStream fifo = new FileStream(Path.Combine(DeviceDir, "receive"), FileMode.Open, FileAccess.Write))
            {
                byte[] line = Encoding.ASCII.GetBytes(code + "\n");
                fifo.Write(line, 0, line.Length);
            }

            Assert.Equal(new[] { "30001 " + code }, host.WaitFor(code));
        }

        [Fact]
        public void WithoutTheDriverThePluginStillLoadsAndReportsSendsAsFailed()
        {
            // a copy of the program without the stand-in
            programCopy = Path.Combine(Path.GetTempPath(), "usbuirt-nodriver-" + Guid.NewGuid().ToString("N"));
            string hardware = Path.Combine(programCopy, "Plugins", "Hardware");
            Directory.CreateDirectory(hardware);
            foreach (string dll in Directory.GetFiles(ProgramFolder, "*.dll"))
                File.Copy(dll, Path.Combine(programCopy, Path.GetFileName(dll)));
            File.Copy(Path.Combine(ProgramFolder, "Plugins", "Hardware", "USBUIRT.dll"), Path.Combine(hardware, "USBUIRT.dll"));
            host = PluginHost.Create(programCopy, out domain);

            Assert.True(host.Load());
            host.SendIR(ProntoCode, 1);

            Assert.NotEmpty(host.WaitFor("30001 log Failed to send command. The USB-UIRT may not be plugged in."));
        }
    }
}
