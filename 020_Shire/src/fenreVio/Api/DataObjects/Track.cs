/*
 * Holds one track's metadata, loaded from the gateway service under DefaultPolicy.
 */
using System;
using System.Threading.Tasks;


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
		
		public static async Task<Track> GetTrack(IFenrevioApiService api, string trackId)
		{
		    return await DefaultPolicy.ExecuteAsync(async () => await api.GatewayService.GetTrack(trackId));
		}
		
		/// <summary>
		/// Dispose frees no other resources: it only clears the string properties and leaves
		/// IsStockMusic unchanged.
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
