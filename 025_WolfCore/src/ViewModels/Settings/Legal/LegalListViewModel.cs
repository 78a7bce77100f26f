/*
 * Backs the legal list in settings. Each command opens one document screen:
 * ContentDisplayViewModel with a NavObject naming the text, a dedicated web view model, or a
 * closeable web view whose address comes from a feature flag. Boolean properties let the view
 * decide, per device, which rows to show.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Services;
using fenreVio.Api;
using MvvmCross.Platform;
using Shire.Core.Music.FeedFm;
using Shire.Core.Services;


namespace Wolf.Core.ViewModels.Settings.Legal
{
    public class LegalListViewModel : BaseViewModel
    {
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
        /// The address is read from the feature flag each time the command runs. With no feature
        /// flag manager it is null, and the web view is still opened, with LogTag passed through.
        /// </summary>
        public ICommand OpenTermsOfMembershipScreen => new MvxCommand(() => ShowViewModel<CloseableWebViewViewModel>(new CloseableWebViewViewModel.NavObject
        {
            LogTag = LogTag,
            Url = featureFlagManager?.GetString(FeatureFlags.WolfTermsOfMembershipWebViewUrl),
        }));

        /// <summary>
        /// The music disclaimer reuses ContentDisplayViewModel with DisplayType.Music instead of
        /// having a screen of its own.
        /// </summary>
        public ICommand OpenMusicDisclaimerScreen => new MvxCommand(() => ShowViewModel<ContentDisplayViewModel>(new ContentDisplayViewModel.NavObject { DisplayType = ContentDisplayViewModel.DisplayType.Music }));

        /// <summary>
        /// The music disclaimer is listed where the device plays Feed.fm music.
        /// </summary>
        public bool IsFeedFmFeatureEnabledForDevice => Mvx.TryResolve(out IFeedFmAvailabilityService feedFm) && feedFm.IsFeedFmFeatureEnabledForDevice();

        /// <summary>
        /// Subscriptions are sold in the app only off built-in consoles, so only there are their terms listed.
        /// </summary>
        public bool ShouldShowSubscriptionTerms => !localSettings.IsBuiltIn;

        public bool IsBuiltIn
        {
            get
            {
                // This is read from local settings on every access, unlike
                // ContentDisplayViewModel, which copies the value at construction.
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
            // It is called only after the base work has finished, as on the other settings
            // screens.
            RegisterForStartButton();
        }


        private void DoOpenSubscriptionTermsScreen()
        {
            // This builds the same NavObject as ContentDisplayViewModel's own subscription
            // command, so both routes show the same text.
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
            // It uses LegalMedicalDisclaimer, not its alias MedicalDisclaimer, though both select
            // the same value.
            this.ShowViewModel<ContentDisplayViewModel>(nav);
        }
        
    }
}
