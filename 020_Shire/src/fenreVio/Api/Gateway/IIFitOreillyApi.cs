/*
 * Declares the Refit client for the live workout schedule. Every call asks for snake_case JSON
 * through its Accept header. Entries can be listed, fetched by id, or found by workout id, and the
 * "WithObjects" variants add a populate query value.
 */
using static fenreVio.Api.DataObjects.LiveWorkouts;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace fenreVio.Api.Gateway
{
	public interface IIFitOreillyApi : IGenericFenreVioGatewayApi
	{
		/// <summary>
		/// Every filter is nullable, so a caller can pass null for any filter it does not need.
		/// </summary>
		[Get("/oreilly/v1/schedule")]
		[Headers("Authorization: Both", "Accept: application/json; case=snake_case")]
		Task<List<WorkoutInfo>> GetLiveWorkoutSchedule(int? page, int? limit, Populate? populate, bool? includeRunning, long? after, long? before, bool? isArchived);

		[Get("/oreilly/v1/schedule/{id}")]
		[Headers("Authorization: Both", "Accept: application/json; case=snake_case")]
		Task<WorkoutInfo> GetLiveWorkoutInfo(string id);

		/// <summary>
		/// Same route as GetLiveWorkoutInfo, plus a populate value that defaults to "all".
		/// </summary>
		[Get("/oreilly/v1/schedule/{id}")]
		[Headers("Authorization: Both", "Accept: application/json; case=snake_case")]
		Task<WorkoutInfo> GetLiveWorkoutInfoWithObjects(string id, string populate = "all");

		[Get("/oreilly/v1/schedule/workout/{workoutId}")]
		[Headers("Authorization: Both", "Accept: application/json; case=snake_case")]
		Task<WorkoutInfoSchedule> GetLiveWorkoutsForWorkout(string workoutId);

		/// <summary>
		/// Same route as GetLiveWorkoutsForWorkout, plus a populate value that defaults to "all".
		/// </summary>
		[Get("/oreilly/v1/schedule/workout/{workoutId}")]
		[Headers("Authorization: Both", "Accept: application/json; case=snake_case")]
		Task<WorkoutInfoSchedule> GetLiveWorkoutsForWorkoutWithObjects(string workoutId, string populate = "all");
	}
}
