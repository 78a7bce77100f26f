/*
 * Panel that shows the target zone both as a percentage range and as a bpm range. Both ranges are
 * taken straight from the zone, not computed from the current reading. Each update that carries a
 * target zone overwrites both texts. Null updates, and updates with no target zone, keep the
 * previous text.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using fenreVio.Logger;
using MvvmCross.FieldBinding;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Analytics;
using Shire.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
	public class HRZoneTargetMhrBpmViewModel : HRZoneUpdatingBaseViewModel
	{
	    public HRZoneTargetMhrBpmViewModel(ILocalSettings localSettings, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, IHRZoneUpdatingAnalyticsService hrZoneUpdatingAnalyticsService)
	        : base(localSettings, hrTrainingService, workoutFeatureService, hrZoneUpdatingAnalyticsService)
	    {
	    }

		protected const string ValuePlaceHolder = "--";

		public readonly INC<string> TargetMhrText = new NC<string>();
		public readonly INC<string> TargetBpmText = new NC<string>();

		public string TargetBpmLabel
		{
			get { return AppStrings.target_bpm.ToUpper(); }
		}

		public string TargetMhrLabel
		{
			get { return AppStrings.target_mhr.ToUpper(); }
		}

		protected override Task OnHRDataUpdated(HRZoneUpdate zoneUpdate)
		{
			if (zoneUpdate == null)
			{
				// Nothing is awaited, so a completed task is returned.
				return Task.FromResult(0);
			}

			UpdateTargetValues(zoneUpdate);

			return Task.FromResult(0);
		}

		void UpdateTargetValues(HRZoneUpdate zoneUpdate)
		{
			var targetZone = zoneUpdate.TargetZone;
			if (targetZone == null)
			{
				return;
			}

			// With MinPercentage 60, MaxPercentage 70, MinBpm 114 and MaxBpm 133, this gives
			// "60-70%" and "114-133".
			TargetMhrText.Value = $"{targetZone.MinPercentage}-{targetZone.MaxPercentage}%";
			TargetBpmText.Value = $"{targetZone.MinBpm}-{targetZone.MaxBpm}";
		}
	}
}
