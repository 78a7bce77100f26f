/*
 * Caches preloaded web views keyed by url, or by html for html pages, so a later screen can take
 * an already loaded view. Each entry carries a time-to-live that TimerElapsedEvent lowers on every
 * tick of a timer run by the subclass. Expired entries are removed on the main thread once their
 * view has no superview. Subclasses create the views and run the timer, and changes to the
 * dictionary happen under storeLock. A change of API environment flushes the whole cache.
 */
using System.Collections.Generic;
using Shire.Core.Analytics;
using Shire.Core.Services;
using Shire.Core.Util.Extensions;
using fenreVio.Api;
using MvvmCross.Platform;
using System.Linq;
using System;
using fenreVio.Logger;
using MvvmCross.Platform.Core;
using Pelrenia.Core.Util;
using fenreVio.CrashReporter;


namespace Shire.Core.WebView
{
    public abstract class BaseWebViewStore : IWebViewStore
    {
        /// <summary>
        /// Each tick subtracts this many seconds, so it has to match the period of the subclass
        /// timer.
        /// </summary>
        protected const int TimerIntervalInSeconds = 5;
        /// <summary>
        /// With 45 seconds, an entry goes 45, 40, … 0 over nine ticks and is first considered for
        /// removal on the tenth, about 50 seconds after preloading.
        /// </summary>
        public const int DefaultWebviewTTL = 45;

        private readonly ICoreAnalytics coreAnalytics;
        protected readonly ICrashReporter crashReporter;

        protected IDictionary<string, WebViewStoreObject> Store { get; private set; }
        public bool VerboseMode { get; set; }
        public bool Contains(IWebView webView)
        {
            if (Store == null) return false;
            return Store.Any(x => x.Value.WebView == webView);
        }
        private readonly object storeLock = new object();

        protected BaseWebViewStore(ICoreAnalytics coreAnalytics)
        {
            this.coreAnalytics = coreAnalytics;
            Store = new Dictionary<string, WebViewStoreObject>();

            IFenrevioApiService fenrevioApi;
            // If no API service is registered, nothing flushes the cache on an environment change.
            if (Mvx.TryResolve<IFenrevioApiService>(out fenrevioApi))
            {
                fenrevioApi.WhenApiEnvironmentChanged.SubscribeWithErrorLogging(obj =>
                {
                    FlushAll();
                });
            }
        }

        protected BaseWebViewStore(ICoreAnalytics coreAnalytics, ICrashReporter crashReporter) : this(coreAnalytics)
        {
            this.crashReporter = crashReporter;
        }

        protected IWebView CreateAndLoadWebView(string url) => CreateAndLoadWebViewByUrl(url);
        protected abstract IWebView CreateAndLoadWebViewByUrl(string url);
        protected abstract IWebView CreateAndLoadWebViewByHtml(string webviewHtml);
        public abstract void ClearWebViewCache();
        protected abstract void TimerStart();
        protected abstract void TimerStop();

        protected void TimerElapsedEvent()
        {
            // Look and make sure the viewmodel is destroyed... if not, refresh again
            lock (storeLock)
            {
                // Iterates a copy. The lock is re-entrant on one thread, so if the dispatcher runs
                // the action inline, the removal does not disturb this loop.
                foreach (var pair in Store.ToList())
                {
                    if (pair.Value.ttlRemaining <= 0)
                    {
                        /// we feel like in certain cases (2.3.4 android 2.5 devices, accidentally messaging the main thread here causes crashes, so we have added additional
                        /// checking in order to make sure this never happens
                        Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
                        {
                            lock (storeLock)
                            {
                                // A view still on screen is kept. Its TTL stays at or below zero,
                                // so it is checked again on every later tick.
                                if (!pair.Value.WebView.ViewHasSuperview)
                                {
                                    // remove reference to the viewmodel...
                                    pair.Value.WebView.DidNavigateDelegate = null;

                                    Store.Remove(pair.Key);
                                    Log.Trace(LogConstants.WebView, string.Format("TTL is up: Removing webview from store: {0}", pair.Key));
                                    if (Store.Count == 0)
                                    {
                                        // PreloadWebView restarts the timer for the next entry.
                                        TimerStop();
                                    }
                                }
                            }
                        });
                    }
                    else {
                        // 5 seconds is the timer interval
                        pair.Value.ttlRemaining -= TimerIntervalInSeconds;
                    }
                }
            }
        }

