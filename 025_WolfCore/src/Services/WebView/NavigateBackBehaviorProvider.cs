/*
 * Handles the webview's back request. When the JustCompletedWorkout parameter parses as true, the
 * dashboard is shown. Otherwise the context performs its normal back navigation.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Analytics;
using Wolf.Core.Services.Api;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.ViewModels.Dashboard;
using fenreVio.Api;
using MvvmCross.Platform.Core;

namespace Wolf.Core.Services.WebView
{
	public class NavigateBackBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string NativeMethodNavigateBack = "NavigateBack";

		public override string BehaviorName => NativeMethodNavigateBack;

		public override Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			// Holds the raw JustCompletedWorkout text. It stays empty when parameters is null.
			string systemBackButtonAvailableString = string.Empty;

			if (parameters != null)
			{
				parameters.TryGetValue("JustCompletedWorkout", out systemBackButtonAvailableString);
			}

			// Missing, empty or non-boolean text parses to false, so the default is a plain back
			// navigation.
			bool.TryParse(systemBackButtonAvailableString, out bool justFinishedWorkout);

			if (justFinishedWorkout)
			{
				context.BaseShowViewModel<DashboardViewModel>();
			}
			else
			{
				context.OnWebviewRequestNavigateBack();
			}

			return Task.CompletedTask;
		}
	}
}
