/*
 * Handles the webview's modal-closed call when it comes from a log screen. The base class first
 * applies the schedule and favorites flags and then calls AfterRunBehavior. This override
 * publishes a modal-closed message that carries the original parameters, then finishes the log
 * screen view model. Any other context raises KeyNotSupportedException, but only after the message
 * has already been published.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Plugins.Messenger;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.LogScreen;

namespace Wolf.Core.Services.WebView
{
	public class BaseLogScreenModalClosedBehaviorProvider : CommonWorkoutModalClosedBehaviorProvider
	{
		private readonly IMvxMessenger messenger;

		public BaseLogScreenModalClosedBehaviorProvider(
			ILocalSettings localSettings,
			IWebviewSettings webviewSettings,
			INeedsRefreshService needsRefreshService,
			IMvxMessenger messenger)
			: base(localSettings, webviewSettings, needsRefreshService)
		{
			this.messenger = messenger;
		}

		public override Task AfterRunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			messenger?.Publish(new
				BasePrePostWorkoutWebviewViewModel.ModalClosedMethodCallMessage(this,
				                                                                NativeMethodModalClosed, parameters));

			// Only a BaseLogScreenViewModel context can be finished here, so the type check picks
			// the single supported case.
			if (context is BaseLogScreenViewModel baseLogScreenViewModel)
			{
				baseLogScreenViewModel.DoFinish();
			}
			else
			{
				throw new KeyNotSupportedException(
					$"{nameof(BaseLogScreenModalClosedBehaviorProvider)} behavior can be run from BaseLogScreenViewModel");
			}
			return Task.CompletedTask;
		}
	}
}
