/*
 * Loads workout groups from the API through an Akavache cache and attaches each group's workouts,
 * sorted by ascending difficulty score. The single-id, multi-id and per-trainer lookups each keep
 * cache entries for 90 days under keys built by CacheKey, and invalidate them first when force is
 * set. Remote calls run inside DefaultPolicy. The multi-id path removes duplicate ids
 * case-insensitively and fetches the groups in parallel. It then fetches their workouts in batches
 * of 14 and places each group back at every position where the caller asked for it. Each lookup
 * finally assigns one group rating to all of a group's workouts.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
	public class WorkoutGroup : WebDataObject
	{
		#region Properties

		public string Id { get; set; }

		public string Name { get; set; }

		public List<string> WorkoutIds { get; set; }

		public List<Workout> WorkoutsOrderedByDifficulty { get; set; }
		#endregion

		/// <summary>
		/// One argument is always empty, so a group key looks like "workout-group-abc-" and a
		/// trainer key looks like "workout-group--t1".
		/// </summary>
		private static string CacheKey(string workoutGroupId, string trainerIds)
		{
			return "workout-group-" + workoutGroupId + "-" + trainerIds;
		}

		/// <summary>
		/// Get all the workout groups. This method does not populate the WorkoutsOrderedByDifficulty variable.
		/// </summary>
		/// <param name="api"></param>
		public static async Task<List<WorkoutGroup>> GetAll(IFenrevioApiService api)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetAllWorkoutGroups();
			});
		}

		/// <summary>
		/// Gets a workout group and loads the WorkoutsOrderedByDifficulty variable.
		/// </summary>
		public static async Task<WorkoutGroup> Get(IFenrevioApiService api, string id, bool force = false)
		{
			if (id == null) return null;

			var cKey = CacheKey(id, "");
			if (force)
			{
				// Removing the entry makes GetOrFetchObject miss, so FetchWorkoutGroup runs again.
				await api.Cache.Invalidate(cKey);
			}
			Func<Task<WorkoutGroup>> func = async () =>
			{
				return await FetchWorkoutGroup(api, id);
			};
			// On a miss, func's result is stored with an expiry 90 days from now.
			WorkoutGroup group = await api.Cache.GetOrFetchObject<WorkoutGroup>(cKey, func, DateTimeOffset.Now.AddDays(90));
			WorkoutGroup result = group;
			WorkoutGroup workoutGroup = result;
			// group, result and workoutGroup are one reference, so the sorted list is set on the
			// returned object.
			workoutGroup.WorkoutsOrderedByDifficulty = (await Workout.GetWorkouts(api, group.WorkoutIds, null, false, false)).OrderBy((Workout x) => x.Difficulty.Score).ToList();
			// Must follow the sort, because the rating comes from the lowest-difficulty workout.
			SetGroupRating(group);
			return result;
		}

		/// <summary>
		/// Gets workout groups and loads the WorkoutsOrderedByDifficulty variable.
		/// </summary>
		public static async Task<List<WorkoutGroup>> Get(IFenrevioApiService api, IList<string> ids, bool force = false)
		{
			if (ids == null)
			{
				return null;
			}
			// Maps each distinct id to the positions where it occurs. For example, ["a","B","A"]
			// gives {"a":[0,2], "B":[1]}, and each key keeps the first spelling seen.
			Dictionary<string, int[]> groupIndexData = (from x in ids.Select((string x, int i) => new
			{
				Index = i,
				Val = x
			}).GroupBy(x => x.Val, StringComparer.CurrentCultureIgnoreCase)
                                                        select new
                                                        {
                                                            Key = x.Key,
                                                            Indices = x.Select(y => y.Index).ToArray()
                                                        }).ToDictionary(x => x.Key, x => x.Indices, StringComparer.CurrentCultureIgnoreCase);
			if (((groupIndexData != null) ? groupIndexData.Keys : null) == null)
			{
				return null;
			}
			// Only the distinct ids are fetched.
			Dictionary<string, WorkoutGroup> workoutGroups = await RetrieveWorkoutGroups(api, force, groupIndexData.Keys);
			if (workoutGroups == null)
			{
				return null;
			}
			List<Workout> c2;
			List<WorkoutGroup> e;

			List<Workout> list2 = await RetrieveWorkoutsForGroups(api, workoutGroups);
			c2 = list2;
			// Grouping is case-insensitive so the keys match the workoutGroups dictionary.
			List<IGrouping<string, Workout>> list3 = c2.GroupBy((Workout x) => x.WorkoutGroupId, (Workout x) => x, StringComparer.CurrentCultureIgnoreCase).ToList();
			// One slot for each requested id, filled with null. A slot stays null if its group
			// returned no workouts.
			e = new List<WorkoutGroup>(Enumerable.Repeat<WorkoutGroup>((WorkoutGroup)null, ids.Count));
			foreach (var current4 in
							from x in list3
							select new
							{
								Key = x.Key,
								List = x.ToArray()
							})
			{
				string key = current4.Key;
				// Expects each workout's WorkoutGroupId to name a fetched group, because the
				// indexer throws for an unknown key.
				WorkoutGroup workoutGroup = workoutGroups[key];
				workoutGroup.WorkoutsOrderedByDifficulty = (from x in current4.List
																										orderby x.Difficulty.Score
																										select x).ToList();
				int[] array = groupIndexData[key];
				// Writes the same instance into every position of a repeated id.
				for (int i = 0; i < array.Length; i++)
				{
					int num = array[i];
					e[num] = workoutGroup;
				}
			}
			SetMultipleGroupsRatings(e);
			return e;
		}

		private static async Task<Dictionary<string, WorkoutGroup>> RetrieveWorkoutGroups(IFenrevioApiService api, bool force, IEnumerable<string> distinctGroupIds)
		{
			if (distinctGroupIds == null)
			{
				return null;
			}
			// A fetch starts for every id before any is awaited. Only the force invalidations run
			// one after another.
			List<Task<WorkoutGroup>> list = new List<Task<WorkoutGroup>>();
			foreach (string current in distinctGroupIds)
			{
				string id = current;
				string cKey = CacheKey(id, "");
				if (force)
				{
					await api.Cache.Invalidate(cKey);
				}
				Func<Task<WorkoutGroup>> func = async () =>
				{
					return await FetchWorkoutGroup(api, id);
				};
				list.Add(api.Cache.GetOrFetchObject<WorkoutGroup>(cKey, func, DateTimeOffset.Now.AddDays(90d)).ToTask());
			}
			// All tasks have finished here, so the awaits below just read their results.
			await Task.WhenAll(list);
			Dictionary<string, WorkoutGroup> dictionary = new Dictionary<string, WorkoutGroup>(StringComparer.CurrentCultureIgnoreCase);
			foreach (Task<WorkoutGroup> current2 in list)
			{
				WorkoutGroup workoutGroup = await current2;
				// Keyed by the Id the server returned, not by the requested id. If two entries
				// have the same Id, the first is kept.
				if (!dictionary.ContainsKey(workoutGroup.Id))
				{
					dictionary.Add(workoutGroup.Id, workoutGroup);
				}
			}
			return dictionary;
		}

		private static async Task<List<Workout>> RetrieveWorkoutsForGroups(IFenrevioApiService api, Dictionary<string, WorkoutGroup> workoutGroups)
		{
			if (workoutGroups == null)
			{
				return null;
			}
			// Flattens every group's WorkoutIds into one list, in dictionary order.
			List<string> listIds = (from x in workoutGroups
															from l in x.Value.WorkoutIds
															select l).ToList();
			int sigExercisesChunk = 0;
			int count = listIds.Count;
			List<Task<List<Workout>>> taskList = new List<Task<List<Workout>>>();
			// Splits the ids into batches of 14. For example, 30 ids give offsets 0, 14 and 28 and
			// batches of 14, 14 and 2. The batches run concurrently and their results are joined
			// in batch order.
			while (sigExercisesChunk < count)
			{
				List<string> list2 = (from x in listIds.Skip(sigExercisesChunk).Take(14)
						select x).ToList<string>();
				sigExercisesChunk += list2.Count;
				taskList.Add(Workout.GetWorkouts(api, list2, null, false, false));
			}
			List<Workout>[] array = await Task.WhenAll(taskList);
			return (from item in array
							from x in item
							select x).ToList<Workout>();
		}

		/// <summary>
		/// Gets all workout groups for a trainer.
		/// </summary>
		public static async Task<List<WorkoutGroup>> GetForTrainer(IFenrevioApiService api, string trainerId, bool force = false)
		{
			if (trainerId == null)
			{
				return null;
			}
			var cKey = CacheKey("", trainerId);
			if (force)
			{
				await api.Cache.Invalidate(cKey);
			}
			Func<Task<List<WorkoutGroup>>> func = async () =>
			{
				return await FetchWorkoutGroupForTrainer(api, trainerId);
			};
			// The whole list of groups is cached as one entry under the trainer key.
			List<WorkoutGroup> workoutGroups = await api.Cache.GetOrFetchObject<List<WorkoutGroup>>(cKey, func, DateTimeOffset.Now.AddDays(90d));
			if (((workoutGroups != null) ? workoutGroups.Count : 0) > 0)
			{
				// This dictionary uses the default case-sensitive comparer, and ToDictionary
				// throws on a duplicate Id.
				Dictionary<string, WorkoutGroup> workoutGroupsByIds = workoutGroups.ToDictionary((WorkoutGroup x) => x.Id);
				List<string> list = workoutGroups.SelectMany((WorkoutGroup x) => x.WorkoutIds).ToList<string>();
				// Fetches all the workout ids in a single call, unlike the batched multi-id path.
				List<Workout> list2 = await Workout.GetWorkouts(api, list, null, false, false);
				foreach (IGrouping<string, Workout> current in from x in list2
																														 group x by x.WorkoutGroupId)
				{
					WorkoutGroup workoutGroup;
					// Skips workouts whose group id is not in the list. A group with no returned
					// workouts keeps whatever list was cached with it.
					if (workoutGroupsByIds.TryGetValue(current.Key, out workoutGroup))
					{
						workoutGroup.WorkoutsOrderedByDifficulty = (from x in current
																												orderby x.Difficulty.Score
																												select x).ToList();
					}
				}
			}
			// Also runs when the list is null or empty.
			SetMultipleGroupsRatings(workoutGroups);
			return workoutGroups;
		}

		private static async Task<List<WorkoutGroup>> FetchWorkoutGroupForTrainer(IFenrevioApiService api, string trainerId)
		{
			if (trainerId == null)
			{
				return null;
			}
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetWorkoutGroups(trainerId);
			});
		}

		protected static async Task<WorkoutGroup> FetchWorkoutGroup(IFenrevioApiService api, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetWorkoutGroup(id);
			});
		}

		private static void SetMultipleGroupsRatings(List<WorkoutGroup> workoutGroups)
		{
			// Does nothing when the list is null. Null entries are skipped by SetGroupRating.
			workoutGroups?.ForEach(SetGroupRating);
		}

		private static void SetGroupRating(WorkoutGroup workoutGroup)
		{
			// Returns early for a null group or an empty workout list, so First() below never
			// throws.
			if (workoutGroup?.WorkoutsOrderedByDifficulty == null || workoutGroup.WorkoutsOrderedByDifficulty.Count == 0)
			{
				return;
			}
			// Takes the Ratings of the easiest workout. With scores 1, 3 and 5, the score-1
			// workout's Ratings are assigned to all three.
			var groupRating = workoutGroup.WorkoutsOrderedByDifficulty.First().Ratings;
			workoutGroup.WorkoutsOrderedByDifficulty.ForEach(x => x.Ratings = groupRating);
		}
	}
}
