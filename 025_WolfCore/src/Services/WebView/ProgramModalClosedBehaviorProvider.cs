/*
 * Supplies the modal-closed behavior for program screens by reusing the common workout provider's
 * dependencies and overriding only the step that runs after the behavior.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Source.Services.Webview;

namespace Wolf.Core.Services.WebView
{
	public class ProgramModalClosedBehaviorProvider : CommonWorkoutModalClosedBehaviorProvider
	{
		public ProgramModalClosedBehaviorProvider(
			ILocalSettings localSettings,
			IWebviewSettings webviewSettings,
			INeedsRefreshService needsRefreshService)
			: base(localSettings, webviewSettings, needsRefreshService)
		{
		}

		public override Task AfterRunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
		{
			// The URL is read while the modal is still open, and the stored holder for that URL is
			// flushed before anything closes.
			context.WebviewHolderFactory.WebviewHolderStore.Flush(context.GetUrl());
			context.CloseFullScreenModal();
			context.CloseViewModel.Execute();
			// All work is synchronous, so an already completed task is returned.
			return Task.CompletedTask;
		}
	}
}
