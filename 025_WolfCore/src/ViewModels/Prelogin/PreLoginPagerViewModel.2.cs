/*
 * Backs the pre-login pager: a fixed list of benefit slides, plus commands to log in, join or
 * skip. Init records an optional user name and picks the skip button text. When the view is shown,
 * a recorded user name sends the user straight to login; otherwise only the network check runs.
 * Login needs a passing network check, join goes through the registration flow, and skip opens the
 * dashboard and closes this view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Wolf.Core.ViewModels.Prelogin.Join;
using Wolf.Core.ViewModels.Prelogin.Login;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.ShireMvx;
using Wolf.Core.Models;
using Wolf.Core.NavObjects;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.GeoLocation;

namespace Wolf.Core.ViewModels.Prelogin
{
    public class PreLoginPagerViewModel : WifiStateAndPingViewModel
    {
        /// <summary>
        /// Holds the user name from navigation until a login navigation succeeds, then it is
        /// cleared.
        /// </summary>
        private string  UserNameParam;

        /// <summary>
        /// A new command is created on each read of these properties.
        /// </summary>
        public ICommand GoToLogin => new MvxCommand(DoGoToLogin);
        public ICommand GoToSkip => new MvxCommand(DoGoToSkip);

        public INC<string> SkipText = new NC<string>();
        public INC<bool> AllowJoin = new NC<bool>();

        public List<BenefitsModel> BenefitsList { get; set; }

        public PreLoginPagerViewModel(ILocalSettings localSettings,
                                      IGeoLocationService geoLocationService) : base(localSettings,geoLocationService)
        {
            // The order of these calls is the order of the nine slides.
            BenefitsList = new List<BenefitsModel>();
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Train, AppStrings.benefits_title_train, AppStrings.benefits_description_train));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Elevate, AppStrings.benefits_title_elevate, AppStrings.benefits_description_elevate));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Connect, AppStrings.benefits_title_connect, AppStrings.benefits_description_connect));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Track, AppStrings.benefits_title_track, AppStrings.benefits_description_track));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Join, AppStrings.benefits_title_join, AppStrings.benefits_description_join));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Integrate, AppStrings.benefits_title_integrate, AppStrings.benefits_description_integrate));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Update, AppStrings.benefits_title_update, AppStrings.benefits_description_update));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Watch, AppStrings.benefits_title_watch, AppStrings.benefits_description_watch));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Personalize, AppStrings.benefits_title_personalize, AppStrings.benefits_description_personalize));

            // deviceInfo comes from the base class, so join is allowed exactly when the device
            // reports itself as built in.
            AllowJoin.Value = deviceInfo.IsBuiltIn;
        }

        public void Init(PreLoginNavObject nav)
        {
            // Empty names are skipped, but whitespace-only names are stored; OnViewShown then
            // ignores them because it tests for whitespace.
            if (!string.IsNullOrEmpty(nav.UserName))
            {
                UserNameParam = nav.UserName;
            }
            // AllowCancel true shows the cancel text; false or missing shows the continue text.
            SkipText.Value = nav?.AllowCancel == true
                ? AppStrings.cancel
                : AppStrings.registration_continue;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // For example, arriving with a user name opens login at once and passes that name in
            // the login nav object.
            if (!string.IsNullOrWhiteSpace(UserNameParam))
            {
                DoGoToLogin();
            }
            else
            {
                CheckNetworkState();
            }
        }

        private void DoGoToLogin()
        {
            // Without network the name is kept, so login is tried again the next time the view is
            // shown.
            if (!CheckNetworkState())
                return;
            ShowLoginViewModel(new LoginFenrevioViewModel.NavObject { UserName = UserNameParam }, ShireViewParams.ChildView<LoginFenrevioViewModel>(), true);
            // Cleared after navigating so that returning to this screen does not reopen login.
            UserNameParam = null;
        }

        protected override void DoGoToJoin()
        {
            NavigateToRegistration(() =>
            {
                // Passed as a callback, so the join view opens only when the registration step
                // invokes it.
                ShowLoginViewModel(null, ShireViewParams.ChildView<JoinFenrevioViewModel>(), true);
            });
        }

        private void DoGoToSkip()
        {
            // Dashboard navigation is requested before this view model closes.
            NavigateToDashboardViewModel();
            DoClose();
        }
    }
}
