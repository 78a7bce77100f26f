/*
 * Marks the hosting web view screen as failed to load by setting its WebviewLoadErrored value. The
 * page's parameters are ignored, and the context is cast to BaseWebViewViewModel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Services.WebView
{
	public class ShowNativeWhoopsScreenBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string NativeMethodShowNativeWhoopsScreen  = "ShowNativeWhoopsScreen";

		public override string LegacyBehaviorName => "show_native_whoops_screen";
		public override string BehaviorName => NativeMethodShowNativeWhoopsScreen;

		public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
		{
			var webviewViewModel = context as BaseWebViewViewModel;
			webviewViewModel.WebviewLoadErrored.Value = true;

			return Task.CompletedTask;
		}
	}
}
