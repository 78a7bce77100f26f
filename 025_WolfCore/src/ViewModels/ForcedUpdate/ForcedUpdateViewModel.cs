/*
 * Entry screen that checks for an update before moving on. It navigates to the next page and, when
 * the check reports RequiresUpdate, launches the connected-machine update one second later. Repeat
 * showings skip the check and navigate at once.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using System.CodeDom.Compiler;
using fenreVio.Logger;
using Xamarin.Essentials;
using MvvmCross.Platform.Core;
using MvvmCross.Platform;

namespace Wolf.Core.ViewModels.ForcedUpdate
{
    public class ForcedUpdateViewModel : BaseViewModel
    {
        #region cons

        private readonly ICheckUpdateService checkUpdateService;
        private readonly ILaunchUpdate launchUpdateService;

        public ForcedUpdateViewModel(ILocalSettings localSettings, ICheckUpdateService checkUpdateService, ILaunchUpdate launchUpdateService, IBleConsoleService bleConsoleService) : base(localSettings)
        {
            this.checkUpdateService = checkUpdateService;
            this.launchUpdateService = launchUpdateService;
        }

        #endregion

        #region overrides

        public async override Task OnViewShown()
        {
            await base.OnViewShown();
        
            // A viewShownCount above one marks a repeat showing, which moves on without checking
            // again.
            if (viewShownCount > 1)
            {
                NavigateToNextPage();
                return;
            }
             
            var updateState = await checkUpdateService.CheckForUpdate();
             
            NavigateToNextPage();

            // Navigation is requested before the wait, so the next page is not held back by the
            // one-second delay or by the update launch.
            if (updateState == Shire.Core.Services.Update.CheckUpdateState.RequiresUpdate)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(1000));
                launchUpdateService.UpdateConnectedMachine(false);
            }
        }
        #endregion

        #region private functions

        void NavigateToNextPage()
        {
            // A null registration flag counts as registered, so login is shown; this view model
            // closes whether or not login was shown.
            if (localSettings.IsEquipmentRegistered ?? true)
            {
                ShowLoginViewModel();
            }

            DoClose();
        }

        #endregion
    }
}
