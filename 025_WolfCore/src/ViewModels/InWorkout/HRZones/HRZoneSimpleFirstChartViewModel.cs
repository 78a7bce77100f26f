/*
 * Line-chart view model that passes every dependency unchanged to HRZoneLineChartViewModel and
 * only adds two fixed vertical chart bounds.
 */
using fenreVio.Api;
using Shire.Core.Services;
using Shire.Core.Hollywood;
using Wolf.Core.Analytics;
using System.Reactive.Subjects;
using Splat;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
	public class HRZoneSimpleFirstChartViewModel : HRZoneLineChartViewModel
	{
	    public HRZoneSimpleFirstChartViewModel(ILocalSettings settings, IFenrevioApiService api, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, IVideoService videoService, IHRZoneUpdatingAnalyticsService hrZoneUpdatingAnalyticsService, IHeartRateService heartRateService)
	        : base(settings, api, hrTrainingService, workoutFeatureService, videoService, hrZoneUpdatingAnalyticsService, heartRateService)
	    {
	    }

		/// <summary>
		/// Bottom and top of the chart's Y range. They are readonly instance fields fixed at 3 and
		/// 12.
		/// </summary>
		public readonly float SimpleFirstChartBottomY = 3.0f;
		public readonly float SimpleFirstChartTopY = 12.0f;
	}
}
