/*
 * Publishes the Wi-Fi icon state each time it changes.
 */
using System;

namespace Shire.Core.Wifi
{
    public interface IWifiIconService
    {
        IObservable<WifiIconState> WhenWifiIconChanged { get; }
    }
}
