using System;
using Android.Webkit;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// Tells its screen when the page has loaded and when loading failed (once each, the error
    /// winning: a failed page still reports finished afterwards).
    /// </summary>
    public class LoadCompleteWebClient : WebViewClient
    {
        private readonly Action onLoadComplete;
        private readonly Action onError;
        private bool errorReceived;

        public LoadCompleteWebClient(Action onLoadComplete, Action onError)
        {
            this.onLoadComplete = onLoadComplete;
            this.onError = onError;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            if (!errorReceived)
                onLoadComplete?.Invoke();
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
            // Only the page itself failing counts; a missing image or script on it does not.
            if (request?.IsForMainFrame == false || errorReceived)
                return;
            errorReceived = true;
            onError?.Invoke();
        }
    }
}
