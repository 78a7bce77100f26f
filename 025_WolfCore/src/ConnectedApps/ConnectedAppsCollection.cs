using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.ConnectedApps;
using Shire.Core.ConnectedApps.Api;
using Shire.Core.ConnectedApps.Api.DataObjects;
using Shire.Core.ConnectedApps.HealthKit;
using Wolf.Core.ConnectedApps.HealthKit.Services;
using Wolf.Core.ConnectedApps.Util;
using Wolf.Core.Services;
using Wolf.Core.Services.MainThread;
using Wolf.Core.Source.Services.Culture;

namespace Wolf.Core.ConnectedApps
{
    /// <summary>
    /// Collection of supported fitness apps.
    /// </summary>
    public class ConnectedAppsCollection : IConnectedAppsCollection
    {
        private readonly IFenrevioApiService apiService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedAppsCollection"/> class.
        /// </summary>
        /// <param name="apiService">The API service.</param>
        /// <param name="mainThreadService">The application's main thread service.</param>
        /// <param name="changeLanguageService">The display language switcher.</param>
        public ConnectedAppsCollection(
            IFenrevioApiService apiService,
            IMainThreadService mainThreadService,
            IWebAuthenticatorService webAuthenticatorService,
            IChangeLanguageService changeLanguageService)
        {
            this.apiService = apiService;

            var connectedApps = new List<IConnectedAppContainer>();

            IAppleHealthAuthorizationService healthKit;
            // Apple Health is added only when a HealthKit authorization service is registered, so
            // on other platforms the list has no Apple Health entry.
            if (Mvx.TryResolve(out healthKit))
            {
                connectedApps.Add(new AppleHealthConnectedAppContainer(changeLanguageService, healthKit));
            }

            connectedApps.Add(new GarminConnectedAppContainer(changeLanguageService, apiService, mainThreadService, webAuthenticatorService));
            connectedApps.Add(new GoogleFitConnectedAppContainer(changeLanguageService, apiService, mainThreadService, webAuthenticatorService));
            connectedApps.Add(new StravaConnectedAppContainer(changeLanguageService, apiService, mainThreadService, webAuthenticatorService));

            // Sorted by DisplayItemName using the culture-sensitive string.Compare; a null name
            // sorts before any text.
            connectedApps.Sort((x, y) => string.Compare(x.DisplayItemName, y.DisplayItemName));

            // The list is fixed after construction; UpdateAsync changes each container's state but
            // never the membership.
            ConnectedApps = connectedApps.AsReadOnly();
        }

        /// <summary>
        /// Gets the corresponding container for the desired connected app.
        /// </summary>
        /// <param name="connectedApp">The <see cref="ConnectedApp" /> to fetch the container of.</param>
        /// <returns>The container.</returns>
        public IConnectedAppContainer this[ConnectedApp connectedApp]
        {
            get
            {
                // First throws InvalidOperationException when the app has no container, for
                // example Apple Health without HealthKit or Oura.
                return ConnectedApps.First(container => container.App == connectedApp);
            }
        }

        /// <summary>
        /// Gets the supported third-party fitness applications.
        /// </summary>
        public IReadOnlyList<IConnectedAppContainer> ConnectedApps { get; }

        /// <summary>
        /// Fetches the latest connected app info from the API and updates the collection.
        /// </summary>
        /// <param name="cancellationToken">Optional <see cref="CancellationToken"/> for cancelling the async operation.</param>
        public async Task UpdateAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            IIFitConnectedAppsApi connectedAppsApiService = apiService.GetGatewayService<IIFitConnectedAppsApi>();
            // One request gets all integrations, then the result is matched locally for each
            // container.
            UserIntegrationResponse[] currentIntegrations = await connectedAppsApiService.GetUserIntegrationsAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            foreach (IConnectedAppContainer container in ConnectedApps)
            {
                // Only active integrations count. If there is no match, null is passed, so each
                // container's Update must accept null.
                UserIntegrationResponse integrationResponse = currentIntegrations.FirstOrDefault(
                    integration => integration.IntegrationType == container.App.ToIntegrationType() && integration.IsActive);
                container.Update(integrationResponse);
            }
        }
    }

    /// <summary>
    /// Message sent when the connected apps collection is updated.
    /// </summary>
    public class ConnectedAppsCollectionUpdatedMessage : MvvmCross.Plugins.Messenger.MvxMessage
    {
        public ConnectedAppsCollectionUpdatedMessage(object sender)
            : base(sender)
        {
        }
    }
}
