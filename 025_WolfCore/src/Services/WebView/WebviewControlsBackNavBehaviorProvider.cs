/*
 * Lets the web page take over back navigation by setting the context's WebviewControlsBackNav
 * flag. Parameters are ignored, and the flag is not cleared here.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
	public class WebviewControlsBackNavBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string NativeMethodWebviewControlsBackNav = "WebviewControlsBackNav";
		public override string BehaviorName => NativeMethodWebviewControlsBackNav;

		public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
		{
			context.WebviewControlsBackNav = true;
			return Task.CompletedTask;
		}
	}
}
