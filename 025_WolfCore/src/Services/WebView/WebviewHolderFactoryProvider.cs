/*
 * Answers its one contains key by looking up the holder factory in the Mvx container at ask time;
 * the provider takes no constructor dependencies.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Platform;
using Wolf.Core.Webview;
using Wolf.Core.WebView;

namespace Wolf.Core.Services.WebView
{
    /// <summary>
    /// Tells a page whether the app holds a loaded web view for an address:
    /// "webviewholderfactory://contains/{escaped url}" answers "true" or "false".
    /// </summary>
    public class WebviewHolderFactoryProvider : BaseWebViewDataProvider
    {
        public const string SchemeString = "webviewholderfactory";
        public const string ContainsKeyString = "contains";

        public override string Scheme => SchemeString;

        public override string[] GetAllSupportedKeys()
        {
            return new[] { ContainsKeyString };
        }

        public override Task<string> GetData(Uri uri)
        {
            switch (uri.Host)
            {
                case ContainsKeyString:
                    // The escaped address follows the key: for /page%3Fid%3D1 the leading slash is
                    // trimmed and unescaping gives page?id=1.
                    var url = Uri.UnescapeDataString(uri.PathAndQuery.TrimStart('/'));
                    // No registered factory or no store means false, not an error.
                    var contains = Mvx.TryResolve(out IWebviewHolderFactory factory)
                                   && factory.WebviewHolderStore != null
                                   && factory.WebviewHolderStore.Contains(url);
                    return Task.FromResult(WebviewParamValues.WebviewParamValue(contains));
                default:
                    // Any other host is refused, as in the keyed providers.
                    throw new KeyNotSupportedException($"Key {uri.Host} is not supported by {SchemeString}");
            }
        }
    }
}
