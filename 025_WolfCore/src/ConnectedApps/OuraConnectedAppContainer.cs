/*
 * Describes the Oura integration to the connected-apps code. The constructor sets the identity,
 * display name, a URL authorization service that reuses its cached URL, a permissions service, the
 * feature flag, image references and a Receive-only permission set. The authorization description
 * is a fixed localized string rather than the default built text, and it is read again from
 * AppStrings when the language changes.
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
    /// App container for Oura integration.
    /// </summary>
    public sealed class OuraConnectedAppContainer : ConnectedAppContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OuraConnectedAppContainer"/> class.
        /// </summary>
        /// <param name="changeLanguageService">The display language switcher.</param>
        /// <param name="apiService">The API service.</param>
        /// <param name="mainThreadService">The application's main thread service.</param>
        public OuraConnectedAppContainer(
            IChangeLanguageService changeLanguageService,
            IFenrevioApiService apiService,
            IMainThreadService mainThreadService,
            IWebAuthenticatorService webAuthenticatorService)
            : base(changeLanguageService)
        {
            App = ConnectedApp.Oura;
            DisplayName = AppStrings.settigns_connected_apps_oura;
            // Because refreshAuthUrlForEveryAttempt is false, the cached URL is reused between
            // attempts until the current user ID changes.
            AuthorizationService = new UrlAuthorizationService(ConnectedApp.Oura, refreshAuthUrlForEveryAttempt: false, apiService, mainThreadService, webAuthenticatorService);
            AuthorizationDescriptionText = AppStrings.settings_connected_apps_sync_oura;
            PermissionsService = new ConnectedAppPermissionsService(ConnectedApp.Oura, apiService);
            FeatureFlag = FeatureFlags.ConnectedAppsOura;
            LargeImageReference = "icn_oura_large";
            SmallImageReference = "icn_oura_small";
            // A single Receive entry makes CreateSyncSettings return one-way settings whose
            // FromThirdParty is the Receive value.
            Permissions = ConnectedAppsUtil.CreatePermissionsDictionary(ConnectedAppPermission.Receive);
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
            // Unlike the Garmin, Google Fit and Strava containers, this reads a dedicated string
            // instead of calling CreateDefaultAuthorizationDescriptionText.
            AuthorizationDescriptionText = AppStrings.settings_connected_apps_sync_oura;
        }
    }
}
