/*
 * Asks the gateway's psychic API what comes next for a software number, such as a scheduled
 * workout or a staff pick, and maps the JSON reply onto UpNext and its items.
 */
using fenreVio.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
	public class Psychic : WebDataObject
	{
		public async static Task<Psychic.UpNext> GetUpNext(IFenrevioApiService api, int softwareNumber, int limit = 1)
		{
			// Any failure, even one that escapes DefaultPolicy, is logged as a warning and turned
			// into null, so callers must check for null rather than catch.
			try
			{
				var upnext = await DefaultPolicy.ExecuteAsync(async () =>
				{
					return await api.GetGatewayService<fenreVio.Api.Gateway.IIFitPsychicApi>().GetUpNext(softwareNumber: $"{softwareNumber}", limit);
				});


				return upnext;
			}
			catch (Exception ex)
			{
				Log.Warn("Api", $"GetUpNext for softwareNumber={softwareNumber} failed with {ex.GetType()}", ex);
				return null;
			}
		}
		
		public async static Task<Psychic.Item> GetUpNextItem(IFenrevioApiService api, int softwareNumber)
		{
			var upnext = await GetUpNext(api, softwareNumber, 1);

			// Returns null when the request failed, when the reply had no Items list, or when that
			// list was empty.
			return upnext?.Items?.FirstOrDefault();
		}

		public class UpNext
		{
			public List<Item> Items { get; set; }
		}

		public class Item
		{
			[JsonProperty(PropertyName = "itemType")]
			public ItemType Type { get; set; }
			public string WorkoutId { get; set; }
			public string ScheduleId { get; set; }
			[JsonProperty(PropertyName = "seriesId")]
			public string ProgramId { get; set; }

			/// <summary>
			/// StringEnumConverter makes ItemType read and write as names such as "StaffPickSeries"
			/// rather than numbers.
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public enum ItemType
			{
				ScheduledWorkout,
				LiveScheduledWorkout,
				ContinueSeriesWorkout,
				StaffPickWorkout,
				StaffPickSeries,
			}
		}
	}
}
