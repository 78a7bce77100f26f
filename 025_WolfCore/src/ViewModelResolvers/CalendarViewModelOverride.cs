/*
 * Swaps a calendar navigation request's target to FeedViewModel whenever the local
 * ShouldUseFeedWebview setting is on; otherwise the request passes through untouched.
 */
using Shire.Core.ViewModelResolvers;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Calendar;
using MvvmCross.Core.ViewModels;

namespace Wolf.Core.ViewModelResolvers
{
	[ViewModelOverride(typeof(CalendarViewModel))]
	public class CalendarViewModelOverride : IViewModelOverride
	{
		readonly ILocalSettings localSettings;

		public CalendarViewModelOverride(ILocalSettings localSettings)
		{
			this.localSettings = localSettings;
		}

		public MvxViewModelRequest OverrideRequest(MvxViewModelRequest request)
		{
			if (localSettings.ShouldUseFeedWebview)
			{
				// The request is changed in place and the same object is returned.
				request.ViewModelType = typeof(ViewModels.Feed.FeedViewModel);
			}

			return request;
		}
	}
}
