/*
 * Shared base for the club prelogin dialogs. It holds the API service, a Loading flag that
 * subclasses toggle during requests, and the logo resource name. Closing any of these dialogs
 * records the account selection screen as the latest view model. That clears SafeShowDialog's
 * same-type guard, so the closed dialog can be opened again.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.GeoLocation;
using Wolf.Core.ViewModels.Dialogs.Tablet;

namespace Wolf.Core.ViewModels.Prelogin
{
    public abstract class ClubUnitPreloginBaseDialogViewModel : ClubTabletFullScreenDialogViewModel
    {
        protected readonly IFenrevioApiService fenrevioApi;

        public string LogoResource => "club_account_selection_login_logo";
        public INC<bool> Loading = new NC<bool>(false);

        protected ClubUnitPreloginBaseDialogViewModel(
          ILocalSettings localSettings,
          IFenrevioApiService fenrevioApi)
          : base(localSettings)
        {
            try
            {
                this.fenrevioApi = fenrevioApi;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        protected override void DoClose()
        {
            // This is set before the base close runs, so the tracked value is already updated by
            // the time the dialog is gone.
            trackingService.LatestViewModel = typeof(ClubUnitAccountSelectionViewModel);
            base.DoClose();
        }
    }
}
