using System;
using System.Collections.Generic;
using System.Net;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Interop;
using Shire.Core.Services;
using Shire.Core.WebView;

namespace Shire.Android.Controls.WebViews
{
    /// <summary>
    /// The web view that shows the product's pages. The page talks to the app through the JavaScript interface
    /// named JavascriptInterfaceName: each message it posts (the JSON of a call, {"methodName": ...}) goes to
    /// the Bridge's HandleMessage, and the Bridge's calls into the page run as script in it. Navigation is
    /// reported to DidNavigateDelegate.
    /// </summary>
    public class ShireWebView : WebView, IWebView
    {
        public const string JavascriptInterfaceName = "ShireBridge";

        JavascriptBridge bridge;
        ProgressBar loadingIndicator;
        bool showLoadingIndicator;
        bool scrollEnabled = true;

        public event EventHandler<OnOverScrolledEventArgs> OnOverScrolledEvent;

        public ShireWebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ShireWebView(Context context) : base(context)
        {
            Init();
        }

        /// <summary>
        /// Made from a layout: a screen whose view model is a web view delegate gets this view's bridge built and
        /// its navigation reported.
        /// </summary>
        public ShireWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
            if ((context as MvvmCross.Core.Views.IMvxView)?.ViewModel is IWebViewDelegate screen)
            {
                screen.BuildBridge(Bridge);
                DidNavigateDelegate = screen;
            }
        }

        public JavascriptBridge Bridge
        {
            get => bridge;
            set
            {
                bridge = value;
                if (bridge != null)
                    bridge.CallJavascript = RunJavascript;
            }
        }

        public IWebViewNavigationDelegate DidNavigateDelegate { get; set; }

        public bool ViewHasSuperview => Parent != null;

        /// <summary>
        /// True once the current page has finished loading, until the next load starts.
        /// </summary>
        public bool IsLoaded { get; internal set; }

        public bool IsReadyToCommunicate { get; set; }

        public WebViewState State { get; private set; } = WebViewState.Unknown;

        /// <summary>The state of the page's load (the same as State).</summary>
        public WebViewState CurrentState => State;

        /// <summary>
        /// While true (the default) the loading spinner goes once the page has loaded; false keeps it until the
        /// view hides it itself.
        /// </summary>
        public bool HideLoadingViewWhenWebViewIsReady { get; set; } = true;

        /// <summary>Shows the loading spinner now, before the page starts to load.</summary>
        public void ForceShowLoadingAnimation() => ShowLoadingIndicator = true;

        /// <summary>Long presses on the page (text selection, the context menu) on or off.</summary>
        public void ToggleOnLongClick(bool enabled)
        {
            LongClickable = enabled;
            SetOnLongClickListener(enabled ? null : new ConsumeLongClick());
        }

        sealed class ConsumeLongClick : Java.Lang.Object, IOnLongClickListener
        {
            public bool OnLongClick(View v) => true;
        }

        /// <summary>
        /// Shows a spinner over the page while it loads.
        /// </summary>
        public bool ShowLoadingIndicator
        {
            get => showLoadingIndicator;
            set
            {
                showLoadingIndicator = value;
                if (loadingIndicator != null)
                    loadingIndicator.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        void Init()
        {
            Settings.JavaScriptEnabled = true;
            Settings.DomStorageEnabled = true;
            Bridge = new JavascriptBridge();
            AddJavascriptInterface(new ShireJavascriptInterface(this), JavascriptInterfaceName);
            SetWebViewClient(new RendererCrashWebClient(this));

            loadingIndicator = new ProgressBar(Context) { Indeterminate = true, Visibility = ViewStates.Gone };
            AddView(loadingIndicator, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
        }

        /// <summary>
        /// Pages are kept in the web cache, or always fetched again.
        /// </summary>
        public void ChangeCacheMode(bool shouldCacheWebPages)
        {
            Settings.CacheMode = shouldCacheWebPages ? CacheModes.Default : CacheModes.NoCache;
        }

        public void EnableChromeDebugging(bool enable)
        {
            SetWebContentsDebuggingEnabled(enable);
        }

        /// <summary>
        /// With scrolling off, a drag on the page moves nothing.
        /// </summary>
        public void SetScrollEnabled(bool enabled)
        {
            scrollEnabled = enabled;
            VerticalScrollBarEnabled = enabled;
            HorizontalScrollBarEnabled = enabled;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!scrollEnabled && e?.Action == MotionEventActions.Move)
                return true;
            return base.OnTouchEvent(e);
        }

        protected override void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY)
        {
            base.OnOverScrolled(scrollX, scrollY, clampedX, clampedY);
            OnOverScrolledEvent?.Invoke(this, new OnOverScrolledEventArgs(scrollX, scrollY, clampedX, clampedY));
        }

        /// <summary>
        /// Runs script in the page, on the main thread (the bridge may call from any thread).
        /// </summary>
        void RunJavascript(string script)
        {
            Post(() => EvaluateJavascript(script, null));
        }

        internal void OnPageStarted()
        {
            IsLoaded = false;
            ChangeState(WebViewState.Loading);
        }

        internal void OnPageFinished()
        {
            IsLoaded = true;
            if (HideLoadingViewWhenWebViewIsReady)
                ShowLoadingIndicator = false;
            ChangeState(WebViewState.Loaded);
            DidNavigateDelegate?.WebViewFinishedNavigating();
        }

        internal void OnPageError(HttpStatusCode? statusCode)
        {
            ChangeState(WebViewState.Errored);
            if (statusCode.HasValue)
                DidNavigateDelegate?.WebViewErrorCodeResponse(statusCode.Value);
            else
                DidNavigateDelegate?.WebViewErrorLoading();
        }

        void ChangeState(WebViewState state)
        {
            State = state;
            DidNavigateDelegate?.WebViewStateChanged(state);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DidNavigateDelegate = null;
                ChangeState(WebViewState.Disposed);
            }
            base.Dispose(disposing);
        }

        public class OnOverScrolledEventArgs : EventArgs
        {
            public OnOverScrolledEventArgs(int scrollX, int scrollY, bool clampedX, bool clampedY)
            {
                ScrollX = scrollX;
                ScrollY = scrollY;
                ClampedX = clampedX;
                ClampedY = clampedY;
            }

            public int ScrollX { get; }
            public int ScrollY { get; }
            public bool ClampedX { get; }
            public bool ClampedY { get; }
        }

        /// <summary>
        /// What the page sees under JavascriptInterfaceName: postMessage(json) hands the message to the bridge.
        /// </summary>
        class ShireJavascriptInterface : Java.Lang.Object
        {
            readonly WeakReference<ShireWebView> webView;

            public ShireJavascriptInterface(ShireWebView webView)
            {
                this.webView = new WeakReference<ShireWebView>(webView);
            }

            [JavascriptInterface]
            [Export("postMessage")]
            public void PostMessage(string message)
            {
                if (webView.TryGetTarget(out var view))
                    view.Bridge?.HandleMessage(message);
            }
        }
    }
}
