/*
 * Waits for a network-state notification from wifiService after construction. On each notification
 * it closes itself, and if the new state is not connected it first opens onboarding setup with the
 * wifi selection child view. The subscription is released in Dispose.
 */
using System;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Shire.Core.ShireMvx;
using Shire.Core.Wifi;
using Wolf.Core.ViewModels.Onboarding.Wifi;
using Shire.Core.PropertyDependency.Attributes;

namespace Wolf.Core.ViewModels.Onboarding.Update
{
    [DependsOn(nameof(EmbeddedUpdateCheckViewModel.wifiService))]
    public class EmbeddedUpdateCheckViewModel : BaseViewModel
    {
        private IDisposable _wifiStateChanged;

        public EmbeddedUpdateCheckViewModel(Services.ILocalSettings localSettings)
            : base(localSettings)
        {
            try
            {
                // The subscription is kept so Dispose can end it; otherwise notifications would
                // keep reaching a closed view model.
                _wifiStateChanged = wifiService.WhenNetworkStateChanged.Subscribe(OnWifiStateChanged);
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        private void OnWifiStateChanged(WifiNetworkState wifiState)
        {
            if (wifiState != WifiNetworkState.Connected)
            {
                // No navigation object is passed; only the child-view parameter picks the wifi
                // selection screen.
                ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<WifiSelectionViewModel>());
            }

            DoClose();
        }

        public override void Dispose()
        {
            _wifiStateChanged?.Dispose();
            // Setting null means a second Dispose call finds nothing to dispose.
            _wifiStateChanged = null;
            base.Dispose();
            UnregisterChangeHandlers();
        }
    }
}
