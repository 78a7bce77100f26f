/*
 * Track metadata fetched by id from the gateway service rather than the main service, inside
 * DefaultPolicy. Dispose clears the string fields to null; IsStockMusic keeps its value.
 */
using System;

using Akavache;
using System.Reactive.Linq;

using fenreVio.Api.Gateway.DataObjects;

namespace fenreVio.Api.DataObjects
{
    public class Track : WebDataObject, IDisposable
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string SoundExchangeId { get; set; }
        public string MarketingLabel { get; set; }
        public bool? IsStockMusic { get; set; }

        public static async System.Threading.Tasks.Task<Track> GetTrack(IFenrevioApiService api, string trackId)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.GatewayService.GetTrack(trackId);

            });
        }

        /// <summary>
        /// Only sets the string properties to null; after this call the object holds no track
        /// details.
        /// </summary>
        public void Dispose()
        {
            Id = null;
            Title = null;
            Artist = null;
            Album = null;
            SoundExchangeId = null;
            MarketingLabel = null;
        }
    }
}
