/*
 * Offers a single WorkoutSelected behavior to the web view and passes its parameters on to a
 * pre/post-workout view model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Services.WebView
{
	public class PrePostWorkoutSelectedBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public override List<string> GetAllBehaviors()
		{
			return new List<string>{ "WorkoutSelected" };
		}

		public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
		{
			// The behavior name is not checked; any context other than that view model throws
			// KeyNotSupportedException.
			if (!(context is BasePrePostWorkoutWebviewViewModel model))
				throw new KeyNotSupportedException("PrePostWorkoutSelectedBehaviorProvider can be run from BasePrePostWorkoutWebviewViewModel");

			return model.WorkoutSelected(parameters);
		}
	}
}
