/*
 * Represents Apple Health as a connected app that is offered on iOS only and has fixed names and
 * icons. Its connected state comes from the Apple Health authorization service, not from the
 * server's integration response. Its localized texts are set in the constructor and set again on
 * each language change.
 */
using Shire.Core.ConnectedApps;
using Shire.Core.ConnectedApps.Api.DataObjects;
using Wolf.Core.ConnectedApps.HealthKit;
using Wolf.Core.ConnectedApps.HealthKit.Services;
using Shire.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.Source.Services.Culture;

namespace Wolf.Core.ConnectedApps
{
    public sealed class AppleHealthConnectedAppContainer : ConnectedAppContainer
    {
        public AppleHealthConnectedAppContainer(IChangeLanguageService changeLanguageService, IAppleHealthAuthorizationService appleHealthAuthorizationService)
            : base(changeLanguageService)
        {
            App = ConnectedApp.AppleHealth;
            DisplayName = AppStrings.settings_connected_apps_apple;
            AuthorizationService = appleHealthAuthorizationService;
            FeatureFlag = FeatureFlags.ConnectedAppsAppleHealth;
            LargeImageReference = "icn_apple_health";
            SmallImageReference = "icn_apple_health";
            IsAndroidActivity = false;
            IsIosActivity = true;
            SetUserFacingStrings();
        }

        public override void Update(UserIntegrationResponse response)
        {
            // The response is ignored, so a null or mismatched response does not clear the state
            // and Permissions is never touched. IsConnected is true only when the authorization
            // service reports Connected.
            IsConnected = (AuthorizationService as IAppleHealthAuthorizationService).ConnectionState == AppleHealthConnectionState.Connected;
        }

        protected override void OnLanguageChanged()
        {
            SetUserFacingStrings();
        }

        private void SetUserFacingStrings()
        {
            Wordmark = AppStrings.settings_connected_apps_apple_health_wordmark;
            // Two-way sync selects the "sync between" format, with DisplayName as its argument.
            AuthorizationDescriptionText = CreateDefaultAuthorizationDescriptionText(isTwoWaySync: true);
            PermissionDescriptionText = AppStrings.settings_connected_apps_permissions_apple_health_desc_text;
        }
    }
}
