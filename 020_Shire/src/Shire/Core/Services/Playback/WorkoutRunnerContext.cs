/*
 * Describes how a workout is being played, either on demand or from a schedule, along with the
 * schedule details and a flag for turning off competition.
 */
using MvvmCross;
using static fenreVio.Api.DataObjects.LiveWorkouts;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services.Playback
{
	public class WorkoutRunnerContext
	{
		public Workout.WorkoutContext Context { get; set; }

		public WorkoutInfo ScheduleInfo { get; set; }

		/// <summary>
		/// OnDemand is valid without schedule info. Every other context needs ScheduleInfo to be
		/// valid.
		/// </summary>
		public bool IsValid => Context == Workout.WorkoutContext.OnDemand || ScheduleInfo != null;

		/// <summary>
		/// No competition (leaderboard) runs beside the workout, e.g. a demo mode's workout.
		/// </summary>
		public bool DisableCompetition { get; set; }

		public WorkoutRunnerContext(Workout.WorkoutContext context, WorkoutInfo scheduleInfo = null)
		{
			Context = context;
			ScheduleInfo = scheduleInfo;
		}

		/// <summary>
		/// A single shared instance is returned. Its properties can be set, so a change made
		/// through it is seen by every caller.
		/// </summary>
		public static WorkoutRunnerContext DefaultOnDemandContext { get; } = new WorkoutRunnerContext(Workout.WorkoutContext.OnDemand, null);
	}
}
