using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Shire.Android.Util;
using Shire.Core.Resources;

namespace Shire.Android.Dialogs
{
    /// <summary>
    /// A share's web page in a dialog (the tweet composer when the Twitter app is not installed): Cancel or Back closes it
    /// (CancelClick); when the page reaches the done url it was given, the dialog closes and hands Ok to its callback
    /// listener under its request code.
    /// </summary>
    public class TwitterShareDialogFragment : DialogFragment, IWebViewClientCallbackListener
    {
        private const string UrlKey = "url";
        private const string TitleKey = "title";
        private const string DoneUrlKey = "doneUrl";

        public event EventHandler CancelClick;

        public int RequestCodeForCallback { get; set; }

        public IActivityResultCallback CallbackListener { get; set; }

        /// <summary>The dialog for the page at url; a null title shows none, a null done url ends only by Cancel.</summary>
        public static TwitterShareDialogFragment Create(string url, string title, string doneUrl)
        {
            var arguments = new Bundle();
            arguments.PutString(UrlKey, url);
            arguments.PutString(TitleKey, title);
            arguments.PutString(DoneUrlKey, doneUrl);
            return new TwitterShareDialogFragment { Arguments = arguments };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var webView = new WebView(Activity);
            webView.SetWebViewClient(new DoneUrlClient(this, Arguments?.GetString(DoneUrlKey)));
            webView.LoadUrl(Arguments?.GetString(UrlKey));

            var builder = new AlertDialog.Builder(Activity)
                .SetView(webView)
                .SetNegativeButton(AppStrings.cancel, (s, e) => CancelClick?.Invoke(this, EventArgs.Empty));
            var title = Arguments?.GetString(TitleKey);
            if (!string.IsNullOrEmpty(title))
            {
                builder.SetTitle(title);
            }
            return builder.Create();
        }

        /// <summary>Closed by Back: the same as Cancel, so the share's caller hears that it ended.</summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            CancelClick?.Invoke(this, EventArgs.Empty);
        }

        private void Done()
        {
            Dismiss();
            CallbackListener?.OnActivityResult(RequestCodeForCallback, Result.Ok, null);
        }

        private class DoneUrlClient : WebViewClient
        {
            private readonly TwitterShareDialogFragment dialog;
            private readonly string doneUrl;

            public DoneUrlClient(TwitterShareDialogFragment dialog, string doneUrl)
            {
                this.dialog = dialog;
                this.doneUrl = doneUrl;
            }

            public override void OnPageStarted(WebView view, string url, global::Android.Graphics.Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
                if (!string.IsNullOrEmpty(doneUrl) && url != null && url.StartsWith(doneUrl, StringComparison.OrdinalIgnoreCase))
                {
                    dialog.Done();
                }
            }
        }
    }
}
