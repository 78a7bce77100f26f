using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Runtime;
using Shire.Android.Controls.WebViews;
using Xunit;

namespace Shire.Android.Tests
{
	[Collection("main looper")]
	public class WebViewBridgeTests
	{
		[Fact]
		public void Page_message_reaches_the_exposed_method_with_its_parameters_and_bridge_calls_run_in_the_page()
		{
			HostEnvironment.PrepareMainLooper();
			var webView = new ShireWebView(new Application());
			IDictionary<string, string> received = null;
			webView.Bridge.Expose("SetAuthCredentials", parameters => received = parameters);

			// the page posts its message through the interface the web view added
			HostEnvironment.CallJavascriptInterface(webView, ShireWebView.JavascriptInterfaceName, "postMessage",
				"{\"methodName\":\"SetAuthCredentials\",\"bearerToken\":\"token-1\",\"refreshToken\":\"refresh-1\",\"expiresIn\":\"3600\"}");

			Assert.NotNull(received);
			Assert.Equal("token-1", received["bearerToken"]);
			Assert.Equal("refresh-1", received["refreshToken"]);
			Assert.Equal("3600", received["expiresIn"]);
			Assert.False(received.ContainsKey("methodName"));

			// a message naming no exposed method is dropped
			received = null;
			HostEnvironment.CallJavascriptInterface(webView, ShireWebView.JavascriptInterfaceName, "postMessage", "{\"methodName\":\"Unknown\"}");
			Assert.Null(received);

			// the app's call into the page runs there as script, on the main thread
			webView.Bridge.Call("DataAvailable", new Dictionary<string, string> { ["value"] = "it's" });
			Assert.Empty(HostEnvironment.GetEvaluatedScripts(webView));
			HostEnvironment.PumpMainLoop();
			var script = HostEnvironment.GetEvaluatedScripts(webView).Single();
			Assert.StartsWith("callJavaScript('{\"methodName\" : \"DataAvailable\"", script);
			Assert.Contains("\"value\" : \"it\\'s\"", script);
		}
	}
}
