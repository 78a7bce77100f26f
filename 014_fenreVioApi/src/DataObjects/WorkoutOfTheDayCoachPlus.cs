/*
 * Loads the coach-plus workout of the day, which holds up to three WorkoutOfTheDay entries, one
 * per fitness level. It follows the same cache-then-fetch pattern as WorkoutOfTheDay.Get, with a
 * 30-minute expiry. When populate is set, the workouts for the requested level, or for all levels,
 * are fetched concurrently. They are then matched back to their entries by id, with incline
 * controls optionally rounded to 0.5.
 */
using fenreVio.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Reactive.Linq;
using Akavache;

namespace fenreVio.Api.DataObjects
{
    public class WorkoutOfTheDayCoachPlus : WebDataObject
    {
        /// <summary>
        /// All is not a level of its own; in Get it only selects every level.
        /// </summary>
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

        public static async Task<WorkoutOfTheDayCoachPlus> Get(IFenrevioApiService api, WorkoutOfTheDay.WotdType type, int softwareNumber, bool populate = true, bool force = false, bool roundWorkoutInclineControls = false, FitnessLevel difficulty = FitnessLevel.All)
        {
            // The key includes the signed-in user id. For example, softwareNumber 12, type Cycle
            // and user u1 give wod-coach-plus12Cycleu1.
            var cacheKey = "wod-coach-plus" + softwareNumber + type + api.CurrentlyAuthenticatedUserId;

            if (force)
            {
                await api.Cache.InvalidateObject<WorkoutOfTheDayCoachPlus>(cacheKey).GetAwaiter();
            }

            var result = await api.Cache.GetOrFetchObject(cacheKey, async () => await FetchWorkoutOfTheDayCoachPlus(api, type, softwareNumber), DateTimeOffset.Now.AddMinutes(30)).GetAwaiter();

            if (populate)
            {
                var tasks = new List<Task<Workout>>();
                var items = new List<WorkoutOfTheDay>();

                // Each block adds a load only when its level is requested and present, so tasks
                // and items hold zero to three entries kept in the same order.
                if (difficulty == FitnessLevel.Advanced || difficulty == FitnessLevel.All)
                {
                    if (result.Advanced != null)
                    {
                        tasks.Add(Workout.Get(api, result.Advanced?.WorkoutId, force));
                        items.Add(result.Advanced);
                    }
                }

                if (difficulty == FitnessLevel.Moderate || difficulty == FitnessLevel.All)
                {
                    if (result.Moderate != null)
                    {
                        tasks.Add(Workout.Get(api, result.Moderate?.WorkoutId, force));
                        items.Add(result.Moderate);
                    }
                }

                if (difficulty == FitnessLevel.Default || difficulty == FitnessLevel.All)
                {
                    if (result.Default != null)
                    {
                        tasks.Add(Workout.Get(api, result.Default?.WorkoutId, force));
                        items.Add(result.Default);
                    }
                }

                // Awaiting all loads together lets the requests overlap, and with no tasks this
                // completes at once with an empty array.
                var results = await Task.WhenAll(tasks);

                items.ToObservable().Subscribe(x => {
                    // Workouts are matched by id, not by position. If two levels share a
                    // WorkoutId, both get the first matching workout, and an entry with no match
                    // gets null.
                    x.Workout = results.FirstOrDefault(w => w.Id == x.WorkoutId);
                    if (roundWorkoutInclineControls)
                        x.Workout?.RoundInclineControls(0.5);
                });
            }

            return result;
        }

        protected static async Task<WorkoutOfTheDayCoachPlus> FetchWorkoutOfTheDayCoachPlus(IFenrevioApiService api, WorkoutOfTheDay.WotdType type, int softwareNumber)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                // The type is sent as its EnumMember text, and the request runs under
                // DefaultPolicy.
                return await api.Service.GetWorkoutOfTheDayCoachPlus(type.GetAttribute<EnumMemberAttribute>().Value, softwareNumber);
            });
        }
    }
}
