/*
 * Describes an exercise movement and loads it from the API. Get serves a movement from the
 * Akavache cache by id and calls FetchMovement only when no unexpired entry exists; FetchMovement
 * runs the service call inside DefaultPolicy. MyMovements always goes to the service and never to
 * the cache, asking for several movements in one request. The nested Image and Video classes only
 * shape the JSON of media URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Akavache;
using Polly;
using System.Reactive.Linq;
using fenreVio.Collections;
using fenreVio.Extensions;

namespace fenreVio.Api.DataObjects
{
    public class Movement : WebDataObject
    {
        public string Id { get; set; }

        public string Title { set; get; }
        public string ShortTitle { set; get; }
        public string Description { set; get; }

        public Image ImageUrls { get; set; }
        public Video VideoUrls { get; set; }
        public List<string> TargetAreas { get; set; }
        public List<string> RequiredEquipment { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Images come as lists per group, so a group can hold several entries, each carrying its
        /// own URLs.
        /// </summary>
        public class Image
        {
            public List<MaleImage> Male { get; set; }
            public List<FemaleImage> Female { get; set; }
            public List<CelebrityImage> Celebrity { get; set; }

            public class MaleImage
            {
                public string Original { get; set; }
                public string Thumbnail { get; set; }
                public string Vertical { get; set; }
                public string Website { get; set; }
            }

            public class FemaleImage
            {
                public string Original { get; set; }
                public string Thumbnail { get; set; }
                public string Vertical { get; set; }
                public string Website { get; set; }
            }

            public class CelebrityImage
            {
                public string Name { get; set; }
                public string Original { get; set; }
            }
        }

        /// <summary>
        /// Unlike Image, each group here is a single object rather than a list, holding one URL per
        /// platform and quality variant.
        /// </summary>
        public class Video
        {
            public MaleVideo Male { get; set; }
            public FemaleVideo Female { get; set; }
            public CelebrityVideo Celebrity { get; set; }

            public class MaleVideo
            {
                public string Android { get; set; }
                public string AndroidHigh { get; set; }
                public string AndroidLow { get; set; }
                public string Ipad { get; set; }
                public string IpadHigh { get; set; }
                public string IpadLow { get; set; }
                public string Original { get; set; }
            }

            public class FemaleVideo
            {
                public string Android { get; set; }
                public string AndroidHigh { get; set; }
                public string AndroidLow { get; set; }
                public string Ipad { get; set; }
                public string IpadHigh { get; set; }
                public string IpadLow { get; set; }
                public string Original { get; set; }
            }

            public class CelebrityVideo
            {
                public string Name { get; set; }
                public string Original { get; set; }
            }
        }

        /// <summary>
        /// With force set, the cached entry is dropped first, so the following GetOrFetchObject has
        /// to fetch from the service; otherwise a stored copy is returned as long as it has not
        /// expired.
        /// </summary>
        public async static Task<Movement> Get(IFenrevioApiService api, string id, bool force = false)
        {
            if (force)
            {
                await api.Cache.InvalidateObject<Movement>(id);
            }

            // A fetched movement is stored under its id with an expiry 90 days from now, so later
            // calls within that window make no network request.
            Movement val = await api.Cache.GetOrFetchObject<Movement>(id, async () => await FetchMovement(api, id), DateTimeOffset.Now.AddDays(90));

            return val;
        }

        protected async static Task<Movement> FetchMovement(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetMovement(id);
            });
        }

        public async static Task<List<Movement>> MyMovements(IFenrevioApiService api, string[] ids)
        {
            // Ids are sent as one comma-separated string, e.g. {"a","b"} becomes "a,b"; a null
            // array is passed on as null and an empty one as an empty string.
            var _ids = ids != null ? string.Join(",", ids) : null;
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetMovements(_ids);
            });
        }
    }
}
