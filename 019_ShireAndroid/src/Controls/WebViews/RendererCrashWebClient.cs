using System.Net;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using fenreVio.Logger;

namespace Shire.Android.Controls.WebViews
{
    /// <summary>
    /// The client of every ShireWebView: it tells the view where its page stands (started, finished, failed) and,
    /// once EnableHandlingRenderProcessGone has been called, keeps a crashed or killed page renderer from taking
    /// the app down: the web view it drew is taken off the screen and destroyed.
    /// </summary>
    public class RendererCrashWebClient : WebViewClient
    {
        const string LogTag = "WebView";

        static bool handleRenderProcessGone;

        readonly ShireWebView shireWebView;

        public RendererCrashWebClient(ShireWebView webView)
        {
            shireWebView = webView;
        }

        public static void EnableHandlingRenderProcessGone()
        {
            handleRenderProcessGone = true;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            shireWebView?.OnPageStarted();
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            shireWebView?.OnPageFinished();
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
            // Only the page itself failing counts; a failed image or script leaves the page up.
            if (request == null || request.IsForMainFrame)
                shireWebView?.OnPageError(null);
        }

        public override void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
            base.OnReceivedHttpError(view, request, errorResponse);
            if (request == null || request.IsForMainFrame)
                shireWebView?.OnPageError(errorResponse == null ? (HttpStatusCode?)null : (HttpStatusCode)errorResponse.StatusCode);
        }

        public override bool OnRenderProcessGone(WebView view, RenderProcessGoneDetail detail)
        {
            if (!handleRenderProcessGone)
                return base.OnRenderProcessGone(view, detail);

            Log.Error(LogTag, $"Web view renderer gone (crashed: {detail?.DidCrash()}), removing {view?.Url}", null);
            if (view?.Parent is ViewGroup parent)
                parent.RemoveView(view);
            view?.Destroy();
            return true;
        }
    }
}
