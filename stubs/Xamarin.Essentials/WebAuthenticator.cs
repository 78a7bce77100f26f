// Stands in for Xamarin.Essentials' WebAuthenticator. Sign-in opens the url in the browser, and the
// browser comes back to the callback activity with the result. There is no browser here: the url is
// recorded (as Browser's are) and the sign-in ends as when the user closes the browser without finishing
// it (TaskCanceledException).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;

namespace Xamarin.Essentials
{
    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult(IDictionary<string, string> properties)
        {
            Properties = new Dictionary<string, string>(properties);
        }

        /// <summary>The query and fragment values of the callback url.</summary>
        public Dictionary<string, string> Properties { get; }
    }

    public static class WebAuthenticator
    {
        public static Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            Browser.OpenAsync(url?.ToString());
            return Task.FromException<WebAuthenticatorResult>(new TaskCanceledException("The browser was closed before the sign-in finished."));
        }
    }

    /// <summary>The activity the browser returns to with the sign-in's result.</summary>
    public class WebAuthenticatorCallbackActivity : Activity
    {
    }
}
