using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using fenreVio.Logger;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Util;

namespace Shire.Core.WebView
{
    /// <summary>
    /// This class handles checking the web view for when & how frequently to check it.
    /// </summary>
    public class WebviewReloader : IWebviewReloader, IDisposable
    {
        /// <summary>
        /// Gets the reload status changed observable subject.
        /// </summary>
        /// <value>The reload status changed.</value>
        public IObservable<WebviewReloaderStatus> ReloadStatusChanged => _reloadStatusChanged;

        /// <summary>
        /// Gets or sets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public WebviewReloaderProperties Properties { get; set; }

        /// <summary>
        /// Statuses from DoRetryLoadWebView are raised inside Observable.Timer callbacks, not on
        /// the thread that called StartReload.
        /// </summary>
        private readonly Subject<WebviewReloaderStatus> _reloadStatusChanged = new Subject<WebviewReloaderStatus>();

        private readonly IConnectivity connectivity;

        private readonly IWebViewStore webViewStore;

        private Func<string> GetViewUrl;

        private bool waitingToReload = false;

        private IDisposable reloadSub;

        private IDisposable timeoutSub;

        private int reloadAttempts = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Shire.Core.WebView.WebviewReloader"/> class.
        /// </summary>
        /// <param name="connectivity">Connectivity.</param>
        /// <param name="webViewStore">Web view store.</param>
        public WebviewReloader(IConnectivity connectivity, IWebViewStore webViewStore, WebviewReloaderProperties properties)
        {
            Properties = properties;
            this.connectivity = connectivity;
            this.webViewStore = webViewStore;
        }

        /// <summary>
        /// Begins the reload.
        /// </summary>
        /// <param name="getCurrentViewUrl">Get current view URL.</param>
        /// <param name="waitForNoInternetRecovery">If set to <c>true</c> wait for no internet recovery.</param>
        public void StartReload(Func<string> getCurrentViewUrl, bool waitForNoInternetRecovery = false)
        {
            // Removing the handler first stops a repeated StartReload from leaving it subscribed
            // twice. Removing a handler that is absent does nothing.
            connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            GetViewUrl = getCurrentViewUrl;
            Reload();
        }

        /// <summary>
        /// Reload this instance.
        /// </summary>
        private void Reload()
        {
            // When offline, this reports NoInternet. If recovery is enabled, it waits for the
            // connectivity event, which asks for a reload instead of retrying here.
            if (!connectivity.IsConnected)
            {
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.NoInternet);

                if (Properties.HandleNoInternetRecovery)
                {
                    connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
                }
                return;
            }

            // Is the webview showing the correct content already?
            if (ViewDidLoadUrl())
            {
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.Finished);
                return;
            }

            // A retry cycle is already pending, so this call only reports WaitingOnReload and does
            // not start another timer.
            if (waitingToReload)
            {
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.WaitingOnReload);
                return;
            }

            // This is set before scheduling so that Reload calls during RetryDelay are absorbed.
            // It is reset when DoRetryLoadWebView finishes or fails.
            waitingToReload = true;
            reloadAttempts = 0;
            HandleWebViewErrorLoading();
        }

        /// <summary>
        /// Raises the connectivity changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Unsubscribing here makes ShouldReload fire once per reconnection. The flag is
            // checked again because Properties can be replaced after the handler was added.
            if (e.IsConnected && Properties.HandleNoInternetRecovery)
            {
                connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.ShouldReload);
            }
        }

        /// <summary>
        /// Pauses the default amount, then begins the process of web view reloading.
        /// </summary>
        private void HandleWebViewErrorLoading()
        {
            // Drops any pending delay timer so that only one retry is ever scheduled.
            CleanUpReloaderSub();

            // If an iOS webview's DidFailLoad method is called in the middle of creating a new view model
            // and that new view model wants to create a new webview, its creation fails on iOS with a message of
            // "-[Table destroyed while being enumerated".
            reloadSub = Observable.Timer(Properties.RetryDelay).SubscribeWithErrorLogging(_ => DoRetryLoadWebView());
        }

        /// <summary>
        /// Attempts to reload the webview, restricted to 2 attempts by default (3 calls to the webview actually occur if all attempts fail).
        /// </summary>
        private void DoRetryLoadWebView()
        {
            // The success check comes first, so a page that loaded during the delay or the timeout
            // finishes without another flush.
            if (ViewDidLoadUrl())
            {
                CleanUpTimeout();
                waitingToReload = false;
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.Finished);
                return;
            }

            // The flush is skipped when no store was given.
            webViewStore?.Flush(Properties.DesiredWebviewUrl);

            // The post-increment compares the old count. With MaxAttempts 2, counts 0 and 1
            // request reloads, and the third call reports Failed.
            if (reloadAttempts++ < Properties.MaxAttempts)
            {
                // When the timeout fires it re-enters this method. It then either sees the URL
                // loaded and finishes, or spends another attempt.
                SubscribeTimeout();
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.ShouldReload);
            }
            else
            {
                CleanUpTimeout();
                CleanUpReloaderSub();
                waitingToReload = false;
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.Failed);
            }
        }

        /// <summary>
        /// Determines if current webview url = ViewModel's DesiredWebviewUrl.
        /// </summary>
        /// <returns><c>true</c>, if web view did load, <c>false</c> otherwise.</returns>
        private bool ViewDidLoadUrl()
        {
            var loaded = false;

            try
            {
                // A null callback or a throwing one counts as not loaded. The comparison is exact
                // string equality, so a different case or a trailing slash also counts as not
                // loaded.
                loaded = GetViewUrl?.Invoke() == Properties.DesiredWebviewUrl;
            }
            catch (Exception e)
            {
                Log.Debug("WebView", "WebviewReloader - Error checking if WebviewUrl matches ViewModels => " + e.Message);
            }

            return loaded;
        }

        /// <summary>
        /// Subscribes the timeout observable.
        /// </summary>
        private void SubscribeTimeout()
        {
            CleanUpTimeout();
            timeoutSub = Observable.Timer(TimeSpan.FromSeconds(Properties.LoadingTimeout.TotalSeconds)).SubscribeWithErrorLogging(_ => OnTimeout()); ;
        }

        /// <summary>
        /// Called when timeout occurs before loading finishes.
        /// </summary>
        private void OnTimeout()
        {
            // Clears the timer that fired before retrying, because the retry may arm a new one.
            CleanUpTimeout();
            DoRetryLoadWebView();
        }

        /// <summary>
        /// Cleans up the timeout observable subscription.
        /// </summary>
        private void CleanUpTimeout()
        {
            timeoutSub?.Dispose();
            timeoutSub = null;
        }

        /// <summary>
        /// Cleans up the reloader subscription.
        /// </summary>
        private void CleanUpReloaderSub()
        {
            reloadSub?.Dispose();
            reloadSub = null;
        }

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose()
        {
            // Unhooks the connectivity handler and stops both timers, so no further status comes
            // from a pending timer.
            connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            CleanUpReloaderSub();
            CleanUpTimeout();
            GetViewUrl = null;
        }

    }
}
