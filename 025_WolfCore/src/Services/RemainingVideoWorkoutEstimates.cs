/*
 * Makes remaining-time estimates for the main workout follow the video instead of the console.
 * While the main workout is the target, it first asks the video sync service to correct the
 * console goal time. It then measures progress from the last video position and counts down from
 * the main workout's target.
 */
using Shire.Core.Extensions;
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Wolf.Core.Hollywood.Services.VideoSync;

namespace Wolf.Core.Services
{
	public class RemainingVideoWorkoutEstimates : Shire.Core.Services.RemainingWorkoutEstimates
	{
		private readonly IVideoSyncService videoSyncService;


		public RemainingVideoWorkoutEstimates(IVideoSyncService videoSyncService, Shire.Core.FitPro.Console.FenreVioProConsole console, double userWeightKgs, double userHeightMeters, Workout mainWorkout, Workout warmup = null, Workout cooldown = null) :
			base(console, userWeightKgs, userHeightMeters, mainWorkout, warmup, cooldown)
		{
			this.videoSyncService = videoSyncService;
		}

		protected override Task Estimate()
		{
			if (targetWorkout == mainWorkout)
			{
				videoSyncService?.UpdateGoalTime(targetWorkout, console);
			}

			return base.Estimate();
		}

		protected override double GetCurrentAt(Workout workout, Shire.Core.FitPro.Console.FenreVioProConsole fitProConsole)
		{
			if (workout == mainWorkout && videoSyncService != null)
			{
				// Without a sync service, even the main workout falls back to the console-based
				// position from the base class.
				return videoSyncService.LastVideoPositionSeconds;
			}

			return base.GetCurrentAt(workout, fitProConsole);
		}

		protected override double GetTargetRemaining(Workout workout, double currentAt)
		{
			if (targetWorkout == mainWorkout)
			{
				// Clamped at zero: a target of 1800 with currentAt 1850 gives 0, not -50.
				return Math.Max(0, mainWorkout.TargetValue - currentAt);
			}

			return base.GetTargetRemaining(workout, currentAt);
		}
	}
}
