using fenreVio.Api.DataObjects;
using Refit;
using System.Threading.Tasks;

namespace fenreVio.Api.Gateway
{
	/// <summary>
	/// Bearer header with no value: only the scheme is declared here, and the token is not part of
	/// this declaration.
	/// </summary>
	public interface IIFitCeolApi : IGenericFenreVioGatewayApi
	{
		[Get("/ceol/v2/workout-music/{workoutId}")]
		[Headers("Authorization: Bearer")]
		Task<CeolWorkoutMusicInfo> GetWorkoutMixes(string workoutId);

		/// <summary>
		/// The station of a live workout, by the live workout's id (the route follows GetWorkoutMixes').
		/// </summary>
		[Get("/ceol/v2/live-workout-music/{liveWorkoutId}")]
		[Headers("Authorization: Bearer")]
		Task<CeolLiveWorkoutMusicInfo> GetLiveWorkoutMusicInfo(string liveWorkoutId);
	}
}
