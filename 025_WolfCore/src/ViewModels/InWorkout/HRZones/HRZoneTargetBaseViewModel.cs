/*
 * Shared base for in-workout target panels that turn each heart-rate zone update into current and
 * target text. OnHRDataUpdated always refreshes the current value. It refreshes the target range
 * only when no countdown is running and the update has a target zone. Subclasses decide how a bpm
 * reading is shown through GetBpmValueForDisplay, and they may set PercentOrBlank to add a suffix
 * to the range.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.FieldBinding;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Splat;
using Wolf.Core.Analytics;
using Shire.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
	public abstract class HRZoneTargetBaseViewModel : HRZoneUpdatingBaseViewModel
	{
		protected HRZoneTargetBaseViewModel(ILocalSettings localSettings, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, fenreVio.Api.IFenrevioApiService api, IHRZoneUpdatingAnalyticsService hrZoneUpdatingAnalyticsService)
			: base(localSettings, hrTrainingService, workoutFeatureService, hrZoneUpdatingAnalyticsService)
		{
		}

		protected const string ValuePlaceHolder = "--";

		/// <summary>
		/// Appended after the target range. It stays null unless a subclass sets it, and
		/// concatenating null adds nothing.
		/// </summary>
		protected string PercentOrBlank;

		public readonly SplatColor DefaultLeftBGColor = Shire.Core.Util.HexColorCache.Get("191F2C");
		public readonly INC<string> CurrentLabelText = new NC<string>();
		public readonly INC<string> CurrentValueText = new NC<string>();
		public readonly INC<string> TargetLabelText = new NC<string>();
		public readonly INC<string> TargetValueText = new NC<string>();

		protected abstract string TargetLabelTextToUse { get; }
		protected abstract string GetBpmValueForDisplay(int bpm, int restingHR, int hrReserve);

		protected override Task OnHRDataUpdated(HRZoneUpdate zoneUpdate)
		{
			if (zoneUpdate == null)
			{
				// A null update changes no text. The completed task only satisfies the Task return
				// type.
				return Task.FromResult(0);
			}

			UpdateCurrentValues(zoneUpdate);

			if (!IsCountingDown.Value && zoneUpdate.TargetZone != null)
			{
				UpdateTargetValues(zoneUpdate);
			}

			return Task.FromResult(0);
		}

		void UpdateCurrentValues(HRZoneUpdate zoneUpdate)
		{
			// A reading of 0 shows the placeholder instead of going through the subclass
			// formatter.
			CurrentValueText.Value = zoneUpdate.CurrentBpm == 0 ? ValuePlaceHolder : GetBpmValueForDisplay(zoneUpdate.CurrentBpm, zoneUpdate.RestingHR, zoneUpdate.HRReserve);
		}

		void UpdateTargetValues(HRZoneUpdate zoneUpdate)
		{
			if (zoneUpdate.HasAchievedCurrentZone)
			{
				TargetLabelText.Value = AppStrings.target_bpm.ToUpper();
			}
			else
			{
				TargetLabelText.Value = AppStrings.expected_bpm.ToUpper();
			}

			// BpmRange is read at indexes 0 and 1, so it must hold at least two entries. For
			// example, 120 and 140 with a formatter that returns bpm unchanged and no suffix give
			// "120-140".
			var lower = GetBpmValueForDisplay(zoneUpdate.BpmRange[0], zoneUpdate.RestingHR, zoneUpdate.HRReserve);
			var upper = GetBpmValueForDisplay(zoneUpdate.BpmRange[1], zoneUpdate.RestingHR, zoneUpdate.HRReserve);

			TargetValueText.Value = lower + "-" + upper + PercentOrBlank;
		}
	}
}
