/*
 * Declares the Refit client for workout records and per-user scaling settings. Workouts can be
 * fetched one at a time, loaded in pages of 50, searched by filters, or created with or without a
 * signed-in user. Settings are read and written under the user's id.
 */
using System.Threading;
using System.Threading.Tasks;
using Refit;
using System.Collections.Generic;
using fenreVio.Api.DataObjects;

namespace fenreVio.Api.Gateway
{
	public interface IIFitLycanApi : IGenericFenreVioGatewayApi
	{
		/// <summary>
		/// softwareNumber and doEnableScaling are sent as query values next to the id in the path.
		/// </summary>
		[Get("/lycan/v1/workouts/{id}")]
		[Headers("Authorization: Both")]
		Task<Workout> GetWorkout(string id, int softwareNumber, bool doEnableScaling = false);

		/// <summary>
		/// perPage=50 is fixed in the route, so one call returns at most one page of 50.
		/// </summary>
		[Get("/lycan/v1/workouts?perPage=50")]
		[Headers("Authorization: Both")]
		Task<List<Workout>> LoadWorkouts(string ids, int? softwareNumber = null, string trim = null, bool doEnableScaling = false, CancellationToken cancellationToken = default(CancellationToken));
		
		[Get("/lycan/v1/workouts?trim=controls,media,geo,video_id")]
		[Headers("Authorization: Bearer")]
		Task<List<Workout>> SearchWorkouts(string ids, string type, string owner_id, string target_type, bool? has_geo, double? target_value, bool doEnableScaling = false);

		/// <summary>
		/// This method and CreateWorkoutAnonymously post to the same route and differ only in the
		/// Authorization marker, Both versus Basic.
		/// </summary>
		[Post("/lycan/v1/workouts")]
		[Headers("Authorization: Both")]
		Task<Workout> CreateWorkout([Body] Workout workout);

		[Post("/lycan/v1/workouts")]
		[Headers("Authorization: Basic")]
		Task<Workout> CreateWorkoutAnonymously([Body] Workout workout);

		[Put("/lycan/v1/users/{id}/settings")]
		[Headers("Authorization: Bearer")]
		Task<WorkoutScalingSettings> UpdateSettings(string id, [Body] WorkoutScalingSettings lycanSettings);

		[Get("/lycan/v1/users/{id}/settings")]
		[Headers("Authorization: Bearer")]
		Task<WorkoutScalingSettings> GetSettings(string id);
	}
}
