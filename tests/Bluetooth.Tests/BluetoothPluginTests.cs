using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using BTPhone;
using Vectir.Plugins;
using Xunit;
using static Bluetooth.Tests.BluetoothHost;

namespace Bluetooth.Tests
{
    public class BluetoothPluginTests : IDisposable
    {
        private const string Address = "0011223344AA";
        private readonly BluetoothHost host = new BluetoothHost();

        public void Dispose()
        {
            host.Dispose();
        }

        private static string[] Items(string form, string listName)
        {
            Control list = Find<Control>(form, listName);
            IEnumerable items = (list is ComboBox) ? (IEnumerable)((ComboBox)list).Items : ((ListBox)list).Items;
            return items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        private void ConnectPhone()
        {
            host.Phone.ConnectClient();
            host.Phone.SendDetails("Stand-in phone", Address, "1.2", "MIDP-2.0", 176, 208);
        }

        [Fact]
        public void LoadsFromHardwareAndItsDialogListsThePortsAndProfiles()
        {
            PluginManager manager = host.Start(null);

            Assert.Contains(manager.HardwarePlugins, wrapper => wrapper.Plugin.PluginID == BTREMOTE && wrapper.Plugin.PluginName == "Mobile Bluetooth");
            WithDialog(manager, () =>
            {
                Assert.Equal(SerialPort.GetPortNames(), Items("BTDialog", "comboBoxPorts"));
                Assert.Equal(new[] { "Media Player", "Media Player menu" }, Items("BTDialog", "listBoxProfiles"));
                return Click("BTDialog", "btnCancel");
            });
        }

        [Fact]
        public void APortThatWontOpenIsLoggedAndLeftClosed()
        {
            PluginManager manager = host.Start(Path.Combine(host.Folder, "none"));

            WithDialog(manager, () =>
            {
                Assert.Contains("Unable to open", Find<TextBox>("BTDialog", "txtBxActivity").Text);
                Assert.Equal("&Open", Find<Button>("BTDialog", "btnOpenClose").Text);
                return Click("BTDialog", "btnCancel");
            });
        }

        [Fact]
        public void AddedAndDeletedProfilesAreSavedAndAProfileLongerThanAPacketArrivesWhole()
        {
            string[] slides = Enumerable.Range(1, 60).Select(i => "Slide " + i).ToArray();
            WithDialog(host.Start(null),
                () => Click("BTDialog", "btnAdd"),
                () =>
                {
                    if (!IsOpen("ProfileDialog")) return false;
                    Find<TextBox>("ProfileDialog", "txtName").Text = "Slides";
                    Find<TextBox>("ProfileDialog", "txtMenuItems").Lines = slides;
                    return Click("ProfileDialog", "btnOK");
                },
                () =>
                {
                    if (IsOpen("ProfileDialog")) return false;
                    Find<ListBox>("BTDialog", "listBoxProfiles").SelectedItem = "Media Player";
                    return Click("BTDialog", "btnDelete");
                },
                () => Click("BTDialog", "btnOK"));
            host.Stop();

            host.Start(host.PcPort);
            host.Phone.ConnectClient();

            Assert.Equal(new[] { "Media Player menu", "Slides" }, host.Phone.GetProfileList());
            Assert.Equal(slides, host.Phone.GetProfile("Slides"));
        }

        [Fact]
        public void EditingAProfileWhoseNameIsSharedChangesTheOneItOpened()
        {
            WithDialog(host.Start(null),
                () => Click("BTDialog", "btnAdd"),
                () =>
                {
                    if (!IsOpen("ProfileDialog")) return false;
                    Find<TextBox>("ProfileDialog", "txtName").Text = "Media Player menu";
                    Find<TextBox>("ProfileDialog", "txtMenuItems").Lines = new[] { "Copy" };
                    return Click("ProfileDialog", "btnOK");
                },
                () =>
                {
                    if (IsOpen("ProfileDialog")) return false;
                    Find<ListBox>("BTDialog", "listBoxProfiles").SelectedItem = "Media Player menu";
                    return Click("BTDialog", "btnEdit");
                },
                () =>
                {
                    if (!IsOpen("ProfileDialog")) return false;
                    TextBox items = Find<TextBox>("ProfileDialog", "txtMenuItems");
                    items.Lines = items.Lines.Concat(new[] { "Shuffle" }).ToArray();
                    return Click("ProfileDialog", "btnOK");
                },
                () =>
                {
                    if (IsOpen("ProfileDialog")) return false;
                    Find<ListBox>("BTDialog", "listBoxProfiles").SelectedItem = "Media Player menu";
                    return Click("BTDialog", "btnDelete");
                },
                () => Click("BTDialog", "btnOK"));
            host.Stop();

            host.Start(host.PcPort);
            host.Phone.ConnectClient();

            Assert.Equal(new[] { "Media Player", "Media Player menu" }, host.Phone.GetProfileList());
            Assert.Equal(new[] { "Play/Pause", "Stop", "Next Track", "Last Track", "Volume up", "Volume down", "Mute", "Shuffle" },
                host.Phone.GetProfile("Media Player menu"));
        }

        [Fact]
        public void ThePhoneIsShownAndGetsItsProfilesAndItsKeysReachTheHost()
        {
            WithDialog(host.Start(host.PcPort),
                () =>
                {
                    ConnectPhone();
                    return true;
                },
                () =>
                {
                    if (Find<Label>("BTDialog", "lblDevName").Text != "Stand-in phone") return false;
                    Assert.Equal(Address, Find<Label>("BTDialog", "lblBTAddress").Text);
                    Assert.Equal("1.2", Find<Label>("BTDialog", "lblMidVersion").Text);
                    Assert.Equal("MIDP-2.0", Find<Label>("BTDialog", "lblMIDPVersion").Text);
                    Assert.Equal("176x208", Find<Label>("BTDialog", "lblScreenSize").Text);
                    Assert.Equal("Client Online", Find<Label>("BTDialog", "lblStatus").Text);
                    host.Phone.DisconnectClient();
                    return true;
                },
                () => Find<Label>("BTDialog", "lblStatus").Text == "Client Offline" && Click("BTDialog", "btnCancel"));

            ConnectPhone();
            Assert.Equal(new[] { "Media Player", "Media Player menu" }, host.Phone.GetProfileList());
            Assert.Equal(new[] { "Play/Pause", "Stop", "Next Track", "Last Track", "Volume up", "Volume down", "Mute" }, host.Phone.GetProfile("Media Player menu"));
            using (Image skin = Image.FromStream(new MemoryStream(host.Phone.GetProfileImage("Media Player"))))
                Assert.Equal(new Size(128, 128), skin.Size);
            Assert.Empty(host.Phone.GetProfileImage("Media Player menu"));
            host.Phone.Send(Phone.KeyCommand, "Media Player menu", 53);

            PluginEvent pluginEvent = host.NextEvent();
            Assert.Equal(Address + "000000", pluginEvent.EventString);
            Assert.Equal("Mobile Bluetooth", pluginEvent.PluginName);
        }

        [Fact]
        public void EachKeyKeepsItsCommandStringThroughEditsAndRestarts()
        {
            PluginManager manager = host.Start(host.PcPort);
            ConnectPhone();
            host.Phone.Send(Phone.KeyCommand, "Media Player menu", 53);
            host.Phone.Send(Phone.MenuCommand, "Media Player menu", 2);
            host.Phone.Send(Phone.KeyCommand, "No such profile", 53);
            host.Phone.Send(Phone.KeyCommand, "Media Player menu", 53);

            Assert.Equal(Address + "000000", host.NextEvent().EventString);
            Assert.Equal(Address + "000001", host.NextEvent().EventString);
            Assert.Equal(Address + "000000", host.NextEvent().EventString);

            WithDialog(manager,
                () =>
                {
                    Find<ListBox>("BTDialog", "listBoxProfiles").SelectedItem = "Media Player menu";
                    return Click("BTDialog", "btnEdit");
                },
                () =>
                {
                    if (!IsOpen("ProfileDialog")) return false;
                    Find<TextBox>("ProfileDialog", "txtMenuItems").Lines = new[] { "Play", "Pause" };
                    return Click("ProfileDialog", "btnOK");
                },
                () => !IsOpen("ProfileDialog") && Click("BTDialog", "btnOK"));
            host.Phone.Send(Phone.KeyCommand, "Media Player menu", 53);
            Assert.Equal(Address + "000000", host.NextEvent().EventString);

            host.Stop();
            host.Start(host.PcPort);
            ConnectPhone();
            host.Phone.Send(Phone.KeyCommand, "Media Player menu", 53);
            host.Phone.Send(Phone.KeyCommand, "Media Player menu", 54);

            Assert.Equal(Address + "000000", host.NextEvent().EventString);
            Assert.Equal(Address + "000002", host.NextEvent().EventString);
        }
    }
}
