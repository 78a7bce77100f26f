/*
 * Keeps a pool of preloaded web views, each wrapped in a WebviewHolder, keyed by the URL's
 * WebviewHolderFactoryStoreKey, or by a fresh GUID for HTML content or data CreateUrlSafe rejects.
 * PreloadWebView and FetchOrCreateWebviewHolder fill the dictionary. TimerElapsedEvent, driven by
 * the subclass timer, counts down each holder's TtlRemaining and schedules removal once it reaches
 * zero. The Store mutations shown are guarded by storeLock, and preload creation, expiry cleanup
 * and flush disposal are posted to the main thread through IMvxMainThreadDispatcher. Subclasses
 * supply platform web view creation, cache clearing and timer start/stop.
 */
using fenreVio.Api;
using fenreVio.Logger;
using MvvmCross.Platform.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Shire.Core.Analytics;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Util;
using Wolf.Core.Source.Webview;
using MvvmCross.Platform;
using Shire.Core.WebView;
using fenreVio.CrashReporter;
using Shire.Core.Services;

namespace Wolf.Core.WebView
{
    public abstract class BaseWebviewHolderStore : IWebviewHolderStore
    {
        /// <summary>
        /// Amount taken off each holder's TtlRemaining per TimerElapsedEvent call; TTLs only count
        /// real seconds if the subclass timer fires at this interval.
        /// </summary>
        protected const int TimerIntervalInSeconds = 5;
        /// <summary>
        /// TTL in seconds used by PreloadWebView when none is given: with a 5-second step, 45 drops
        /// to 0 after nine ticks, and the tenth tick schedules removal.
        /// </summary>
        public const int DefaultWebviewTTL = 45;
        private const string LogTag = "WebView";

        protected readonly ICrashReporter crashReporter;
        private readonly ICoreAnalytics coreAnalytics;
        protected abstract IWebView CreateWebView();
        protected abstract IWebView CreateAndLoadWebViewByUrl(string url);
        protected abstract IWebView CreateAndLoadWebViewByHtml(string webviewHtml);
        public abstract void ClearWebViewCache();
        protected abstract void TimerStart();
        protected abstract void TimerStop();

        /// <summary>
        /// Dispatched main-thread actions take this lock again themselves, because they run after
        /// the enclosing lock section has been released.
        /// </summary>
        private readonly object storeLock = new object();
        protected IDictionary<string, WebviewHolder> Store { get; private set; }

        public bool Contains(IWebView webView)
        {
            // Matches by reference identity, so a different web view instance is never counted;
            // yields false while Store is null.
            return Store?.Any(x => ReferenceEquals(x.Value.WebView, webView)) ?? false;
        }

        public bool Contains(string url)
        {
            // Unlike CreateUrlSafe used elsewhere, the Uri constructor throws on null, relative or
            // malformed input instead of returning null.
            var uri = new Uri(url);
            var key = uri.WebviewHolderFactoryStoreKey();
            return Store?.ContainsKey(key) ?? false;
        }

        public bool ContainsBaseUrlAndFragment(string baseUrl, string fragment = null)
        {
            // Strips one leading "#", so "#tab" and "tab" both match keys ending in "#tab".
            if (fragment?.StartsWith("#") ?? false)
            {
                fragment = fragment.Substring(1);
            }

            return Store?.Any(x =>
            {
                var containsBaseUrl = x.Key.StartsWith(baseUrl);
                var containsFragment = string.IsNullOrEmpty(fragment) ? !x.Key.Contains("#") : x.Key.EndsWith($"#{fragment}") ;
                return containsBaseUrl && containsFragment;
            }) ?? false;
        }

        protected BaseWebviewHolderStore(ICoreAnalytics coreAnalytics, ICrashReporter crashReporter)
        {
            this.coreAnalytics = coreAnalytics;
            this.crashReporter = crashReporter;
            Store = new Dictionary<string, WebviewHolder>();

            // Flushes the whole pool whenever the API environment changes, so holders loaded under
            // the previous environment are not reused; the subscription is made only if the
            // service is registered when the store is constructed.
            if (Mvx.TryResolve<IFenrevioApiService>(out IFenrevioApiService fenrevioApiService))
            {
                fenrevioApiService.WhenApiEnvironmentChanged.SubscribeWithErrorLogging((x) => FlushAll());
            }
        }

