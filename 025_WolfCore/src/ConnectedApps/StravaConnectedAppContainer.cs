/*
 * Registers Strava as a connected app. The constructor fills the base container with the identity,
 * display name, a URL authorization service that reuses its cached URL, a permissions service, the
 * feature flag, image references and a Send-and-Receive permission set. Unlike the Garmin, Google
 * Fit and Oura containers, it also gets a WorkoutsService. Its authorization description is
 * rebuilt when the language changes.
 */
using fenreVio.Api;
using Shire.Core.ConnectedApps;
using Shire.Core.Services;
using Wolf.Core.ConnectedApps.Services;
using Wolf.Core.ConnectedApps.Util;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.MainThread;
using Wolf.Core.Source.Services.Culture;

namespace Wolf.Core.ConnectedApps
{
    /// <summary>
    /// App container for Strava integration.
    /// </summary>
    public sealed class StravaConnectedAppContainer : ConnectedAppContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StravaConnectedAppContainer"/> class.
        /// </summary>
        /// <param name="changeLanguageService">The display language switcher.</param>
        /// <param name="apiService">The API service.</param>
        /// <param name="mainThreadService">The application's main thread service.</param>
        public StravaConnectedAppContainer(
            IChangeLanguageService changeLanguageService,
            IFenrevioApiService apiService,
            IMainThreadService mainThreadService,
            IWebAuthenticatorService webAuthenticatorService)
            : base(changeLanguageService)
        {
            App = ConnectedApp.Strava;
            DisplayName = AppStrings.settings_connected_apps_strava;
            AuthorizationService = new UrlAuthorizationService(ConnectedApp.Strava, refreshAuthUrlForEveryAttempt: false, apiService, mainThreadService, webAuthenticatorService);
            PermissionsService = new ConnectedAppPermissionsService(ConnectedApp.Strava, apiService);
            // string.Format fills the {0} placeholder with the workout ID, so ID 123 yields the
            // pattern with 123 in place of {0}. The result is opened in a browser on the main
            // thread.
            WorkoutsService = new ConnectedAppWorkoutsService("https://www.strava.com/activities/{0}", mainThreadService);
            FeatureFlag = FeatureFlags.ConnectedAppsStrava;
            LargeImageReference = "icn_strava_large";
            SmallImageReference = "icn_strava_small";
            // Send is present, so permission updates go out as two-way sync settings; both values
            // start false.
            Permissions = ConnectedAppsUtil.CreatePermissionsDictionary(ConnectedAppPermission.Send, ConnectedAppPermission.Receive);
            IsAndroidActivity = true;
            IsIosActivity = true;
            SetUserFacingStrings();
        }

        protected override void OnLanguageChanged()
        {
            SetUserFacingStrings();
        }

        private void SetUserFacingStrings()
        {
            AuthorizationDescriptionText = CreateDefaultAuthorizationDescriptionText(true);
        }
    }
}
