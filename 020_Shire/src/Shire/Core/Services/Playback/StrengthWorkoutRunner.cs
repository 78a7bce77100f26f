using System;
using static fenreVio.Api.DataObjects.Workout.Control;
using Shire.Core.FitPro.Console;
using static fenreVio.Api.DataObjects.Workout;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.FitPro.Equipment.Bits;
using fenreVio.Logger;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.Util.Extensions;

namespace Shire.Core.Services.Playback
{
	public class StrengthWorkoutRunner : OnDemandWorkoutRunner, IEquipmentlessWorkoutRunner
	{
		private readonly double userAge;

		private readonly bool userMale;

		/// <summary>
		/// Age and sex are kept only by this runner; the base on-demand runner receives weight
		/// alone.
		/// </summary>
		public StrengthWorkoutRunner(FenreVioProConsole console, bool isMetric, double userWeightKgs, double userAge, bool userMale, Workout workout, WorkoutRunnerContext workoutContext, ICompetitionService competitionService, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, Workout warmUp = null, Workout coolDown = null, IObservable<bool> whenIsLoading = null, string wolfGeneratedId = null)
			: base(console, isMetric, userWeightKgs, workout, workoutContext, competitionService, hrTrainingService, workoutFeatureService, warmUp, coolDown, whenIsLoading, wolfGeneratedId)
		{
			// Only Strength workouts are accepted; a null workout also fails here, after the base
			// constructor has already run with it.
			if(workout?.Type != Workout.WorkoutType.Strength)
				throw new ArgumentException($"Provided workout was not of type {Workout.WorkoutType.Strength}.", nameof(workout));
			this.userAge = userAge;
			this.userMale = userMale;
		}
	}
}
