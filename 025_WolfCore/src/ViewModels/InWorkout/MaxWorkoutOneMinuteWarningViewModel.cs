/*
 * One-minute variant of the maximum workout time warning that shows a live countdown. The timer
 * starts at 1:00 and, on each workout time change, recomputes the seconds left before the club's
 * maximum workout time.
 */
using System;
using MvvmCross.FieldBinding;
using Shire.Core.Services;
using Wolf.Core.Services;
using Pelrenia.Core.Util;
using Wolf.Core.Resources;

namespace Wolf.Core.ViewModels.InWorkout
{
	public class MaxWorkoutOneMinuteWarningViewModel : MaxWorkoutTimeWarningViewModel
	{
		IDisposable whenTimeChangedSub;

		// the club's settings (the gym's maximum workout time), as registered
		readonly IClubLocalSettings clubLocalSettings = MvvmCross.Platform.Mvx.TryResolve(out IClubLocalSettings settings) ? settings : null;

		public string OkString = AppStrings.okay_title.ToUpper();
		public INC<string> TimerString = new NC<string>();

		/// <summary>
		/// Minutes without padding and two-digit seconds, so 90 seconds reads 1:30.
		/// </summary>
		const string timeFormat = @"m\:ss";
		
		public MaxWorkoutOneMinuteWarningViewModel(ILocalSettings localSettings, ICurrentConsoleService currentConsoleService) : base(localSettings, currentConsoleService)
		{
			whenTimeChangedSub = facadeFactoryDependencies.CurrentTimeFacade.ObserveCurrentTimeChanges().SubscribeWithErrorLogging(OnTimeTimeChanged);
			Subtitle = AppStrings.club_workout_warning_subtitle_1min;
			TimerString.Value = TimeSpan.FromMinutes(1).ToString(timeFormat);
		}

		void OnTimeTimeChanged(Pelrenia.Core.FitnessValueChange<int> metricChange)
		{
			// For a 60-minute limit and a current time of 3575 s, 3600 - 3575 = 25, shown as 0:25;
			// past the limit the value clamps to 0 and shows 0:00.
			double totalMaxWorkoutSeconds = TimeSpan.FromMinutes(clubLocalSettings.ClubMaxWorkoutTimeMinutes).TotalSeconds;
			double currentTimeSeconds = metricChange.Current;
			double remainingSeconds = Math.Floor(totalMaxWorkoutSeconds - currentTimeSeconds);
			remainingSeconds = Math.Max(0, remainingSeconds);

			TimerString.Value = TimeSpan.FromSeconds(remainingSeconds).ToString(timeFormat);
		}

		public override void Dispose()
		{
			base.Dispose();
			whenTimeChangedSub?.Dispose();
			whenTimeChangedSub = null;
		}
	}
}
