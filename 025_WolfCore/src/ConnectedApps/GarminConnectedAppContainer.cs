/*
 * Describes the Garmin integration to the connected-apps code. The constructor fills the base
 * container with the app identity, display strings, services, feature flag, image references and a
 * Receive-only permission set, then builds the authorization description, which the language hook
 * rebuilds. Authorization goes through a URL service that fetches a new URL after every attempt,
 * and permission changes go through the sync-settings API.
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
    /// App container for Garmin integration.
    /// </summary>
    public sealed class GarminConnectedAppContainer : ConnectedAppContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GarminConnectedAppContainer"/> class.
        /// </summary>
        /// <param name="changeLanguageService">The display language switcher.</param>
        /// <param name="apiService">The API service.</param>
        /// <param name="mainThreadService">The application's main thread service.</param>
        public GarminConnectedAppContainer(
            IChangeLanguageService changeLanguageService,
            IFenrevioApiService apiService,
            IMainThreadService mainThreadService,
            IWebAuthenticatorService webAuthenticatorService)
            : base(changeLanguageService)
        {
            App = ConnectedApp.Garmin;
            DisplayName = AppStrings.settings_connected_apps_garmin;
            DisplayItemName = AppStrings.settings_connected_apps_garmin_connect;
            // Because refreshAuthUrlForEveryAttempt is true, UrlAuthorizationService fetches a
            // fresh URL in the background after each authorize or deauthorize call instead of
            // keeping the cached one.
            AuthorizationService = new UrlAuthorizationService(ConnectedApp.Garmin, refreshAuthUrlForEveryAttempt: true, apiService, mainThreadService, webAuthenticatorService);
            PermissionsService = new ConnectedAppPermissionsService(ConnectedApp.Garmin, apiService);
            FeatureFlag = FeatureFlags.ConnectedAppsGarminConnect;
            LargeImageReference = "icn_garmin_connect_large";
            SmallImageReference = "icn_garmin_connect_small";
            // Only Receive is present, so CreateSyncSettings builds one-way settings from this
            // dictionary; the value starts as false.
            Permissions = ConnectedAppsUtil.CreatePermissionsDictionary(ConnectedAppPermission.Receive);
            IsAndroidActivity = true;
            IsIosActivity = true;
            SetUserFacingStrings();
        }

        /// <summary>
        /// This override recomputes only the description text, reading AppStrings again.
        /// </summary>
        protected override void OnLanguageChanged()
        {
            SetUserFacingStrings();
        }

        private void SetUserFacingStrings()
        {
            AuthorizationDescriptionText = CreateDefaultAuthorizationDescriptionText(false);
        }
    }
}
