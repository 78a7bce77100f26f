/*
 * These tests drive the app's launch routing and sign-in against the server that ApiServerFixture
 * runs, and one fixture instance is shared by the whole class. Each test calls App.Start for fresh
 * in-memory settings, a fresh API service and a recording dispatcher. It then builds the screen's
 * view model by hand and checks the view model types the dispatcher recorded. The sign-in test
 * skips the API's own login: it posts to the token endpoint itself and hands the token to the
 * login screen through its JavaScript bridge.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shire.Core.Services;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.ViewModels.Onboarding;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>
    /// The start's routing and sign-in through the app's own screens, with the stand-in web API.
    /// </summary>
    public class StartTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public StartTests(ApiServerFixture server) => this.server = server;

        /// <summary>
        /// The view model gets settings and API from the given app, but connectivity and flags come
        /// from the MvvmCross container, so it must be built after that app's App.Start registered
        /// them.
        /// </summary>
        static LaunchScreenViewModel LaunchScreen(App app)
            => new LaunchScreenViewModel(app.Settings, MvvmCross.Platform.Mvx.Resolve<Plugin.Connectivity.Abstractions.IConnectivity>(),
                                         app.Api, MvvmCross.Platform.Mvx.Resolve<IFeatureFlagManager>());

        [Fact]
        public async Task LaunchSendsASignedOutUserToSignInAndASignedInOneOnward()
        {
            var app = await App.Start(server.Url);
            await LaunchScreen(app).NavigateToNextScreen();
            Assert.Equal(new[] { typeof(OnboardingLandingViewModel) }, app.ShownTypes);

            // A second start resets the container and creates new settings and API, so the shown
            // list holds only what the signed-in launch asks for.
            app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            await LaunchScreen(app).NavigateToNextScreen();
            // A premium user who has not done the personalization (no birthday yet) goes there.
            Assert.Equal(new[] { typeof(OnboardingPersonalizationViewModel) }, app.ShownTypes);
        }

        [Fact]
        public async Task TheSignInPageCredentialsStoreTheUser()
        {
            var app = await App.Start(server.Url);
            // Only settings, flags and API are real here; the other services are Null proxies,
            // which answer every call with default values, and one argument is plain null.
            var login = new OnboardingLoginViewModel(app.Settings, MvvmCross.Platform.Mvx.Resolve<IFeatureFlagManager>(), app.Api,
                App.Null<Wolf.Core.Services.InAppPurchase.IInAppPurchaseService>(), null, App.Null<Shire.Core.Services.Login.IThirdPartyLoginService>(),
                App.Null<Wolf.Core.ViewModels.Dashboard.IDashboardWebviewCalls>(), App.Null<Wolf.Core.Services.UploadWorkoutLogs.IFailedUploadMonitor>(),
                App.Null<Wolf.Core.Analytics.IWolfAnalytics>(), App.Null<Wolf.Core.Services.WebView.IWebViewUrlParameterService>(),
                App.Null<Wolf.Core.Source.Services.Webview.IWebviewSettings>(), App.Null<Wolf.Core.Services.WebView.IWebViewDataService>());
            // JavaScript calls back to the page are dropped, so only the page-to-app direction is
            // exercised.
            var bridge = new JavascriptBridge { CallJavascript = _ => { } };
            login.BuildBridge(bridge);

            // What the page does: a token from the API for the password, then the message to the app.
            var token = await Token("runner@example.com", "stride-4-miles");
            // methodName selects the bridge's handler; expiresIn goes as the integer seconds
            // turned into a string.
            bridge.HandleMessage(JsonConvert.SerializeObject(new
            {
                methodName = "SetAuthCredentials",
                bearerToken = (string)token["access_token"],
                refreshToken = (string)token["refresh_token"],
                expiresIn = ((int)token["expires_in"]).ToString()
            }));

            // The message is handled without being awaited here, so the test polls up to 100 times
            // at 100 ms, about ten seconds, stopping once a user is set.
            for (int i = 0; i < 100 && app.Api.CurrentlyAuthenticatedUser == null; i++)
                await Task.Delay(100);
            Assert.True(app.Api.HasLoggedInUser);
            Assert.Equal("runner@example.com", app.Api.CurrentlyAuthenticatedUser.Email);
        }

        [Fact]
        public async Task AUserWithoutPremiumIsHeldAtTheWall()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("cyclist@example.com", "pedal-hard"));
            await LaunchScreen(app).NavigateToNextScreen();
            // The only screen requested is the wall, so the dashboard check below confirms that no
            // route slipped past it.
            Assert.Equal(new[] { typeof(OnboardingWallViewModel) }, app.ShownTypes);
            Assert.DoesNotContain(typeof(DashboardViewModel), app.ShownTypes);
        }

        /// <summary>
        /// Makes an OAuth password-grant request with the app's client id and secret, so the test
        /// gets the same kind of token the sign-in page would receive.
        /// </summary>
        async Task<JObject> Token(string username, string password)
        {
            using (var http = new HttpClient())
            {
                var reply = await http.PostAsync(server.Url + "oauth/token", new FormUrlEncodedContent(new[]
                {
                    new System.Collections.Generic.KeyValuePair<string, string>("grant_type", "password"),
                    new System.Collections.Generic.KeyValuePair<string, string>("username", username),
                    new System.Collections.Generic.KeyValuePair<string, string>("password", password),
                    new System.Collections.Generic.KeyValuePair<string, string>("client_id", App.ClientId),
                    new System.Collections.Generic.KeyValuePair<string, string>("client_secret", App.ClientSecret),
                }));
                // A non-success status throws here, so bad credentials fail the test at this point
                // rather than at the bridge.
                reply.EnsureSuccessStatusCode();
                return JObject.Parse(await reply.Content.ReadAsStringAsync());
            }
        }
    }
}
