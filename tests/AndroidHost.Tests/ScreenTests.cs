using System;
using System.IO;
using System.Text.RegularExpressions;
using ConsoleSimulator;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Screens opened where the app goes to them, run through the host against the API stand-in.</summary>
    public class ScreenTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public ScreenTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void TheSecretSettingsPickersListTheirChoices()
        {
            // ten quick taps on the landing screen's Activate open the secret settings
            using var host = new HostSession(api.Url);
            host.WaitFor("host: start Wolf.Android.OnboardingLandingView");
            host.Send("wait 2", "click active_member_activate_button 10", "wait 2", "screen");
            // its feature flag viewer lists each keyed flag by its key; a toggle's edit button flips it
            host.Send("click fFlagButton", "wait 3", "screen");
            var flags = host.Sync("flags");
            host.Send("click button_edit", "wait 2", "screen", "quit");
            var output = host.End();
            Assert.Contains("text_flag_name  FenrevioTextView  shown  \"leaderboard-data-upload\"", flags);
            Assert.DoesNotContain("flag_value  FenrevioEditTextView  shown  \"True\"", flags);
            Assert.Contains("flag_value  FenrevioEditTextView  shown  \"True\"", output);

            Assert.Contains("host: start Wolf.Android.Views.Settings.SecretSettings.Tablet.SecretSettingsTabletView", output);
            // the log upload's spinner shows only while Email Logs uploads
            Assert.Contains("EmailLogsProcessingIndicator  CircularLoadingView  hidden", output);
            // each picker's items come from its own adapter's item template
            Assert.Matches("SetEnvironment  SettingsPickerItem  shown\n(    .*\n)*      spinner_text  FenrevioTextView  shown  \"Prod\"", output);
            // the environment the app runs on (Custom, from --api) is listed once, and its address field shows
            Assert.Contains("selected \"Custom\"", output);
            Assert.DoesNotContain("spinner_text  FenrevioTextView  shown  \"CUSTOM\"", output);
            Assert.Contains("  TextView  TextInputLayout  shown", output);
            Assert.Matches("SetSpoofSubscriptionData  SettingsPickerItem  shown\n(    .*\n)*      spinner_text  FenrevioTextView  shown  \"Premium\"", output);
            Assert.Matches("HermesViewModels  SettingsPickerItem  shown\n(    .*\n)*      spinner_text  FenrevioTextView  shown  \"None\"", output);
            Assert.DoesNotContain("has no layout file", output);
            Assert.DoesNotContain("the app crashed", output);
        }

        [Fact]
        public void OnABuiltInTheBluetoothAccessoriesTroubleshootingOpensItsDialog()
        {
            // the drawer's Bluetooth accessories (a built-in's), then the picker's troubleshooting link
            var output = HostRun.OutputWith(null, api.Url, new[] { "--built-in", "MTKArgon" }, "waitfor: WelcomeView is being resumed", "click next_button", "wait 3",
                "click skip_wifi_button", "wait 2", "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed",
                "click skip_button", "waitfor: PreLoginPagerView is being resumed", "click registration_no_signin", "waitfor: DashboardView is being resumed", "wait 3",
                "click dashboard_side_menu", "wait 2", "click nav_item_bluetooth_accessories", "wait 3", "click troubleshooting_button", "wait 3", "screen", "quit");

            Assert.Contains("Setting dialog visibility to: True for: Wolf.Android.Views.BluetoothDevicePicker.BluetoothTroubleshootingView", output);
            Assert.DoesNotContain("the app crashed", output);
        }

        [Fact]
        public void OnABikeAVideoRunAsksToPairAgainOnceItsPairingWasCancelledAndItsPairScans()
        {
            // a video run asked of the dashboard's page with a bike connected: the pair filter (its video is a treadmill's)
            using var board = new TreadmillBoard(Pelrenia.FitPro1.DataObjects.Device.FitnessBike);
            board.Start(0);
            var start = "js {\"methodName\":\"RunBehavior\",\"key\":\"StartWorkout\",\"workoutId\":\"w-video-1\"}";
            using var host = new HostSession(api.Url);
            host.Run(HostRun.ToDashboard(board.Port, start, "waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Ble.BlePairFilterDialogView",
                "wait 5", "click CancelButtonLayout", "wait 2", start, "wait 3", "click PairDeviceConnectionButton", "wait 3", "screen", "quit"));
            var output = host.End();

            Assert.Equal(2, Regex.Matches(output, "Showing dialog Wolf.Core.ViewModels.Ble.BlePairFilterDialogViewModel").Count);
            // its Pair Equipment: the scan over it, whose found list can be closed
            Assert.DoesNotContain("enqueuing dialog Wolf.Core.ViewModels.Ble.BleScanningViewModel", output);
            Assert.Contains("CancelButtonLayout  ImageButton  shown", output);
            Assert.DoesNotContain("the app crashed", output);
        }

        [Fact]
        public void OnAClubsBuiltInTheAccountSelectionsDialogsOpen()
        {
            // a built-in on a club's console: a page's payment link leads to the club's account selection
            using var board = new TreadmillBoard { Club = true };
            board.Start(0);
            var output = HostRun.OutputWith(null, api.Url, new[] { "--built-in", "MTKArgon", "--usb-console", $"127.0.0.1:{board.Port}" },
                "waitfor: host: USB permission for", "waitfor: WelcomeView is being resumed", "click next_button", "wait 3", "click skip_wifi_button", "wait 2",
                "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed",
                "click skip_button", "waitfor: PreLoginPagerView is being resumed", "click registration_no_signin", "waitfor: DashboardView is being resumed", "wait 3",
                "js {\"methodName\":\"RunBehavior\",\"key\":\"NavigateToPayment\"}", "waitfor: ClubUnitAccountSelectionView is being resumed", "wait 2",
                "click login_button", "wait 2", "text user_name nobody", "text password x", "click login_button", "wait 3",
                "click forget_password", "wait 2", "screen", "click dialog_view_close_button", "wait 2",
                "click create_account", "wait 2", "click requestAvailableCheckbox", "text email_address_edittext runner@example.com",
                "click edit_renewal_form_apply_button", "wait 3", "text email_address_edittext newguest@example.com", "click edit_renewal_form_apply_button", "wait 3",
                "screen", "quit");

            // MY ACCOUNT's sign-in, refused for a wrong password
            Assert.Contains("Setting dialog visibility to: True for: Wolf.Android.Views.Prelogin.ClubUnitLoginDialogView", output);
            Assert.Contains("ClubUnitLoginDialogViewModel user unable to login : WrongCredentials", output);
            // its forgotten password
            Assert.Contains("emailProcessingTagline  AppCompatTextView  shown  \"Enter your email to reset your password.\"", output);
            // the sign-up's request, sent with idle logout off
            Assert.Contains("Setting dialog visibility to: True for: Wolf.Android.Views.Prelogin.ClubRequestInformationDialogView", output);
            Assert.Contains("Idle logout off", output);
            // a new e-mail is signed up
            Assert.Contains("successTitle  AppCompatTextView  shown  \"YOU'RE SIGNED UP!\"", output);
            Assert.DoesNotContain("the app crashed", output);
        }

        [Fact]
        public void OnAClubsBuiltInThePauseScreensHeadphonesOpenThePickerAndItsTroubleshooting()
        {
            // a built-in on a club's console (the board on its USB), a guest's manual workout paused: its HEADPHONES
            using var board = new TreadmillBoard { Club = true };
            var boardLog = new System.Collections.Concurrent.ConcurrentQueue<string>();
            board.Log = boardLog.Enqueue;
            board.Start(0);
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"EmbeddedBluetoothHeadphoneFeature\": true}");
            try
            {
                var output = HostRun.OutputWith(null, api.Url, new[] { "--flags", flags, "--built-in", "MTKArgon", "--usb-console", $"127.0.0.1:{board.Port}" },
                    "waitfor: host: USB permission for", "waitfor: WelcomeView is being resumed", "click next_button", "wait 3", "click skip_wifi_button", "wait 2",
                    "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed",
                    "click skip_button", "waitfor: PreLoginPagerView is being resumed", "click registration_no_signin", "waitfor: DashboardView is being resumed", "wait 3",
                    "click manualWorkoutTextview", "waitfor: InWorkoutView is being resumed", "wait 5", "screen",
                    "text weightUnitOfMeasurePicker kg", "text weightAmountPicker 80", "click guestWeightLogModalKgsButton", "wait 3", "click button_warmup_skip", "wait 5", "click pauseOverlay",
                    "click head_phone_btn_club_no_connect", "wait 2", "click troubleshooting_button", "wait 2", "screen", "click backButton", "wait 2", "quit");

                // the guest's start asks for a weight in the warm-up page; the one picked goes to the console
                Assert.Contains("guestWeightLogModalKgsButton  Button  shown  \"CONTINUE\"", output);
                Assert.Contains("weightUnitOfMeasurePicker  NumberPicker  shown  \"lbs\"", output);
                Assert.Contains("app set Weight 80 -> 80", boardLog);
                Assert.Contains("Setting dialog visibility to: True for: Wolf.Android.Views.InWorkout.InWorkoutHeadphoneTroubleshootingView", output);
                Assert.Contains("title  TextView  shown  \"Headphones Troubleshooting\"", output);
                // its back: the picker again
                Assert.Equal(2, Regex.Matches(output, "Showing dialog Wolf.Core.ViewModels.InWorkout.InWorkoutHeadphonePickerViewModel").Count);
                // the first picker turns the radio, off, on at once (no wait for an Off broadcast that never comes) and scans
                var enabling = output.IndexOf("Enabling Bluetooth", StringComparison.Ordinal);
                var again = output.LastIndexOf("Showing dialog Wolf.Core.ViewModels.InWorkout.InWorkoutHeadphonePickerViewModel", StringComparison.Ordinal);
                Assert.InRange(enabling, 0, again);
                Assert.Contains("HeadphonePickerViewModel starting scan", output.Substring(enabling, again - enabling));
                Assert.DoesNotContain("Exception cycling BLE radio", output);
                Assert.DoesNotContain("the app crashed", output);
            }
            finally
            {
                File.Delete(flags);
            }
        }

        [Fact]
        public void OnAClubsBuiltInTheMaxPauseTimePickedIsTheConsolesPauseTimeout()
        {
            // a built-in on a club's console: Equipment Settings' Max Workout Pause Time set to 2 min; the app started again
            // (as each day), a manual workout
            using var board = new TreadmillBoard { Club = true };
            var boardLog = new System.Collections.Concurrent.ConcurrentQueue<string>();
            board.Log = boardLog.Enqueue;
            board.Start(0);
            var data = HostRun.NewDataFolder();
            var options = new[] { "--built-in", "MTKArgon", "--usb-console", $"127.0.0.1:{board.Port}" };
            try
            {
                HostRun.OutputWith(data, api.Url, options,
                    "waitfor: host: USB permission for", "waitfor: WelcomeView is being resumed", "click next_button", "wait 3", "click skip_wifi_button", "wait 2",
                    "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed",
                    "click skip_button", "waitfor: PreLoginPagerView is being resumed", "click registration_no_signin", "waitfor: DashboardView is being resumed", "wait 3",
                    "click dashboard_side_menu", "wait 2", "click nav_item_settings", "wait 3", "click cell_text=Equipment Settings", "wait 3",
                    "click settings_equipment_max_workout_pause_time_item/spinner_text=2 min", "wait 1", "quit");
                HostRun.OutputWith(data, api.Url, options,
                    "waitfor: host: USB permission for", "waitfor: PreLoginPagerView is being resumed", "click registration_no_signin",
                    "waitfor: DashboardView is being resumed", "wait 3", "click manualWorkoutTextview", "waitfor: InWorkoutView is being resumed", "wait 5", "quit");
            }
            finally
            {
                Directory.Delete(data, true);
            }

            Assert.Contains("app set PauseTimeout 120 -> 120", boardLog);
        }
    }
}
