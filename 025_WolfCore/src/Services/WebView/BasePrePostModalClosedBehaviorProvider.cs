/*
 * Handles the webview's modal-closed call for pre- and post-workout webviews. After the base class
 * applies the schedule and favorites flags, this override publishes a modal-closed message with
 * the parameters and then closes the webview through its view model. A context of any other type
 * throws KeyNotSupportedException after the message is sent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Plugins.Messenger;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Services.WebView
{
	public class BasePrePostModalClosedBehaviorProvider : CommonWorkoutModalClosedBehaviorProvider
	{
		public const string IsPreWorkoutKey = "IsPreWorkoutKey";
		private readonly IMvxMessenger messenger;

		public BasePrePostModalClosedBehaviorProvider(
			ILocalSettings localSettings,
			IWebviewSettings webviewSettings,
			INeedsRefreshService needsRefreshService,
			IMvxMessenger messenger)
			: base(localSettings, webviewSettings, needsRefreshService)
		{
			this.messenger = messenger;
		}

		public override Task AfterRunBehavior(string behaviorName, IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			messenger?.Publish(
				new BasePrePostWorkoutWebviewViewModel.ModalClosedMethodCallMessage(this, NativeMethodModalClosed,
					parameters));
			// Closing works only on a BasePrePostWorkoutWebviewViewModel, which owns
			// ClosePrePostWebView.
			if (context is BasePrePostWorkoutWebviewViewModel basePreWorkoutWebviewViewModel1)
			{
				basePreWorkoutWebviewViewModel1.ClosePrePostWebView();
			}
			else
			{
				throw new KeyNotSupportedException(
					"JoinLiveWorkout behavior can be run from BasePrePostWorkoutWebviewViewModel");
			}
			return Task.CompletedTask;
		}
	}
}
