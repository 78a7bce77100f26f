using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Accounts, membership and settings run through the host against the API stand-in, the app started
    /// again on the same device where a test needs it.</summary>
    public class AccountTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public AccountTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void AFreeAccountIsHeldAtTheWallAndAPurchaseStaysUnpaid()
        {
            var data = HostRun.NewDataFolder();
            try
            {
                HostRun.OutputIn(data, api.Url, "waitfor: OnboardingLandingView is being resumed", "click active_member_login_button", "waitfor: OnboardingLoginView is being resumed",
                        "signin cyclist@example.com pedal-hard", "waitfor: OnboardingPersonalizationView is being resumed", "quit");
                var output = HostRun.OutputIn(data, api.Url, "waitfor: OnboardingWallView is being resumed", "screen", "js {\"methodName\":\"handleCallToAction\"}",
                                     "waitfor: OnboardingPaymentView is being resumed",
                                     "js {\"methodName\":\"MakePayment\",\"membershipSku\":\"wolf_monthly\",\"paymentType\":\"monthly\",\"kitOrItemId\":\"1\"}",
                                     "wait 3", "screen", "quit");

                Assert.Contains("activity Wolf.Android.Views.Onboarding.OnboardingWallView", output);
                Assert.Contains("host: start Wolf.Android.Views.Onboarding.OnboardingPaymentView", output);
                // The billing stand-in sells nothing: the plan page stays, nothing behind the wall opens.
                var afterPurchase = output.Substring(output.LastIndexOf("IAP> started", StringComparison.Ordinal));
                Assert.Contains("activity Wolf.Android.Views.Onboarding.OnboardingPaymentView", afterPurchase);
                Assert.DoesNotContain("host: start", afterPurchase);
                Assert.DoesNotContain("the app crashed", output);
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void TheDrawerShowsTheUserAndSigningOutGoesBackToOnboarding()
        {
            // what the profile page saves for this user: the launch rules then pass it on to the dashboard
            lock (api.Store.Gate)
                api.Store.User("u1")["birthday"] = "1990-05-01";
            var data = HostRun.NewDataFolder();
            try
            {
                HostRun.OutputIn(data, api.Url, "waitfor: OnboardingLandingView is being resumed", "click active_member_login_button", "waitfor: OnboardingLoginView is being resumed",
                        "signin runner@example.com stride-4-miles", "waitfor: OnboardingPersonalizationView is being resumed", "js {\"methodName\":\"OnboardingCompleted\"}",
                        "waitfor: Showing dialog Wolf.Core.ViewModels.Ble.BleScanningViewModel", "quit");
                var output = HostRun.OutputIn(data, api.Url, "waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.SimpleConfirmation.SimpleConfirmationDialogView", "click cancel_btn", "wait 1", "click dashboard_side_menu",
                                     "wait 2", "screen", "click nav_item_login_logout", "wait 2", "click cancel_btn", "wait 2", "screen", "click dashboard_side_menu", "wait 2",
                                     "click nav_item_login_logout", "wait 2", "click ok_btn", "waitfor: OnboardingWallView is being resumed", "screen", "quit");

                Assert.Contains("host: start Wolf.Android.Views.Dashboard.DashboardView", output);
                Assert.Contains("fragment Wolf.Android.Views.NavigationDrawer.NavigationDrawerView shown", output);
                Assert.Contains("nav_content_user_profile_name  FenrevioTextView  shown  \"Rita Runner\"", output);
                // Log Out closes the drawer before it asks: cancelled, the dashboard shows no drawer
                var logOut = output.IndexOf("Showed SimpleConfirmationDialog: Log Out", StringComparison.Ordinal);
                var cancelled = output.Substring(logOut, output.IndexOf("Showed SimpleConfirmationDialog: Log Out", logOut + 1, StringComparison.Ordinal) - logOut);
                Assert.Contains("activity Wolf.Android.Views.Dashboard.DashboardView", cancelled);
                Assert.DoesNotContain("NavigationDrawerView shown", cancelled);
                // signed out: the onboarding's wall, with no user
                var afterSignOut = output.Substring(output.LastIndexOf("Attempting to remove user from authenticated users list", StringComparison.Ordinal));
                Assert.Contains("activity Wolf.Android.Views.Onboarding.OnboardingWallView", afterSignOut);
                Assert.DoesNotContain("the app crashed", output);
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        /// <summary>A lock PIN typed on the Lock PIN settings' keyboard and confirmed.</summary>
        static string[] Pin(string pin) => [.. pin.Select(d => "click ev_profile_lock_pin_keyboard_" + d), "click ev_profile_lock_pin_button_confirm", "wait 1"];

        [Fact]
        public void AUnitsChangeInTheSettingsIsKeptOverARestart()
        {
            lock (api.Store.Gate)
                api.Store.User("u1")["birthday"] = "1990-05-01";
            var data = HostRun.NewDataFolder();
            var toEquipmentInfo = new[] { "waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.SimpleConfirmation.SimpleConfirmationDialogView",
                                          "click cancel_btn", "wait 1", "click dashboard_side_menu", "wait 2",
                                          "click nav_item_settings", "wait 2", "click cell_text=Equipment Info", "wait 2" };
            try
            {
                HostRun.OutputIn(data, api.Url, "waitfor: OnboardingLandingView is being resumed", "click active_member_login_button", "waitfor: OnboardingLoginView is being resumed",
                        "signin runner@example.com stride-4-miles", "waitfor: OnboardingPersonalizationView is being resumed", "js {\"methodName\":\"OnboardingCompleted\"}",
                        "waitfor: Showing dialog Wolf.Core.ViewModels.Ble.BleScanningViewModel", "quit");
                // the flag server turns on the colour scheme, which the drawer's Appearance needs, and the languages
                string[] flags = ["--flags", Path.Combine(data, "theme-flags.json")];
                File.WriteAllText(flags[1], "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"WolfColorSchemeFeature\": true, " +
                                            "\"UseLocalizedStrings\": true, \"SupportedLanguages\": \"de,es\"}");
                // the dashboard's page then asks for the user's units
                // and a gender picked in My Profile is saved when it closes, and shown again
                var changed = HostRun.OutputWith(data, api.Url, flags, [.. toEquipmentInfo, "screen", "click EquipmentInfoView_unitsOfMeasurementItem", "wait 3", "screen",
                                                               "back", "wait 2", "click cell_text=My Profile", "wait 4", "click gender_settings_item_with_action", "wait 1",
                                                               "click text1=Female", "wait 1", "back", "wait 3", "click cell_text=My Profile", "wait 4", "screen",
                                                               // the membership's Manage Membership, on a device with no browser
                                                               "click membership", "wait 2", "click membershipButton", "wait 2", "back", "wait 2",
                                                               "back", "wait 2", "click cell_text=In-Workout", "wait 3", "click main_settings_inworkout_street_view", "wait 1",
                                                               "back", "wait 2", "back", "wait 2",
                                                               // the dark theme picked in Appearance: the app restarts its screens in it
                                                               "click dashboard_side_menu", "wait 2", "click nav_item_appearance", "wait 3", "click appearanceDarkTheme", "wait 2",
                                                               "click ok_btn", "waitfor: host: start Wolf.Android.Views.LaunchScreen.LaunchScreenView", toEquipmentInfo[0], "click cancel_btn", "wait 1",
                                                               "js {\"methodName\":\"GetData\",\"keys\":\"userinfo://is-metric,userinfo://unit-preference\"}", "wait 2",
                                                               // a lock PIN set, then changed: a wrong password first, then the right one
                                                               "click dashboard_side_menu", "wait 2", "click nav_item_settings", "wait 2", "click cell_text=Lock PIN", "wait 2",
                                                               .. Pin("1234"), .. Pin("1234"), "wait 2", "screen", "click fragment_clear_wod_delete_button", "wait 3",
                                                               "click cell_text=Lock PIN", "wait 2", "click LockPinSettingsIem", "wait 2",
                                                               // the password prompt's Forgot Password, an unknown e-mail, then the user's
                                                               "click buttonForgotPassword", "wait 2", "text editemail nobody@example.com", "click reset_button", "wait 3",
                                                               "screen", "click ok_btn", "wait 2", "text editemail runner@example.com", "click reset_button", "wait 4",
                                                               "screen", "click close_type_face_button", "wait 2", "click LockPinSettingsIem", "wait 2", "text password_edit_text 9999",
                                                               "click confirm_button", "wait 3", "text password_edit_text stride-4-miles", "click confirm_button", "wait 3",
                                                               .. Pin("5678"), .. Pin("5678"), "wait 3", "screen",
                                                               // a language picked last, kept over the restart
                                                               // (the saved PIN's message closed, the app opens the dashboard, settings and Lock PIN again)
                                                               "back", "waitfor: [Trace:Dashboard] OnViewShown done", "back", "wait 2", "click cell_text=Languages", "wait 3", "click textViewLanguage=Deutsch",
                                                               "waitfor: [Trace:Dashboard] OnViewShown done", "wait 3", "quit"]);
                lock (api.Store.Gate)
                {
                    Assert.Equal("standard", (string)api.Store.User("u1")["settings"]["unit_system"]);
                    Assert.Equal("female", (string)api.Store.User("u1")["gender"]);
                }
                Assert.Contains("si_action_text  FenrevioTextView  shown  \"Female\"", changed);
                // its avatar shows the default icon until the user is read, then the user's
                Assert.DoesNotContain("Could not show the avatar", changed);
                Assert.Contains("No browser to open https://www.fitness-maker.example/membership", changed);
                // the tablet's profile holds none of the phone's rows (they showed empty: its code gives them no text)
                Assert.DoesNotContain("save_bio  SettingsItem", changed);
                // a settings screen's toolbar shows its title and its back button (our layouts set no items before)
                Assert.Matches("toolbarBackButton  ImageView  shown  image drawable/back_to_x\n(    .*\n)*?    toolbarTitleText  TextSwitcher  shown  \"Equipment Info\"", changed);
                // the page's own SetUnits goes back to metric
                var again = HostRun.OutputWith(data, api.Url, flags, [.. toEquipmentInfo, "click EquipmentInfoView_appInfoItem", "wait 2", "screen", "back", "wait 2",
                                                             "screen", "back", "wait 2", "click cell_text=In-Workout", "wait 3", "screen",
                                                             "back", "wait 2", "back", "wait 2", "click dashboard_side_menu", "wait 2", "click nav_item_appearance", "wait 3",
                                                             "screen", "back", "wait 2",
                                                             "js {\"methodName\":\"RunBehavior\",\"key\":\"SetUnits\",\"is-metric\":\"true\"}", "wait 3",
                                                             "click dashboard_side_menu", "wait 2", "click nav_item_settings", "wait 2", "click cell_text=Lock PIN", "wait 2",
                                                             "click ShowPin", "wait 2", "text password_edit_text stride-4-miles", "click confirm_button", "wait 3", "screen",
                                                             "click LockPinSettingsIem", "wait 2", "text password_edit_text stride-4-miles", "click confirm_button", "wait 3", "quit"]);

                Assert.Contains("Language changed to German", changed);
                Assert.Contains("[Trace:ChangeLanguageService] Restoring saved language setting", again);
                Assert.Contains("si_content  FenrevioTextView  shown  \"Metric (KPH)\"", changed);
                Assert.Contains("si_content  FenrevioTextView  shown  \"Standard (MPH)\"", changed);
                Assert.Contains("DataAvailable Called with $[\"userinfo://is-metric\":\"false\"", changed);
                Assert.Contains("\"userinfo://unit-preference\":\"standard\"", changed);
                // the wrong password is refused; the right one then opens the PIN change (it closed the dialog and nothing
                // opened), and each sign-in's progress dialog closes (one shown after its signal stayed open)
                var wrong = changed.IndexOf("\"password\":\"9999\"", StringComparison.Ordinal);
                Assert.True(changed.IndexOf("Your lock PIN is now active.", StringComparison.Ordinal) is > 0 and var active && active < wrong);
                Assert.True(changed.IndexOf("Showing dialog Wolf.Core.ViewModels.Dialogs.LockPinDialogViewModel", wrong, StringComparison.Ordinal) > 0, "the right password did not open the PIN change");
                Assert.Contains("\"Your new lock PIN has been saved.\"", changed);
                Assert.Equal(Regex.Matches(changed, "Showing dialog Wolf.Core.ViewModels.Dialogs.Progress.ProgressDialogViewModel").Count,
                             Regex.Matches(changed, "Requesting close of ProgressDialogViewModel").Count);
                // the unknown e-mail's message shows over the dialog kept open (it waited behind it), and each reset's progress
                // dialog shows and closes (the one shown after its signal stayed open and held the next); the reset mail is sent
                var forgot = changed[changed.IndexOf("Showing dialog Wolf.Core.Source.ViewModels.Dialogs.ForgotPasswordDialogViewModel", StringComparison.Ordinal)..
                                     changed.IndexOf("Showing dialog Wolf.Core.ViewModels.Dialogs.PasswordResetDialogViewModel", StringComparison.Ordinal)];
                Assert.Matches("fragment Wolf.Android.Views.Dialogs.ForgotPasswordDialogView shown.*\n.*SimpleConfirmationDialogView shown(.*\n)*.*\"Unable to validate your email.\"", forgot);
                Assert.Equal(2, Regex.Matches(forgot, "Showing dialog Wolf.Core.ViewModels.Dialogs.Progress.ProgressDialogViewModel").Count);
                Assert.Equal(2, Regex.Matches(forgot, "Requesting close of ProgressDialogViewModel").Count);
                Assert.Contains("We sent a password reset email to runner@example.com.", changed);
                // the app started again shows the units chosen, from its own settings and the user's
                Assert.Contains("activity Wolf.Android.Views.Settings.EquipmentInfoView", again);
                // its App Info shows no row for the console's system app, which only a built-in has
                Assert.Contains("eru_version  SettingsItem  hidden", again);
                Assert.Contains("si_content  FenrevioTextView  shown  \"Standard (MPH)\"", again);
                Assert.DoesNotContain("Metric (KPH)", again);
                // the map view turned off in the in-workout settings stays off (opening them again turned it back on)
                Assert.Matches("main_settings_inworkout_street_view  SwipableSettingsSwitchItem  shown\n(    .*\n)*?    switchCompat  SwitchCompat  shown  unchecked", again);
                Assert.DoesNotContain("Select at least two views", again);
                // the dark theme is kept (the drawer had no Appearance: its flag had no key)
                Assert.Matches("appearanceDarkTheme  SettingsSwitchItem  shown\n(    .*\n)*?    switchCompat  SwitchCompat  shown  checked", again);
                // the new PIN is kept: the right password at the first try shows it, and opens the PIN change
                Assert.Contains("LockPinText1  TextView  shown  \"5\"", again);
                Assert.Contains("LockPinText4  TextView  shown  \"8\"", again);
                Assert.Contains("Showing dialog Wolf.Core.ViewModels.Dialogs.LockPinDialogViewModel", again);
                lock (api.Store.Gate)
                    Assert.Equal("metric", (string)api.Store.User("u1")["settings"]["unit_system"]);
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void TheDrawersLockScreenRefusesAWrongPinAndTheRightOneOpensIt()
        {
            using var board = new ConsoleSimulator.TreadmillBoard();
            board.Start(0);
            // the flag server turns on the lock PIN, which a treadmill connected needs too, and the workout captions
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"LockPinEnabled\": true, " +
                              "\"SmartAdjustDevices\": \"treadmill\", \"ActivePulseDevices\": \"treadmill\", \"ClosedCaptioningEnabled\": true, " +
                              "\"ClosedCaptioningLanguages\": [{\"Name\": \"English\", \"LanguageCode\": \"eng\"}]}");
            try
            {
                using var host = new HostSession(api.Url, "--flags", flags);
                host.Run(HostRun.ToDashboard(board.Port));
                // the PIN set in the settings, then the drawer's lock: a wrong PIN, then the right one
                host.Run(["wait 2", "click dashboard_side_menu", "wait 2", "click nav_item_settings", "wait 2", "click cell_text=Lock PIN", "wait 2", .. Pin("1234"), .. Pin("1234"), "wait 2",
                          "click fragment_clear_wod_delete_button", "wait 3", "back", "waitfor: DashboardView is being resumed", "wait 2", "click dashboard_side_menu", "wait 2",
                          "click nav_item_lock_screen", "wait 3", "click btnNumber9", "click btnNumber9", "click btnNumber9", "click btnNumber9", "wait 2", "screen"]);
                var wrong = host.Sync("wrong");
                host.Run("click btnNumber1", "click btnNumber2", "click btnNumber3", "click btnNumber4", "wait 3", "screen");
                var right = host.Sync("right");

                Assert.Contains("fragment Wolf.Android.Views.Dialogs.LockScreenDialogView shown", wrong);
                Assert.Contains("pinNumber1Red  TextView  shown", wrong);
                Assert.Contains("tvSubTitle  FenrevioTextView  shown", wrong);
                Assert.DoesNotContain("Screen Unlocked!", wrong);
                // the right PIN unlocks and closes the lock: the dashboard again
                Assert.Contains("Screen Unlocked!", right);
                Assert.Contains("activity Wolf.Android.Views.Dashboard.DashboardView", right);
                Assert.DoesNotContain("LockScreenDialogView shown", right);

                // the flags' treadmills show settings -> In-Workout's My HR Zones; a resting HR picked is saved, a max HR
                // under it refused, one over it saved, and both shown again when the zones reopen
                host.Run("wait 2", "click dashboard_side_menu", "wait 2", "click nav_item_settings", "wait 2", "click cell_text=In-Workout", "wait 3", "screen",
                         "click main_settings_inworkout_heartrate_zone", "wait 4", "click valueTextViewDescriptionResting", "wait 4",
                         "click rest_hr/si_action_picker", "wait 1", "text custom 110", "click button1", "wait 3", "back", "wait 3",
                         "click valueTextViewDescriptionMax", "wait 4", "click max_hr_setting_horizontal_item/si_action_picker", "wait 1",
                         "text custom 100", "click button1", "wait 3", "screen");
                var refused = host.Sync("refused");
                host.Run("click ok_btn", "wait 2", "click max_hr_setting_horizontal_item/si_action_picker", "wait 1", "text custom 190",
                         "click button1", "wait 3", "back", "wait 3", "back", "wait 3", "click main_settings_inworkout_heartrate_zone", "wait 4", "screen");
                var zones = host.Sync("zones");
                Assert.Contains("title_view  FenrevioTextView  shown  \"Invalid Max Heart Rate\"", refused);
                // the captions' language picker, its languages from the flag
                Assert.Matches("main_settings_inworkout_caption_language_view  SettingsPickerItem  shown\n(    .*\n)*? *item_spinner  MvxSpinner  shown  selected \"English\"", refused);
                lock (api.Store.Gate)
                {
                    Assert.Equal(110, (int)api.Store.User("u1")["heart_rate"]["resting_heart_rate"]);
                    Assert.Equal(190, (int)api.Store.User("u1")["heart_rate"]["max_heart_rate"]);
                }
                Assert.Matches("valueTextViewDescriptionMax  SettingsItem  shown\n *si_content  FenrevioTextView  shown  \"190 BPM\"", zones);
                Assert.Matches("valueTextViewDescriptionResting  SettingsItem  shown\n *si_content  FenrevioTextView  shown  \"110 BPM\"", zones);
                Assert.DoesNotContain("the app crashed", host.Output);
            }
            finally
            {
                File.Delete(flags);
            }
        }

        [Fact]
        public void OnABuiltInTheCoachSwitchesToTheWalkerWhoSignsInFromTheAccountSelectionAndBack()
        {
            using var board = new ConsoleSimulator.TreadmillBoard();
            board.Start(0);
            // the flag server turns on the screens behind flags: the drawer's shop and what's new, the toolbar's trophy
            // case and live classes, connected apps and Strava
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, $"{{\"WolfDashboardWebviewUrl\": \"{api.Url}dashboard\", \"WolfAthenaeumWebViewUrl\": \"{api.Url}library\", \"LiveScheduleWebViewUrl\": " +
                                     $"\"{api.Url}web/live\", \"ShowShopSectionInNavigationDrawer\": true, \"ChallengesButtonEnabled\": true, \"TrophyCaseEnabled\": true, " +
                                     "\"LiveWorkoutTablet\": true, \"ConnectedAppsFeature\": true, \"ConnectedAppsStrava\": true, \"FeatureAnnouncementsEnabled\": true}");
            using var host = new HostSession(api.Url, "--flags", flags, "--built-in", "MTKArgon", "--usb-console", $"127.0.0.1:{board.Port}");
            host.Run("waitfor: host: USB permission for", "waitfor: WelcomeView is being resumed", "click next_button", "wait 3", "click skip_wifi_button", "wait 2",
                     "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed",
                     "text input_email owner@example.com", "click register_button", "waitfor: PreLoginPagerView is being resumed",
                     "click registration_login_button", "wait 2", "text usernameEditText coach@example.com", "text loginEditText family-of-four",
                     "click nextButton", "waitfor: DashboardView is being resumed", "wait 3", "click dashboard_side_menu", "wait 2", "screen",
                     "click nav_item_settings", "wait 3", "click cell_text=Manage Accounts", "wait 3", "click addAccount", "wait 2", "screen",
                     "text email_edit walker@example.com", "click tv_invite", "waitfor: host: toast The invitation was sent.");
            var coach = host.Sync("coach");
            // the walker accepts (outside the app)
            lock (api.Store.Gate)
                Assert.True(api.Store.Respond("u5", "u4", approve: true));
            host.Run("back", "wait 2", "back", "wait 2", "click dashboard_side_menu", "wait 2", "click nav_item_switch_profile", "wait 4", "screen",
                     "click title=Wade Walker", "wait 4", "screen");
            var selection = host.Sync("selection");
            host.Run("text usernameEditText walker@example.com", "text loginEditText ten-thousand-steps", "click nextButton",
                     "waitfor: DashboardView is being resumed", "wait 3", "click dashboard_side_menu", "wait 2", "screen");
            var walker = host.Sync("walker");
            host.Run("click nav_item_switch_profile", "wait 4", "click title=Cora Coach", "waitfor: DashboardView is being resumed", "wait 3",
                     "click dashboard_side_menu", "wait 2", "screen");
            var back = host.Sync("back");
            // the drawer's shop (its QR code on a built-in), the toolbar's trophy case and live classes, the dashboard page's
            // connected-apps path: Strava's Connect opens its linking page (in the browser, not here)
            host.Run("click nav_item_shop_accessories", "wait 2", "screen", "back", "wait 1", "click dashboard_challenges_button_and_label",
                     "waitfor: TrophyCaseView is being resumed", "back", "waitfor: DashboardView is being resumed", "click dashboard_live_button_and_label",
                     "waitfor: LiveScheduleView is being resumed", "back", "waitfor: DashboardView is being resumed",
                     "js {\"methodName\":\"RunBehavior\",\"key\":\"NavigateToPath\",\"path\":\"/settings/connected\"}",
                     "waitfor: ConnectedAppsListView is being resumed", "wait 2", "screen", "click appTitleLight=Strava", "waitfor: ConnectToAppView is being resumed",
                     "click connectButton", "waitfor: Authorization cancelled", "back", "wait 1", "back", "waitfor: DashboardView is being resumed");
            var flagged = host.Sync("flagged");
            // Strava linked at its site (receive only): its row opens the permissions screen; Send turned on is saved, Disconnect removes the link
            lock (api.Store.Gate)
                api.Store.User("u4")["integrations"] = System.Text.Json.Nodes.JsonNode.Parse(
                    "[{\"integrationType\": \"strava\", \"isActive\": true, \"syncSettings\": {\"fromThirdParty\": true, \"toThirdParty\": false}}]");
            host.Run("js {\"methodName\":\"RunBehavior\",\"key\":\"NavigateToPath\",\"path\":\"/settings/connected\"}",
                     "waitfor: ConnectedAppsListView is being resumed", "wait 2", "click appTitle=Strava", "waitfor: ConnectedAppPermissionsView is being resumed",
                     "wait 1", "click toggle", "click toolbarBackButton", "waitfor: ConnectedAppsListView is being resumed");
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { lock (api.Store.Gate) return (bool)api.Store.User("u4")["integrations"][0]["syncSettings"]["toThirdParty"]; },
                                                            TimeSpan.FromSeconds(20)), "Send was not saved");
            host.Run("click appTitle=Strava", "waitfor: ConnectedAppPermissionsView is being resumed", "wait 1", "click actionButton", "wait 1", "click ok_btn",
                     "waitfor: ConnectedAppsListView is being resumed", "wait 2", "screen", "back", "waitfor: DashboardView is being resumed");
            var unlinked = host.Sync("unlinked");
            Assert.Contains("appTitleLight  TextView  shown  \"Strava\"", unlinked.Substring(unlinked.LastIndexOf("views of the activity")));
            lock (api.Store.Gate)
                Assert.Empty(api.Store.User("u4")["integrations"].AsArray());
            Assert.DoesNotContain("could not be", unlinked);
            File.Delete(flags);
            // the coach removes the walker from the membership (settings -> Manage Accounts, the walker's row)
            host.Run("click dashboard_side_menu", "wait 2", "click nav_item_settings", "wait 3", "click cell_text=Manage Accounts", "wait 3",
                     "click titleText=Wade Walker", "wait 3", "screen", "click remove", "waitfor: host: toast The user was removed.");
            var removed = host.Sync("removed");

            // the coach-plus account's drawer offers Invite Users
            Assert.Contains("nav_item_invite_users  NavigationDrawerMenuItem  shown", coach);
            Assert.Contains("nav_item_whats_new  NavigationDrawerMenuItem  shown", coach);
            // the tablet's add and remove dialogs hold their own views only (the phone's showed as two more e-mail fields
            // and empty rows)
            Assert.Contains("email_edit  TextInputLayout  shown", coach);
            Assert.DoesNotContain("editTextEmail  TextInputLayout", coach);
            // the account selection lists the walker, who must sign in: its row opens the login page
            Assert.Contains("title  FenrevioTextView  shown  \"Wade Walker\"", selection);
            Assert.Contains("signin  FenrevioTextView  shown  \"SIGN IN\"", selection);
            Assert.Contains("usernameEditText  JoinLoginEditTextView  shown", selection.Substring(selection.IndexOf("Failed to find authenticated user while switching [id: u5]")));
            Assert.Contains("nav_content_user_profile_name  FenrevioTextView  shown  \"Wade Walker\"", walker);
            // the walker, a secondary user, shares the coach's premium but not the coach-plus plan: no Invite Users
            Assert.Contains("nav_item_invite_users  NavigationDrawerMenuItem  hidden", walker);
            // back to the coach, with no new sign-in
            Assert.Contains("Attempting to switch to user with id [u4]", back);
            Assert.Contains("nav_content_user_profile_name  FenrevioTextView  shown  \"Cora Coach\"", back);
            Assert.Contains("shop_qr_code_title  TextView  shown  \"Shop Accessories\"", flagged);
            Assert.Contains("Navigating from: TrophyCaseViewModel to: DashboardViewModel", flagged);
            Assert.Contains("Navigating from: LiveScheduleViewModel to: DashboardViewModel", flagged);
            // the list (its rows enabled once the user's links are read: none linked), no loading overlay over it on the tablet
            Assert.Contains("appTitleLight  TextView  shown  \"Strava\"", flagged);
            Assert.DoesNotContain("activityOverlay  BlockedLoadingView  shown", flagged);
            Assert.Contains("ShirePresenter closing view model Wolf.Core.ViewModels.Settings.ConnectedApps.ConnectedAppsListViewModel", flagged);
            Assert.Contains("userName  FenrevioTextView  shown  \"Wade Walker\"", removed);
            Assert.DoesNotContain("settings_fullname  FenrevioTextView", removed);
            lock (api.Store.Gate)
                Assert.Empty(api.Store.Links(l => l.Secondary == "u5"));
            Assert.DoesNotContain("the app crashed", host.Output);
        }

        /// <summary>On a built-in with the flags' SmartAdjust treadmill: the coach, switched back to from the walker on the
        /// account selection (drawer -> Switch Profile), shows the coach's SmartAdjust (on) in settings -> In-Workout, not the walker's.</summary>
        [Fact]
        public void AfterASwitchOnTheAccountSelectionTheInWorkoutSettingsShowTheAccountsSmartAdjust() =>
            AfterTheWalkerTheCoachsSmartAdjustShows("click nav_item_switch_profile", "wait 4", "click title=Cora Coach", "waitfor: DashboardView is being resumed", "wait 3");

        /// <summary>On a built-in with the flags' SmartAdjust treadmill: the walker signed out with the drawer's Log Out leaves
        /// the coach signed in, and settings -> In-Workout shows the coach's SmartAdjust (on), not the walker's.</summary>
        [Fact]
        public void AfterASignOutToTheOtherAccountTheInWorkoutSettingsShowItsSmartAdjust() =>
            AfterTheWalkerTheCoachsSmartAdjustShows("click nav_item_login_logout", "wait 2", "click ok_btn", "wait 5");

        /// <summary>On a built-in with the flags' SmartAdjust treadmill: the walker signed out by the dashboard page's Logout
        /// (RunBehavior) leaves the coach signed in, and settings -> In-Workout shows the coach's SmartAdjust (on), not the walker's.</summary>
        [Fact]
        public void AfterThePagesLogOutToTheOtherAccountTheInWorkoutSettingsShowItsSmartAdjust() =>
            AfterTheWalkerTheCoachsSmartAdjustShows("js {\"methodName\":\"RunBehavior\",\"key\":\"Logout\"}", "waitfor: DashboardView is being resumed", "wait 3");

        /// <summary>On a built-in with the flags' SmartAdjust treadmill: the walker's PIN set and the drawer's lock screen's Forgot PIN,
        /// the coach picked there with her password shows the coach's SmartAdjust (on) in settings -> In-Workout, not the walker's.</summary>
        [Fact]
        public void AfterTheLockScreensForgotPinToTheOtherAccountTheInWorkoutSettingsShowItsSmartAdjust()
        {
            AfterTheWalkerTheCoachsSmartAdjustShows(["click nav_item_settings", "wait 2", "click cell_text=Lock PIN", "wait 2", .. Pin("1234"), .. Pin("1234"), "wait 2",
                "click fragment_clear_wod_delete_button", "wait 3", "back", "waitfor: DashboardView is being resumed", "wait 2", "click dashboard_side_menu", "wait 2",
                "click nav_item_lock_screen", "wait 3", "click forgot_pin", "wait 4", "click title=Cora Coach", "wait 2",
                "text account_selection_input_password family-of-four", "click account_selection_button_submit",
                "waitfor: LockPinSettingsView is being resumed", "wait 2", "back", "wait 2", "back", "waitfor: DashboardView is being resumed", "wait 3"]);
        }

        /// <summary>On a built-in, the coach (SmartAdjust on) logs in, then the walker (off) through Switch Profile; the drawer's, lock
        /// screen's or page's commands given then leave the coach signed in, whose SmartAdjust settings -> In-Workout shows.</summary>
        void AfterTheWalkerTheCoachsSmartAdjustShows(params string[] then)
        {
            using var board = new ConsoleSimulator.TreadmillBoard();
            board.Start(0);
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, $"{{\"WolfDashboardWebviewUrl\": \"{api.Url}dashboard\", \"SmartAdjustDevices\": \"treadmill\", \"LockPinEnabled\": true}}");
            lock (api.Store.Gate)
            {
                api.Store.User("u4")["settings"]["smart_adjust"] = true;
                api.Store.Invite("u4", "u5");
                Assert.True(api.Store.Respond("u5", "u4", approve: true));
            }
            try
            {
                using var host = new HostSession(api.Url, "--flags", flags, "--built-in", "MTKArgon", "--usb-console", $"127.0.0.1:{board.Port}");
                host.Run("waitfor: host: USB permission for", "waitfor: WelcomeView is being resumed", "click next_button", "wait 3", "click skip_wifi_button", "wait 2",
                         "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed",
                         "text input_email owner@example.com", "click register_button", "waitfor: PreLoginPagerView is being resumed",
                         "click registration_login_button", "wait 2", "text usernameEditText coach@example.com", "text loginEditText family-of-four",
                         "click nextButton", "waitfor: DashboardView is being resumed", "wait 3", "click dashboard_side_menu", "wait 2", "click nav_item_switch_profile",
                         "wait 4", "click title=Wade Walker", "wait 4", "text usernameEditText walker@example.com", "text loginEditText ten-thousand-steps", "click nextButton",
                         "waitfor: DashboardView is being resumed", "wait 3", "click dashboard_side_menu", "wait 2");
                host.Run(then);
                host.Run(InWorkoutSettings);
                Assert.Matches(SmartAdjustChecked, host.Sync("settings"));
            }
            finally
            {
                File.Delete(flags);
                lock (api.Store.Gate)
                {
                    (api.Store.User("u4")["settings"] as System.Text.Json.Nodes.JsonObject)?.Remove("smart_adjust");
                    api.Store.Unlink("u4", "u5");
                }
            }
        }

        /// <summary>On a tablet with the flags' SmartAdjust treadmill: the runner, switched back to from the coach in the
        /// drawer's Other Accounts, shows the runner's SmartAdjust (on) in settings -> In-Workout, not the coach's.</summary>
        [Fact]
        public void AfterASwitchInTheDrawersOtherAccountsTheInWorkoutSettingsShowTheAccountsSmartAdjust()
        {
            using var board = new ConsoleSimulator.TreadmillBoard();
            board.Start(0);
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, $"{{\"WolfDashboardWebviewUrl\": \"{api.Url}dashboard\", \"SmartAdjustDevices\": \"treadmill\"}}");
            lock (api.Store.Gate)
            {
                // what the profile page saves for this user: the launch rules then pass it on to the dashboard
                api.Store.User("u1")["birthday"] = "1990-05-01";
                api.Store.User("u1")["settings"]["smart_adjust"] = true;
            }
            try
            {
                using var host = new HostSession(api.Url, "--flags", flags);
                host.Run(HostRun.ToDashboard(board.Port, "wait 2", "click dashboard_side_menu", "wait 2", "click nav_item_other_accounts", "wait 2",
                          "click add_account_menu_item", "waitfor: OnboardingLandingView is being resumed", "click active_member_login_button",
                          "waitfor: OnboardingLoginView is being resumed", "signin coach@example.com family-of-four", "waitfor: OnboardingPersonalizationView is being resumed",
                          "js {\"methodName\":\"OnboardingCompleted\"}", "waitfor: DashboardView is being resumed", "wait 3", "click dashboard_side_menu", "wait 2",
                          "click nav_item_other_accounts", "wait 2", "click user_account_2_menu_item", "waitfor: DashboardView is being resumed", "wait 3"));
                host.Run(InWorkoutSettings);
                Assert.Matches(SmartAdjustChecked, host.Sync("settings"));
            }
            finally
            {
                File.Delete(flags);
                lock (api.Store.Gate)
                {
                    (api.Store.User("u1")["settings"] as System.Text.Json.Nodes.JsonObject)?.Remove("smart_adjust");
                    api.Store.User("u1").Remove("birthday");
                }
            }
        }

        static readonly string[] InWorkoutSettings =
            ["click dashboard_side_menu", "wait 2", "click nav_item_settings", "wait 2", "click cell_text=In-Workout", "wait 3", "screen"];

        const string SmartAdjustChecked = "main_settings_inworkout_smart_adjust  SwipableSettingsSwitchItem  shown\n(    .*\n)*? *switchCompat  SwitchCompat  shown  checked";
    }
}
