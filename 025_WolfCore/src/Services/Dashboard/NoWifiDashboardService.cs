/*
 * Drives recovery from a no-internet state: a GainedInternet refresh event or a manual TryAgain
 * runs one reconnect routine that publishes progress through three string streams. The routine
 * either sends the user to the lock screen or flushes cached webviews, then confirms the session
 * by fetching the logged-in user when there is one. isAttemptingToConnect gates the routine; it is
 * cleared on failure, on an exception or by ResetState, but stays set after success, so later
 * triggers are ignored until ResetState is called. Dispose ends the subscription and completes the
 * streams.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api;
using MvvmCross.Platform;
using Plugin.Connectivity.Abstractions;
using Pelrenia.Core.Ble;
using Pelrenia.Core.Util;
using Wolf.Core.Resources;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Util;
using Wolf.Core.ViewModels;
using Wolf.Core.WebView;
namespace Wolf.Core.Services.Dashboard
{
	public class NoWifiDashboardService : INoWifiDashboardService, IDisposable
	{
		public IObservable<string> WhenAttemptingToConnect => attemptingToConnect;

		public IObservable<string> WhenSuccessfullyConnected => successfullyConnected;

		public IObservable<string> WhenFailedToConnect => failedToConnect;

		public TimeSpan FeatureFlagSyncTimeout = TimeSpan.FromSeconds(15);

		/// <summary>
		/// Nulled in Dispose, after which the null-conditional OnNext calls emit nothing.
		/// </summary>
		private Subject<string> attemptingToConnect = new Subject<string>();
		private Subject<string> successfullyConnected = new Subject<string>();
		private Subject<string> failedToConnect = new Subject<string>();

		private bool isAttemptingToConnect;
		private readonly IConnectivity connectivity;
		private readonly INeedsRefreshService needsRefreshService;
		private readonly IFenrevioApiService fenrevioApi;
		private readonly IWebviewHolderFactory webviewHolderFactory;
		private IDisposable gainedInternetSub;
		private IDisposable urlFlagsUpdatedSub;

		public NoWifiDashboardService(IConnectivity connectivity, INeedsRefreshService needsRefreshService, IFenrevioApiService fenrevioApi, IWebviewHolderFactory webviewHolderFactory)
		{
			this.connectivity = connectivity;
			this.needsRefreshService = needsRefreshService;
			this.fenrevioApi = fenrevioApi;
			this.webviewHolderFactory = webviewHolderFactory;

			// Subscribing in the constructor means the service reacts to regained internet from
			// creation until Dispose.
			SetupGainedInternetSub();
		}

		private void SetupGainedInternetSub()
		{
			// Disposing any earlier subscription first keeps a repeated call from running
			// OnInternetGained twice per event.
			gainedInternetSub?.Dispose();
			gainedInternetSub = needsRefreshService.WhenNeedsRefresh
				.Where(payload => payload.Cause == RefreshCause.GainedInternet)
				.SubscribeAsyncWithErrorLogging(async _ => await OnInternetGained());
		}

		public void ResetState()
		{
			this.isAttemptingToConnect = false;
		}

		public async Task TryAgain()
		{
			if (isAttemptingToConnect)
			{
				return;
			}

			// With no connection the failure message is published without touching the gate.
			bool isConnectedToWifi = connectivity.IsConnected;
			if (!isConnectedToWifi)
			{
				failedToConnect?.OnNext(AppStrings.unable_to_connect);
				return;
			}

			await OnInternetGained().ConfigureAwait(false);
		}


		private async Task OnInternetGained()
		{
			// Keeps the event handler and TryAgain from running the routine while a run is in
			// progress or after a success.
			if (isAttemptingToConnect)
			{
				return;
			}

			try
			{
				this.isAttemptingToConnect = true;
				this.attemptingToConnect?.OnNext(AppStrings.attempting_to_reconnect);

				// The lock screen takes priority over the webview flush; clearing the flag first
				// makes this navigation happen once.
				if (Mvx.TryResolve<ILockScreenHandler>(out var lockScreenHandler) && lockScreenHandler != null && lockScreenHandler.LockWhenFinishProcess)
				{
					lockScreenHandler.LockWhenFinishProcess = false;
					lockScreenHandler.NavigateToLockScreen(null, false);
				}
				else
				{
					string dashboardWalleUrl = null;
					if (Mvx.TryResolve<Shire.Core.Services.IFeatureFlagManager>(out var featureFlagManager))
					{
						dashboardWalleUrl = MainToolbarViewModel.GetWallEUrlWhenNeed(featureFlagManager, Shire.Core.Services.FeatureFlags.WallEDashboardUrl, Shire.Core.Services.FeatureFlags.WolfDashboardWebviewUrl);
					}
					// With no dashboard URL every cached webview is flushed; otherwise the one for
					// that URL is kept.
					if (dashboardWalleUrl.IsNullOrEmpty())
					{
						webviewHolderFactory.WebviewHolderStore.FlushAll();
					}
					else
					{
						webviewHolderFactory.WebviewHolderStore.FlushAllExcluding(dashboardWalleUrl);
					}
				}

				// Without a logged-in user, success is reported immediately and no request is
				// made; with one, a null FetchMe result counts as failure.
				bool shouldCheckUser = fenrevioApi.HasLoggedInUser;
				bool couldFetchMe = !shouldCheckUser;

				if (!couldFetchMe)
				{
					var me = await fenreVio.Api.DataObjects.User.FetchMe(fenrevioApi);
					couldFetchMe = me != null;
				}

				if (couldFetchMe)
				{
					// Success leaves isAttemptingToConnect true.
					successfullyConnected?.OnNext(string.Empty);
				}
				else
				{
					failedToConnect?.OnNext(AppStrings.unable_to_connect);
					isAttemptingToConnect = false;
				}
			}
			catch
			{
				// Clearing the gate before rethrowing lets a later trigger try again; the
				// exception reaches the subscription handler or TryAgain's caller.
				isAttemptingToConnect = false;
				throw;
			}
		}

		public void Dispose()
		{
			gainedInternetSub?.Dispose();
			gainedInternetSub = null;

			// Completing before disposing lets subscribers see each stream end.
			attemptingToConnect?.OnCompleted();
			attemptingToConnect?.Dispose();
			attemptingToConnect = null;

			successfullyConnected?.OnCompleted();
			successfullyConnected?.Dispose();
			successfullyConnected = null;

			failedToConnect?.OnCompleted();
			failedToConnect?.Dispose();
			failedToConnect = null;

			urlFlagsUpdatedSub?.Dispose();
			urlFlagsUpdatedSub = null;
		}
	}
}
