/*
 * Android side of a shared web view cache. The base store decides whether to fetch or create a
 * view; this class creates ShireWebView instances that load a URL or HTML. Before returning a
 * cached view, it detaches the view from its previous parent. The base store's timer is a 5-second
 * System.Timers.Timer started and stopped through the overrides. It can also clear every cached
 * view's cache.
 */
using System;
using System.Linq;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Shire.Android.Controls.WebViews;
using fenreVio.CrashReporter;
using fenreVio.Logger;
using Shire.Core.Analytics;
using Shire.Core.WebView;
using IWebView = Shire.Core.WebView.IWebView;

namespace Shire.Android.Webview
{
	public class AndroidWebViewStore : BaseWebViewStore, IWebViewStore
	{
		/// <summary>
		/// The interval is 5000 ms; Elapsed fires on a thread-pool thread, not the UI thread.
		/// </summary>
		private readonly System.Timers.Timer timer = new System.Timers.Timer(5000);

		public AndroidWebViewStore(ICoreAnalytics coreAnalytics, ICrashReporter crashReporter) : base(coreAnalytics, crashReporter)
		{
			timer.Elapsed += (sender, e) => TimerElapsedEvent();
		}

		public ShireWebView GetWebViewByUrl(string url, int ttlIfCreating = 45, bool delayLoadUntilFrameSet = false)
		{
			return GetWebView(url, ttlIfCreating, delayLoadUntilFrameSet);
		}

		public ShireWebView GetWebViewByHtml(string html, int ttlIfCreating = 45, bool delayLoadUntilFrameSet = false)
		{
			return GetWebView(html, ttlIfCreating, delayLoadUntilFrameSet, true);
		}

		protected ShireWebView GetWebView(string data, int ttlIfCreating = 45, bool delayLoadUntilFrameSet = false, bool isHtml = false)
		{
			if (delayLoadUntilFrameSet)
			{
                // The flag is only logged; loading starts right away regardless.
                Log.Error("WebView", "delayLoadUntilFrameSet not implemented in android", null);
            }

			var webView = isHtml
				? FetchOrCreateWebViewByHtml(data, ttlIfCreating) as ShireWebView
				: FetchOrCreateWebViewByUrl(data, ttlIfCreating) as ShireWebView;

			try
			{
				// An Android view can have only one parent, so a reused view is removed from its
				// old parent before the caller adds it again. A disposed view makes this step skip
				// silently.
				if (webView.Parent is ViewGroup parent)
				{
					parent.RemoveView(webView);
				}
			}
			catch (System.ObjectDisposedException)
			{
			}

			return webView;
		}

		protected override IWebView CreateAndLoadWebViewByUrl(string url)
		{
			var webView = new ShireWebView(Application.Context);
			// A blank URL gives a view that loads nothing.
			if (!string.IsNullOrWhiteSpace(url))
			{
				webView.LoadUrl(url);
			}
			return webView;
		}

		protected override IWebView CreateAndLoadWebViewByHtml(string webviewHtml)
		{
			var webView = CreateAndLoadWebViewByUrl(string.Empty) as ShireWebView;
			if (!string.IsNullOrWhiteSpace(webviewHtml))
			{
				// Null base URL and encoding; the HTML is loaded as text/html.
				webView.LoadDataWithBaseURL(null, webviewHtml, "text/html", null, null);
			}
			return webView;
		}

		protected override void TimerStart() {
			timer.Start();
		}

		protected override void TimerStop() {
			timer.Stop();
		}

		public override void ClearWebViewCache()
		{
			// ToList takes a snapshot, so the loop does not iterate the live store.
			foreach (var keyValuePair in Store.ToList())
			{
				try
				{
					(keyValuePair.Value.WebView as ShireWebView)?.ClearCache(true);
				}
				catch (System.ObjectDisposedException e)
				{
					// A disposed view is logged and reported along with its key and URL, and the
					// loop goes on to the next entry.
					Log.Error("WebView", "Disposed object in " + this + "." + nameof(ClearWebViewCache), e);
					e.Data.Add("WebviewKey", keyValuePair.Key);
					e.Data.Add("StoreObjectUrl", keyValuePair.Value.Url);
					crashReporter.ReportError(e.Message, e, null, true);
				}
			}

			// Deletes web storage for all origins after clearing every view's cache.
			WebStorage.Instance.DeleteAllData();
		}
	}
}
