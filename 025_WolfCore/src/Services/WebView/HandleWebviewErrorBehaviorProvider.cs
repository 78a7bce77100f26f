/*
 * Logs an error for a custom error reported by the webview. The parameters and context are
 * ignored, and the call completes at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Platform.Core;
using fenreVio.Logger;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Services.WebView
{
	public class HandleWebviewErrorBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string NativeMethodHandleWebviewError = "HandleWebviewError";

		public override string BehaviorName => NativeMethodHandleWebviewError;

		public override Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			Log.Error("WebView",
				"The context webview has reported a custom error that we are not handling.");

			return Task.CompletedTask;
		}
	}
}
