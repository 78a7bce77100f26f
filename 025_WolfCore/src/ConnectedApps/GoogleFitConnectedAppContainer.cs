/*
 * Registers Google Fit as a connected app. The constructor sets the base container's identity,
 * display name, services, feature flag, image references and a Send-and-Receive permission set,
 * then builds the localized authorization description, which the language hook rebuilds. The
 * authorization URL service keeps and reuses its cached URL across attempts.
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
    /// App container for Google Fit integration.
    /// </summary>
    public sealed class GoogleFitConnectedAppContainer : ConnectedAppContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleFitConnectedAppContainer"/> class.
        /// </summary>
        /// <param name="changeLanguageService">The display language switcher.</param>
        /// <param name="apiService">The API service.</param>
        /// <param name="mainThreadService">The application's main thread service.</param>
        public GoogleFitConnectedAppContainer(
            IChangeLanguageService changeLanguageService,
            IFenrevioApiService apiService,
            IMainThreadService mainThreadService,
            IWebAuthenticatorService webAuthenticatorService)
            : base(changeLanguageService)
        {
            App = ConnectedApp.GoogleFit;
            DisplayName = AppStrings.settings_connected_apps_google;
            // Because refreshAuthUrlForEveryAttempt is false, the URL fetched for the first
            // attempt is reused until the current user ID changes, which clears the cache.
            AuthorizationService = new UrlAuthorizationService(ConnectedApp.GoogleFit, refreshAuthUrlForEveryAttempt: false, apiService, mainThreadService, webAuthenticatorService);
            PermissionsService = new ConnectedAppPermissionsService(ConnectedApp.GoogleFit, apiService);
            FeatureFlag = FeatureFlags.ConnectedAppsGoogleFit;
            LargeImageReference = "icn_google_fit_large";
            SmallImageReference = "icn_google_fit_small";
            // Both keys are present, so CreateSyncSettings returns two-way settings. For example,
            // {Send: true, Receive: false} gives ToThirdParty true and FromThirdParty false.
            Permissions = ConnectedAppsUtil.CreatePermissionsDictionary(ConnectedAppPermission.Send, ConnectedAppPermission.Receive);
            IsAndroidActivity = true;
            IsIosActivity = true;
            SetUserFacingStrings();
        }

        /// <summary>
        /// Rebuilds the description from AppStrings so it follows the newly selected language.
        /// </summary>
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
