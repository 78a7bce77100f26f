/*
 * Keeps a list of named programs, each holding a group's workout ids, built from the console
 * workout groups whose name contains "program" in any letter case. The list is rebuilt whenever
 * the data fetcher reports loaded console workouts, and ProgramForName finds an entry by
 * case-insensitive name.
 */
using System;
using System.Collections.Generic;
using Shire.Core.Services;
using System.Linq;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services
{
	public class ProgramData
    {
		public string Name;
		public IList<string> WorkoutIds;

		public ProgramData(string name, IList<string> workoutIds)
		{
			Name = name;
			WorkoutIds = workoutIds;
		}
    }

	public class ProgramWorkoutManager : IProgramWorkoutManager, IDisposable
	{
		readonly IDisposable consoleWorkoutsLoadedSub;

		protected IList<ProgramData> Programs { get; private set; }

		public ProgramWorkoutManager(IDataFetcher dataFetcher)
		{
			consoleWorkoutsLoadedSub = dataFetcher.WhenConsoleWorkoutsLoaded.Subscribe(HandleConsoleWorkoutsLoaded);
		}

		public ProgramData ProgramForName(string name)
		{
			// Programs stays null until the first load notification arrives; with duplicate names,
			// the first match in group order wins.
			foreach (var program in Programs)
			{
				if (string.Equals(program.Name, name, StringComparison.OrdinalIgnoreCase)) return program;
			}
			return null;
		}

		protected virtual void HandleConsoleWorkoutsLoaded(ConsoleWorkouts workouts)
		{
			// Replaces the whole list on each load; null workouts leave it empty rather than null.
			Programs = new List<ProgramData>();
			if (workouts != null)
			{
				foreach (var workout in workouts.Groups)
				{
					// Substring test on the lowercased name, so "Weight Loss Program" and
					// "Programmed Intervals" both match.
					if (!string.IsNullOrEmpty(workout.Name) && workout.Name.ToLower().Contains("program"))
					{
						Programs.Add(ProgramDataFromConsoleWorkout(workout));
					}
				}
			}
		}

		private ProgramData ProgramDataFromConsoleWorkout(ConsoleWorkouts.Group workout)
		{
			return new ProgramData(workout.Name, workout.WorkoutIds);
		}

		public void Dispose()
		{
			consoleWorkoutsLoadedSub?.Dispose();
		}
	}
}
