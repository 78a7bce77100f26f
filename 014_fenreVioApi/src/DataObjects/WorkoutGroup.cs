/*
 * Loads workout groups from the service through the local cache, attaches each group's workouts
 * sorted by difficulty score, and then gives every workout in a group the ratings of its
 * lowest-scoring workout. Group lookups are stored in the cache for 90 days, and a force flag
 * invalidates the entry first. Service calls run under DefaultPolicy. The batch loader removes
 * duplicate ids without regard to case, fetches the groups concurrently, and fetches the distinct
 * workouts in chunks. It then puts each group back at every position it held in the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Akavache;
using MoreLinq;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class WorkoutGroup : WebDataObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<string> WorkoutIds { get; set; }

        public List<Workout> WorkoutsOrderedByDifficulty { get; set; }

        /// <summary>
        /// Single-group lookups pass an empty trainer part and trainer lookups an empty group part,
        /// so group "abc" gives "workout-group-abc-" and trainer "t1" gives "workout-group--t1".
        /// The two kinds of entry therefore never share a key.
        /// </summary>
        private static string CacheKey(string workoutGroupId, string trainerIds) => $"workout-group-{workoutGroupId}-{trainerIds}";

        /// <summary>
        /// Skips the cache and sorts nothing; the returned groups carry no workouts or ratings.
        /// </summary>
        public static async Task<List<WorkoutGroup>> GetAll(IFenrevioApiService api)
        {
            var pol = DefaultPolicy;

            var result = await pol.ExecuteAsync(async () => await api.Service.GetAllWorkoutGroups());

            return result;
        }

        public static async Task<WorkoutGroup> Get(IFenrevioApiService api, string id, bool force = false)
        {
            if (id == null)
                return null;

            var key = CacheKey(id, "");

            if (force)
                await api.Cache.Invalidate(key);

            // Only the group is cached; its WorkoutsOrderedByDifficulty list is rebuilt from
            // WorkoutIds below on every call.
            var workout =
                await api.Cache.GetOrFetchObject(key, async () => await FetchWorkoutGroup(api, id), DateTimeOffset.Now.AddDays(90));

            // Sorts ascending, so the lowest Difficulty.Score comes first; SetGroupRating depends
            // on that order.
            workout.WorkoutsOrderedByDifficulty = (await Workout.GetWorkouts(api, workout.WorkoutIds, false)).OrderBy(x => x.Difficulty.Score).ToList();

            SetGroupRating(workout);

            return workout;
        }

        /// <summary>
        /// The result has as many slots as ids and keeps their positions; an id whose group was not
        /// fetched leaves its slot null.
        /// </summary>
        public static async Task<List<WorkoutGroup>> Get(IFenrevioApiService api, IList<string> ids, bool force = false)
        {
            if (ids == null)
                return null;

            // Note:	remove possible duplicate ids and store them as int for orig index in ids list
            var groupIndexData = ids.Select((x, i) => new { Val = x, Index = i }).GroupBy(x => x.Val, StringComparer.CurrentCultureIgnoreCase).ToDictionary(x => x.Key, x => x.Select(y => y.Index).ToArray(), StringComparer.CurrentCultureIgnoreCase);

            if (groupIndexData?.Keys == null)
                return null;

            // Only the distinct keys are fetched, so ["a","B","A"] requests "a" and "B" once each,
            // with keys {"a":[0,2],"B":[1]}.
            var workoutGroups = await RetrieveWorkoutGroups(api, force, groupIndexData.Keys);

            if (workoutGroups == null)
                return null;

            var workoutsDistinct = (await RetrieveWorkoutsForGroups(api, workoutGroups));

            // Fills the list with nulls first so that slots can be written by index in any order.
            var workoutGroupsByOriginalOrder = new List<WorkoutGroup>(Enumerable.Repeat<WorkoutGroup>(null, ids.Count));

            // This first pass also places groups that end up with no matching workouts, so they
            // still appear in the result.
            foreach (var entry in groupIndexData)
                if (workoutGroups.TryGetValue(entry.Key, out var requestedGroup))
                    foreach (var idx in entry.Value)
                        workoutGroupsByOriginalOrder[idx] = requestedGroup;

            // Note:	order workouts by difficulty and set to orig ids (that may contain duplicates and therefore the order also)
            foreach (var workoutGroup in workoutsDistinct.GroupBy(x => x.WorkoutGroupId, StringComparer.CurrentCultureIgnoreCase).ToList())
            {
                var id = workoutGroup.Key;

                // Both dictionaries must be keyed with the same comparer; both ignore case, so a
                // casing mismatch between requested ids and workout group ids still matches here.
                if (!workoutGroups.TryGetValue(id, out var dataItem))
                    continue;

                // Workouts are matched through their own WorkoutGroupId, not through the group's
                // WorkoutIds; a group that no workout points to keeps the list it arrived with.
                dataItem.WorkoutsOrderedByDifficulty = workoutGroup.OrderBy(x => x.Difficulty.Score).ToList();

                // The same instance goes into every duplicate slot, so ids [0] and [2] above refer
                // to one object.
                foreach (var idx in groupIndexData[id])
                    workoutGroupsByOriginalOrder[idx] = dataItem;
            }

            // Note:	set ratings
            SetMultipleGroupsRatings(workoutGroupsByOriginalOrder);

            // A duplicated group is rated once per slot; this is harmless, because each pass
            // copies the same first workout's ratings again.
            return workoutGroupsByOriginalOrder;
        }


        /// <summary>
        /// Invalidations are awaited one at a time while the fetches are only queued. The fetches
        /// then run concurrently, and awaiting the finished tasks afterwards just reads their
        /// results. If two fetches return the same Id, only the first is kept.
        /// </summary>
        private static async Task<Dictionary<string, WorkoutGroup>> RetrieveWorkoutGroups(IFenrevioApiService api, bool force, IEnumerable<string> distinctGroupIds)
        {
            if (distinctGroupIds == null)
                return null;

            // Note:	get workouts from cache and add them to a list
            var fetchTasks = new List<Task<WorkoutGroup>>();

            foreach (var id in distinctGroupIds)
            {
                var key = CacheKey(id, "");

                if (force)
                    await api.Cache.Invalidate(key);

                fetchTasks.Add(api.Cache.GetOrFetchObject(key, async () => await FetchWorkoutGroup(api, id), DateTimeOffset.Now.AddDays(90)).ToTask());
            }

            // Note:	await all workouts
            await Task.WhenAll(fetchTasks);

            // Note:	add to dictionary with ids as keys (for query purpose later)
            var workoutGroups = new Dictionary<string, WorkoutGroup>(StringComparer.CurrentCultureIgnoreCase);

            foreach (var fetchTask in fetchTasks)
            {
                var group = await fetchTask;
                if (!workoutGroups.ContainsKey(group.Id))
                    workoutGroups.Add(group.Id, group);
            }

            return workoutGroups;
        }

        private static async Task<List<Workout>> RetrieveWorkoutsForGroups(IFenrevioApiService api, Dictionary<string, WorkoutGroup> workoutGroups)
        {
            if (workoutGroups == null)
                return null;

            // Note:	get unique workout ids among all groups (workouts can be used in many groups) - note, we don't want request the same workout
            //			many times, it's already cached in backend, but we don't want too many requests...
            var uniqueWorkoutIds = workoutGroups.SelectMany(x => x.Value.WorkoutIds).Distinct().ToList();

            // Note:	get workouts (i'm using chunks of 14 since 32 currently is max sql params and a group can contain 4 workout ids...
            const int maxChunkSize = 14;
            // Each loop takes up to 14 ids and advances by the number actually taken, so 30 ids
            // give requests of 14, 14 and 2.
            var chunkStartIndex = 0;
            var workoutTasks = new List<Task<List<Workout>>>();
            while (chunkStartIndex < uniqueWorkoutIds.Count)
            {
                var ids = uniqueWorkoutIds.Skip(chunkStartIndex).Take(maxChunkSize).ToList();
                chunkStartIndex += ids.Count;
                // The chunk requests are started without awaiting, so they all run at once.
                workoutTasks.Add(Workout.GetWorkouts(api, ids, false));
            }

            // Results are flattened in chunk order, not in request order within groups.
            return (await Task.WhenAll(workoutTasks)).SelectMany(x => x).ToList();
        }

        #region Trainer related

        /// <summary>
        /// The trainer's group list is cached as a whole under the trainer key. All its workouts
        /// are then requested in one call, without chunking. ToDictionary uses the default
        /// case-sensitive comparer and requires the group ids to be unique.
        /// </summary>
        public static async Task<List<WorkoutGroup>> GetForTrainer(IFenrevioApiService api, string trainerId, bool force = false)
        {
            if (trainerId == null)
                return null;

            var key = CacheKey("", trainerId);

            if (force)
                await api.Cache.Invalidate(key);

            var workoutGroups =
                await api.Cache.GetOrFetchObject(key, async () => await FetchWorkoutGroupForTrainer(api, trainerId), DateTimeOffset.Now.AddDays(90));

            // A null or empty list skips workout loading; a null list still reaches
            // SetMultipleGroupsRatings, which returns immediately.
            if (workoutGroups?.Count > 0)
            {
                var groups = workoutGroups.ToDictionary(x => x.Id);
                var workoutIds = workoutGroups.SelectMany(x => x.WorkoutIds).ToList();

                (await Workout.GetWorkouts(api, workoutIds, false))
                    .GroupBy(x => x.WorkoutGroupId)
                    .ToList()
                    .ForEach(x =>
                    {
                        // Workouts whose group id is not in this trainer's list are dropped.
                        if (groups.TryGetValue(x.Key, out var group))
                            group.WorkoutsOrderedByDifficulty = x.OrderBy(y => y.Difficulty.Score).ToList();
                    });
            }

            SetMultipleGroupsRatings(workoutGroups);

            return workoutGroups;
        }

        private static async Task<List<WorkoutGroup>> FetchWorkoutGroupForTrainer(IFenrevioApiService api, string trainerId)
        {
            // A null id returns null without calling the service.
            if (trainerId == null)
                return null;

            var pol = DefaultPolicy;

            var result = await pol.ExecuteAsync(async () => await api.Service.GetWorkoutGroups(trainerId));

            return result;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Used as the cache miss delegate by both the single and the batch loaders.
        /// </summary>
        protected static async Task<WorkoutGroup> FetchWorkoutGroup(IFenrevioApiService api, string id)
        {
            var pol = DefaultPolicy;

            var result = await pol.ExecuteAsync(async () => await api.Service.GetWorkoutGroup(id));

            return result;
        }

        private static void SetMultipleGroupsRatings(List<WorkoutGroup> workoutGroups)
        {
            if (workoutGroups == null)
                return;

            workoutGroups.ForEach(SetGroupRating);
        }

        /// <summary>
        /// With scores 1, 3 and 5, all three workouts get the Ratings object of the score-1
        /// workout, so each one's own ratings are replaced by that shared value.
        /// </summary>
        private static void SetGroupRating(WorkoutGroup workoutGroup)
        {
            // An empty workout list gives no group rating.
            var groupRating = workoutGroup?.WorkoutsOrderedByDifficulty?.FirstOrDefault()?.Ratings;

            workoutGroup?.WorkoutsOrderedByDifficulty?.ForEach(x => x.Ratings = groupRating);
        }

        #endregion
    }
}
