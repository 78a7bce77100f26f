/*
 * Looks up audio clip details through the API service. Get reads a single clip through the
 * Akavache cache, and FetchAudioClip is the step that fills that cache on a miss. MyAudioClips
 * bypasses the cache and asks the service for a list directly. Each service call runs inside the
 * shared DefaultPolicy inherited from WebDataObject.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Akavache;
using Polly;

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

        /// <summary>
        /// Retrieves details about a given audio clip
        /// </summary>
        public static async Task<AudioClip> Get(IFenrevioApiService api, string id, bool force = false)
        {
            // Removing the cached entry first makes GetOrFetchObject miss, so a forced call always
            // reaches FetchAudioClip.
            if(force) await api.Cache.InvalidateObject<AudioClip>(id);

            // A cached clip is kept for 90 days from when it is stored, and the clip id alone is
            // the cache key.
            return await api.Cache.GetOrFetchObject(id, () => 
                FetchAudioClip(api, id), DateTimeOffset.Now.AddDays(90));
        }
        
        protected static async Task<AudioClip> FetchAudioClip(IFenrevioApiService api, string id)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetAudioClip(id);
            });
            return result;
        }

        public static async Task<List<AudioClip>> MyAudioClips(IFenrevioApiService api, string[] ids = null, bool force = false)
        {
            // The ids are sent as one comma-joined string, so ["a","b"] becomes "a,b". A null
            // array is passed on as null.
            var _ids = ids == null ? null : string.Join(",", ids);

            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetAudioClips(_ids);
            });
            return result;
        }
        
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
