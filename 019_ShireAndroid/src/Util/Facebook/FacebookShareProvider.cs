/*
 * Builds a plain-text send intent, aims it at the first installed Facebook activity that can take
 * it, and turns the later activity result into the share's task. Share and OnActivityResult share
 * one pending completion source: Share cancels any earlier one before arming a new one, and the
 * result callback completes and clears it, so at most one share waits at a time. Activity must be
 * set before Share is called, or the share answers false.
 */
namespace Shire.Android.Util.Facebook
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using global::Android.App;
    using global::Android.Content;
    using fenreVio.Extensions.Android;
    using Core.Util.Facebook;

    /// <summary>
    /// Shares through the Facebook app (the text and link as a plain-text send to it), as the Twitter provider does
    /// through the Twitter app; the task completes in OnActivityResult. Without the Facebook app nothing opens and
    /// the share answers false.
    /// </summary>
    public class FacebookShareProvider : IFacebookShareProvider, IActivityResultCallback
    {
        /// <summary>
        /// Ties a result handed to OnActivityResult back to a share started by this provider.
        /// </summary>
        private const int FacebookShareRequestCode = 909098;

        private TaskCompletionSource<bool> taskCompletionSource;
        public Activity Activity { get; set; }

        public Task<bool> Share(string message, string uri)
        {
            // A share still waiting ends as cancelled when a new one starts, so its caller is not
            // left waiting.
            this.taskCompletionSource?.TrySetCanceled();
            this.taskCompletionSource = null;

            // With no link the text is the message alone; otherwise a space joins them, e.g.
            // message "Done" and uri "u" give "Done u".
            var text = string.IsNullOrEmpty(uri) ? message : message + " " + uri;
            var shareIntent = new Intent(Intent.ActionSend);
            shareIntent.SetType("text/plain");
            shareIntent.PutExtra(Intent.ExtraText, text);

            if (this.Activity != null && this.Activity.TryResolveActivity(shareIntent, out var resolveInfos))
            {
                // Matches the package-name prefix ignoring case; the first matching resolver in
                // the list wins.
                var facebookInfo = resolveInfos.FirstOrDefault(x => x.ActivityInfo.PackageName.StartsWith("com.facebook", StringComparison.InvariantCultureIgnoreCase));
                if (facebookInfo != null)
                {
                    shareIntent.SetPackage(facebookInfo.ActivityInfo.PackageName);
                    this.taskCompletionSource = new TaskCompletionSource<bool>();
                    this.Activity.StartActivityForResult(shareIntent, FacebookShareRequestCode);
                    return this.taskCompletionSource.Task;
                }
            }

            return Task.FromResult(false);
        }

        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != FacebookShareRequestCode)
            {
                return;
            }

            // Result.Ok answers true; any other result code, such as a cancel, answers false.
            this.taskCompletionSource?.TrySetResult(resultCode == Result.Ok);
            this.taskCompletionSource = null;
        }
    }
}
