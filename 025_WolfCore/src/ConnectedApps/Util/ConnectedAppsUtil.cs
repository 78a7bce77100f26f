using System;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Logger;
using Shire.Core.ConnectedApps;
using Shire.Core.ConnectedApps.Api.DataObjects;
using Wolf.Core.ConnectedApps.Services;

namespace Wolf.Core.ConnectedApps.Util
{
    /// <summary>
    /// Utility methods for different connected apps.
    /// </summary>
    public static class ConnectedAppsUtil
    {
        /// <summary>
        /// Converts the provided platform String to its corresponding Platform enum member.
        /// </summary>
        /// <param name="integrationType">String representing the platform identifier. For example "google-fit".</param>
        /// <returns>The corresponding <see cref="ConnectedApp" />.</returns>
        public static ConnectedApp ToConnectedApp(string integrationType)
        {
            // This maps a server integration string to an app; any unlisted string throws instead
            // of returning a default.
            switch (integrationType)
            {
                case "amazon-halo":
                    return ConnectedApp.AmazonHalo;
                case "apple-health":
                    return ConnectedApp.AppleHealth;
                case "google-fit":
                    return ConnectedApp.GoogleFit;
                case "garmin":
                    return ConnectedApp.Garmin;
                case "strava":
                    return ConnectedApp.Strava;
                case "oura-ring":
                    return ConnectedApp.Oura;
                default:
                    throw new NotSupportedException($"Not supported {nameof(integrationType)}: {integrationType}");
            }
        }

        /// <summary>
        /// Converts the provided Platform enum member to its corresponding String identifier.
        /// </summary>
        /// <param name="connectedApp">The <see cref="ConnectedApp" /> to convert.</param>
        /// <returns>The corresponding identifier.</returns>
        public static string ToIntegrationType(this ConnectedApp connectedApp)
        {
            // The inverse mapping, used for API paths and for matching server integrations; an
            // unlisted enum value throws.
            switch (connectedApp)
            {
                case ConnectedApp.Amazon:
                    return "strava";
                case ConnectedApp.AppleHealth:
                    return "apple-health";
                case ConnectedApp.GoogleFit:
                    return "google-fit";
                case ConnectedApp.Garmin:
                    return "garmin";
                case ConnectedApp.Strava:
                    return "strava";
                case ConnectedApp.Oura:
                    return "oura-ring";
                default:
                    throw new NotSupportedException($"Not supported {nameof(connectedApp)}: {connectedApp}");
            }
        }

        /// <summary>
        /// Creates <see cref="ISyncSettings"/>
        /// </summary>
        public static ISyncSettings CreateSyncSettings(this Dictionary<ConnectedAppPermission, bool> permissions)
        {
            // Send being absent means a receive-only app. Receive must always be present, or the
            // indexer throws KeyNotFoundException.
            if (!permissions.ContainsKey(ConnectedAppPermission.Send))
            {
                Log.Debug("Settings", "CreateSyncSettings: Returning Receive-Only sync settings.");
                // The presence of the Send key, not its value, picks the settings type; Send set
                // to false still gives two-way settings.
                return new OneWaySyncSettings()
                {
                    FromThirdParty = permissions[ConnectedAppPermission.Receive]
                };
            }

            Log.Debug("Settings", "CreateSyncSettings: Returning Send & Receive sync settings.");
            return new TwoWaySyncSettings
            {
                FromThirdParty = permissions[ConnectedAppPermission.Receive],
                ToThirdParty = permissions[ConnectedAppPermission.Send],
            };
        }

        /// <summary>
        /// This is the inverse of CreateSyncSettings. An unknown settings type yields no pairs,
        /// which gives an empty dictionary.
        /// </summary>
        private static IEnumerable<KeyValuePair<ConnectedAppPermission, bool>> CreatePermissionPairs(ISyncSettings syncSettings)
        {
            switch (syncSettings)
            {
                case OneWaySyncSettings _:
                    yield return KeyValuePair.Create(ConnectedAppPermission.Receive, ((OneWaySyncSettings)syncSettings).FromThirdParty);
                    yield break;
                case TwoWaySyncSettings _:
                    yield return KeyValuePair.Create(ConnectedAppPermission.Receive, ((TwoWaySyncSettings)syncSettings).FromThirdParty);
                    yield return KeyValuePair.Create(ConnectedAppPermission.Send, ((TwoWaySyncSettings)syncSettings).ToThirdParty);
                    yield break;
            }
            yield break;
        }

        /// <summary>
        /// Converts the provided <see cref="ConnectedAppPermission"/> collection into a <see cref="Dictionary{ConnectedAppPermission, bool}"/>
        /// </summary>
        /// <param name="permissions">The permissions to turn into a dictionary.</param>
        public static Dictionary<ConnectedAppPermission, bool> CreatePermissionsDictionary(
            params ConnectedAppPermission[] permissions)
        {
            // Every permission starts as false. A repeated permission makes ToDictionary throw
            // ArgumentException.
            return permissions.ToDictionary(permission => permission, _ => false);
        }

        /// <summary>
        /// Converts the provided <see cref="ISyncSettings"/> into a <see cref="Dictionary{ConnectedAppPermission, bool}"/>
        /// </summary>
        /// <param name="syncSettings">The sync settings to turn into a dictionary.</param>
        public static Dictionary<ConnectedAppPermission, bool> CreatePermissionsDictionary(
            this ISyncSettings syncSettings)
        {
            // The Dictionary constructor that takes pairs throws on duplicate keys; the pairs
            // produced above never repeat a key.
            return new Dictionary<ConnectedAppPermission, bool>(CreatePermissionPairs(syncSettings));
        }
    }
}
