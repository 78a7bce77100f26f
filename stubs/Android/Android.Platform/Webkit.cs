// Stand-in for Android.Webkit (Mono.Android). No web engine here: a web view keeps the URL it loads (and
// tells its client the page started and finished, on the main loop), keeps the JavaScript interfaces
// added to it (the host calls their [JavascriptInterface] / [Export] methods, as the page would:
// HostEnvironment.CallJavascriptInterface), and records each script it is asked to evaluate (the result
// is "null": no page runs it). Cookies are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
	[AttributeUsage (AttributeTargets.Method, AllowMultiple = false)]
	public sealed partial class JavascriptInterfaceAttribute : Attribute
	{
	}

	[Register ("android/webkit/ValueCallback", "", "Android.Webkit.IValueCallbackInvoker")]
	public partial interface IValueCallback : IJavaObject
	{
		void OnReceiveValue (Java.Lang.Object value);
	}

	public enum CacheModes
	{
		Default = -1,
		NoCache = 2,
	}

	public enum MixedContentHandling
	{
		NeverAllow = 1,
	}

	[Register ("android/webkit/WebSettings", DoNotGenerateAcw = true)]
	public partial class WebSettings : Java.Lang.Object
	{
		internal WebSettings () { }

		public virtual bool JavaScriptEnabled { get; set; }
		public virtual bool DomStorageEnabled { get; set; }
		public virtual bool DatabaseEnabled { get; set; }
		public virtual bool AllowFileAccess { get; set; } = true;
		public virtual bool AllowContentAccess { get; set; } = true;
		public virtual bool AllowFileAccessFromFileURLs { get; set; }
		public virtual bool AllowUniversalAccessFromFileURLs { get; set; }
		public virtual bool JavaScriptCanOpenWindowsAutomatically { get; set; }
		public virtual bool LoadWithOverviewMode { get; set; }
		public virtual bool UseWideViewPort { get; set; }
		public virtual bool BuiltInZoomControls { get; set; }
		public virtual bool DisplayZoomControls { get; set; } = true;
		public virtual bool MediaPlaybackRequiresUserGesture { get; set; } = true;
		public virtual bool LoadsImagesAutomatically { get; set; } = true;
		public virtual bool BlockNetworkImage { get; set; }
		public virtual bool OffscreenPreRaster { get; set; }
		public virtual CacheModes CacheMode { get; set; } = CacheModes.Default;
		public virtual MixedContentHandling MixedContentMode { get; set; } = MixedContentHandling.NeverAllow;
		public virtual string UserAgentString { get; set; } = DefaultUserAgent;
		public virtual int TextZoom { get; set; } = 100;
		public virtual void SetSupportZoom (bool support) { }
		public virtual void SetSupportMultipleWindows (bool support) { }
		public virtual void SetAppCacheEnabled (bool flag) { }
		public virtual void SetAppCachePath (string appCachePath) { }
		public virtual void SetGeolocationEnabled (bool flag) { }
		public virtual void SetRenderPriority (RenderPriority priority) { }

		internal const string DefaultUserAgent = "Mozilla/5.0 (Linux; Android 10; generic) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/83.0.4103.106 Safari/537.36";

		public static string GetDefaultUserAgent (Context context) => DefaultUserAgent;

		public enum RenderPriority
		{
			Normal = 0,
		}
	}

	[Register ("android/webkit/WebView", DoNotGenerateAcw = true)]
	public partial class WebView : Android.Widget.AbsoluteLayout
	{
		readonly List<string> history = new List<string> ();
		readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object> ();
		readonly List<string> scripts = new List<string> ();
		int index = -1;

		public WebView (Context context) : base (context) { }
		public WebView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public WebView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected WebView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual WebSettings Settings { get; } = new WebSettings ();
		public virtual WebViewClient WebViewClient { get; private set; }
		public virtual WebChromeClient WebChromeClient { get; private set; }
		public virtual string Url => index < 0 ? null : history [index];
		public virtual string OriginalUrl => Url;
		public virtual string Title => null;
		public virtual int Progress { get; private set; }
		public virtual int ContentHeight => 0;
		public virtual float Scale => 1;

		/// <summary>The JavaScript interfaces added, by the name the page sees.</summary>
		internal IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => interfaces;

		/// <summary>The scripts the app asked to evaluate, oldest first.</summary>
		internal IReadOnlyList<string> EvaluatedScripts => scripts;

		public virtual void SetWebViewClient (WebViewClient client) => WebViewClient = client;
		public virtual void SetWebChromeClient (WebChromeClient client) => WebChromeClient = client;

		/// <summary>Loads a URL: the client may take it over; else it becomes the current page, started and finished on the main loop.</summary>
		public virtual void LoadUrl (string url)
		{
			if (url != null && url.StartsWith ("javascript:", StringComparison.OrdinalIgnoreCase)) {
				scripts.Add (url.Substring ("javascript:".Length));
				return;
			}
			history.RemoveRange (index + 1, history.Count - index - 1);
			history.Add (url);
			index = history.Count - 1;
			Load (url);
		}

		public virtual void LoadUrl (string url, IDictionary<string, string> additionalHttpHeaders) => LoadUrl (url);

		public virtual void LoadData (string data, string mimeType, string encoding) => LoadUrl ("data:" + mimeType + "," + data);

		public virtual void LoadDataWithBaseURL (string baseUrl, string data, string mimeType, string encoding, string historyUrl) => LoadUrl (baseUrl ?? "about:blank");

		public virtual void PostUrl (string url, byte [] postData) => LoadUrl (url);

		void Load (string url)
		{
			Progress = 0;
			var handler = new Android.OS.Handler (Android.OS.Looper.MainLooper);
			handler.Post (() => {
				WebViewClient?.OnPageStarted (this, url, null);
				Progress = 100;
				WebChromeClient?.OnProgressChanged (this, 100);
				WebViewClient?.OnPageFinished (this, url);
			});
		}

		public virtual void Reload ()
		{
			if (Url != null)
				Load (Url);
		}

		public virtual void StopLoading () { }
		public virtual bool CanGoBack () => index > 0;
		public virtual bool CanGoForward () => index < history.Count - 1;
		public virtual bool CanGoBackOrForward (int steps) => index + steps >= 0 && index + steps < history.Count;

		public virtual void GoBack () => GoBackOrForward (-1);
		public virtual void GoForward () => GoBackOrForward (1);

		public virtual void GoBackOrForward (int steps)
		{
			if (!CanGoBackOrForward (steps))
				return;
			index += steps;
			Load (Url);
		}

		public virtual void ClearHistory ()
		{
			if (index < 0)
				return;
			var current = history [index];
			history.Clear ();
			history.Add (current);
			index = 0;
		}

		public virtual void ClearCache (bool includeDiskFiles) { }
		public virtual void ClearFormData () { }
		public virtual void ClearMatches () { }
		public virtual void ClearSslPreferences () { }
		public virtual void OnPause () { }
		public virtual void OnResume () { }
		public virtual void PauseTimers () { }
		public virtual void ResumeTimers () { }
		public virtual void Destroy () { interfaces.Clear (); }
		public virtual void SetInitialScale (int scaleInPercent) { }
		
		public virtual void AddJavascriptInterface (Java.Lang.Object @object, string name) => interfaces [name] = @object;

		public virtual void RemoveJavascriptInterface (string name) => interfaces.Remove (name);

		/// <summary>Records the script; the callback gets "null" on the main loop (no page runs it).</summary>
		public virtual void EvaluateJavascript (string script, IValueCallback resultCallback)
		{
			scripts.Add (script);
			if (resultCallback != null)
				new Android.OS.Handler (Android.OS.Looper.MainLooper).Post (() => resultCallback.OnReceiveValue (new Java.Lang.String ("null")));
		}

		public static void SetWebContentsDebuggingEnabled (bool enabled) { }

		[Register ("android/webkit/WebView$HitTestResult", DoNotGenerateAcw = true)]
		public partial class HitTestResult : Java.Lang.Object
		{
			internal HitTestResult () { }
			public string Extra => null;
		}

		public virtual HitTestResult GetHitTestResult () => new HitTestResult ();
	}

	public enum ClientError
	{
		Unknown = -1,
	}

	[Register ("android/webkit/WebResourceRequest", "", "Android.Webkit.IWebResourceRequestInvoker")]
	public partial interface IWebResourceRequest : IJavaObject
	{
		Android.Net.Uri Url { get; }
		bool IsForMainFrame { get; }
		string Method { get; }
		IDictionary<string, string> RequestHeaders { get; }
	}

	[Register ("android/webkit/WebResourceError", DoNotGenerateAcw = true)]
	public abstract partial class WebResourceError : Java.Lang.Object
	{
		public abstract Java.Lang.ICharSequence DescriptionFormatted { get; }
		public string Description => DescriptionFormatted?.ToString ();
		public abstract ClientError ErrorCode { get; }
	}

	[Register ("android/webkit/WebResourceResponse", DoNotGenerateAcw = true)]
	public partial class WebResourceResponse : Java.Lang.Object
	{
		public WebResourceResponse (string mimeType, string encoding, System.IO.Stream data) { MimeType = mimeType; Encoding = encoding; Data = data; }
		public WebResourceResponse (string mimeType, string encoding, int statusCode, string reasonPhrase, IDictionary<string, string> responseHeaders, System.IO.Stream data) : this (mimeType, encoding, data) { StatusCode = statusCode; }
		public string MimeType { get; set; }
		public string Encoding { get; set; }
		public System.IO.Stream Data { get; set; }
		public int StatusCode { get; private set; } = 200;
	}

	[Register ("android/webkit/RenderProcessGoneDetail", DoNotGenerateAcw = true)]
	public abstract partial class RenderProcessGoneDetail : Java.Lang.Object
	{
		public abstract bool DidCrash ();
		public abstract int RendererPriorityAtExit ();
	}

	[Register ("android/webkit/SslErrorHandler", DoNotGenerateAcw = true)]
	public partial class SslErrorHandler : Android.OS.Handler
	{
		internal SslErrorHandler () { }
		public virtual void Cancel () { }
		public virtual void Proceed () { }
	}

	[Register ("android/webkit/WebViewClient", DoNotGenerateAcw = true)]
	public partial class WebViewClient : Java.Lang.Object
	{
		public WebViewClient () { }
		protected WebViewClient (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual bool ShouldOverrideUrlLoading (WebView view, string url) => false;
		public virtual bool ShouldOverrideUrlLoading (WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading (view, request?.Url?.ToString ());
		public virtual void OnPageStarted (WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished (WebView view, string url) { }
		public virtual void OnPageCommitVisible (WebView view, string url) { }
		public virtual void OnLoadResource (WebView view, string url) { }
		public virtual void OnReceivedError (WebView view, ClientError errorCode, string description, string failingUrl) { }
		public virtual void OnReceivedError (WebView view, IWebResourceRequest request, WebResourceError error) { }
		public virtual void OnReceivedHttpError (WebView view, IWebResourceRequest request, WebResourceResponse errorResponse) { }
		public virtual void OnReceivedSslError (WebView view, SslErrorHandler handler, Android.Net.Http.SslError error) => handler?.Cancel ();
		public virtual bool OnRenderProcessGone (WebView view, RenderProcessGoneDetail detail) => false;
		public virtual WebResourceResponse ShouldInterceptRequest (WebView view, IWebResourceRequest request) => null;
		public virtual WebResourceResponse ShouldInterceptRequest (WebView view, string url) => null;
		public virtual void DoUpdateVisitedHistory (WebView view, string url, bool isReload) { }
	}

	[Register ("android/webkit/ConsoleMessage", DoNotGenerateAcw = true)]
	public partial class ConsoleMessage : Java.Lang.Object
	{
		readonly string message;
		readonly string sourceId;
		readonly int lineNumber;
		readonly MessageLevel level;

		public ConsoleMessage (string message, string sourceId, int lineNumber, MessageLevel msgLevel) { this.message = message; this.sourceId = sourceId; this.lineNumber = lineNumber; level = msgLevel; }
		public string Message () => message;
		public string SourceId () => sourceId;
		public int LineNumber () => lineNumber;
		public MessageLevel InvokeMessageLevel () => level;

		[Register ("android/webkit/ConsoleMessage$MessageLevel", DoNotGenerateAcw = true)]
		public sealed partial class MessageLevel : Java.Lang.Enum
		{
			MessageLevel () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
			public static MessageLevel Debug { get; } = new MessageLevel ();
			public static MessageLevel Error { get; } = new MessageLevel ();
			public static MessageLevel Log { get; } = new MessageLevel ();
			public static MessageLevel Tip { get; } = new MessageLevel ();
			public static MessageLevel Warning { get; } = new MessageLevel ();
		}
	}

	[Register ("android/webkit/WebChromeClient", DoNotGenerateAcw = true)]
	public partial class WebChromeClient : Java.Lang.Object
	{
		public WebChromeClient () { }
		protected WebChromeClient (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual void OnProgressChanged (WebView view, int newProgress) { }
		public virtual void OnReceivedTitle (WebView view, string title) { }
		public virtual bool OnConsoleMessage (ConsoleMessage consoleMessage) => false;
		public virtual bool OnJsAlert (WebView view, string url, string message, JsResult result) => false;
		public virtual bool OnJsConfirm (WebView view, string url, string message, JsResult result) => false;
		public virtual void OnPermissionRequest (PermissionRequest request) => request?.Deny ();
		public virtual void OnShowCustomView (View view, ICustomViewCallback callback) { }
		public virtual void OnHideCustomView () { }
		public virtual bool OnCreateWindow (WebView view, bool isDialog, bool isUserGesture, Android.OS.Message resultMsg) => false;
		public virtual void OnCloseWindow (WebView window) { }
		public virtual void OnGeolocationPermissionsShowPrompt (string origin, GeolocationPermissions.ICallback callback) { }
		public virtual bool OnShowFileChooser (WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

		[Register ("android/webkit/WebChromeClient$CustomViewCallback", "", "Android.Webkit.WebChromeClient/ICustomViewCallbackInvoker")]
		public partial interface ICustomViewCallback : IJavaObject
		{
			void OnCustomViewHidden ();
		}

		[Register ("android/webkit/WebChromeClient$FileChooserParams", DoNotGenerateAcw = true)]
		public abstract partial class FileChooserParams : Java.Lang.Object
		{
		}
	}

	[Register ("android/webkit/JsResult", DoNotGenerateAcw = true)]
	public partial class JsResult : Java.Lang.Object
	{
		internal JsResult () { }
		public void Cancel () { }
		public void Confirm () { }
	}

	[Register ("android/webkit/PermissionRequest", DoNotGenerateAcw = true)]
	public abstract partial class PermissionRequest : Java.Lang.Object
	{
		public abstract string [] GetResources ();
		public abstract void Grant (string [] resources);
		public abstract void Deny ();
	}

	[Register ("android/webkit/GeolocationPermissions", DoNotGenerateAcw = true)]
	public partial class GeolocationPermissions : Java.Lang.Object
	{
		[Register ("android/webkit/GeolocationPermissions$Callback", "", "Android.Webkit.GeolocationPermissions/ICallbackInvoker")]
		public partial interface ICallback : IJavaObject
		{
			void Invoke (string origin, bool allow, bool retain);
		}
	}

	/// <summary>Cookies kept in memory, by URL host.</summary>
	[Register ("android/webkit/CookieManager", DoNotGenerateAcw = true)]
	public partial class CookieManager : Java.Lang.Object
	{
		static readonly CookieManager instance = new CookieManager ();
		readonly Dictionary<string, Dictionary<string, string>> cookies = new Dictionary<string, Dictionary<string, string>> ();

		CookieManager () { }

		public static CookieManager Instance => instance;

		static string Host (string url) => Uri.TryCreate (url, UriKind.Absolute, out var uri) ? uri.Host : url;

		public virtual bool AcceptCookie () => true;
		public virtual void SetAcceptCookie (bool accept) { }
		public virtual void SetAcceptThirdPartyCookies (WebView webview, bool accept) { }
		public virtual bool HasCookies () { lock (cookies) return cookies.Values.Any (c => c.Count > 0); }

		public virtual void SetCookie (string url, string value)
		{
			var pair = (value ?? "").Split (';') [0];
			var eq = pair.IndexOf ('=');
			if (eq <= 0)
				return;
			lock (cookies) {
				if (!cookies.TryGetValue (Host (url), out var jar))
					cookies [Host (url)] = jar = new Dictionary<string, string> ();
				jar [pair.Substring (0, eq).Trim ()] = pair.Substring (eq + 1).Trim ();
			}
		}

		public virtual void SetCookie (string url, string value, IValueCallback callback)
		{
			SetCookie (url, value);
			callback?.OnReceiveValue (new Java.Lang.Boolean (true));
		}

		public virtual string GetCookie (string url)
		{
			lock (cookies)
				return cookies.TryGetValue (Host (url), out var jar) && jar.Count > 0 ? string.Join ("; ", jar.Select (c => c.Key + "=" + c.Value)) : null;
		}

		public virtual void RemoveAllCookies (IValueCallback callback)
		{
			lock (cookies)
				cookies.Clear ();
			callback?.OnReceiveValue (new Java.Lang.Boolean (true));
		}

		public virtual void RemoveAllCookie () => RemoveAllCookies (null);
		public virtual void RemoveSessionCookies (IValueCallback callback) => callback?.OnReceiveValue (new Java.Lang.Boolean (true));
		public virtual void RemoveSessionCookie () { }
		public virtual void Flush () { }
	}

	[Register ("android/webkit/WebStorage", DoNotGenerateAcw = true)]
	public partial class WebStorage : Java.Lang.Object
	{
		WebStorage () { }
		public static WebStorage Instance { get; } = new WebStorage ();
		public virtual void DeleteAllData () { }
	}
}

namespace Android.Net.Http
{
	[Register ("android/net/http/SslError", DoNotGenerateAcw = true)]
	public partial class SslError : Java.Lang.Object
	{
		internal SslError () { }
		public string Url => null;
	}
}

namespace Android.Runtime
{
	public static partial class HostEnvironment
	{
		/// <summary>The JavaScript interfaces the app added to a web view, by the name the page sees.</summary>
		public static IReadOnlyDictionary<string, Java.Lang.Object> GetJavascriptInterfaces (Android.Webkit.WebView webView) => webView.JavascriptInterfaces;

		/// <summary>The scripts the app asked a web view to evaluate, oldest first.</summary>
		public static IReadOnlyList<string> GetEvaluatedScripts (Android.Webkit.WebView webView) => webView.EvaluatedScripts;

		/// <summary>Calls a method of a JavaScript interface as the page would (one marked [JavascriptInterface] or
		/// [Export]); string arguments are converted to the parameter types. Returns its result.</summary>
		public static object CallJavascriptInterface (Android.Webkit.WebView webView, string interfaceName, string method, params string [] args)
		{
			if (!webView.JavascriptInterfaces.TryGetValue (interfaceName, out var target))
				throw new ArgumentException ("No JavaScript interface named " + interfaceName);
			var candidates = target.GetType ().GetMethods ()
				.Where (m => m.GetParameters ().Length == args.Length)
				.Where (m => m.IsDefined (typeof (Android.Webkit.JavascriptInterfaceAttribute), true) || m.IsDefined (typeof (Java.Interop.ExportAttribute), true))
				.Where (m => m.Name == method || m.GetCustomAttributes (typeof (Java.Interop.ExportAttribute), true).OfType<Java.Interop.ExportAttribute> ().Any (e => e.Name == method))
				.ToList ();
			if (candidates.Count == 0)
				throw new MissingMethodException (interfaceName + "." + method + " is not callable from JavaScript");
			var m0 = candidates [0];
			var values = m0.GetParameters ().Select ((p, i) => p.ParameterType == typeof (string) ? args [i] : Convert.ChangeType (args [i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray ();
			return m0.Invoke (target, values);
		}
	}
}

namespace Java.Interop
{
	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
	public sealed partial class ExportAttribute : Attribute
	{
		public ExportAttribute () { }
		public ExportAttribute (string name) { Name = name; }
		public string Name { get; }
		public string SuperArgumentsString { get; set; }
		public Type [] Throws { get; set; }
	}
}
