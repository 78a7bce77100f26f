using System;

namespace Shire.Core.WebView
{
    /// <summary>
    /// Settings that control how the webview reloader retries loading.
    /// </summary>
    public class WebviewReloaderProperties
    {
        /// <summary>
        /// Gets or sets the url the webview is expected to show.
        /// </summary>
        public string DesiredWebviewUrl { get; set; }

        /// <summary>
        /// Gets or sets whether a reload is requested once the internet connection returns.
        /// </summary>
        public bool HandleNoInternetRecovery { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of reload attempts.
        /// </summary>
        public int MaxAttempts { get; set; } = 2;

        /// <summary>
        /// Gets or sets the delay before the first reload attempt.
        /// </summary>
        public TimeSpan RetryDelay { get; set; } = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Gets or sets how long to wait for the webview to finish loading.
        /// </summary>
        public TimeSpan LoadingTimeout { get; set; } = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Only the URL and the recovery flag are set here. MaxAttempts, RetryDelay and
        /// LoadingTimeout keep their defaults of 2, 5 s and 20 s unless they are assigned
        /// afterwards.
        /// </summary>
        public WebviewReloaderProperties(string url, bool handleNoInternetRecovery = false)
        {
            DesiredWebviewUrl = url;
            HandleNoInternetRecovery = handleNoInternetRecovery;
        }
    }
}
