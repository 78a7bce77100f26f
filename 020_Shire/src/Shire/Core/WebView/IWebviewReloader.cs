/*
 * Drives web view reloads. StartReload takes a callback for the current URL and can wait for
 * internet access to return. Progress is published as WebviewReloaderStatus values.
 */
using System;
using Plugin.Connectivity;
using Polly;
using System.Reactive.Concurrency;
using Akavache;

namespace Shire.Core.WebView
{
    public enum WebviewReloaderStatus
    {
        Finished,
        WaitingOnReload,
        NoInternet,
        Failed,
        ShouldReload,
        Idle,
        /// <summary>
        /// These members are aliases: Offline equals NoInternet, and both Fail and
        /// MaximumRetriesExceeded equal Failed. A switch cannot list an alias and its target as
        /// separate cases.
        /// </summary>
        Offline = NoInternet,
        Success = Finished,
        Waiting = WaitingOnReload,
        RetryLoadingWebView = ShouldReload,
        Fail = Failed,
        MaximumRetriesExceeded = Failed
    }

    public interface IWebviewReloader : IDisposable
    {
        WebviewReloaderProperties Properties { get; set; }
        IObservable<WebviewReloaderStatus> ReloadStatusChanged { get; }
        void StartReload(Func<string> getCurrentViewUrl, bool waitForNoInternetRecovery = false);
    }
}