        public virtual void PreloadWebView(string url, IDictionary<string, string> configs, int ttlSeconds = DefaultWebviewTTL)
        {
            if (string.IsNullOrEmpty(url)) { return; }
            var urlToUse = AppendVerboseModifierIfRequired(url);
            lock (storeLock)
            {
                // A url already stored only gets its TTL reset; its view is not reloaded and its
                // configs are not replaced.
                if (!Store.ContainsKey(urlToUse))
                {
                    var webView = CreateAndLoadWebView(urlToUse);
                    var newStore = new WebViewStoreObject(urlToUse, webView, configs);
                    newStore.ttlRemaining = ttlSeconds;
                    // The store entry becomes the navigation delegate, so its configs are sent to
                    // the page when it finishes loading.
                    webView.DidNavigateDelegate = newStore;
                    Store[urlToUse] = newStore;
                    Log.Trace(LogConstants.WebView, string.Format("WVS stored url: {0}", urlToUse));
                }
                else {
                    Store[urlToUse].ttlRemaining = ttlSeconds;
                }
            }

            // Called on every preload, including TTL refreshes, so TimerStart must tolerate a
            // timer that is already running.
            TimerStart();
        }

        protected string AppendVerboseModifierIfRequired(string url)
        {
            // Adds the suffix once: with VerboseMode on, "page" becomes "page?verbose", and a url
            // already containing "?verbose" is returned as is.
            if (VerboseMode && url?.Contains("?verbose") != true)
            {
                return $"{url}?verbose";
            }
            return url;
        }

        /// <summary>
        /// On a hit, the cached view is handed out and its delegate cleared, so preload configs are
        /// never sent. A miss caches the new view with TTL ttlIfCreating (0 by default, so the next
        /// timer tick makes it eligible for eviction).
        /// </summary>
        protected IWebView FetchOrCreateWebViewByUrl(string url, int ttlIfCreating = DefaultWebviewTTL) => FetchOrCreateWebView(url, ttlIfCreating);

        /// <summary>As by url, with the page's html as the key.</summary>
        protected IWebView FetchOrCreateWebViewByHtml(string html, int ttlIfCreating = DefaultWebviewTTL) => FetchOrCreateWebView(html, ttlIfCreating, true);

        protected IWebView FetchOrCreateWebView(string url, int ttlIfCreating = 0, bool isHtml = false)
        {
            // An empty key gets a new view that is never cached.
            if (string.IsNullOrEmpty(url))
            {
                return isHtml ? CreateAndLoadWebViewByHtml(url) : CreateAndLoadWebView(url);
            }
            IWebView view;
            lock (storeLock)
            {
                try
                {
                    // The key is used as given, without the verbose suffix that PreloadWebView
                    // adds. A hit leaves the entry in the store, so TTL eviction still applies
                    // once the view is detached.
                    view = Store[url].WebView;
                    view.DidNavigateDelegate = null;
                    Log.Trace(LogConstants.WebView, string.Format("WVS found webview for url: {0}", url));
                }
                catch (KeyNotFoundException)
                {
                    // On a miss, the new entry holds no configs and is not set as the view's
                    // delegate, so no config call follows its navigation.
                    view = isHtml ? CreateAndLoadWebViewByHtml(url) : CreateAndLoadWebView(url);
                    coreAnalytics?.WVSCacheMiss(url);
                    Log.Trace(LogConstants.WebView, string.Format("WVS DIDN'T find a webview for url: {0}", url));
                    Store[url] = new WebViewStoreObject(url, view, null) { ttlRemaining = ttlIfCreating };
                }
            }
            return view;
        }

        /// <summary>
        /// Removes the view preloaded for the url, if one is held.
        /// </summary>
        public void Flush(string url)
        {
            // Applies the same verbose suffix as PreloadWebView so the keys match.
            var urlToUse = AppendVerboseModifierIfRequired(url);
            lock (storeLock)
            {
                if (Store.TryGetValue(urlToUse, out var item))
                {
                    item.WebView.DidNavigateDelegate = null;
                    Store.Remove(urlToUse);
                }
                // Stops the timer whenever the store ends up empty, even if nothing was removed.
                if (Store.Count == 0)
                {
                    TimerStop();
                }
            }
        }

        public void FlushAll()
        {
            Log.Trace(LogConstants.WebView, "Flushing WVS");
            lock (storeLock)
            {
                foreach (var item in Store)
                {
                    // Delegates are cleared before the store is emptied, so no view calls back
                    // into a dropped entry.
                    item.Value.WebView.DidNavigateDelegate = null;
                }
                Store.Clear();
            }
            TimerStop();
        }
    }
}
