/*
 * Closes the calling view model by executing the context's CloseViewModel command.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
	public class CloseViewModelBehaviorProvider : BaseWebViewBehaviorProvider, IWebViewBehaviorProvider
	{
		public const string NativeMethodCloseViewModel = "CloseViewModel";
		/// <summary>
		/// The old snake_case name still matches through SupportsBehavior, alongside
		/// "CloseViewModel".
		/// </summary>
		public override string LegacyBehaviorName => "close_view_model";
		public override string BehaviorName => NativeMethodCloseViewModel;

		public override Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			context.CloseViewModel.Execute();

			return Task.CompletedTask;
		}
	}
}
