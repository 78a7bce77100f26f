/*
 * Holds the data shown for one connected app: its identity, names, icons, platform flags, the
 * services that authorize and sync it, and a map of permission flags with the connection state.
 * Subclass constructors fill in the identity and services. Update then merges a server integration
 * response into the connection state and the permissions. The base constructor subscribes to
 * language changes and calls the OnLanguageChanged hook, so subclasses can rebuild their localized
 * strings. The Amazon Halo subclass also lives here and builds its own URL authorization and
 * permissions services.
 */
using System;
using System.Collections.Generic;
using Shire.Core.ConnectedApps;
using Shire.Core.ConnectedApps.Api.DataObjects;
using Shire.Core.ConnectedApps.Services;
using Wolf.Core.ConnectedApps.Services;
using Wolf.Core.ConnectedApps.Util;
using fenreVio.Collections;
using fenreVio.Logger;
using Wolf.Core.Source.Services.Culture;
using Shire.Core.Services;
using Pelrenia.Core.Util;
using Wolf.Core.ConnectedApps;
using Wolf.Core.Resources;
using System.Reactive.Subjects;
using System.Linq;

namespace Wolf.Core.ConnectedApps
{
    public abstract class ConnectedAppContainer : IConnectedAppContainer
    {
        public ConnectedApp App { get; set; }
        public string DisplayName { get; set; }

        private string _displayItemName;
        /// <summary>
        /// Falls back to DisplayName while no item name is set, or after it is set to null.
        /// </summary>
        public string DisplayItemName
        {
            get => _displayItemName ?? DisplayName;
            set => _displayItemName = value;
        }

        public IConnectedAppAuthorizationService AuthorizationService { get; set; }
        public IConnectedAppWorkoutsService WorkoutsService { get; set; }
        public IConnectedAppPermissionsService PermissionsService { get; set; }
        public Dictionary<ConnectedAppPermission, bool> Permissions { get; set; }
        public FeatureFlags FeatureFlag { get; set; }
        public string LargeImageReference { get; set; }
        public string SmallImageReference { get; set; }

        public string Wordmark { get; set; }
        public string AuthorizationDescriptionText { get; protected set; }
        public string PermissionDescriptionText { get; set; }

        /// <summary>
        /// Uses the runtime type name, so a subclass logs under its own class name.
        /// </summary>
        private string LogTag => GetType().Name;

        public bool IsIosActivity { get; set; }
        public bool IsAndroidActivity { get; set; }

        public bool IsConnected { get; set; }
        bool _isUpdatingPermissions;
        public bool IsUpdatingPermissions
        {
            get => _isUpdatingPermissions;
            // Emits only on a real change, so setting true twice in a row publishes once.
            set
            {
                if (value == _isUpdatingPermissions)
                {
                    return;
                }

                _isUpdatingPermissions = value;
                _whenIsUpdatingPermissionsChanged.OnNext(_isUpdatingPermissions);
            }
        }

        /// <summary>
        /// A plain Subject with no replay: subscribers see only changes made after they subscribe.
        /// </summary>
        private readonly Subject<bool> _whenIsUpdatingPermissionsChanged = new Subject<bool>();
        public IObservable<bool> WhenIsUpdatingPermissionsChanged => _whenIsUpdatingPermissionsChanged;

        protected ConnectedAppContainer(IChangeLanguageService changeLanguageService)
        {
            IsConnected = false;
            Permissions = new Dictionary<ConnectedAppPermission, bool>();

            // The subscription is made before any subclass constructor body runs. Each later
            // language emission calls the subclass override.
            changeLanguageService.WhenLanguageChanged.SubscribeWithErrorLogging(_ =>
            {
                OnLanguageChanged();
            });
        }

        /// <summary>
        /// Merges a server response. Null means disconnected, a response for another integration
        /// type is ignored, and otherwise the sync settings overwrite matching permission flags.
        /// </summary>
        public virtual void Update(UserIntegrationResponse response)
        {
            if (response == null)
            {
                IsConnected = false;
                // Keys are copied to a list before the loop. Every existing permission stays in
                // the map, set to false, and no key is removed.
                Permissions.Keys.ToList().DoForEach(key => { Permissions[key] = false; });
                return;
            }

            // On a mismatch the method logs and returns, leaving IsConnected and Permissions
            // exactly as they were.
            if (response.IntegrationType != ConnectedAppsUtil.ToIntegrationType(App))
            {
                Log.Error(LogTag, $"ConnectedAppContainer::Update called with mismatched integration types (container: {ConnectedAppsUtil.ToIntegrationType(App)}), response: {response.IntegrationType})");
                return;
            }

            IsConnected = response.IsActive;

            // Without sync settings, only IsConnected changes and the previous permission flags
            // stay.
            if (response.SyncSettings != null)
            {
                var permissions = ConnectedAppsUtil.CreatePermissionsDictionary(response.SyncSettings);

                // This is a merge: keys from the response overwrite their entries, and keys absent
                // from it keep their old values.
                permissions.DoForEach(permission =>
                {
                    Permissions[permission.Key] = permission.Value;
                });
            }
        }

        /// <summary>
        /// The format string takes DisplayName as its argument. One-way sync selects "sync from"
        /// and two-way sync selects "sync between".
        /// </summary>
        protected string CreateDefaultAuthorizationDescriptionText(bool isTwoWaySync)
        {
            if (!isTwoWaySync)
            {
                return string.Format(AppStrings.settings_connected_apps_sync_from, DisplayName);
            }
            return string.Format(AppStrings.settings_connected_apps_sync_between, DisplayName);
        }

        /// <summary>
        /// Empty by default. Subclasses override it to refresh their language-dependent texts.
        /// </summary>
        protected virtual void OnLanguageChanged()
        {
        }
    }

    /// <summary>
    /// Amazon Halo is offered on both platforms. PermissionDescriptionText is set once, while the
    /// authorization description is rebuilt on each language change.
    /// </summary>
    public class AmazonHaloConnectedAppContainer : ConnectedAppContainer
    {
        public AmazonHaloConnectedAppContainer(IChangeLanguageService changeLanguageService, fenreVio.Api.IFenrevioApiService apiService, Wolf.Core.Services.MainThread.IMainThreadService mainThreadService, Wolf.Core.Services.IWebAuthenticatorService webAuthenticatorService)
            : base(changeLanguageService)
        {
            App = ConnectedApp.AmazonHalo;
            DisplayName = AppStrings.settings_connected_apps_amazon_halo;
            AuthorizationService = new UrlAuthorizationService(ConnectedApp.AmazonHalo, false, apiService, mainThreadService, webAuthenticatorService);
            PermissionsService = new ConnectedAppPermissionsService(ConnectedApp.AmazonHalo, apiService);
            FeatureFlag = FeatureFlags.ConnectedAppsAmazonHalo;

            LargeImageReference = "icn_amazon_halo";
            SmallImageReference = "icn_amazon_halo_small";

            PermissionDescriptionText = AppStrings.settings_connected_apps_amazon_halo_permissions_desc;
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
            // Joins the intro and three bullet lines, with a blank line between each part.
            AuthorizationDescriptionText = $"{AppStrings.settings_connected_apps_amazon_halo_connection_description} \n\n  • {AppStrings.settings_connected_apps_amazon_halo_personalize_fenrevio_expereince} \n\n  • {AppStrings.settings_connected_apps_amazon_halo_customize_workouts} \n\n  • {AppStrings.settings_connected_apps_amazon_halo_provide_notifications}";
        }
    }
}
