/*
 * Opens the terms of use in the closeable web view base class, which is given a fixed address and
 * the "Settings" log tag.
 */
using Wolf.Core.Services;
using Shire.Core.Services;
using fenreVio.Api;

namespace Wolf.Core.ViewModels.Settings.Legal
{
    public class TermsOfUseViewModel : BaseCloseableWebViewModel
    {
        private IFenrevioApiService fenrevioApiService;
        public TermsOfUseViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager, IFenrevioApiService fenrevioApiService) :
                    base(localSettings, featureFlagManager)
        {
            this.fenrevioApiService = fenrevioApiService;
        }
        protected override string Url
        {
            // The address is a constant; the feature flag manager handed to the base class plays
            // no part in choosing it.
            get { return "https://marketing-site.example/termsofuse.html"; }
        }

        public override string LogTag
        {
            get { return "Settings"; }
        }
    }
}
