/*
 * Opens the privacy policy in the closeable web view base class, which is given a fixed address
 * and the "Settings" log tag.
 */
using Wolf.Core.Services;
using Shire.Core.Services;
using fenreVio.Api;

namespace Wolf.Core.ViewModels.Settings.Legal
{
    public class PrivacyPolicyViewModel : BaseCloseableWebViewModel
    {
        private IFenrevioApiService fenrevioApiService;
        protected override string Url
        {
            // The address is a constant; the feature flag manager handed to the base class plays
            // no part in choosing it.
            get { return "https://marketing-site.example/privacypolicy.html"; }
        }

        public override string LogTag
        {
            get { return "Settings"; }
        }

        public PrivacyPolicyViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager, IFenrevioApiService fenrevioApiService) :
                    base(localSettings, featureFlagManager)
        { 
            this.fenrevioApiService = fenrevioApiService;
        }
    }
}
