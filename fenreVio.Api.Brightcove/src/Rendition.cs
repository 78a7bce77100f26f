/*
 * Models the rendition and source records Brightcove returns for a video and fetches them through
 * IBrightcoveApiService with a six-hour cache. Renditions are cached under the bare video id and
 * sources under "sources_" plus the id, so the two lists for one video never share a key. Passing
 * force invalidates the key first, so the next read goes to the API. The VideoSource helpers then
 * pick a playable entry from a fetched list: the first HTTPS M2TS source for HLS, or an MP4 chosen
 * by size for a requested quality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using fenreVio.Api.Support;
using Akavache;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace fenreVio.Api.Brightcove
{
    /// <summary>
    /// Attempted summary of the Rendition object from Brightcove
    /// </summary>
    public class Rendition
    {
        /// <summary>
        /// These properties are bound from snake_case JSON through the service's serializer
        /// settings, so FrameHeight reads frame_height.
        /// </summary>
        public string AccountId { get; set; }
        public bool AudioOnly { get; set; }
        public string CdnOriginId { get; set; }
        public bool Complete { get; set; }
        public string ControllerType { get; set; }
        public string CurrentFilename { get; set; }
        public int EncodingRate { get; set; }
        public int FrameHeight { get; set; }
        public int FrameWidth { get; set; }
        /// <summary>
        /// Typed as object so that whatever JSON shape arrives is kept as a Json.NET token.
        /// </summary>
        public object Dds { get; set; }
        public object Hls { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public List<string> KeySystems { get; set; }
        public bool ProgressiveDownload { get; set; }
        public string ReferenceId { get; set; }
        public string RemoteStreamName { get; set; }
        public string RemoteUrl { get; set; }
        public int Size { get; set; }
        public string Type { get; set; }
        public string UpdatedAt { get; set; }
        public string UploadedAt { get; set; }
        public string VideoCodec { get; set; }
        public string VideoContainer { get; set; }
        public int VideoDuration { get; set; }
    
        public static async Task<List<Rendition>> GetRenditions(IBrightcoveApiService api, string videoId, bool force = false)
        {
            if (force)
            {
                await api.Cache.Invalidate(videoId);
            }

            // The expiry is set six hours after this call, and the API call here runs without the
            // default policy that FetchSourcesForVideo applies.
            var res = await api.Cache.GetOrFetchObject(videoId, async () =>
            {
                return await api.Service.GetVideoRenditions(api.AccountId, videoId);
            },
            DateTimeOffset.Now.AddHours(6));

            return res;
        }
    }

    /// <summary>
    /// Simple implementation of a brightcove source. Has multiple "containers": MP4, SMIL, M2TS
    /// </summary>
    public class VideoSource
    {
        public enum Quality
        {
            Low,
            Medium,
            High,
            Auto
        }

        public string AppName { get; set; }
        public string AssetId { get; set; }

        public string Codec { get; set; } // out of h264, h265...
        public string Container { get; set; } // out of MP4, M2TS, SMIL

        public int Duration { get; set; }
        public long EncodingRate { get; set; }
        public int Height { get; set; }
        public bool Remote { get; set; }
        public long Size { get; set; }
        public string Src { get; set; }
        public string StreamName { get; set; }
        public string Type { get; set; }
        public string UploadedAt { get; set; }
        public int Width { get; set; }

        /// <summary>
        /// Fetch a list of sources for a given brightcove video, but cache it locally
        /// </summary>
        public static async Task<List<VideoSource>> GetSourcesForVideo(IBrightcoveApiService api, string videoId, bool force = false)
        {
            if (force)
            {
                await api.Cache.Invalidate("sources_" + videoId);
            }

            var res = await api.Cache.GetOrFetchObject("sources_" + videoId, async () =>
            {
                return await FetchSourcesForVideo(api, videoId);
            },
            DateTimeOffset.Now.AddHours(6));

            return res;
        }

        /// <summary>
        /// Goes straight to the API with no cache read or write; GetSourcesForVideo wraps it with
        /// caching.
        /// </summary>
        public static async Task<List<VideoSource>> FetchSourcesForVideo(IBrightcoveApiService api, string videoId)
        {
            return await DefaultPolicies.DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetVideoSources(api.AccountId, videoId);
            });
        }

        /// <summary>
        /// Get the HLS source (just ios supported)
        /// </summary>
        public static VideoSource GetHlsSource(List<VideoSource> sources)
        {
            if (sources == null || sources.Count == 0) return null;
            return sources.Where(x => x.Container == "M2TS" && !string.IsNullOrWhiteSpace(x.Src) && x.Src.Contains("https://")).FirstOrDefault();
        }

        /// <summary>
        /// Get some combination of renditions
        /// </summary>
        public static IEnumerable<VideoSource> GetLowestToHighestQualitySources(List<VideoSource> sources)
        {
            // Null or empty input gives null, but a list with no HTTPS MP4 gives an empty
            // sequence, so callers must check for both.
            if (sources == null || sources.Count == 0) return null;
            // Size is the only ordering key used for quality, smallest first; the query is
            // deferred and reruns each time it is enumerated.
            return sources.Where(x => x.Container == "MP4" && !string.IsNullOrWhiteSpace(x.Src) && x.Src.Contains("https://")).OrderBy(x => x.Size);
        }

        public static VideoSource GetQuality(List<VideoSource> sources, Quality quality)
        {
            var mp4s = GetLowestToHighestQualitySources(sources);
            if (mp4s == null || mp4s.Count() == 0) return null;
            // Auto has no case and, like any other unmatched value, falls through to null.
            switch (quality)
            {
                case Quality.Low:
                    return mp4s.FirstOrDefault();
                case Quality.High:
                    return mp4s.LastOrDefault();
                case Quality.Medium:
                    // Integer division already floors the result: five sources give index 2, the
                    // third, and four sources also give index 2, the upper of the two middle
                    // entries.
                    int middleIndex = (int)Math.Floor((double)(mp4s.Count() / 2));
                    return mp4s.ElementAtOrDefault(middleIndex);

            }
            return null;
        }
    }
}
