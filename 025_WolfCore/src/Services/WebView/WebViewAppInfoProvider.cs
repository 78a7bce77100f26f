using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.Services;

namespace Wolf.Core.Services.WebView
{
    /// <summary>The app's version and build, as the app version service gives them.</summary>
    public class WebViewAppInfoProvider : KeyedWebViewDataProvider, IWebViewAppInfoProvider
    {
        public const string SchemeString = "appinfo";

        public override string Scheme => SchemeString;

        protected override IDictionary<string, Func<Task<string>>> Values { get; }

        public WebViewAppInfoProvider(AppVersionService appVersion)
        {
            // Now turns each value to its ToString text, or null when the service gives null; any
            // other key is refused by the base.
            Values = new Dictionary<string, Func<Task<string>>>
            {
                ["app-version"] = Now(() => appVersion.AppVersion),
                ["build-number"] = Now(() => appVersion.BuildNumber),
            };
        }
    }
}
