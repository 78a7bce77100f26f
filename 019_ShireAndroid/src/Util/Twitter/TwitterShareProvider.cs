/*
 * Shares text to Twitter and reports the outcome through a task completed later. The text goes
 * into a share URL. That URL opens an installed Twitter app for a result, or else a web-view
 * dialog that calls back here. OnActivityResult completes the pending task. Activity must be set
 * before Share.
 */
namespace Shire.Android.Util.Twitter
{
    using Dialogs;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Content.PM;
    using global::Android.Net;
    using fenreVio.Extensions.Android;
    using Java.Net;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Core.Util.Share;

    public class TwitterShareProvider : ITwitterShareProvider, IActivityResultCallback
    {
        private const int TwitterShareRequestCode = 909099;
        private const string TweetUrl = "https://twitter.com/share?via=fenrevio&text=";

        /// <summary>
        /// Holds the share still awaiting a result; null once it completes.
        /// </summary>
        private TaskCompletionSource<ShareResult> taskCompletionSource;
        public Activity Activity { get; set; }

        public Task<ShareResult> Share(string message, string uri)
        {
            // Only one share is pending at a time; an earlier one is cancelled, so its caller sees
            // a cancelled task.
            this.taskCompletionSource?.SetCanceled();
            this.taskCompletionSource = new TaskCompletionSource<ShareResult>();

            var text = message;
            // Message "Hi" with uri "x.io" gives "Hi x.io", which the encoder turns into
            // "Hi+x.io".
            if (!string.IsNullOrEmpty(uri))
            {
                text = message + " " + uri;
            }

            var tweet = TweetUrl + URLEncoder.Encode(text, "UTF-8");

            var tweetIntent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(tweet));
            if (this.Activity.TryResolveActivity(tweetIntent, out var resolveInfos))
            {
                // Only packages starting with com.twitter are used, so a browser that also
                // resolves the URL is passed over.
                var twitterInfo = resolveInfos.FirstOrDefault(x => x.ActivityInfo.PackageName.StartsWith("com.twitter", StringComparison.InvariantCultureIgnoreCase));
                if (twitterInfo != null)
                {
                    tweetIntent.SetPackage(twitterInfo.ActivityInfo.PackageName);

                    this.Activity.StartActivityForResult(tweetIntent, TwitterShareRequestCode);

                    return this.taskCompletionSource.Task;
                }
            }

            var twitterShareFragment = TwitterShareDialogFragment.Create(tweet, null, null);
            // Cancelling the dialog goes through the same result path and gives FailedToOpen.
            twitterShareFragment.CancelClick += (s, e) => OnActivityResult(TwitterShareRequestCode, Result.Canceled, null);

            ((IWebViewClientCallbackListener)twitterShareFragment).RequestCodeForCallback = TwitterShareRequestCode;
            ((IWebViewClientCallbackListener)twitterShareFragment).CallbackListener = this;
            twitterShareFragment.Show(this.Activity.FragmentManager, @"Twitter");

            return this.taskCompletionSource.Task;
        }

        /// <summary>The share as the social share util asks for it: true once the tweet was sent.</summary>
        async Task<bool> IShareProvider.Share(string message, string uri) => await Share(message, uri) == ShareResult.Success;

        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != TwitterShareRequestCode)
            {
                return;
            }

            // Every code other than Ok, cancel included, maps to FailedToOpen; with no share
            // pending, nothing happens.
            this.taskCompletionSource?.SetResult(resultCode == Result.Ok ? ShareResult.Success : ShareResult.FailedToOpen);
            this.taskCompletionSource = null;
        }
    }
}
