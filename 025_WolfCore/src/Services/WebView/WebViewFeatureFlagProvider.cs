using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Shire.Core.Services;

namespace Wolf.Core.Services.WebView
{
    /// <summary>The feature flags the app uses, each by its flag key, with the value the last sync gave it.</summary>
    public class WebViewFeatureFlagProvider : BaseWebViewDataProvider, IWebViewFeatureFlagProvider
    {
        public const string SchemeString = "featureflags";

        private readonly IFeatureFlagManager featureFlagManager;

        public override string Scheme => SchemeString;

        public WebViewFeatureFlagProvider(IFeatureFlagManager featureFlagManager)
        {
            this.featureFlagManager = featureFlagManager;
        }

        public override string[] GetAllSupportedKeys() => featureFlagManager.GetAllUsedFlags().Keys.ToArray();

        public override Task<string> GetData(Uri uri)
        {
            // the host of a URI is lower case: flag keys are matched without case
            var flag = featureFlagManager.GetAllUsedFlags().Where(f => string.Equals(f.Key, uri.Host, StringComparison.OrdinalIgnoreCase)).ToList();
            if (flag.Count == 0)
                throw new KeyNotSupportedException($"No feature flag {uri.Host}");
            return Task.FromResult(flag[0].Value);
        }
    }
}
