/*
 * Subclasses implement DoPreload to decide whether and what to preload for a navigation request,
 * reading the protected services stored here, and then call PreloadWebView with a URL, a config
 * map and a time-to-live in seconds. PreloadWebView wraps the store call in an action that logs
 * and swallows any exception. It hands that action to the main-thread dispatcher, or runs it at
 * once on the calling thread when no dispatcher was given. DoClose does nothing unless a subclass
 * overrides it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Hardware;
using Shire.Core.WebView;
using Wolf.Core.Services;
using Wolf.Core.Services.WebView;
using Wolf.Core.Webview;

namespace Wolf.Core
{
    /// <summary>
    /// Base of the preloaders: holds the services they read and loads a page into the web-view store on the
    /// main thread, so it is ready when the screen that shows it opens.
    /// </summary>
    public abstract class BasePreloadManager : IWebviewPreloader
    {
        /// <summary>
        /// The fields are protected so derived preloaders can use them directly; none is checked
        /// for null, so a missing service only shows up when a subclass touches it.
        /// </summary>
        protected readonly IWebViewStore webViewStore;
        protected readonly IMvxMainThreadDispatcher mainThreadDispatcher;
        protected readonly IFeatureFlagManager featureFlagManager;
        protected readonly IFenrevioApiService apiService;
        protected readonly ILocalSettings localSettings;
        protected readonly IDeviceInformation deviceInfo;
        protected readonly IHardwareInfo hardwareInfo;
        protected readonly IPreferenceResolver preferenceResolver;
        protected readonly IConnectivity connectivity;
        protected readonly IWebViewConfigService webViewConfigService;

        /// <summary>
        /// Only stores its arguments; it does no work, so a preloader can be built before any of
        /// these services are ready to be used.
        /// </summary>
        protected BasePreloadManager(IWebViewStore webViewStore,
                                     IMvxMainThreadDispatcher mainThreadDispatcher,
                                     IFeatureFlagManager featureFlagManager,
                                     IFenrevioApiService apiService,
                                     ILocalSettings localSettings,
                                     IDeviceInformation deviceInfo,
                                     IHardwareInfo hardwareInfo,
                                     IPreferenceResolver preferenceResolver,
                                     IConnectivity connectivity,
                                     IWebViewConfigService webViewConfigService)
        {
            this.webViewStore = webViewStore;
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.featureFlagManager = featureFlagManager;
            this.apiService = apiService;
            this.localSettings = localSettings;
            this.deviceInfo = deviceInfo;
            this.hardwareInfo = hardwareInfo;
            this.preferenceResolver = preferenceResolver;
            this.connectivity = connectivity;
            this.webViewConfigService = webViewConfigService;
        }

        /// <summary>
        /// Gets the request of the screen being navigated to; what to preload, and whether to
        /// preload at all, is left to each subclass.
        /// </summary>
        public abstract Task DoPreload(MvxViewModelRequest request);

        /// <summary>
        /// Nothing to release unless a preloader says otherwise.
        /// </summary>
        public virtual Task DoClose(ShireBaseViewModel whichViewModel)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Web views are made on the main thread; a failure is logged and the page is simply not preloaded.
        /// </summary>
        protected void PreloadWebView(string url, IDictionary<string, string> configs, int ttlSeconds)
        {
            // The try/catch sits inside the action, so an exception thrown when the dispatcher
            // later runs it is logged here instead of escaping from the dispatcher's callback.
            Action preload = () =>
            {
                try
                {
                    webViewStore.PreloadWebView(url, configs, ttlSeconds);
                }
                catch (Exception e)
                {
                    Log.Error("WebView", "Could not preload " + url, e);
                }
            };
            // With no dispatcher the store is called synchronously on the caller's thread, so the
            // main-thread rule only holds when a dispatcher was supplied.
            if (mainThreadDispatcher == null)
            {
                preload();
                return;
            }
            // The caller gets no task or result back, so it cannot tell when the page is in the
            // store, or whether preloading failed.
            mainThreadDispatcher.RequestMainThreadAction(preload);
        }
    }
}
