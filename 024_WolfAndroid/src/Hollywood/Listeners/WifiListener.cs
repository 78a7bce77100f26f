/*
 * Logs Wi-Fi changes to the media analytics log. The constructor subscribes to four observables on
 * the Wi-Fi service, and each handler writes one entry. All four subscriptions are collected in
 * one CompositeDisposable, so disposing the listener ends them together.
 */
using System;
using System.Reactive.Disposables;
using Shire.Core.Util.Extensions;
using Shire.Core.Wifi;
using Wolf.Core.Hollywood.Services.MediaAnalyticsLog;

namespace Wolf.Android.Hollywood.Listeners
{
    public class WifiListener : IDisposable
    {
        private readonly IMediaAnalyticsLogService mediaAnalyticsLogService;
        /// <summary>
        /// Guards Dispose so the subscriptions are released once; later calls return early.
        /// </summary>
        private bool disposed;
        
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        public WifiListener(IWifiService wifiService, IMediaAnalyticsLogService mediaAnalyticsLogService)
        {
            this.mediaAnalyticsLogService = mediaAnalyticsLogService;

            wifiService.WhenEnabledChanged
                .Subscribe(OnWiFiEnabledChanged)
                .DisposeWith(disposables);

            wifiService.WhenNetworkChanged
                .Subscribe(OnWiFiNetworkChanged)
                .DisposeWith(disposables);

            wifiService.WhenNetworkStateChanged
                .Subscribe(OnWiFiStateChanged)
                .DisposeWith(disposables);

            wifiService.WhenSignalStrengthChanged
                .Subscribe(OnWiFiStrengthChanged)
                .DisposeWith(disposables);
        }

        private void OnWiFiEnabledChanged(WifiEnabledState state)
        {
            mediaAnalyticsLogService.WriteToLog(nameof(OnWiFiEnabledChanged), state.ToString());
        }

        private void OnWiFiNetworkChanged(WifiNetworkInfo info)
        {
            // The null-conditional access lets a null network info still produce a log entry, with
            // empty field values.
            mediaAnalyticsLogService.WriteToLog(nameof(OnWiFiNetworkChanged), $"ssid: {info?.Ssid}, strength: {info?.ConnectionStrength}, security: {info?.Security}");
        }

        private void OnWiFiStateChanged(WifiNetworkState state)
        {
            mediaAnalyticsLogService.WriteToLog(nameof(OnWiFiStateChanged), state.ToString());
        }

        private void OnWiFiStrengthChanged(int strength)
        {
            mediaAnalyticsLogService.WriteToLog(nameof(OnWiFiStrengthChanged), strength.ToString());
        }

        protected virtual void Dispose(bool disposing)
        {
            // A call with disposing false does nothing, so the subscriptions are released only
            // through the public Dispose.
            if (disposed || !disposing)
                return;

            disposables.Dispose();

            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
