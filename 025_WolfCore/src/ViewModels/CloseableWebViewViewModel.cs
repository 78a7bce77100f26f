/*
 * Shows a web page whose URL and log tag arrive through Init, and closes the view on back press.
 * The help, privacy and terms URLs are read from feature flags on every access.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Shire.Core.Services;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;

namespace Wolf.Core.ViewModels
{
    public class CloseableWebViewViewModel : BaseWebViewViewModel
    {
        public string HelpUrl => featureFlagManager.GetString(FeatureFlags.WolfHelpWebViewUrl);
        public string PrivacyNoticeUrl => featureFlagManager.GetString(FeatureFlags.WolfPrivacyPolicyWebViewUrl);
        public string TermsOfUseUrl => featureFlagManager.GetString(FeatureFlags.WolfTermsOfUseWebViewUrl);

        private string BrowserUrl { get; set; }
        private string BrowserLogTag { get; set; }

        protected override string Url => BrowserUrl;
        public override string LogTag => BrowserLogTag;

        /// <summary>
        /// A new command is created on each read of the property.
        /// </summary>
        public ICommand BackPressed => new MvxCommand(DoBackPressed);
        
        
        private void DoBackPressed()
        {
            DoClose();
        }

        public class NavObject
        {
            public string Url { get; set; }
            public string LogTag { get; set; }
            public string DeepLink { get; set; }
        }

        public void Init(NavObject args)
        {
            DeepLink = args.DeepLink;
            // BrowserUrl is set before OnUrlsUpdated so that the Url override returns the new
            // address when the URLs are refreshed.
            BrowserUrl = args.Url;
            OnUrlsUpdated(new Dictionary<string, string>());
            BrowserLogTag = args.LogTag;
        }

        /// <summary>
        /// Overrides the base with an empty body, so no extra web view initialization runs here.
        /// </summary>
        public override void WebviewInitialization()
        {
        }
    }
}