        protected void TimerElapsedEvent()
        {
            lock (storeLock)
            {
                // Walks a snapshot of the entries; the removals themselves happen later in the
                // dispatched cleanup.
                foreach (var pair in Store.ToList())
                {
                    if (pair.Value.TtlRemaining <= 0)
                    {
                        // An expired holder is only scheduled for cleanup here; its TtlRemaining
                        // stays at or below zero, so every later tick posts cleanup again until
                        // the entry is removed or its TTL is reset by a fetch or preload.
                        Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() => { lock (storeLock) CleanStorePair(pair); });
                    }
                    else
                    {
                        pair.Value.TtlRemaining -= TimerIntervalInSeconds;
                    }
                }
            }
        }

        /// <summary>
        /// Removes an expired entry only when its web view reports IsFlushable, otherwise it stays
        /// and is retried on the next tick; a null web view also leaves it in place. The timer
        /// stops once the store is empty.
        /// </summary>
        private void CleanStorePair(KeyValuePair<string, WebviewHolder> pair)
        {
            try //in case storeObjectDisposedException
            {
                if (pair.Value.WebView?.IsFlushable == true)
                {
                    pair.Value.Dispose();
                    Store.Remove(pair.Key);
                    Log.Trace(LogTag, $"TTL is up: Removing webview from store: {pair.Key}");
                    if (Store.Count == 0)
                    {
                        TimerStop();
                    }
                }
            }
            catch (ObjectDisposedException e)
            {
                // Disposal of an already disposed holder is reported to the crash reporter, with
                // the store key and URL attached to the exception data.
                Log.Error(LogTag, $"Disposed object in {this}.{nameof(TimerElapsedEvent)}", e);
                e.Data.Add("WebviewKey", pair.Key);
                e.Data.Add("StoreObjectUrl", pair.Value.Url);
                if (Mvx.TryResolve(out IDialogPresenter dialog))
                    e.Data.Add("CurrentMainViewModel", "CurrentMainViewModel");
                crashReporter.ReportError(e.Message, e);

                Log.Trace(LogTag, $"Removing {pair.Value?.Url ?? "null"} from WebViewStore");

                Store.Remove(pair.Key); //prevent exception, so ttl can continue
                Log.Trace(LogTag, $"TTL is up: Removed webview from store: {pair.Key}");
                if (Store.Count == 0)
                {
                    TimerStop();
                }
            }
        }

