/*
 * Loads a workout's street-view points through the cache in api.Cache, falling back to the service
 * when nothing is cached. Get builds a key from the workout id, can drop that entry first, and
 * returns the cached object if there is one. Otherwise it runs Fetch under DefaultPolicy and
 * caches the result for 90 days, but only when Complete is true. Each Point holds its camera and
 * position values and requests its own image through StreetView.Get.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Linq;
using Akavache;
using fenreVio.Api.Gateway;
using fenreVio.Logger;
using fenreVio.Api.Gateway.DataObjects;
using fenreVio.Api.Util;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
	public class StreetViewPoints : WebDataObject
	{
	    public string Id { get; set; }
		public bool Complete { get; set; }
		public List<Point> Points { get; set; }
		
		public static async Task<StreetViewPoints> Get(IFenrevioApiService api, string workoutId, bool force = false)
		{
		    // For workoutId "w1" the key is "w1-street-view-points", so each workout has its own
		    // entry.
		    string key = workoutId + "-street-view-points";
		    
			// Removing the entry first makes the lookup below miss, so force always triggers a
			// fresh fetch.
			if (force) await api.Cache.InvalidateObject<StreetViewPoints>(key);

			try
			{
				return await api.Cache.GetObject<StreetViewPoints>(key);
			}
			catch (KeyNotFoundException)
			{
			    var result = await Fetch(api, workoutId);

			    // An incomplete result is returned but not stored, so later calls fetch again
			    // until the service reports Complete.
			    if (result.Complete) await api.Cache.InsertObject(key, result, DateTimeOffset.Now.AddDays(90));
                return result;
			}
		}

		protected static async Task<StreetViewPoints> Fetch(IFenrevioApiService api, string workoutId)
		{
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetStreetViewPoints(workoutId));
		}
				
		public class Point 
		{
			[JsonConverter(typeof(DecimalRounder))]
			public double Meters { get; set;}
			[JsonConverter(typeof(DecimalRounder))]
			public double Elevation { get; set; }
			[JsonConverter(typeof(DecimalRounder))]
			public double Heading { get; set; }
			[JsonConverter(typeof(DecimalRounder))]
			public double Pitch { get; set; }
			[JsonConverter(typeof(DecimalRounder))]
			public double Fov { get; set; }
			[JsonConverter(typeof(DecimalRounder))]
			public double Lat { get; set; }
			[JsonConverter(typeof(DecimalRounder))]
			public double Lng { get; set; }
			
			public async Task<byte[]> GetImage(IIFitGatewayApiService api, int width, int height, CancellationToken token = default(CancellationToken))
			{
				Log.Trace("Images", $"Getting streetview point -  w: {width} h: {height} lat: {Lat} lng: {Lng} hd: {Heading}", null);
				// Only Lat, Lng and Heading are passed on with the size; Pitch and Fov do not
				// affect the request.
				return await StreetView.Get(api, width, height, Lat, Lng, Heading, token);
			}
		}
	}
}
