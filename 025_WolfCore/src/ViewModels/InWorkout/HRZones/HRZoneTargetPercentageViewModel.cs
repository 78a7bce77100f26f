/*
 * Target panel that shows the current reading and the target range as a percentage of heart-rate
 * reserve. The range gets a "%" suffix.
 */
using System;
using Wolf.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.Analytics;
using Shire.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
	public class HRZoneTargetPercentageViewModel : HRZoneTargetBaseViewModel
	{
		protected override string TargetLabelTextToUse
		{
			get { return AppStrings.target.ToUpper(); }
		}

		public HRZoneTargetPercentageViewModel(ILocalSettings localSettings, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, fenreVio.Api.IFenrevioApiService api, IHRZoneUpdatingAnalyticsService hrZoneUpdatingAnalyticsService)
			: base(localSettings, hrTrainingService, workoutFeatureService, api, hrZoneUpdatingAnalyticsService)
		{
			CurrentLabelText.Value = AppStrings.current_bpm.ToUpper();
			PercentOrBlank = "%";
		}

		protected override string GetBpmValueForDisplay(int bpm, int restingHR, int hrReserve)
		{
			var heartRate = (double)bpm;
			var resting = (double)restingHR;
			var reserve = (double)hrReserve;
			// Percentage is (bpm − resting) / reserve × 100, rounded. For example, bpm 150,
			// resting 60 and reserve 120 give 75.
			var percentage = (int)System.Math.Round((heartRate - resting) / reserve * 100);

			// Clamped to 0–100, so a reading below resting shows 0 and one above resting plus
			// reserve shows 100.
			return Math.Max(0, Math.Min(100, percentage)).ToString();
		}
	}
}
