/*
 * Declares, for the Refit library, the gateway's HTTP calls: a street-view image request, fetching
 * workout music mixes and tracks, reporting plays, and fetching an IoT token. A separate service
 * interface pairs a client for these calls with a blob cache service.
 */
using fenreVio.Api.DataObjects;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Refit;
using fenreVio.Api.Util;

namespace fenreVio.Api.Gateway
{
    /// <summary>
    /// This header sits on the interface, so it is added to every request declared below.
    /// </summary>
    [Headers("User-Agent: Shire")]
    public interface IIFitGatewayApi
    {
        /// <summary>
        /// Refit sends the parameters that are not in the route as query-string values, and this
        /// call carries no Authorization header. The raw response is returned, so the caller must
        /// check its status and read the body.
        /// </summary>
        [Get("/street/v1")]
        Task<HttpResponseMessage> StreetView(double lat, double lng, double heading, double width, double height, bool redirect, CancellationToken token = default(CancellationToken));

        [Get("/workout-music/v1/recommendations/workout/{workoutId}?populateTracks=true")]
        [Headers("Authorization: Bearer")]
        Task<List<Mix>> GetWorkoutRecommendedMixes(string workoutId);

        [Get("/workout-music/v1/mix/{mixId}?populateTracks=true")]
        [Headers("Authorization: Bearer")]
        Task<Mix> GetMix(string mixId);

        [Headers("Authorization: Bearer")]
        [Get("/workout-music/v1/mix/{mixId}/status")]
        Task<Track> GetMixStatus(string mixId);

        [Headers("Authorization: Bearer")]
        [Post("/workout-music/v1/mix/{mixId}/played")]
        Task NotifyMixPlayed(string mixId);

        [Headers("Authorization: Bearer")]
        [Get("/workout-music/v1/track/{trackId}")]
        Task<Track> GetTrack(string trackId);

        [Post("/workout-music/v1/track/{trackId}/played")]
        [Headers("Authorization: Bearer")]
        Task NotifyTrackPlayed(string trackId);

        [Get("/iot/token")]
        [Headers("Authorization: Bearer")]
        Task<Dictionary<string,string>> GetIotToken();
    }

    public interface IIFitGatewayApiService
    {
        IBlobCacheService CacheService { get; }
        IIFitGatewayApi Service { get; }
    }
}
