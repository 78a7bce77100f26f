/*
 * Refit gateway interface for third-party integrations. It fetches an authorization URL to start
 * connecting an integration type, lists the user's integrations, deletes one, and patches its sync
 * settings. For HealthKit it lists exportable activity logs and posts which of them were exported.
 * Each call takes an optional CancellationToken.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.Gateway;
using Refit;
using Shire.Core.ConnectedApps.Api.DataObjects;

namespace Shire.Core.ConnectedApps.Api
{
    /// <summary>
    /// Refit attaches this interface-level Authorization header to every method below.
    /// </summary>
    [Headers("Authorization: Bearer")]
    public interface IIFitConnectedAppsApi : IGenericFenreVioGatewayApi
    {
        [Get("/third-party-adapter/connect/{integrationType}/init")]
        Task<AuthorizationUrlResponse> GetAuthorizationUrlAsync(string integrationType, CancellationToken cancellationToken = default);

        [Get("/third-party-adapter/user/integrations")]
        Task<UserIntegrationResponse[]> GetUserIntegrationsAsync(CancellationToken cancellationToken = default);

        [Delete("/third-party-adapter/user/integrations/{integrationType}")]
        Task DeleteIntegrationAsync(string integrationType, CancellationToken cancellationToken = default);

        [Patch("/third-party-adapter/user/integrations/{integrationType}/sync-settings")]
        Task UpdateIntegrationSyncSettings(string integrationType, [Body] ISyncSettings syncSettings, CancellationToken cancellationToken = default);

        /// <summary>
        /// The query string fixes externalApplication to healthkit, so this list only covers
        /// HealthKit exports.
        /// </summary>
        [Get("/lumberjack/v2/activity-logs/list-exportable?externalApplication=healthkit")]
        Task<List<ExportableActivityLogResponse>> GetHealthKitExportableActivityLogs(CancellationToken cancellationToken = default);

        [Post("/lumberjack/v2/activity-logs/external-export")]
        Task UpdateExportedStatus([Body] UpdateExportedStatusRequest body, CancellationToken cancellationToken = default);
    }
}
