using System;
using System.Linq;
using ConsoleSimulator;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>The log-in on a built-in console (after the first run, the pre-login pages' Log In signs in with
    /// e-mail and password against the API stand-in), its console on USB (the simulator's board in Machine Info, the console system's version in App Info), then
    /// the lock PIN from the built-in's settings, then the board update offered in Maintenance, and the USB board update (the console's system app starts it):
    /// a file for another chip stops at the board's bootloader, the right one is programmed and the console comes back; then
    /// the hung board on USB: the error dialog.</summary>
    public class BuiltInTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public BuiltInTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void OnABuiltInTheRightPasswordOpensTheDashboardAndOnlyTheRightLockPinOpensItsChange()
        {
            const string key = "click ev_profile_lock_pin_keyboard_";
            using var board = new TreadmillBoard();
            var boardLog = new System.Collections.Concurrent.ConcurrentQueue<string>();
            board.Log = boardLog.Enqueue;
            board.Start(0);
            // board files: a header, then rows (array 0, row number, length, data, checksum); the board's rows are 128 bytes
            string BoardFile(string name, int rows, int size) => WriteFile(name, new[] { "04A611930000" }.Concat(Enumerable.Range(0x20, rows).Select(row =>
            {
                var body = new byte[] { 0, 0, (byte) row, 0, (byte) size }.Concat(Enumerable.Range(0, size).Select(i => (byte) (i * 7 + row))).ToArray();
                return ":" + Convert.ToHexString(body.Append((byte) -body.Sum(b => b)).ToArray());
            })));
            var otherChip = BoardFile("other-chip.cyacd", 2, 64);
            var firmware = BoardFile("board.cyacd", 4, 128);
            using var host = new HostSession(api.Url, "--built-in", "MTKArgon", "--usb-console", $"127.0.0.1:{board.Port}");
            host.Run(
                // the app starts its splash again once the USB access is granted: the welcome after it
                "waitfor: host: USB permission for", "waitfor: host: start Wolf.Android.Views.SplashScreen",
                "waitfor: WelcomeView is being resumed", "click next_button", "wait 3", "click skip_wifi_button", "wait 2",
                "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed",
                "text input_email owner@example.com", "click register_button", "waitfor: PreLoginPagerView is being resumed",
                "click registration_login_button", "wait 2", "text usernameEditText runner@example.com",
                "text loginEditText wrong-one", "click nextButton", "waitfor: LoginFenrevioViewModel user unable to login: WrongCredentials",
                "text loginEditText stride-4-miles", "click nextButton", "waitfor: DashboardView is being resumed", "wait 2", "ipc GetConsoleState", "wait 1");
            // with a newer board version on the server, Maintenance offers it and its update opens the console
            // system's update screen
            var board374677 = api.Store.Seed["brainboard_updates"].AsArray().Single(u => u["software_numbers"].AsArray().Any(n => (int)n == 374677));
            lock (api.Store.Gate)
                board374677["version"] = "4.1";
            host.Run("click dashboard_side_menu", "wait 1", "click nav_item_settings", "wait 2", "click cell_text=Maintenance",
                "waitfor: [Has Update: True], [server version: 4.1.374677]", "wait 1",
                "click calibrate_button", "waitfor: for: Wolf.Android.Views.Settings.Maintenance.CalibrateInclineDialogView", "wait 1", "click begin_btn",
                "waitfor: Called stop incline calibration monitoring", "wait 1", "screen", "click finish_btn", "wait 1",
                "click update_button", "waitfor: host: eru: update screen started", "back", "wait 1", "back", "wait 1");
            lock (api.Store.Gate)
                board374677["version"] = "1.1";
            host.Run(
                // the drawer's Bluetooth accessories (the heart-rate strap picker) turns the radio on (at once, with no
                // wait for it to go off) and scans; back closes it
                "click dashboard_side_menu", "wait 1", "click nav_item_bluetooth_accessories", "waitfor: [Trace:Ble] Scanning for", "back", "wait 1",
                // with no newer board on the server, Maintenance's Update Firmware (not clickable) opens nothing
                "click nav_item_settings", "wait 2", "click cell_text=Maintenance", "waitfor: [Has Update: False], [server version: 1.1.374677]",
                "wait 1", "click update_button", "wait 1", "back", "wait 1",
                // a PIN set twice (a mismatch first), then its change asks for it: a wrong one, then the right one
                "click cell_text=Equipment Info", "wait 2", "click EquipmentInfoView_appInfoItem", "wait 2", "screen", "back", "wait 1", "click EquipmentInfoView_uiInfoItem", "wait 2",
                "screen", "back", "wait 1", "back", "wait 1", "click cell_text=Lock PIN", "wait 2",
                key + "1", key + "2", key + "3", key + "4", "click ev_profile_lock_pin_button_confirm",
                key + "5", key + "6", key + "7", key + "8", "click ev_profile_lock_pin_button_confirm", "wait 1",
                key + "1", key + "2", key + "3", key + "4", "click ev_profile_lock_pin_button_confirm", "wait 2",
                "click fragment_clear_wod_delete_button", "wait 3", "click cell_text=Lock PIN", "wait 2", "click LockPinSettingsIem", "wait 2",
                "text password_edit_text 9999", "click confirm_button", "wait 3", "text password_edit_text 1234", "click confirm_button", "wait 2",
                $"ipc BeginUsbBrainBoardUpdate \"{otherChip}\"", "wait 8", "ipc GetBrainBoardUpdateStatus", "wait 1",
                $"ipc BeginUsbBrainBoardUpdate \"{firmware}\"", "waitfor: (BBUpdate) Creating and sending exit bootloader packet", "waitfor: [Trace:FitPro] Console Initialized",
                "ipc GetBrainBoardUpdateStatus", "wait 1");
            // on USB: once the app has started again on the board (its dashboard shown), the board hangs; five replies
            // lost within the adapter's decay are fatal, its restart dialog shows
            var exited = host.Output.LastIndexOf("(BBUpdate) Creating and sending exit bootloader packet", StringComparison.Ordinal);
            host.WaitFor("[Trace:Dashboard] OnViewShown done", exited);
            // (the lost replies are reported in either order)
            var hung = host.Output.Length;
            board.Input("fault");
            host.WaitFor("FatalityService.ReportFatalEvent from SubmitFatality: 5 console replies lost", hung);
            host.WaitFor("Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.RestartDialogView", hung);
            host.Run("screen");
            var output = host.End();

            var refused = output.IndexOf("LoginFenrevioViewModel user unable to login: WrongCredentials", StringComparison.Ordinal);
            Assert.True(refused > 0, "the wrong password was not refused");
            // the console's system app asks for the board's state: Idle (EruConsoleState 1)
            Assert.Contains("host: ipc answer {\"Id\":1,\"Name\":\"GetConsoleState\",\"Data\":\"1\"", output);
            // the board's calibration answers InProgress, then Done: the dialog shows it complete
            Assert.Contains("status_txt  FenrevioTextView  shown  \"Calibration complete.\"", output);
            Assert.Contains("host: toast Invalid email or password.", output);
            Assert.True(output.IndexOf("host: start Wolf.Android.Views.Dashboard.DashboardView", refused, StringComparison.Ordinal) > 0,
                "the right password did not open the dashboard");
            // the mismatch is refused, the PIN saved; the wrong PIN is tried as the account password and refused, the
            // right one closes the dialog and the new PIN's dialog opens
            var pinSet = output.IndexOf("Showing dialog Wolf.Core.ViewModels.Dialogs.InformationDialogViewModel", StringComparison.Ordinal);
            Assert.True(pinSet > 0, "the PIN was not saved");
            var wrongPin = output.IndexOf("\"password\":\"9999\",\"username\":\"runner\"", pinSet, StringComparison.Ordinal);
            Assert.True(wrongPin > 0, "the wrong PIN was not checked as the password");
            var closed = output.IndexOf("Requesting close of InputPasswordDialogViewModel", pinSet, StringComparison.Ordinal);
            Assert.True(closed > wrongPin, "the right PIN did not close the dialog");
            var picker = output.IndexOf("Showing dialog Wolf.Core.ViewModels.BluetoothDevicePicker.BluetoothDevicePickerViewModel", StringComparison.Ordinal);
            Assert.True(picker > 0 && output.IndexOf("[Trace:Ble] RequestEnableBluetooth called", picker, StringComparison.Ordinal) > 0,
                "the Bluetooth picker did not run to the radio");
            // the board on USB: access granted at the start, its serial and part number in Machine Info
            Assert.Contains("host: USB permission for /dev/bus/usb/001/001 (213C:0002): OK", output);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "host: eru: update screen started"));
            // the app's own version is the server's latest: no app update
            Assert.Contains("Console App version [Has Update: False], [server version: 1.0], [local version: 1.0]", output);
            // App Info (before Machine Info asks the system too) shows the version the console's system answers
            Assert.Matches("eru_version  SettingsItem  shown\n    si_content  FenrevioTextView  shown  \"1.0.47\"", output);
            var machine = output.IndexOf("activity Wolf.Android.Views.Settings.MachineInfoView", StringComparison.Ordinal);
            Assert.True(machine > 0 && output.IndexOf($"\"{TreadmillBoard.BrainboardSerial}\"", machine, StringComparison.Ordinal) > 0
                        && output.IndexOf($"\"{TreadmillBoard.PartNumber}\"", machine, StringComparison.Ordinal) > 0, "Machine Info does not show the board on USB");
            // and the device's built-in type (--built-in MTKArgon)
            Assert.True(output.IndexOf("shown  \"Argon - MTK\"", machine, StringComparison.Ordinal) > 0, "Machine Info does not show the built-in type");
            var on = output.IndexOf("[Trace:Ble] Enabling Bluetooth", picker, StringComparison.Ordinal);
            Assert.True(on > 0 && output.IndexOf("[Trace:Ble] Scanning for", on, StringComparison.Ordinal) > 0, "the radio turned on gave no scan");
            // the board's bootloader refuses the other chip's rows; the right file's four rows are programmed, the
            // bootloader exits and the console is back
            var failed = output.IndexOf("\\\"CurrentState\\\":\\\"FailedToUploadFirmware\\\"", StringComparison.Ordinal);
            Assert.True(failed > 0 && output.IndexOf("host: USB permission for /dev/bus/usb/001/002 (213C:0003): OK", StringComparison.Ordinal) > 0, "the other chip's file was not refused by the bootloader");
            var done = output.IndexOf("\\\"CurrentState\\\":\\\"UpdateComplete\\\",\\\"Progress\\\":1", failed, StringComparison.Ordinal);
            Assert.True(done > 0, "the update did not complete");
            Assert.Contains("bootloader exit: 4 rows programmed, console (USB 213C:0002)", boardLog);
            var exit = output.IndexOf("(BBUpdate) Creating and sending exit bootloader packet", failed, StringComparison.Ordinal);
            Assert.True(exit > 0 && output.IndexOf("[Trace:FitPro] Console Initialized", exit, StringComparison.Ordinal) > 0, "the console did not come back");
            // the bootloader's detach, the console's attach right after it: no USB loss is reported
            Assert.DoesNotContain("ReportFatalEvent from : Usb connection lost", output);
            // none before (the failed update left the board in its bootloader, which the console no longer polls)
            var lost = output.IndexOf("FatalityService.ReportFatalEvent from SubmitFatality: 5 console replies lost", StringComparison.Ordinal);
            Assert.True(lost > exit && output.IndexOf("Wolf.Android.Views.Dialogs.RestartDialogView shown", lost, StringComparison.Ordinal) > 0,
                "the hung board gave no error dialog");
            Assert.DoesNotContain("the app crashed", output);
        }

        /// <summary>With the flags' SmartAdjust treadmill: the account's SmartAdjust (on) shows in settings -> In-Workout
        /// right after the built-in's Log In, not only once the app is started again.</summary>
        [Fact]
        public void AfterTheBuiltInsLogInTheInWorkoutSettingsShowTheAccountsSmartAdjust()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var flags = WriteFile("flags.json", ["{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"SmartAdjustDevices\": \"treadmill\"}"]);
            lock (api.Store.Gate)
                api.Store.User("u1")["settings"]["smart_adjust"] = true;
            try
            {
                var output = HostRun.OutputWith(null, api.Url, ["--flags", flags, "--built-in", "MTKArgon", "--usb-console", $"127.0.0.1:{board.Port}"],
                    "waitfor: host: USB permission for", "waitfor: host: start Wolf.Android.Views.SplashScreen",
                    "waitfor: WelcomeView is being resumed", "click next_button", "wait 3", "click skip_wifi_button", "wait 2",
                    "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed",
                    "text input_email owner@example.com", "click register_button", "waitfor: PreLoginPagerView is being resumed",
                    "click registration_login_button", "wait 2", "text usernameEditText runner@example.com", "text loginEditText stride-4-miles",
                    "click nextButton", "waitfor: DashboardView is being resumed", "wait 3", "click dashboard_side_menu", "wait 2",
                    "click nav_item_settings", "wait 2", "click cell_text=In-Workout", "wait 3", "screen");
                Assert.Matches("main_settings_inworkout_smart_adjust  SwipableSettingsSwitchItem  shown\n(    .*\n)*? *switchCompat  SwitchCompat  shown  checked", output);
            }
            finally
            {
                lock (api.Store.Gate)
                    (api.Store.User("u1")["settings"] as System.Text.Json.Nodes.JsonObject)?.Remove("smart_adjust");
            }
        }

        static string WriteFile(string name, System.Collections.Generic.IEnumerable<string> lines)
        {
            var path = HostRun.NewDataFolder() + "-" + name;
            System.IO.File.WriteAllLines(path, lines);
            return path;
        }
    }
}
