/*
 * Reads audio clip metadata and its encoded formats. Get uses the general cache, not the secure
 * one, keyed by clip id with a 90-day expiry, and force drops the entry so the server is asked
 * again. MyAudioClips always queries the server.
 */
using Akavache;
using Newtonsoft.Json;
using Polly;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class AudioClip : WebDataObject
    {
        public string Id { get; set; }
        public bool Available { get; set; }
        public List<Format> Formats { get; set; }
        public string MimeType { get; set; }
        public bool Reencoded { get; set; }
        public List<string> Tags { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }

        public static async Task<AudioClip> Get(IFenrevioApiService api, string id, bool force = false)
        {
            if (force)
                await api.Cache.InvalidateObject<AudioClip>(id);

            // On a cache miss FetchAudioClip runs once and its result is stored before being
            // returned.
            var clip = await api.Cache.GetOrFetchObject(id, async () => await FetchAudioClip(api, id),
                DateTimeOffset.Now.AddDays(90));
            return clip;
        }

        protected static async Task<AudioClip> FetchAudioClip(IFenrevioApiService api, string id) =>
            await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetAudioClip(id);
            });

        public static async Task<List<AudioClip>> MyAudioClips(IFenrevioApiService api, string[] ids = null, bool force = false)
        {
            // A null ids array is passed on as null, so no id filter is sent. For example,
            // ["a","b"] becomes "a,b".
            string _ids = ids == null ? null : string.Join(",", ids);
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetAudioClips(_ids);
            });
        }

        /// <summary>
        /// Each format is one downloadable encoding of the clip, with its own URL, size and MIME
        /// type.
        /// </summary>
        public class Format
        {
            public int FileSize { get; set; }
            public string MimeType { get; set; }
            public string Name { get; set; }
            public string ShortCode { get; set; }
            public string TemplateId { get; set; }
            public string Url { get; set; }
        }
    }
}
