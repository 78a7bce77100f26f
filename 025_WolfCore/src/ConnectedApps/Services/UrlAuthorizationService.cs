using System.Diagnostics.CodeAnalysis;
using System;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api;
using Shire.Core.ConnectedApps;
using Shire.Core.ConnectedApps.Api;
using Shire.Core.ConnectedApps.Api.DataObjects;
using Shire.Core.ConnectedApps.Services;
using Shire.Core.Util;
using Wolf.Core.ConnectedApps.Util;
using Pelrenia.Core.Util;
using Wolf.Core.Services;
using Wolf.Core.Services.MainThread;
using Wolf.Core.Util;
using Xamarin.Essentials;

namespace Wolf.Core.ConnectedApps.Services
{
    /// <summary>
    /// Service used to allow/deny authorization with third-party connected apps based on the associated web URLs.
    /// </summary>
    public class UrlAuthorizationService : IConnectedAppAuthorizationService
    {
        public const string CallbackScheme = "com.example.wolf";
        public const string CallbackHost = "third-party-adapter";
        public const string CallbackPathPrefix = "/connect";
        public const string CallbackUrl = CallbackScheme + "://" + CallbackHost + CallbackPathPrefix;
        private const string LogTag = nameof(UrlAuthorizationService);

        private readonly ConnectedApp app;
        private readonly IFenrevioApiService apiService;
        private readonly IMainThreadService mainThreadService;
        private readonly IWebAuthenticatorService webAuthenticatorService;
        private readonly bool refreshAuthUrlForEveryAttempt;
        /// <summary>
        /// Holds at most one holder, so a cache read, fetch or clear never overlaps another.
        /// </summary>
        private readonly SemaphoreSlim getAuthorizationUrlLock = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        private string cachedAuthorizationUrl;

        /// <summary>
        /// Initializes a new instance of the <see cref="UrlAuthorizationService"/> class.
        /// </summary>
        /// <param name="app">The connected app.</param>
        /// <param name="refreshAuthUrlForEveryAttempt">
        /// Flag indicating if authorization URLs should only be useable one time.
        /// </param>
        /// <param name="apiService">The API service.</param>
        /// <param name="mainThreadService">The main thread service.</param>
        public UrlAuthorizationService(ConnectedApp app, bool refreshAuthUrlForEveryAttempt, IFenrevioApiService apiService, IMainThreadService mainThreadService, IWebAuthenticatorService webAuthenticatorService)
        {
            this.app = app;
            this.refreshAuthUrlForEveryAttempt = refreshAuthUrlForEveryAttempt;
            this.apiService = apiService;
            this.mainThreadService = mainThreadService;
            this.webAuthenticatorService = webAuthenticatorService;
            // A cached URL belongs to the user who fetched it, so it is dropped whenever the
            // current user changes.
            apiService.WhenCurrentUserIdChanged.SubscribeWithErrorLogging(  async _ => {
                try
                {
                    await getAuthorizationUrlLock.WaitAsync().ConfigureAwait(false);
                    cachedAuthorizationUrl = null;
                }
                finally
                {
                    getAuthorizationUrlLock.Release();
                }
            });
            fenreVio.Logger.Log.Trace(nameof(UrlAuthorizationService), $"{nameof(UrlAuthorizationService)} created for {app}");
        }

        /// <summary>
        /// Launch WebView and return false if the URL changes with a failure indicated.
        /// </summary>
        /// <param name="cancellationToken">Optional <see cref="CancellationToken"/> for cancelling the async operation.</param>
        /// <returns>Boolean indicating if the authorization was successful.</returns>
        [SuppressMessage(
            "Async",
            "RS0030",
            Justification =
                "Cannot rename API: one of the APIs used in this method's body has an `Async` suffix, but it does not return an awaitable type.")]
        public async Task<bool> AuthorizeAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // First we need the authorization URL.
            // If we've already fetched one and we're reusing URLs, we'll get that one or wait
            // for an in-progress task to complete.
            // Otherwise we'll start the task to fetch a new URL and wait for it to complete.
            string authorizationUrl = await GetAuthorizationUrlAsync(cancellationToken, false).ConfigureAwait(continueOnCapturedContext: false);

