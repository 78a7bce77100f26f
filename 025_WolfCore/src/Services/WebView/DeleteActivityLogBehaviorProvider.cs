/*
 * Handles the webview's report that an activity log was deleted. It requires an ActivityLogId
 * parameter and a PostWorkoutWebviewViewModel context. It publishes a message with the parameters
 * and then returns the interactor's delete task for that id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.Plugins.Messenger;
using Wolf.Core.ViewModels.PostWorkout;

namespace Wolf.Core.Services.WebView
{
	public class DeleteActivityLogBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string NativeMethodActivityLogDeleted = "ActivityLogDeleted";

		private readonly IMvxMessenger messenger;

		public DeleteActivityLogBehaviorProvider(IMvxMessenger messenger) : base()
		{
			this.messenger = messenger;
		}

		public override string BehaviorName => NativeMethodActivityLogDeleted;
		public const string ActivityLogIdKey = "ActivityLogId";

		public override Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			// A missing id fails before anything is published. A null parameters dictionary would
			// throw here as well.
			if (!parameters.TryGetValue(ActivityLogIdKey, out string activityLogId))
			{
				throw new KeyNotSupportedException("DeleteActivityLogBehaviorProvider is missing key ActivityLogId");
			}

			// The context is checked before publishing, so no message goes out for an unsupported
			// caller.
			if (!(context is PostWorkoutWebviewViewModel postWorkoutWebviewViewModel))
			{
				throw new KeyNotSupportedException(
					"DeleteActivityLogBehaviorProvider can be run from PostWorkoutWebviewViewModel");
			}

			messenger?.Publish(new
				PostWorkoutWebviewViewModel.ActivityLogDeletedMethodCallMessage(this, NativeMethodActivityLogDeleted,
				                                                                parameters));

			// The caller awaits the actual delete through the returned task.
			return postWorkoutWebviewViewModel.GetPostWorkoutInteractor().DeleteActivityLog(activityLogId);
		}
	}
}
