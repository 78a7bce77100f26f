/*
 * Android side of the webview store. It builds ShireWebView instances on the application context,
 * optionally loading a URL or an HTML string. It runs a repeating five-second System.Timers timer
 * whose ticks call TimerElapsedEvent. It also clears cached web content for every stored view.
 */
using Android.App;
using Shire.Android.Controls.WebViews;
using Shire.Core.WebView;
using System.Linq;
using Wolf.Core.WebView;
using Android.Webkit;
using System.Timers;
using Shire.Core.Analytics;
using fenreVio.CrashReporter;

namespace Wolf.Android.Webview
{
    public class AndroidWebviewHolderStore : BaseWebviewHolderStore, IWebviewHolderStore
    {
        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread, not the UI thread; the 5000 ms
        /// interval repeats until TimerStop.
        /// </summary>
        private readonly Timer timer = new Timer(5000);

        public AndroidWebviewHolderStore(ICoreAnalytics coreAnalytics, ICrashReporter crashReporter) : base(coreAnalytics, crashReporter)
        {
            timer.Elapsed += (sender, e) => TimerElapsedEvent();
        }

        protected override IWebView CreateWebView()
        {
            return new ShireWebView(Application.Context);
        }

        protected override IWebView CreateAndLoadWebViewByUrl(string url)
        {
            var holder = new ShireWebView(Application.Context);
            // A null or blank URL returns a view with nothing loaded.
            if(!string.IsNullOrWhiteSpace(url))
            {
                holder.LoadUrl(url);
            }
            return holder;
        }

        protected override IWebView CreateAndLoadWebViewByHtml(string webviewHtml)
        {
            // The empty string makes the URL path create a view without loading anything, before
            // the HTML is applied.
            var holder = CreateAndLoadWebViewByUrl(string.Empty) as ShireWebView;
            if(!string.IsNullOrWhiteSpace(webviewHtml))
            {
                // A null base URL, encoding and history URL are passed, with the content declared
                // as text/html.
                holder.LoadDataWithBaseURL(null, webviewHtml, "text/html", null, null);
            }
            return holder;
        }

        protected override void TimerStart()
        {
            timer.Start();
        }

        protected override void TimerStop()
        {
            timer.Stop();
        }

        public override void ClearWebViewCache()
        {
            // A ToList snapshot is enumerated, so the store can change during the loop without
            // breaking iteration.
            foreach(var store in Store.ToList())
            {
                try
                {
                    (store.Value.WebView as ShireWebView)?.ClearCache(true);
                }
                catch(System.ObjectDisposedException e)
                {
                    // A disposed view is logged and reported with its key and URL attached, and
                    // the loop moves on to the next entry.
                    fenreVio.Logger.Log.Error("WebView", $"Disposed object in {this}.{nameof(ClearWebViewCache)}", e);
                    e.Data.Add("WebviewKey", store.Key);
                    e.Data.Add("StoreObjectUrl", store.Value.Url);
                    crashReporter.ReportError(e.Message, e, null, true);
                }
            }
            // After the per-view caches are cleared, all Web Storage data is deleted for the whole
            // app.
            WebStorage.Instance.DeleteAllData();
        }
    }
}
