/*
 * Refit gateway interface for the video streaming service: a ping that carries an echo string,
 * lookup of a workout's video for a context, and lookup of a video by slug. The headers apply to
 * every call and ask for snake_case JSON with Basic authorization.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway;
using Refit;

namespace Shire.Core.Hollywood
{

    // will require BasicAuthentication matching the video service
    [Headers("User-Agent: Shire", "Authorization: Basic", "Accept: application/json; case=snake_case")]
    public interface IIFitVideoServiceApi : IGenericFenreVioGatewayApi
    {

        [Get("/video-streaming-service/v1/ping")]
        Task<Dictionary<string, string>> Ping(string echo);

        /// <summary>
        /// Leaving out the context sends OnDemand in the query string.
        /// </summary>
        [Get("/video-streaming-service/v1/workoutVideo/{workoutId}?context={context}")]
        Task<WorkoutVideo> GetWorkoutVideo(string workoutId, Workout.WorkoutContext context = Workout.WorkoutContext.OnDemand);

        [Get("/video-streaming-service/v1/video/{slug}")]
        Task<Video> GetVideo(string slug);

    }
}