        /// <summary>
        /// For a new key, creation of the holder is posted to the main thread; for an existing key,
        /// only its TTL is reset. URLs that CreateUrlSafe rejects are ignored without starting the
        /// timer.
        /// </summary>
        public virtual void PreloadWebView(string url,
            int ttlSeconds = DefaultWebviewTTL,
            WebviewHolderType webviewHolderType = WebviewHolderType.Default,
            Func<Task<IDictionary<string, string>>> getAdditionalConfig = null)
        {
            var uri = url.CreateUrlSafe();
            if (uri == null)
                return;

            var webviewStoreKey = uri.WebviewHolderFactoryStoreKey();
            var fullUrl = uri.OriginalString;
            Log.Trace(LogTag, $"WVS Preload requested...\nfor url: {fullUrl}\nuse key: {webviewStoreKey}");
            lock (storeLock)
            {
                // The key check and the insert are separate lock sections; the holder only appears
                // in Store once the dispatched action has run.
                if (!Store.ContainsKey(webviewStoreKey))
                {
                    Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
                    {
                        var s = FetchOrCreateWebviewHolderByUrl(fullUrl, new WebviewHolderCreationOptions
                        {
                            TtlIfCreating = ttlSeconds,
                            GetAdditionalConfig = getAdditionalConfig,
                            WebviewHolderType = webviewHolderType
                        });
                        lock (storeLock)
                        {
                            // The preload TTL overrides whatever TTL the fetched holder had,
                            // including a holder that was already stored.
                            s.TtlRequested = ttlSeconds;
                            s.TtlRemaining = ttlSeconds;
                            Log.Trace(LogTag, $"Adding {s?.Url ?? "null"} to WebViewStore");

                            Store[webviewStoreKey] = s;
                            Log.Trace(LogTag, $"WVS stored url: {webviewStoreKey}");
                        }
                    });
                }
                else
                {
                    Store[webviewStoreKey].TtlRequested = ttlSeconds;
                    Store[webviewStoreKey].TtlRemaining = ttlSeconds;
                    Log.Trace(LogTag, $"WVS updated to {ttlSeconds} ttlSeconds for url: {webviewStoreKey}");
                }
            }
            // Runs on both branches, so a plain TTL refresh also starts the timer.
            TimerStart();
        }

        public WebviewHolder FetchOrCreateWebviewHolderByUrl(string url, WebviewHolderCreationOptions creationOptions = null)
        {
            return FetchOrCreateWebviewHolder(url, false, creationOptions);
        }

        public WebviewHolder FetchOrCreateWebviewHolderByHtml(string html, WebviewHolderCreationOptions creationOptions = null)
        {
            return FetchOrCreateWebviewHolder(html, true, creationOptions);
        }

        /// <summary>
        /// Reuses a stored holder for a URL key when its TTL has not run out and its web view has a
        /// bridge, resetting TtlRemaining to TtlRequested; otherwise creates and stores a new one.
        /// The lookup uses exceptions for control flow: a missing key throws KeyNotFoundException
        /// from the indexer, and stale entries throw the private exceptions below.
        /// </summary>
        protected WebviewHolder FetchOrCreateWebviewHolder(string data, bool isHtml, WebviewHolderCreationOptions creationOptions)
        {
            if (creationOptions == null)
            {
                // Default options supply the TTL, holder type and config callback used if a holder
                // has to be created.
                creationOptions = new WebviewHolderCreationOptions();
            }

            WebviewHolder store;
            var webviewStoreKey = string.Empty;
            var fullUrl = string.Empty;

            var urlSafe = data.CreateUrlSafe();
            if (!isHtml && urlSafe != null)
            {
                webviewStoreKey = urlSafe.WebviewHolderFactoryStoreKey();
                fullUrl = urlSafe.OriginalString;
            }
            else
            {
                // A GUID key is always new, so the lookup below misses and HTML content is never
                // reused from the pool.
                webviewStoreKey = Guid.NewGuid().ToString();
            }

            Log.Trace(LogTag, $"WVS Fetch/create requested...\nfor url: {fullUrl}\nuse key: {webviewStoreKey}");

            lock (storeLock)
            {
                try //to get from store
                {
                    store = Store[webviewStoreKey];
                    if (store.TtlRemaining <= 0)
                    {
                        throw new TtlExpiredException();
                    }

                    Store[webviewStoreKey].TtlRemaining = Store[webviewStoreKey].TtlRequested;

                    if (store.WebView?.Bridge == null)
                    {
                        throw new BadWebviewException();
                    }

                    Log.Trace(LogTag, $"WVS found webview for url: {webviewStoreKey}");
                }
                catch (KeyNotFoundException)
                {
                    Log.Trace(LogTag, $"WVS DIDN'T find a webview for url: {webviewStoreKey}");
                    store = CreateAndStoreWebviewHolder(isHtml, data, creationOptions.WebviewHolderType, fullUrl, creationOptions.TtlIfCreating, webviewStoreKey,
                        creationOptions.GetAdditionalConfig, creationOptions.ShouldCacheWebPages, creationOptions.LogTag);
                }
                catch (TtlExpiredException)
                {
                    Log.Trace(LogTag, $"WVS TTL for key expired: {webviewStoreKey}");
                    // Flush posts disposal to the main thread and later removes the key only if it
                    // still maps to the old holder, so the replacement stored just below survives.
                    Flush(data);
                    store = CreateAndStoreWebviewHolder(isHtml, data, creationOptions.WebviewHolderType, fullUrl, creationOptions.TtlIfCreating, webviewStoreKey,
                        creationOptions.GetAdditionalConfig, creationOptions.ShouldCacheWebPages, creationOptions.LogTag);
                }
                catch (BadWebviewException)
                {
                    Log.Trace(LogTag, $"WVS store object had a bad webview for : {webviewStoreKey}");
                    Flush(data);
                    store = CreateAndStoreWebviewHolder(isHtml, data, creationOptions.WebviewHolderType, fullUrl, creationOptions.TtlIfCreating, webviewStoreKey,
                        creationOptions.GetAdditionalConfig, creationOptions.ShouldCacheWebPages, creationOptions.LogTag);
                }
            }
            return store;
        }

        /// <summary>
        /// Callers hold storeLock while this runs. The holder is set as DidNavigateDelegate before
        /// LoadUrl so the first navigation reaches it; for HTML, fullUrl is an empty string.
        /// </summary>
        private WebviewHolder CreateAndStoreWebviewHolder(bool isHtml, string data, WebviewHolderType webviewHolderType, string fullUrl, int ttlIfCreating, string webviewStoreKey,
            Func<Task<IDictionary<string, string>>> getAdditionalConfig, bool shouldCacheWebPages, string logTag)
        {
            IWebView webview;

            // HTML is loaded by the subclass itself; non-empty URL data gets a bare web view from
            // CreateWebView, navigated by LoadUrl below.
            if (isHtml)
            {
                webview = CreateAndLoadWebViewByHtml(data);
            }
            else if (string.IsNullOrEmpty(data))
            {
                webview = CreateAndLoadWebViewByUrl(data);
            }
            else
            {
                webview = CreateWebView();
            }

            var storeObject = WebviewHolderManager.Create(
                webviewHolderType,
                fullUrl,
                webview,
                ttlIfCreating,
                webviewStoreKey,
                getAdditionalConfig);

            webview.DidNavigateDelegate = storeObject;
            webview.LoadUrl(fullUrl);
            Store[webviewStoreKey] = storeObject;

            webview.ChangeCacheMode(shouldCacheWebPages);

            webview.Bridge.LogTag = logTag;

            if (webview.IsLoaded) //possible if it's loaded but in weird state like when app is moved to background
                storeObject.WebViewFinishedNavigating();
            // Copies the web view's current readiness into the new holder.
            storeObject.IsReadyToCommunicate = webview.IsReadyToCommunicate;
            return storeObject;
        }

        public void FlushAll()
        {
            FlushAllExcluding();
        }

        /// <summary>
        /// Each excluded URL is reduced to its BaseUrl, unparseable ones are dropped, and any key
        /// containing one of those bases is kept. The other holders are removed only when their web
        /// view agrees through ShouldFlush.
        /// </summary>
        public void FlushAllExcluding(params string[] excludedUrls)
        {
            Log.Trace(LogTag, "Flushing WVS");

            string[] excludedBaseUrls = excludedUrls.Select(x => x.CreateUrlSafe()?.BaseUrl()).Where(x => x != null).ToArray();
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(
                () =>
                {
                    var keysToRemove = new List<string>();
                    lock (storeLock)
                    {
                        foreach (var pair in Store)
                        {
                            if (excludedBaseUrls.Any(x => pair.Key.Contains(x)))
                                continue;

                            if (pair.Value.WebView?.ShouldFlush(pair.Value.WebView) == true)
                            {
                                pair.Value.Dispose();
                                keysToRemove.Add(pair.Key);
                            }
                            else
                            {
                                Log.Trace(LogTag, $"Not flushing url: {pair.Key}");
                            }
                        }
                        // Keys are removed after the loop, because a Dictionary cannot be modified
                        // while it is being enumerated.
                        keysToRemove.ForEach(x =>
                            Store.Remove(x));
                    }
                });
            if (Store.Count == 0)
            {
                TimerStop();
            }
        }

        public void Flush(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                Log.Error(LogTag, "Unable to flush a null URL.");
                return;
            }
            // A URL that CreateUrlSafe rejects gives a null key, which makes the overload below
            // return without flushing.
            var urlSafe = url.CreateUrlSafe();
            var webviewStoreKey = urlSafe?.WebviewHolderFactoryStoreKey();
            Flush(url, webviewStoreKey);
        }

        public void FlushByKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                Log.Error(LogTag, "Unable to flush a null Key.");
                return;
            }
            // The empty URL is only used in log messages; the key alone selects the entry.
            Flush(string.Empty, key);
        }

        public void Flush(string url, string webviewStoreKey)
        {
            if (webviewStoreKey == null) return; //null key causes an excecption
            Log.Trace(LogTag, $"WVS Flush requested...\nfor url: {url}\nuse key: {webviewStoreKey}");
            lock (storeLock)
            {
                if (Store.ContainsKey(webviewStoreKey))
                {
                    // Holder and web view are captured now, while the decision to dispose is made
                    // later on the main thread through ShouldFlush.
                    var storedHolder = Store[webviewStoreKey];
                    var storedWebView = storedHolder.WebView;
                    Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
                    {
                        if (storedWebView?.ShouldFlush(storedWebView) == true)
                        {
                            lock (storeLock)
                            {
                                storedHolder.Dispose();
                                // Removes the key only if it still maps to the captured holder, so
                                // a replacement stored in the meantime, for example by
                                // FetchOrCreateWebviewHolder after a TTL expiry, stays in the
                                // pool.
                                if (Store.TryGetValue(webviewStoreKey, out WebviewHolder currentHolder) && ReferenceEquals(currentHolder, storedHolder))
                                    Store.Remove(webviewStoreKey);
                            }
                            Log.Trace(LogTag, $"Flushing WVS for url: {url} Base:{webviewStoreKey}");
                        }
                        else
                        {
                            Log.Trace(LogTag, $"Not flushing url: {url} Base:{webviewStoreKey}");
                        }
                    });
                }
            }
            if (Store.Count == 0)
            {
                TimerStop();
            }
        }

        /// <summary>
        /// Used only as control flow inside FetchOrCreateWebviewHolder, where both exceptions are
        /// caught.
        /// </summary>
        private class TtlExpiredException : Exception
        {
            public TtlExpiredException()
            {
            }
        }

        private class BadWebviewException : Exception
        {
            public BadWebviewException()
            {
            }
        }
    }
}
