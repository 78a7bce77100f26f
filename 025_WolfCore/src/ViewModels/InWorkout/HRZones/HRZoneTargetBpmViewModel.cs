/*
 * Target panel that shows raw beats per minute for both the current reading and the target range,
 * with upper-case labels.
 */
using System;
using Wolf.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.Analytics;
using Shire.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
	public class HRZoneTargetBpmViewModel : HRZoneTargetBaseViewModel
	{
		protected override string TargetLabelTextToUse
		{
			get { return AppStrings.target_bpm.ToUpper(); }
		}

		public HRZoneTargetBpmViewModel(ILocalSettings localSettings, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, fenreVio.Api.IFenrevioApiService api, IHRZoneUpdatingAnalyticsService hrZoneUpdatingAnalyticsService)
			: base(localSettings, hrTrainingService, workoutFeatureService, api, hrZoneUpdatingAnalyticsService)
		{
			CurrentLabelText.Value = AppStrings.current_bpm.ToUpper();
		}
		protected override string GetBpmValueForDisplay(int bpm, int restingHR, int hrReserve)
		{
			// Resting HR and reserve are ignored here, so a reading of 132 displays as "132".
			return bpm.ToString();
		}
	}
}
