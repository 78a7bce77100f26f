using System;
using System.IO;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Sign-in's other outcomes through the host (the refused token, the free account), the dashboard's page
    /// from the flag file (then the feedback ticket), and the built-in console's first run.</summary>
    public class SignInTests : IClassFixture<ApiServerFixture>, IDisposable
    {
        readonly ApiServerFixture api;

        public SignInTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void ATokenTheServerRefusesBringsTheLoginFailedDialogThenTheLoginAgain()
        {
            var output = HostRun.OutputIn(NewData(), api.Url, "waitfor: OnboardingLandingView is being resumed", "click active_member_login_button", "waitfor: OnboardingLoginView is being resumed",
                "js {\"methodName\":\"SetAuthCredentials\",\"bearerToken\":\"not-a-token\",\"refreshToken\":\"x\",\"expiresIn\":3600}",
                "waitfor: Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.SimpleConfirmation.SimpleConfirmationDialogView", "screen", "click ok_btn", "wait 2", "screen", "quit");

            Assert.Contains("title_view  FenrevioTextView  shown  \"Sign-In Error\"", output);
            Assert.Contains("host: finish Wolf.Android.Views.Onboarding.OnboardingLoginView", output);
            // OK closes the login page: the landing page is on top again, with its Log In
            var last = output.Substring(output.LastIndexOf("\nactivity ") + 1).Split('\n')[0].Trim();
            Assert.Equal("activity Wolf.Android.OnboardingLandingView", last);
            Assert.DoesNotContain("the app crashed", output);
        }

        [Fact]
        public void APagesLogoutSignsOutToTheWall()
        {
            var output = HostRun.OutputIn(NewData(), api.Url, "waitfor: OnboardingLandingView is being resumed", "click active_member_login_button", "waitfor: OnboardingLoginView is being resumed",
                "signin runner@example.com stride-4-miles", "waitfor: OnboardingPersonalizationView is being resumed", "js {\"methodName\":\"RunBehavior\",\"key\":\"Logout\"}",
                "waitfor: OnboardingWallView is being resumed", "quit");

            // the behaviour's reset asks the launch screen for the wall, as the drawer's Log Out does
            Assert.Contains("host: start Wolf.Android.Views.Onboarding.OnboardingWallView", output);
            Assert.DoesNotContain("the app crashed", output);
        }

        [Fact]
        public void TheConsoleSystemGetsTheSignedInUsersInfoWithTheFlags()
        {
            var output = HostRun.OutputIn(NewData(), api.Url, "waitfor: OnboardingLandingView is being resumed", "click active_member_login_button", "waitfor: OnboardingLoginView is being resumed",
                "signin runner@example.com stride-4-miles", "waitfor: OnboardingPersonalizationView is being resumed", "ipc GetUserInfo", "wait 1", "quit");

            // a string flag the flag service does not serve goes out with no value, beside the others
            Assert.Contains("host: ipc answer {\"Id\":1,\"Name\":\"GetUserInfo\",\"Data\":\"{\\\"Email\\\":\\\"runner@example.com\\\"", output);
            Assert.Contains("{\\\"Key\\\":\\\"wolf-library-webview-1\\\",\\\"Value\\\":null}", output);
        }

        [Fact]
        public void TheFreeAccountEndsAtTheWall()
        {
            var data = NewData();
            HostRun.OutputIn(data, api.Url, "waitfor: OnboardingLandingView is being resumed", "click active_member_login_button", "waitfor: OnboardingLoginView is being resumed",
                "signin cyclist@example.com pedal-hard", "waitfor: OnboardingPersonalizationView is being resumed", "quit");
            var output = HostRun.OutputIn(data, api.Url, "waitfor: OnboardingWallView is being resumed", "screen", "js {\"methodName\":\"RunBehavior\",\"key\":\"NavigateToPayment\"}",
                "waitfor: host: start Wolf.Android.Views.Onboarding.BleOnboardingWebView", "wait 2", "js {\"methodName\":\"NavigateToPayment\"}",
                "waitfor: host: start Wolf.Android.Views.Onboarding.OnboardingEmbeddedPaymentView", "quit");

            Assert.Contains("activity Wolf.Android.Views.Onboarding.OnboardingWallView", output);
            Assert.DoesNotContain("DashboardView", output);
            // the wall's payment asks for the login, which the overrides take to the web onboarding off a built-in
            Assert.Contains("host: start Wolf.Android.Views.Onboarding.BleOnboardingWebView", output);
            // and its page's payment opens the payment page
            Assert.Contains("host: start Wolf.Android.Views.Onboarding.OnboardingEmbeddedPaymentView", output);
            Assert.DoesNotContain("the app crashed", output);
        }

        [Fact]
        public void WithAFlagFileGivingTheDashboardUrlTheDashboardsWebViewLoadsIt()
        {
            using var board = new ConsoleSimulator.TreadmillBoard();
            board.Start(0);
            var data = NewData();
            Directory.CreateDirectory(data);
            var flags = Path.Combine(data, "flags.json");
            File.WriteAllText(flags, "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\"}");

            // sign in, the profile's completion, then the virtual console (the secret settings' mock devices) at the simulator
            // then the drawer's Feedback, a ticket with the feedback typed
            var output = HostRun.OutputWith(data, api.Url, new[] { "--flags", flags }, HostRun.ToDashboard(board.Port, "click dashboard_side_menu", "wait 2",
                "click nav_item_feedback", "waitfor: FeedbackView is being resumed", "wait 1", "text feedbackContainer The belt slips.",
                "click toolbarRightButton", "waitfor: Requesting close of FeedbackViewModel", "quit"));

            var dashboard = output.IndexOf("host: start Wolf.Android.Views.Dashboard.DashboardView");
            Assert.True(dashboard > 0, "no dashboard");
            Assert.Contains("WVS Fetch/create requested...\nfor url: " + api.Url + "dashboard", output.Substring(dashboard));
            // the ticket holds what was typed, and the device's screen (the settings held 0x0: nothing gave them the screen)
            string body;
            lock (api.Store.Gate)
                body = (string)api.Store.Tickets[^1]["comment"]["body"];
            Assert.Contains("- User Feedback: The belt slips.\n", body);
            Assert.Contains("- Screen Size: 1920x1080\n", body);
        }

        [Fact]
        public void ABuiltInConsoleFirstRunsWifiUnitsTimeZoneThenRegistration()
        {
            var data = NewData();
            var output = HostRun.OutputWith(data, api.Url, new[] { "--built-in", "MTKArgon" }, "waitfor: WelcomeView is being resumed", "click next_button", "wait 3", "click skip_wifi_button", "wait 2",
                "click measurementSelection_metricBox", "click measurementSelection_nextButton", "wait 2", "click timezone_title",
                "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed", "screen", "text input_email owner@example.com",
                "click register_button", "waitfor: PreLoginPagerView is being resumed",
                // the login page's Forgot Password, an unknown e-mail, then a known one
                "click registration_login_button", "wait 2", "click ForgotPasswordLink", "wait 3", "text emailAddressEditTextContainer nobody@example.com",
                "click nextButton", "wait 3", "click ok_btn", "wait 2", "text emailAddressEditTextContainer runner@example.com", "click nextButton", "wait 3", "quit");
            var again = HostRun.OutputWith(data, api.Url, new[] { "--built-in", "MTKArgon" }, "waitfor: [Trace:Welcome] First run:", "quit");

            // the screens in the code's order, each choice taken
            var steps = new[] { "\"childViewModel\":\"Wolf.Core.ViewModels.Onboarding.Wifi.WifiSelectionViewModel\"",
                "[Trace:Settings] Units selected => Metric", "[Trace:Settings] setting US/Hawaii to True",
                "title  FenrevioTextView  shown  \"Register Your Equipment\"" };
            for (var i = 0; i < steps.Length; i++)
                Assert.True(output.IndexOf(steps[i]) > (i == 0 ? 0 : output.IndexOf(steps[i - 1])), "not in order: " + steps[i]);
            // registered with the API stand-in: the pre-login pages come next
            Assert.Contains("host: start Wolf.Android.Views.Prelogin.PreLoginPagerView", output);
            Assert.DoesNotContain("Exception trying to register equipment", output);
            // the forgot-password page opens (its e-mail field was missing) and the reset mail goes to the known e-mail only
            Assert.Contains("Showed SimpleConfirmationDialog: ERROR / The password reset email could not be sent.", output);
            Assert.Contains("Showed SimpleConfirmationDialog: SUCCESS / A password reset email has been sent.", output);
            // the choices are kept: the next start is no first run
            Assert.Contains("[Trace:Welcome] First run: False", again);
            Assert.DoesNotContain("the app crashed", output + again);
        }

        [Fact]
        public void OnABuiltInsPreLoginPagesContinueOpensTheDashboardWithNoAccount()
        {
            var output = HostRun.OutputWith(NewData(), api.Url, new[] { "--built-in", "MTKArgon" }, "waitfor: WelcomeView is being resumed", "click next_button", "wait 3",
                "click skip_wifi_button", "wait 2", "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "waitfor: RegisterEquipmentView is being resumed",
                "click skip_button", "waitfor: PreLoginPagerView is being resumed", "click registration_no_signin", "waitfor: [Trace:Dashboard] OnViewShown done",
                // the dashboard page's NavigateToPayment: the log-in, on a built-in the embedded web onboarding
                "js {\"methodName\":\"RunBehavior\",\"key\":\"NavigateToPayment\"}", "wait 3", "quit");

            // the page's Continue is a link in its text (a ClickableSpan the LinkMovementMethod follows)
            Assert.DoesNotContain("click: neither registration_no_signin", output);
            Assert.Contains("host: start Wolf.Android.Views.Dashboard.DashboardView", output);
            Assert.Contains("host: start Wolf.Android.Views.Onboarding.EmbeddedOnboardingWebView", output);
            Assert.DoesNotContain("the app crashed", output);
        }

        readonly System.Collections.Generic.List<string> folders = new System.Collections.Generic.List<string>();

        /// <summary>A new data folder (a new install), removed after the test.</summary>
        string NewData()
        {
            folders.Add(Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N")));
            return folders[folders.Count - 1];
        }

        public void Dispose()
        {
            foreach (var folder in folders)
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
        }
    }
}
