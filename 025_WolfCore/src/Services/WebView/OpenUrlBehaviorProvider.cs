/*
 * Handles the web view's "OpenUrl" call. It reads the "url" parameter and opens it in the in-app
 * browser service on built-in devices, or in the system browser otherwise.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Xamarin.Essentials;

namespace Wolf.Core.Services.WebView
{
    public class OpenUrlBehaviorProvider : BaseWebViewBehaviorProvider
    {
        public const string NativeMethodOpenUrl = "OpenUrl";
        private const string UrlKey = "url";
        
        private readonly IDeviceInformation deviceInfo;
        private readonly IBrowserService browserService;
        
        public OpenUrlBehaviorProvider(IDeviceInformation deviceInfo, IBrowserService browserService)
        {
            this.deviceInfo = deviceInfo;
            this.browserService = browserService;
        }

        public override string BehaviorName => NativeMethodOpenUrl;

        public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
        {
            string url = null;
            // If parameters are null or have no "url" key, nothing is opened and a completed task
            // is returned.
            if (parameters != null && parameters.TryGetValue(UrlKey, out url))
            {
                // A null deviceInfo counts as not built-in, so it takes the system-browser branch.
                if (deviceInfo?.IsBuiltIn == true)
                {
                    // The in-app call is not awaited; the method returns an already completed task
                    // right after it.
                    browserService.OpenUrl(url);
                }
                else
                {
                    // Fallback to native browser functionality
                    return Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
                }
            }

            return Task.CompletedTask;
        }
    }
}
