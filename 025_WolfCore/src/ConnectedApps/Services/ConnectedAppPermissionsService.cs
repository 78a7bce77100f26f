/*
 * Sends a connected app's permission choices to the integration API. The app fixed at construction
 * supplies the integration ID, and the permission dictionary becomes one-way or two-way sync
 * settings before the update call.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Logger;
using Shire.Core.ConnectedApps;
using Shire.Core.ConnectedApps.Api;
using Shire.Core.ConnectedApps.Api.DataObjects;
using Shire.Core.ConnectedApps.Services;
using Wolf.Core.ConnectedApps.Util;

namespace Wolf.Core.ConnectedApps.Services
{
    public class ConnectedAppPermissionsService : IConnectedAppPermissionsService
    {
        private readonly ConnectedApp app;
        private readonly IFenrevioApiService apiService;

        public ConnectedAppPermissionsService(ConnectedApp app, IFenrevioApiService apiService)
        {
            this.app = app;
            this.apiService = apiService;
        }

        /// <summary>
        /// Updates the current <see cref="ConnectedApp"/> permissions.
        /// </summary>
        /// <param name="cancellationToken">Optional <see cref="CancellationToken"/> for cancelling the async operation.</param>
        public Task UpdatePermissionsAsync(Dictionary<ConnectedAppPermission, bool> permissions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Conversion and settings building run synchronously before the task is returned. An
            // unsupported app, or a dictionary without a Receive key, therefore throws to the
            // caller directly rather than through the task.
            string connectedAppId = app.ToIntegrationType();
            // For example, {Receive: true} with no Send key gives one-way settings with
            // FromThirdParty true.
            ISyncSettings syncSettings = permissions.CreateSyncSettings();
            IIFitConnectedAppsApi connectedAppsService = apiService.GetGatewayService<IIFitConnectedAppsApi>();
            Log.Trace("Settings", $"{nameof(UpdatePermissionsAsync)} : Updating permissions for {app} async");
            return connectedAppsService.UpdateIntegrationSyncSettings(connectedAppId, syncSettings, cancellationToken);
        }
    }
}
