/*
 * Represents a music mix, either built locally for a FeedFM station or returned by the gateway,
 * and wraps the gateway's mix calls in DefaultPolicy. StreamType drives the two flags that tell
 * radio streams from FeedFM ones. The three builders set it to the FeedFM value, so IsFeedFm is
 * true for their results. GetMixStatus and GetWorkoutMixes log any failure and return null, while
 * GetMix and NotifyMixPlayed let exceptions reach the caller. Dispose resets most fields, after
 * which the object reports no stream type.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;

using fenreVio.Api.Gateway;
using fenreVio.Logger;

namespace fenreVio.Api.DataObjects
{
    public class Mix : WebDataObject, IDisposable
    {
        private const string RadioCoType = "internet-radio";
        private const string FeedFmType = "FeedFM";

        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public List<string> Genres { get; set; }
        public string image { get; set; }
        public int Bpm { get; set; }
        public string StreamType { get; set; }
        public string StreamUrl { get; set; }
        public string StationId { get; set; }
        public string StationInternalName { get; set; }
        public DateTime UpdatedAt { get; set; }
        public DateTime CreatedAt { get; set; }
        public List<MixTrack> Tracks { get; set; }

        /// <summary>
        /// The comparison ignores case, so "Internet-Radio" also matches. A null StreamType gives
        /// false rather than throwing.
        /// </summary>
        public bool IsRadioStation => StreamType?.Equals(RadioCoType, StringComparison.OrdinalIgnoreCase) ?? false;
        public bool IsFeedFm => StreamType?.Equals(FeedFmType, StringComparison.OrdinalIgnoreCase) ?? false;
        public bool MusicDuringWorkoutDisabled { get; set; }

        public static Mix BuildMixFromFeedFmStationInternalName(string stationInternalName)
        {
            // Null, empty and whitespace-only names all throw, so a mix built here always has a
            // non-blank station name.
            if (string.IsNullOrWhiteSpace(stationInternalName))
                throw new ArgumentNullException(nameof(stationInternalName));

            return new Mix
            {
                StationInternalName = stationInternalName,
                StreamType = FeedFmType,
            };
        }

        public static Mix BuildMixFromFeedFmStationId(string stationId)
        {
            if (string.IsNullOrWhiteSpace(stationId))
                throw new ArgumentNullException(nameof(stationId));

            return new Mix
            {
                StationId = stationId,
                StreamType = FeedFmType,
            };
        }

        /// <summary>
        /// Only StreamType is set, so every other field keeps its default.
        /// </summary>
        public static Mix BuildBlankFeedFmMix()
        {
            return new Mix
            {
                StreamType = FeedFmType,
            };
        }

        public static async Task<Mix> GetMix(IFenrevioApiService api, string mixId)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.GatewayService.GetMix(mixId));
        }

        public static async Task<Track> GetMixStatus(IFenrevioApiService api, string mixId)
        {
            try
            {
                return await DefaultPolicy.ExecuteAsync(async () => await api.GatewayService.GetMixStatus(mixId));
            }
            catch (Exception ex)
            {
                // Every exception type is caught here, including cancellation, so the caller sees
                // only null.
                Log.Warn("Api", $"GetMixStatus for mixId={mixId} got {ex.GetType()}", ex);
                return null;
            }
        }

        public static async Task NotifyMixPlayed(IFenrevioApiService api, string mixId)
        {
            await DefaultPolicy.ExecuteAsync(async () => await api.GatewayService.NotifyMixPlayed(mixId));
        }

        public static async Task<List<Mix>> GetWorkoutMixes(IFenrevioApiService api, string workoutId)
        {
            try
            {
                return await DefaultPolicy.ExecuteAsync(async () => await api.GatewayService.GetWorkoutRecommendedMixes(workoutId));
            }catch(Exception ex)
            {
                Log.Warn("Api", $"GetWorkoutMixes for workoutId={workoutId} got {ex.GetType()}", ex);
                return null;
            }
        }

        /// <summary>
        /// This is virtual, so subclasses can extend the reset. StationInternalName, the two dates
        /// and MusicDuringWorkoutDisabled are left unchanged.
        /// </summary>
        public virtual void Dispose()
        {
            Id = null;
            Title = null;
            Description = null;
            // The list is emptied in place, so any other holder of the same list sees it empty
            // too. Tracks, by contrast, is dropped rather than cleared.
            Genres?.Clear();
            image = null;
            Bpm = 0;
            StreamUrl = null;
            // With StreamType null, IsRadioStation and IsFeedFm both report false afterwards.
            StreamType = null;
            StationId = null;
            Tracks = null;
        }
    }
}
