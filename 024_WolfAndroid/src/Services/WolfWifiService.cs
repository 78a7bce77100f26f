using Android.Content;
using Android.Net.Wifi;
using fenreVio.Api;
using Plugin.Connectivity.Abstractions;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Android.Services
{
    /// <summary>
    /// The app's Wi-Fi service: 019's, over the system's Wi-Fi manager; when the radio stays stuck enabling, the
    /// app's restart dialog is shown, and closed once the radio is on.
    /// </summary>
    public class WolfWifiService : Shire.Android.Services.WifiService
    {
        private readonly IDialogPresenter dialogPresenter;

        public WolfWifiService(IConnectivity connectivity, IFenrevioApiService fenrevioApi, Context appContext, IDialogPresenter dialogPresenter)
            : base(connectivity, fenrevioApi, appContext.GetSystemService(Context.WifiService) as WifiManager, appContext)
        {
            this.dialogPresenter = dialogPresenter;
        }

        protected override void ShowRestartDialog()
        {
            if (!dialogPresenter.IsDialogShown<RestartDialogViewModel>())
                dialogPresenter.ShowDialog<RestartDialogViewModel, RestartDialogViewModel.NavObject>(new RestartDialogViewModel.NavObject());
        }

        protected override void HideRestartDialog()
        {
            var dialog = dialogPresenter.CurrentDialogViewModel<RestartDialogViewModel>();
            if (dialog != null)
                Mvx.Resolve<IMvxViewDispatcher>().ChangePresentation(new MvxClosePresentationHint(dialog));
        }
    }
}
