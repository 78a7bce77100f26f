/*
 * Models a music mix and its timed tracks as the gateway service returns them, and wraps the
 * gateway's mix calls. Each static call runs its request through DefaultPolicy. GetMix and
 * NotifyMixPlayed let a failure reach the caller, while GetMixStatus and GetWorkoutMixes log a
 * warning and return null instead. Dispose on Mix and MixTrack only clears fields and references,
 * so an instance should not be read afterwards.
 */
using Polly;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Logger;
using System;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class Mix : WebDataObject, IDisposable
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public List<string> Genres { get; set; }
        public string image { get; set; }
        public int Bpm { get; set; }
        public string StreamType { get; set; }

        public string StreamUrl { get; set; }
        public string StationId { get; set; }
        public DateTime UpdatedAt { get; set; }
        public DateTime CreatedAt { get; set; }
        public List<MixTrack> Tracks { get; set; }

        /// <summary>
        /// True only when StreamType matches exactly, case included; null or any other value gives
        /// false.
        /// </summary>
        public bool IsRadioStation => StreamType == "internet-radio";

        public static async Task<Mix> GetMix(IFenrevioApiService api, string mixId)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.GatewayService.GetMix(mixId);
            });
        }

        /// <summary>
        /// Returns the mix's status as a Track. Any exception that escapes DefaultPolicy is logged
        /// with its type and turned into null, so callers must check for null.
        /// </summary>
        public static async Task<Track> GetMixStatus(IFenrevioApiService api, string mixId)
        {
            try
            {
                return await DefaultPolicy.ExecuteAsync(async () =>
                {
                    return await api.GatewayService.GetMixStatus(mixId);
                });
            }
            catch (Exception ex)
            {
                Log.Warn("Api", $"GetMixStatus for mixId={mixId} got {ex.GetType()}", ex);
                return null;
            }
        }

        public static async Task NotifyMixPlayed(IFenrevioApiService api, string mixId)
        {
            await DefaultPolicy.ExecuteAsync(async () =>
            {
                await api.GatewayService.NotifyMixPlayed(mixId);
            });
        }

        /// <summary>
        /// A failure gives null rather than an empty list, so callers need a null check before
        /// iterating.
        /// </summary>
        public static async Task<List<Mix>> GetWorkoutMixes(IFenrevioApiService api, string workoutId)
        {
            try
            {
                return await DefaultPolicy.ExecuteAsync(async () =>
                {
                    return await api.GatewayService.GetWorkoutRecommendedMixes(workoutId);
                });
            }
            catch (Exception ex)
            {
                Log.Warn("Api", $"GetWorkoutMixes for workoutId={workoutId} got {ex.GetType()}", ex);
                return null;
            }
        }

        public void Dispose()
        {
            Id = null;
            Title = null;
            Description = null;
            // Clears the existing list in place rather than dropping the reference, so any other
            // holder of the same list also sees it empty.
            Genres?.Clear();
            image = null;
            Bpm = 0;
            StreamUrl = null;
            StreamType = null;
            StationId = null;
            Tracks = null;
        }
    }

    public class MixTrack : WebDataObject, IDisposable
    {
        public int At { get; set; }

        /// <summary>
        /// Maps the JSON field named trackId onto this Track-typed property.
        /// </summary>
        [JsonProperty(PropertyName = "trackId")]
        public Track Track { get; set; }

        public void Dispose()
        {
            At = 0;
            Track = null;
        }

        /// <summary>
        /// Static and keyed only by track id, so it needs no MixTrack instance.
        /// </summary>
        public static async Task NotifyMixTrackPlayed(IFenrevioApiService api, string trackId)
        {
            await DefaultPolicy.ExecuteAsync(async () =>
            {
                await api.GatewayService.NotifyTrackPlayed(trackId);
            });
        }
    }
}
