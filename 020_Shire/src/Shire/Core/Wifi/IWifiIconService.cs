/*
 * Exposes the current wifi icon state as an observable stream.
 */
using System;
using Shire.Core.Wifi;

namespace Shire.Core.Wifi
{
    public interface IWifiIconService
    {
        IObservable<WifiIconState> WhenWifiIconChanged { get; }
    }
}
