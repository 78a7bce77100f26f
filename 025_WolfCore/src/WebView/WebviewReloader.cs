/*
 * Retries loading a web view until the shown URL matches DesiredWebviewUrl, reporting progress as
 * WebviewReloaderStatus values on ReloadStatusChanged. StartReload stores a function that returns
 * the current view URL, then checks connectivity and whether the URL already matches. Otherwise it
 * starts a cycle that waits RetryDelay, flushes the stored holder for the desired URL and emits
 * RetryLoadingWebView. Each retry starts a LoadingTimeout timer that checks again, until the URL
 * matches (Success) or attempts run out (Fail). While offline it emits Offline and, if
 * HandleNoInternetRecovery is set, emits RetryLoadingWebView once the connection returns.
 */
using Shire.Core.WebView;
using Plugin.Connectivity.Abstractions;
using Pelrenia.Core.Util;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System;
using fenreVio.Logger;

namespace Wolf.Core.WebView
{
    public class WebviewReloader : IWebviewReloader, IDisposable
    {
        private readonly IConnectivity connectivity;
        private readonly IWebviewHolderFactory webviewHolderFactory;
        /// <summary>
        /// The reloader never loads a page itself; it only flushes the store and emits statuses for
        /// subscribers to act on.
        /// </summary>
        private readonly Subject<WebviewReloaderStatus> _reloadStatusChanged = new Subject<WebviewReloaderStatus>();
        
        private Func<string> GetViewUrl;
        /// <summary>
        /// True from the start of a retry cycle until it ends in Success or Fail. A StartReload
        /// call during a cycle only reports Waiting.
        /// </summary>
        private bool waitingToReload;
        private IDisposable reloadSub;
        private IDisposable timeoutSub;
        private int reloadAttempts;

        public IObservable<WebviewReloaderStatus> ReloadStatusChanged => _reloadStatusChanged;
        public WebviewReloaderProperties Properties { get; set; }

        public WebviewReloader(IConnectivity connectivity, IWebviewHolderFactory webviewHolderFactory, WebviewReloaderProperties properties)
        {
            Properties = properties;
            this.connectivity = connectivity;
            this.webviewHolderFactory = webviewHolderFactory;
        }

        public void StartReload(Func<string> getCurrentViewUrl, bool waitForNoInternetRecovery = false)
        {
            // Removing the handler first keeps repeated StartReload calls from subscribing it more
            // than once.
            connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            GetViewUrl = getCurrentViewUrl;
            Reload();
        }

        private void Reload()
        {
            if (!connectivity.IsConnected)
            {
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.Offline);
                if (Properties.HandleNoInternetRecovery)
                {
                    // The handler removes itself on reconnect, so it fires at most once for each
                    // offline StartReload.
                    connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
                }
                return;
            }
            if(ViewDidLoadUrl())
            {
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.Success);
                return;
            }
            if(waitingToReload)
            {
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.Waiting);
                return;
            }
            waitingToReload = true;
            reloadAttempts = 0;
            HandleWebViewErrorLoading();
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.IsConnected && Properties.HandleNoInternetRecovery)
            {
                connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
                // Only a status is emitted here; no retry cycle starts until StartReload is called
                // again.
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.RetryLoadingWebView);
            }
        }

        private void HandleWebViewErrorLoading()
        {
            CleanUpReloaderSub();
            // The first check happens after RetryDelay, and any earlier pending delay is cancelled
            // first.
            reloadSub = Observable.Timer(Properties.RetryDelay)
            .SubscribeWithErrorLogging(_ =>
            {
                DoRetryLoadWebView();
            });
        }

        private void DoRetryLoadWebView()
        {
            if(ViewDidLoadUrl())
            {
                CleanUpTimeout();
                waitingToReload = false;
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.Success);
                return;
            }

            // Drops the stored holder for the desired URL before each retry attempt.
            webviewHolderFactory?.WebviewHolderStore.Flush(Properties.DesiredWebviewUrl);

            // Post-increment: with MaxAttempts 3, counts 0, 1 and 2 retry, and the fourth check
            // fails. Each new cycle starts the count again.
            if (reloadAttempts++ < Properties.MaxAttempts)
            {
                SubscribeTimeout();
                _reloadStatusChanged.OnNext(WebviewReloaderStatus.RetryLoadingWebView);
                return;
            }

            CleanUpTimeout();
            CleanUpReloaderSub();
            waitingToReload = false;
            _reloadStatusChanged.OnNext(WebviewReloaderStatus.Fail);
        }

        private bool ViewDidLoadUrl()
        {
            var result = false;

            try
            {
                // A missing getter yields null, and a getter that throws is logged and counted as
                // not loaded.
                result = GetViewUrl?.Invoke() == Properties.DesiredWebviewUrl;
            }
            catch(Exception ex)
            {
                Log.Debug("WebView", $"WebviewReloader - Error checking if WebviewUrl matches ViewModels => {ex.Message}");
            }

            return result;
        }

        private void SubscribeTimeout()
        {
            CleanUpTimeout();
            // Each retry gets a new timeout, and when it fires OnTimeout runs the next check. With
            // MaxAttempts 3, a load that never matches is checked four times and ends in Fail
            // after RetryDelay plus three timeouts.
            timeoutSub = Observable.Timer(TimeSpan.FromSeconds(Properties.LoadingTimeout.TotalSeconds))
            .SubscribeWithErrorLogging(_ =>
            {
                OnTimeout();
            });
        }

        private void OnTimeout()
        {
            CleanUpTimeout();
            DoRetryLoadWebView();
        }

        private void CleanUpTimeout()
        {
            timeoutSub?.Dispose();
            timeoutSub = null;
        }

        private void CleanUpReloaderSub()
        {
            reloadSub?.Dispose();
            reloadSub = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposing stops pending timers and connectivity handling but does not complete the
            // status subject.
            connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            CleanUpReloaderSub();
            CleanUpTimeout();
            GetViewUrl = null;
        }
    }
}
