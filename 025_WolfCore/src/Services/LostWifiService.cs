/*
 * When a refresh notification reports lost internet, shows the no-wifi screen on the current main
 * view model, but only if that view model is a BaseInternetConnectionViewModel. The subscription
 * is made in the constructor and lasts until Dispose.
 */
using Wolf.Core.Analytics;
using Shire.Core.ShireMvx;
using System;
using Wolf.Core.ViewModels;
using Wolf.Core.Services.Refreshing;
using System.Reactive.Linq;

namespace Wolf.Core.Services
{
    public class LostWifiService : ILostWifiService, IDisposable
    {
        private readonly IDialogPresenter dialogPresenter;

        private IDisposable lostWifiSub;
        private IDisposable gainedWifiSub;

        public LostWifiService(IDialogPresenter dialogPresenter, INeedsRefreshService needsRefreshService)
        {
            this.dialogPresenter = dialogPresenter;

            // Only LostInternet notifications get through the filter. Other refresh causes are
            // ignored.
            lostWifiSub = needsRefreshService.WhenNeedsRefresh
                                             .Where(x => x.Cause == RefreshCause.LostInternet)
                                             .Subscribe(OnLostInternet);
        }

        private void OnLostInternet(IRefreshPayload payload)
        {
            // Nothing happens if the dialog presenter is null or the current view model is of
            // another type.
            if (dialogPresenter?.CurrentMainViewModel is BaseInternetConnectionViewModel vm)
            {
                vm.ShowNoWifiScreen.Execute();
            }
        }

        /// <summary>
        /// Each subscription is disposed and set to null, so calling Dispose a second time does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            lostWifiSub?.Dispose();
            lostWifiSub = null;

            gainedWifiSub?.Dispose();
            gainedWifiSub = null;
        }
    }
}