            // The web authenticator shows UI, so the whole sign-in flow runs on the main thread.
            bool result = await mainThreadService.InvokeOnMainThreadAsync(
                async () =>
                {
                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        // Wait for the WebView to finish and give us a result.
                        WebAuthenticatorResult webAuthenticatorResult = await webAuthenticatorService.AuthenticateAsync(new Uri(authorizationUrl), new Uri(CallbackUrl));

                        // Success is read from the callback's query properties rather than assumed
                        // from reaching the callback.
                        var authorizationResult = new Shire.Core.ConnectedApps.Api.DataObjects.AuthorizationResult( webAuthenticatorResult.Properties );

                        if (!authorizationResult.ThirdPartyConnectionSuccess)
                        {
                            fenreVio.Logger.Log.Info(nameof(UrlAuthorizationService),
                                $"Authorization failed: {authorizationResult}");
                        }

                        return authorizationResult.ThirdPartyConnectionSuccess;
                    }
                    catch (TaskCanceledException exception)
                    {
                        fenreVio.Logger.Log.Info(nameof(UrlAuthorizationService),
                            $"Authorization cancelled: {exception}");
                        // Rethrown so the caller sees the cancellation; the finally block below
                        // still runs.
                        throw;
                    }
                    finally
                    {
                        // Prefetches the next URL without awaiting. With refresh on, the used URL
                        // is replaced; with it off, the cache is only filled if empty.
                        GetAuthorizationUrlAsync(cancellationToken: default(CancellationToken), forceRefresh: refreshAuthUrlForEveryAttempt);
                        // Fire and forget.
                    }
                });

            // Checked again after the main-thread work, so a cancellation during sign-in wins over
            // a result.
            cancellationToken.ThrowIfCancellationRequested();
            return result;
        }

        /// <summary>
        /// Deauthorizes the app with the connected app.
        /// </summary>
        /// <param name="cancellationToken">Optional <see cref="CancellationToken"/> for cancelling the async operation.</param>
        public async Task DeauthorizeAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            IIFitConnectedAppsApi connectedAppsApiService = apiService.GetGatewayService<IIFitConnectedAppsApi>();

            try
            {
                // The finally block below prefetches a URL for the next sign-in even when the
                // delete fails.
                await connectedAppsApiService.DeleteIntegrationAsync(app.ToIntegrationType(), cancellationToken);
            }
            finally
            {
                GetAuthorizationUrlAsync(cancellationToken: default(CancellationToken), forceRefresh: refreshAuthUrlForEveryAttempt);
                // Fire and forget.
            }
        }

        // This logic must be synchronized because if multiple threads could call this multiple times, and the URL ends up expired, this might just fetch a new expired
        // URL and keep trying to retrieve one.
        // Must also handle the case of the URL not existing yet, but another call is in progress to fetch one.  In this case the thread should
        // await the other task rather than fetching another one.
        private async Task<string> GetAuthorizationUrlAsync(CancellationToken cancellationToken = default(CancellationToken), bool forceRefresh = false)
        {
            try
            {
            await getAuthorizationUrlLock.WaitAsync().ConfigureAwait(false);
            // Fetching while holding the lock makes concurrent callers wait and then reuse one
            // result instead of each fetching their own.
            if (forceRefresh || cachedAuthorizationUrl.IsNullOrEmpty())
            {
                fenreVio.Logger.Log.Trace(nameof(UrlAuthorizationService), "Fetching Auth Url...");
                string authorizationUrl = await FetchAuthorizationUrlAsync(cancellationToken).ConfigureAwait(false);
                cachedAuthorizationUrl = authorizationUrl;
                return cachedAuthorizationUrl;
            }
            else
            {
                return cachedAuthorizationUrl;

            }
            }
            catch(Exception e)
            {
                // Errors are logged and rethrown, so callers see the original exception or cancellation.
                fenreVio.Logger.Log.Error("Settings",$"Error getting authorization URL: {e.Message}");
                throw;
            }
            finally
            {
                getAuthorizationUrlLock.Release();
            }

            return null;
        }

        private async Task<string> FetchAuthorizationUrlAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            IIFitConnectedAppsApi connectedAppsApiService = apiService.GetGatewayService<IIFitConnectedAppsApi>();
            AuthorizationUrlResponse authorizationUrlResponse =
                await connectedAppsApiService.GetAuthorizationUrlAsync(app.ToIntegrationType(), cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            // The response's RedirectUrl is the page the user opens to sign in to the third party.
            return authorizationUrlResponse.RedirectUrl;
        }
    }
}
