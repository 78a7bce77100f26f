/*
 * Gives view models that have a Bluetooth button two actions: opening the device scanning screen
 * through a caller-supplied opener, and opening a support web page in the browser. The scan screen
 * opens only when the Bluetooth radio is on or the app runs in automated testing mode; otherwise
 * the platform is asked to enable Bluetooth and no screen opens.
 */
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.WebBrowser;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Ble;
using Pelrenia.Core.Ble.Service;

namespace Wolf.Core.Util
{
    internal static class HasBluetoothButtonExtensions
    {
        internal static void DoShowScanDialog(this IHasBluetoothButton viewModel, Func<IMvxBundle, IMvxBundle, MvxRequestedBy, bool> opener)
        {
            var ble = Mvx.Resolve<IBleRadioStatusService>();
            var localSettings = Mvx.Resolve<ILocalSettings>();

            // If the radio service resolves to null and testing mode is off, neither branch does
            // anything visible.
            if (ble?.IsBluetoothRadioEnabled() == true || localSettings.IsAutomatedTestingMode)
            {
                // The opener gets no parameter bundle and no requester, only the presentation
                // bundle marking the scanning view model as a child view.
                opener(null, ShireViewParams.ChildView<BleScanningViewModel>(), null);
            }
            else
            {
                ble?.RequestEnableBluetooth(true);
            }
        }

        internal static void OpenSupportSite(this IHasBluetoothButton viewModel)
        {
            Mvx.Resolve<IMvxWebBrowserTask>().ShowWebPage("https://support.example/hc/en-us/articles/216815908-Quick-Guide-for-Bluetooth-Tablet-App");
        }
    }
}
