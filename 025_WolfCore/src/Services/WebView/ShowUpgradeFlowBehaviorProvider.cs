/*
 * Opens the upgrade selection screen from the web page, first recording an analytics navigation
 * event chosen by the type of the context screen.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.ViewModels.DrawMap;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.ViewModels.Live;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Core.Services.WebView
{
	public class ShowUpgradeFlowBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string NativeMethodShowUpgradeFlow = "ShowUpgradeFlow";

		public override string BehaviorName => NativeMethodShowUpgradeFlow;

		public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
		{
			// The type checks are separate ifs, so a context matching more than one type logs each
			// event. A null analytics object skips logging but not the navigation.
			if(context is LibraryAthenaeumViewModel)
			{
				context.GetAnalytics()?.NavigateToVelleNiaUpgradeFromLibrary(true);
			}
			if(context is LiveScheduleViewModel)
			{
				context.GetAnalytics()?.NavigateToVelleNiaUpgradeFromLive();
			}
			if(context is DrawMapViewModel)
			{
				context.GetAnalytics()?.NavigateToVelleNiaUpgradeFromMap();
			}

			context.BaseShowViewModel<PFUpgradeSelectViewModel>();
			return Task.CompletedTask;
		}
	}
}
