/*
 * Builds the URL a web view loads by merging query parameters into a given URL. When no parameters
 * are supplied, it creates defaults: a valueless "verbose" flag and a "colorScheme" theme name.
 * The URL fragment is taken out first, the parameters are merged with UPDATE_IF_EXISTS, and the
 * fragment is put back in the class-wide mode. If anything throws, the input URL is returned
 * unchanged. The defaults depend on the webview settings, the color-scheme feature flag and the
 * device flags.
 */
using fenreVio.Logger;
using System;
using System.Collections.Generic;
using Shire.Core.Source.Services;
using Shire.Core.Services;
using Shire.Core.Util.Extensions;
using Wolf.Core.Services.Theming;
using fenreVio.Extensions;
using Wolf.Core.Source.Services.Webview;
using Shire.Core.ShireMvx;

namespace Wolf.Core.Services.WebView
{
    public class WebViewUrlParameterService : IWebViewUrlParameterService
    {
        private readonly ILocalSettings localSettings;
        private readonly IFeatureFlagManager featureFlags;
        private readonly IThemeService themeService;
        private readonly IWebviewSettings webviewSettings;
        private readonly Shire.Core.ShireMvx.IDeviceInformation deviceInformation;

        /// <summary>
        /// This one mode is passed with the extracted fragment for every URL this class builds.
        /// </summary>
        const FragmentAppendMode UrlFragmentAppendMode = FragmentAppendMode.PREPEND_FRAGMENT;

        public WebViewUrlParameterService(ILocalSettings localSettings, 
            IFeatureFlagManager featureFlags, 
            IThemeService themeService,
            IWebviewSettings webviewSettings,
            Shire.Core.ShireMvx.IDeviceInformation deviceInformation)
        {
            this.localSettings = localSettings;
            this.featureFlags = featureFlags;
            this.themeService = themeService;
            this.webviewSettings = webviewSettings;
            this.deviceInformation = deviceInformation;
        }

        public string GenerateWebViewUrlWithParameters(string url, IDictionary<string, string> webViewQueryParameters = null)
        {
            // No parameters given -- we have to generate our own params
            if (webViewQueryParameters == null)
            {
                // A caller-supplied dictionary, even an empty one, is used as given and no
                // defaults are added.
                webViewQueryParameters = GetVerboseAndColorSchemeParameters(
                        webviewSettings.IsWebviewVerboseMode,
                        featureFlags.IsFeatureEnabled(FeatureFlags.WolfColorSchemeFeature) || deviceInformation.IsStrengthMirror
                    );
            }

            string fragment = null;

            try
            {
                try
                {
                    // A failure here only logs and leaves the fragment null. The second new
                    // Uri(url) below then throws again for the same URL and is caught by the outer
                    // handler; a null URL goes the same way and null is returned.
                    fragment = new Uri(url).GetUrlFragment();
                }
                catch (Exception e)
                {
                    Log.Error("WebView", $"Could not parse fragment from webview url: " + (url ?? "<null>"), e);
                }

                var uriForParams = new Uri(url).AppendOrReplaceQueryVars(webViewQueryParameters, MergeMode.UPDATE_IF_EXISTS, true, fragment, UrlFragmentAppendMode);
                // AbsoluteUri returns the escaped, normalized form, so the result's encoding can
                // differ from the input even when no parameter changes.
                return uriForParams.AbsoluteUri;
            }
            catch (Exception e)
            {
                Log.Error("WebView", $"Could not generate webview url with provided params ({webViewQueryParameters?.BuildQueryStringFromVars(true) ?? "<null>"}) and fragment ({fragment ?? "<null>"}). Base url: {url}", e);
            }

            // Reached only after an exception, so the caller gets the URL without any added
            // parameters.
            return url;
        }

        public Dictionary<string, string> GetVerboseAndColorSchemeParameters(bool appendVerboseToUrl, bool appendColorSchemeToUrl)
        {
            Dictionary<string, string> webViewQueryParameters = new Dictionary<string, string>();
            // Both the argument and the current setting must be true; the key is stored with a
            // null value instead of a string.
            if (appendVerboseToUrl && webviewSettings.IsWebviewVerboseMode)
            {
                webViewQueryParameters["verbose"] = null;
            }
            if (appendColorSchemeToUrl)
            {
                // Repeats the condition GenerateWebViewUrlWithParameters already applies, so a
                // direct caller passing true still gets no colorScheme unless one of these holds.
                if (deviceInformation.IsStrengthMirror || featureFlags.IsFeatureEnabled(FeatureFlags.WolfColorSchemeFeature))
                {
                    // This default survives only when themeService is null. Example: on a strength
                    // mirror without the headless bike theme, a present theme service replaces it
                    // with CurrentTheme().
                    Theme theme = deviceInformation.IsStrengthMirror ? Theme.StrengthMirror : Theme.Dark;
                    if (themeService != null)
                    {
                        if (deviceInformation.UseHeadlessBikeTheme)
                        {
                            theme = Theme.StrengthMirror;
                        }
                        else
                        {
                            theme = themeService.CurrentTheme();
                        }
                    }

                    // The value is the theme's enum-member attribute string, not its C# name.
                    webViewQueryParameters["colorScheme"] = theme.GetEnumMemberAttributeValue();
                }
            }

            return webViewQueryParameters;
        }
    }
}
