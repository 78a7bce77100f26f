/*
 * Opens link URLs through the shared base logic as a lazily created singleton, using Android's
 * package manager to decide when the fallback URL is needed. After an open, any stored external
 * URI that matches the opened URL is cleared.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Shire.Core.Services;

namespace Shire.Android.Services {
    public class AppLinkingService : AppLinkingServiceBase {
        static object instanceLock = new object();

        static AppLinkingService _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The instance.</value>
        public static AppLinkingService Instance {
            get {
                // The lock ensures that concurrent first calls create only one instance.
                lock (instanceLock) {
                    if (_instance == null) {
                        _instance = new AppLinkingService();
                    }
                }

                return _instance;
            }
        }

        protected AppLinkingService() {
        }

        public const string DeepLinkIntentKey = "DeepLinkIntentKey";

        public override bool OpenLinkUrl(string destUrlString, string fallbackUrlString = null) {
            var didOpenDestinationUrl = base.OpenLinkUrl(destUrlString, fallbackUrlString);

            // The comparison ignores case, so a stored external URI that differs only in letter
            // case is still cleared.
            if (destUrlString.Equals(ExternalUriString, StringComparison.OrdinalIgnoreCase)) {
                ExternalUriString = null;
            }

            return didOpenDestinationUrl;
        }

        protected override bool ShouldOpenFallback(string destUrl) {
            var destUri = global::Android.Net.Uri.Parse(destUrl);
            var intent = new Intent(Intent.ActionView, destUri);
            var resolveInfo = Application.Context.PackageManager.QueryIntentActivities(intent, 0);

            // The fallback is chosen only when no installed activity can handle a view intent for
            // the URL, such as a scheme that no installed app registers.
            return resolveInfo.Count == 0;
        }
    }
}
