/*
 * Five-minute variant of the maximum workout time warning, adding a clock image resource name, an
 * uppercased remind-me button label and the five-minute subtitle.
 */
using Wolf.Core.Resources;
using Shire.Core.Services;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout
{
	public class MaxWorkoutFiveMinuteWarningViewModel : MaxWorkoutTimeWarningViewModel
	{
		public string ClockImageResource => "ic_club_timeout_clock";
        public string ContinueButtonText => AppStrings.club_workout_warning_remind_me.ToUpper();

		public MaxWorkoutFiveMinuteWarningViewModel(ILocalSettings localSettings, ICurrentConsoleService currentConsoleService) : base(localSettings, currentConsoleService)
		{
			Subtitle = AppStrings.club_workout_warning_subtitle_5min;
		}
	}
}
