using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Services;
using fenreVio.Api;


namespace Wolf.Core.ViewModels.Settings.Legal
{
    /// <summary>
    /// Lists the legal documents. The two content documents reuse ContentDisplayViewModel, told
    /// apart by a navigation object.
    /// </summary>
    public class LegalListViewModel : BaseViewModel
    {
        /// <summary>
        /// Stored here but not read by any member of this class.
        /// </summary>
        private readonly IFenrevioApiService fenrevioApiService;

        public ICommand OpenSubscriptionTermsScreen
        {
            get
            {
                return new MvxCommand(DoOpenSubscriptionTermsScreen);
            }
        }

        public ICommand OpenTermsofUseScreen
        {
            get
            {
                return new MvxCommand(DoOpenTermsofUseScreen);
            }
        }

        public ICommand OpenPrivacyPolicyScreen
        {
            get
            {
                return new MvxCommand(DoOpenPrivacyPolicyScreen);
            }
        }

        public ICommand OpenMedicalDisclaimerScreen
        {
            get
            {
                return new MvxCommand(DoOpenMedicalDisclaimerScreen);
            }
        }


        /// <summary>
        /// Lets the view choose its layout for a built-in install.
        /// </summary>
        public bool IsBuiltIn
        {
            get
            {
                return localSettings.IsBuiltIn;
            }
        }

        public LegalListViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApiService) : base(localSettings)
        {
            this.fenrevioApiService = fenrevioApiService;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            RegisterForStartButton();
        }


        private void DoOpenSubscriptionTermsScreen()
        {
            // MvvmCross passes the NavObject properties as navigation parameters, and they reach
            // ContentDisplayViewModel.Init.
            ContentDisplayViewModel.NavObject nav = new ContentDisplayViewModel.NavObject() { DisplayType = ContentDisplayViewModel.DisplayType.SubscriptionTerms };
            this.ShowViewModel<ContentDisplayViewModel>(nav);
        }

        private void DoOpenTermsofUseScreen()
        {
            this.ShowViewModel<TermsOfUseViewModel>();
        }

        private void DoOpenPrivacyPolicyScreen()
        {
            this.ShowViewModel<PrivacyPolicyViewModel>();
        }

        private void DoOpenMedicalDisclaimerScreen()
        {
            var nav = new ContentDisplayViewModel.NavObject() { DisplayType = ContentDisplayViewModel.DisplayType.LegalMedicalDisclaimer };
            this.ShowViewModel<ContentDisplayViewModel>(nav);
        }
        
    }
}
