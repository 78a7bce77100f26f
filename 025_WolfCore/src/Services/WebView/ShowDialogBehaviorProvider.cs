/*
 * Shows a simple confirmation dialog whose title and description come straight from the page's
 * parameters. The provider also carries a snake-case legacy behavior name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
	public class ShowDialogBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string NativeMethodShowDialog  = "ShowDialog";

		public override string LegacyBehaviorName => "show_dialog";
		public override string BehaviorName => NativeMethodShowDialog;

		public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
		{
			context.ShowSimpleConfirmationDialog(parameters["title"], parameters["description"], null, false);
			return Task.CompletedTask;
		}
	}
}
