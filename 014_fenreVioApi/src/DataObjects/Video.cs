/*
 * Loads video metadata by id, including per-language descriptions and downloadable formats, and
 * caches it in the general cache rather than the secure one. Get returns either a cached copy or
 * one fetched through FetchVideo, which runs the service call under the default policy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Reactive.Subjects;
using Akavache;

namespace fenreVio.Api.DataObjects
{
    public class Video : WebDataObject
    {
        /// <summary>
        /// Member names differ from the wire strings, which contain spaces such as "Android High";
        /// the StringEnumConverter on Format.Name maps between them, and a name matching none of
        /// these cannot be read.
        /// </summary>
        public enum FormatCategories
        {
            [EnumMember(Value = "Android")]
            Android,
            [EnumMember(Value = "Android High")]
            AndroidHigh,
            [EnumMember(Value = "Android Low")]
            AndroidLow,
            [EnumMember(Value = "iPad")]
            Ipad,
            [EnumMember(Value = "iPad Low")]
            IpadLow,
            [EnumMember(Value = "iPad High")]
            IpadHigh
        }

        public class VideoDescription
        {
            public string Language { get; set; }
            public string Description { get; set; }
        }

        public class Format
        {
            public int FileSize { get; set; }
            public string ShortCode { get; set; }
            public string ShortName { get; set; }
            public string TemplateId { get; set; }
            [JsonConverter(typeof(StringEnumConverter))]
            public FormatCategories Name { get; set; }
            public string Url { get; set; }
        }

        public string Id { get; set; }
        public string Title { get; set; }
        public List<string> AssetGroupIds { get; set; }
        public List<VideoDescription> Descriptions { get; set; }
        public List<Format> Formats { get; set; }
        public List<string> Tags { get; set; }
        public string Url { get; set; }
        public string ThumbUrl { get; set; }

        /// <summary>
        /// The cache key is the bare id with no user prefix, so one cached video is shared by every
        /// user of the cache and kept for 90 days; force drops it first so the fetch runs again.
        /// </summary>
        public async static Task<Video> Get(IFenrevioApiService api, string id, bool force = false)
        {

            if (force)
                await api.Cache.InvalidateObject<Video>(id);

            return await api.Cache.GetOrFetchObject(id,
                async () => await FetchVideo(api, id),
                DateTimeOffset.Now.AddDays(90)
            );
        }

        protected async static Task<Video> FetchVideo(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync<Video>(
                async () => await api.Service.GetVideo(id)
            );
        }
    }
}
