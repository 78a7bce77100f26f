/*
 * Shows the pre-login pager of nine benefit pages, with commands to log in, join or skip to the
 * dashboard. Init reads the navigation object. When that object carries a user name or asks for
 * login, OnViewShown goes straight to the login screen with that name; otherwise it only checks
 * the network. Login and join run only when CheckNetworkState passes, and join is further limited
 * to users located in the US.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.Services;
using MvvmCross.FieldBinding;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Models;
using Wolf.Core.NavObjects;
using Wolf.Core.Resources;
using System.Windows.Input;
using Wolf.Core.Services.GeoLocation;
using Shire.Core.ShireMvx;
using Shire.Core.Wifi;
using Wolf.Core.ViewModels.Prelogin;

namespace Wolf.Core.ViewModels.PreLogin
{
    public class PreLoginPagerViewModel : WifiStateAndPingViewModel, ISingletonScreen
    {
        // services
        readonly IGeoLocationService geoLocationService;

        // fields
        string UserNameParam;
        /// <summary>Asked to open on the login (an account selection's account that must sign in again).</summary>
        bool showLogin;

        // commands
        public ICommand GoToLogin { get { return new MvxCommand(DoGoToLogin); } }
        /// <summary>
        /// Each read of these command properties builds a new MvxCommand around the matching
        /// private method.
        /// </summary>
        public ICommand GoToJoin { get { return new MvxCommand(DoGoToJoin); } }
        public ICommand GoToSkip { get { return new MvxCommand(DoGoToSkip); } }

        // properties
        public List<BenefitsModel> BenefitsList { get; set; }
        /// <summary>
        /// Label of the skip button, chosen in Init.
        /// </summary>
        public INC<string> SkipText = new NC<string>();
        /// <summary>
        /// Join is offered only on built-in consoles.
        /// </summary>
        public INC<bool> AllowJoin = new NC<bool>();

        public PreLoginPagerViewModel(ILocalSettings localSettings, IGeoLocationService geoLocationService) : base(localSettings)
        {
            this.geoLocationService = geoLocationService;
            // Pages appear in the order added here.
            this.BenefitsList = new List<BenefitsModel>();
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Train, AppStrings.benefits_title_train, AppStrings.benefits_description_train));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Elevate, AppStrings.benefits_title_elevate, AppStrings.benefits_description_elevate));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Connect, AppStrings.benefits_title_connect, AppStrings.benefits_description_connect));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Track, AppStrings.benefits_title_track, AppStrings.benefits_description_track));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Join, AppStrings.benefits_title_join, AppStrings.benefits_description_join));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Integrate, AppStrings.benefits_title_integrate, AppStrings.benefits_description_integrate));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Update, AppStrings.benefits_title_update, AppStrings.benefits_description_update));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Watch, AppStrings.benefits_title_watch, AppStrings.benefits_description_watch));
            BenefitsList.Add(new BenefitsModel(BenefitsModel.BenefitType.Personalize, AppStrings.benefits_title_personalize, AppStrings.benefits_description_personalize));

            this.AllowJoin.Value = localSettings.IsBuiltIn;
        }

        public void Init(PreLoginNavObject nav)
        {
            // An empty or null name leaves any earlier UserNameParam in place.
            if (!string.IsNullOrEmpty(nav.UserName))
            {
                UserNameParam = nav.UserName;
            }
            showLogin = nav.ShowLogin;
            // Cancel when the caller allows cancelling, otherwise the continue label.
            this.SkipText.Value = nav?.AllowCancel == true ? AppStrings.cancel : AppStrings.registration_continue;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // showLogin is cleared before the redirect so a later show does not redirect again.
            // UserNameParam is cleared only when login actually opens, so after a failed network
            // check the next show retries.
            if (!string.IsNullOrWhiteSpace(UserNameParam) || showLogin)
            {
                // If user came from Activation Screen (via email), redirect to Login page with email populated
                showLogin = false;
                DoGoToLogin();
            }
            else
            {
                CheckNetworkState();
            }
        }

        private void DoGoToLogin()
        {
            // On failure the base class has already queued the no-Wi-Fi dialog, and nothing
            // navigates.
            if (CheckNetworkState())
            {
                ShowLoginViewModel(new Prelogin.Login.LoginFenrevioViewModel.NavObject { UserName = UserNameParam }, ShireViewParams.ChildView<Prelogin.Login.LoginFenrevioViewModel>());
                // Cleared so a later login opens without the name prefilled.
                UserNameParam = null;
            }
        }

        private void DoGoToJoin()
        {
            if (CheckNetworkState())
            {
                // Outside the US, join is refused with an informational dialog that has only an OK
                // button.
                if (this.geoLocationService.IsLocatedInUs)
                {
                    ShowLoginViewModel(null, ShireViewParams.ChildView<Prelogin.Join.JoinFenrevioViewModel>());
                }
                else
                {
                    ShowSimpleConfirmationDialog(AppStrings.prelogin_non_us_dialog_title, AppStrings.prelogin_non_us_dialog_message, null, string.Empty, AppStrings.ok);
                }
            }
        }

        private void DoGoToSkip()
        {
            // Goes to the dashboard and closes this pager so it is not left behind it.
            NavigateToDashboardViewModel();
            DoClose();
        }
    }
}
