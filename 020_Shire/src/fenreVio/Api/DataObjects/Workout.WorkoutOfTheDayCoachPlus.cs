/*
 * Loads the coach-plus workout-of-the-day set, with its advanced, moderate and default variants,
 * for a workout type and software number. The set is cached per user. When asked, it then fetches
 * each chosen variant's full Workout in parallel and attaches it. Get reads or fills the cache
 * through FetchWorkoutOfTheDayCoachPlus, which calls the service under DefaultPolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Extensions;
using Newtonsoft.Json;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class WorkoutOfTheDayCoachPlus : WebDataObject
    {
        public enum FitnessLevel
        {
            Default,
            Advanced,
            Moderate,
            All
        }

        public WorkoutOfTheDay Advanced { get; set; }
        public WorkoutOfTheDay Default { get; set; }
        public WorkoutOfTheDay Moderate { get; set; }

        public static async Task<WorkoutOfTheDayCoachPlus> Get(IFenrevioApiService api,
            WorkoutOfTheDay.WotdType type,
            int softwareNumber,
            bool populate = true,
            bool force = false,
            bool roundWorkoutInclineControls = false,
            FitnessLevel difficulty = FitnessLevel.All)
        {
            // The key combines software number, type and current user id, so each user and type
            // gets its own entry.
            var dictKey = $"wod-coach-plus{softwareNumber}{type}{api.CurrentlyAuthenticatedUserId}";

            // Forcing removes the entry first, so GetOrFetchObject must call the service again.
            if (force)
                await api.Cache.InvalidateObject<WorkoutOfTheDayCoachPlus>(dictKey);

            // A fetched set stays cached for 30 minutes from now.
            var ret = await api.Cache.GetOrFetchObject(dictKey,
  async () => {
                var wod = await FetchWorkoutOfTheDayCoachPlus(api, type, softwareNumber);

                return wod;
            },
      DateTimeOffset.Now.AddMinutes(30));

            // With All, every non-null variant is collected. With a single level, only that
            // variant is collected, and the others keep whatever Workout they already had.
            if (populate)
            {
                // Collect the workout obj and add WorkoutId to each WorkoutOfTheDay
                var tasks = new List<Task<Workout>>();
                var workoutOfTheDayList = new List<WorkoutOfTheDay>();

                if (difficulty == FitnessLevel.Advanced || difficulty == FitnessLevel.All)
                {
                    if (ret.Advanced != null)
                    {
                        // Passing force along makes a forced refresh also refetch each workout.
                        tasks.Add(
                            Workout.Get(api, ret.Advanced?.WorkoutId, softwareNumber, force)
                        );
                        workoutOfTheDayList.Add(ret.Advanced);
                    }
                }

                if (difficulty == FitnessLevel.Moderate || difficulty == FitnessLevel.All)
                {
                    if (ret.Moderate != null)
                    {
                        tasks.Add(
                            Workout.Get(api, ret.Moderate?.WorkoutId, softwareNumber, force)
                        );
                        workoutOfTheDayList.Add(ret.Moderate);
                    }
                }

                if (difficulty == FitnessLevel.Default || difficulty == FitnessLevel.All)
                {
                    if (ret.Default != null)
                    {
                        tasks.Add(
                            Workout.Get(api, ret.Default?.WorkoutId, softwareNumber, force)
                        );
                        workoutOfTheDayList.Add(ret.Default);
                    }
                }

                // The fetches run concurrently, and if any of them fails, awaiting WhenAll throws
                // and Get fails with it.
                var result = await Task.WhenAll(tasks);

                // gather the result and add the workout to each
                workoutOfTheDayList.ToObservable().Subscribe(x =>
        {
                    // Workouts are matched back by id, not by position. A variant with no matching
                    // result gets a null Workout, and the rounding below is then skipped.
                    x.Workout = result.FirstOrDefault(w => w.Id == x.WorkoutId);

                    if (roundWorkoutInclineControls)
                    {
                        // Incline controls are rounded to a 0.5 step.
                        x.Workout?.RoundInclineControls(.5);
                    }

                });
            }

            return ret;
        }

        protected static async Task<WorkoutOfTheDayCoachPlus> FetchWorkoutOfTheDayCoachPlus(IFenrevioApiService api,
            WorkoutOfTheDay.WotdType type,
            int softwareNumber)
        {
            var wod = await DefaultPolicy.ExecuteAsync(async () =>
            {
                // The type goes to the service as its EnumMember value rather than its enum name.
                var result = await api.Service.GetWorkoutOfTheDayCoachPlus(type.GetAttribute<EnumMemberAttribute>().Value, softwareNumber);

                return result;
            });

            return wod;
        }
    }
}
