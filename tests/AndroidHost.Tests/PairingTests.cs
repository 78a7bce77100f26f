using System.IO;
using System.Linq;
using ConsoleSimulator;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Through the host: a new user signs in, finishes the profile and pairs the virtual console (the
    /// console simulator) the app's way, through the secret settings' mock devices and the address prompt.</summary>
    public class PairingTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public PairingTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void AWrongAddressIsRefusedThenTheSimulatorConnectsTheDashboardOpensAndEquipmentInfoShowsIt()
        {
            using var board = new TreadmillBoard();
            board.Start(0);

            var data = HostRun.NewDataFolder();
            var output = HostRun.OutputIn(data, api.Url, [.. HostRun.ToConsolePrompt, "text inputLayout 127.0.0.1:notaport", "click confirmBtn", "wait 1", "screen", "click ok_btn", "wait 1",
                                 "click ble_device_name_text_view=Virtual Console", "waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.PromptForInputDialogView",
                                 $"text inputLayout 127.0.0.1:{board.Port}", "click confirmBtn", "waitfor: [Trace:Dashboard] OnViewShown done", "screen",
                                 // settings -> equipment info -> machine info, from the drawer
                                 "click ok_btn", "click dashboard_side_menu", "click nav_item_settings", "click cell_text=Equipment Info",
                                 "click EquipmentInfoView_uiInfoItem", "screen", "ipc GetConsoleInfo", "wait 1", "quit"]);
            // The app started again: the saved machine's scan does not find the virtual console; the scan's list (mock
            // devices still on) lists it, and its address prompt offers the last address.
            var again = HostRun.OutputIn(data, api.Url, "waitfor: OnboardingPersonalizationView is being resumed", "ipc GetConsoleInfo", "wait 1", "js {\"methodName\":\"OnboardingCompleted\"}",
                                         "waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Ble.BleFoundView", "click ble_device_name_text_view=Virtual Console",
                                         "waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.PromptForInputDialogView", "click confirmBtn",
                                         "waitfor: [Trace:Dashboard] OnViewShown done", "quit");
            Directory.Delete(data, true);

            // The secret settings (ten quick taps on Activate) turn the mock devices on; the scan lists the virtual console.
            Assert.Contains("host: start Wolf.Android.Views.Settings.SecretSettings.Tablet.SecretSettingsTabletView", output);
            Assert.Contains("ble_device_name_text_view  FenrevioTextView  shown  \"Virtual Console\"", output);
            // A wrong address: the app's error, and no connection.
            Assert.Contains("title_view  FenrevioTextView  shown  \"Virtual Console Error\"", output);
            Assert.Contains("description_view  FenrevioTextView  shown  \"Invalid port number\"", output);
            // The simulator's address: connected, initialised, then the dashboard.
            Assert.Contains("Successfully connected to and initialized device Virtual Console", output);
            Assert.Contains("host: start Wolf.Android.Views.Dashboard.DashboardView", output);
            Assert.Contains("activity Wolf.Android.Views.Dashboard.DashboardView", output);
            // Equipment info: the simulator's model, firmware and limits.
            Assert.Contains("activity Wolf.Android.Views.Settings.MachineInfoView", output);
            foreach (var (id, value) in new[] { ("machineType", "Treadmill"), ("partNumber", TreadmillBoard.PartNumber.ToString()),
                                                ("brainboardSerialNumber", TreadmillBoard.BrainboardSerial), ("maxKph", "20"),
                                                ("maxIncline", "15"), ("minIncline", "-3"), ("version", $"{TreadmillBoard.MasterLibraryVersion}.12") })
                Assert.Contains($"  {id}  SettingsSimpleTwoTextsItem  shown\n    setting_content_text_view  FenrevioTextView  shown  \"{value}\"", output);
            Assert.DoesNotContain("the app crashed", output);
            // The console's system app asks for the console's info: the simulator's, and, started again with no
            // console yet, the same from the saved copy.
            var info = output.Split('\n').Single(line => line.StartsWith("host: ipc answer"));
            Assert.Contains($"\\\"PartNumber\\\":{TreadmillBoard.PartNumber}", info);
            Assert.Contains(info, again);
            Assert.Contains("Successfully connected to and initialized device Virtual Console", again);
            Assert.Contains("host: start Wolf.Android.Views.Dashboard.DashboardView", again);
        }
    }
}
