/*
 * Data shapes and fetch helpers for videos from a gateway video service: a video looked up by slug
 * and a workout video looked up by workout id and context, each carrying HLS and fixed sources.
 * Both fetches go through api.Cache with a key built from their arguments and a one-hour expiry. A
 * NotFound ApiException becomes null, and any other ApiException is rethrown. Workout music
 * regions arrive as Timestamp lists of ints. The extension merges them into sorted,
 * non-overlapping spans, and IsTimeWithinAnyVideoMusicRange tests a time against them.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using fenreVio.Api;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Api.Gateway;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Refit;
using Shire.Core.Api;

namespace Shire.Core.Hollywood
{
    public class Video
    {
        public string Slug { get; set; }
        public VideoSources Sources { get; set; }

        /// <summary>
        /// Sends echo to the service and returns its reply dictionary, with no caching.
        /// </summary>
        public static async Task<Dictionary<string, string>> Ping(IFenrevioApiService api, string echo)
        {
            return await api.GetGatewayService<IIFitVideoServiceApi>().Ping(echo);
        }

        public static async Task<Video> Get(IFenrevioApiService api, string slug)
        {
            try
            {
                // GetOrFetchObject returns a cached entry that has not expired, and otherwise runs
                // the fetch and stores its result until one hour after this call.
                var key = $"videoForSlug:{slug}";
                var video = await api.Cache.GetOrFetchObject(key, async () =>
                {
                    return await api.GetGatewayService<IIFitVideoServiceApi>().GetVideo(slug);
                }, DateTimeOffset.Now.AddHours(1));

                return video;
            }
            catch (ApiException e)
            {
                // Only a 404 is treated as "no video". throw; rethrows every other status with its
                // original stack trace.
                if (e.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw;
            }
        }
        public class FixedSource
        {
            public string Codec { get; set; }
            public string Container { get; set; }
            [JsonProperty("src")]
            public string SourceUrl { get; set; }

            [JsonConverter(typeof(NumberIntConverter))]
            public int Bitrate { get; set; }
            [JsonConverter(typeof(NumberIntConverter))]
            public int Width { get; set; }

            [JsonConverter(typeof(NumberIntConverter))]
            public int Height { get; set; }

            [JsonConverter(typeof(NumberIntConverter))]
            public ulong Size { get; set; }

            [JsonConverter(typeof(NumberIntConverter))]
            public int Duration { get; set; }
        }

        public class HlsSource
        {
            [JsonProperty("src")]
            public string SourceUrl { get; set; }
        }

        public class VideoSources
        {
            [JsonProperty("hls")]
            public HlsSource HlsSource { get; set; }

            [JsonProperty("fixed")]
            public List<FixedSource> FixedSources { get; set; }
        }
    }

    public class WorkoutVideo
    {
        [JsonProperty("id")]
        public string WorkoutId { get; set; }

        public Video.VideoSources Sources { get; set; }

        [JsonProperty("videoMusicRegions")]
        public List<Timestamp> VideoMusicRegions { get; set; }

        /// <summary>
        /// Whether the time (seconds into the video) lies within a valid music region, its ends included.
        /// </summary>
        public bool IsTimeWithinAnyVideoMusicRange(double seconds)
        {
            // A null list gives false. Null and invalid regions are ignored, and both ends count.
            // For example, region [10,30] contains 30.0 but not 30.5.
            return VideoMusicRegions?.Any(x => x != null && x.IsValid && x.Start <= seconds && seconds <= x.End) ?? false;
        }

        public static async Task<Dictionary<string, string>> Ping(IFenrevioApiService api, string echo)
        {
            return await api.GetGatewayService<IIFitVideoServiceApi>().Ping(echo);
        }

        /// <summary>
        /// The context argument is forwarded to the fetch, and the cache key includes it, so each
        /// context has its own cached entry.
        /// </summary>
        public static async Task<WorkoutVideo> GetWorkoutVideo(IFenrevioApiService api, string workoutId, WorkoutContext context = WorkoutContext.OnDemand)
        {
            try
            {
                // For example, workout "abc" with the default context gives the key
                // "videoForWorkout:abc:OnDemand".
                var key = $"videoForWorkout:{workoutId}:{context}";
                var video = await api.Cache.GetOrFetchObject(key, async () =>
                {
                    return await api.GetGatewayService<IIFitVideoServiceApi>().GetWorkoutVideo(workoutId, context);
                }, DateTimeOffset.Now.AddHours(1));

                return video;
            }
            catch (ApiException e)
            {
                if (e.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw;
            }
        }

        /// <summary>
        /// Because it is a list of ints, a region can hold any number of values. Start is the
        /// smallest element and End the largest, so [40,10] gives Start 10 and End 40. An empty
        /// list gives 0 and 0, and [5] gives 5 and 5.
        /// </summary>
        public class Timestamp : List<int>
        {
            [PublicAPI] public int Start { get { return Count < 1 ? 0 : this.Min(); } }

            [PublicAPI] public int End { get { return Count < 2 ? Start : this.Max(); } }

            /// <summary>
            /// It needs at least two elements and a positive span, so [7,7] and [5] are both
            /// invalid.
            /// </summary>
            [PublicAPI] public bool IsValid => (Count >= 2 && End > Start);

            public Timestamp() { }
            public Timestamp(int capacity) : base(capacity) { }
            public Timestamp(int start, int end) : base(2)
            {
                this.Add(start);
                this.Add(end);
            }

            public override string ToString()
            {
                return $"[{nameof(Timestamp)} {nameof(Start)}={Start}, {nameof(End)}={End}, {nameof(IsValid)}={IsValid}]";
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;
                if (ReferenceEquals(obj, this))
                    return true;
                if (!(obj is Timestamp))
                    return false;

                var other = (Timestamp)obj;
                // Compares the derived values, not the elements, so [10,20,30] equals [10,30].
                return Start == other.Start && End == other.End && IsValid == other.IsValid;
            }

            public override int GetHashCode()
            {
                // ToString holds the same three values that Equals compares, so equal timestamps
                // produce equal hashes.
                return ToString().GetHashCode();
            }
        }
    }
    public static class WorkoutVideoExtensions
    {
        /// <summary>
        /// The valid regions in order of start, overlapping or touching ones joined into one
        /// (e.g. [10,30] and [25,40] give [10,40]); a null list gives null.
        /// </summary>
        public static List<WorkoutVideo.Timestamp> CollapseValidVideoMusicRegions(this List<WorkoutVideo.Timestamp> regions)
        {
            if (regions == null)
            {
                return null;
            }

            var collapsed = new List<WorkoutVideo.Timestamp>();
            // Null and invalid regions are dropped before sorting by Start, so they never join a
            // merged span.
            foreach (var region in regions.Where(x => x != null && x.IsValid).OrderBy(x => x.Start))
            {
                var last = collapsed.LastOrDefault();
                // Touching spans merge as well: [10,20] then [20,25] gives [10,25]. The last entry
                // is replaced by a new Timestamp, so the caller's objects are never changed.
                if (last != null && region.Start <= last.End)
                {
                    var end = Math.Max(last.End, region.End);
                    collapsed[collapsed.Count - 1] = new WorkoutVideo.Timestamp { last.Start, end };
                }
                else
                {
                    // Copies only the start and end into a new two-element Timestamp. Extra
                    // elements are dropped, and the result shares no instances with the input.
                    collapsed.Add(new WorkoutVideo.Timestamp { region.Start, region.End });
                }
            }
            return collapsed;
        }
    }
}
