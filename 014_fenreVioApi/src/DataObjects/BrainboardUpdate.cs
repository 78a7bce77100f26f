/*
 * Describes an update for a brainboard, fetched for one software number through the API service,
 * with LastUpdated read from JSON by UnixTimeConverter and the call run inside WebDataObject's
 * DefaultPolicy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using fenreVio.Api.Util;



namespace fenreVio.Api.DataObjects
{
	public class BrainboardUpdate : WebDataObject
	{
		public BrainboardUpdate()
		{
		}

		public string Id { get; set; }
		public string Name { get; set; }
		public string Url { get; set; }
		public string Version { get; set; }
		public List<int> SoftwareNumbers { get; set; }

		[JsonConverter(typeof(UnixTimeConverter))]
		public DateTime LastUpdated { get; set; }


		/// <summary>
		/// Returns the single BrainboardUpdate the service gives for softwareNumber, with no
		/// caching.
		/// </summary>
		public static async Task<BrainboardUpdate> Get (IFenrevioApiService api, int softwareNumber)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetBrainboardUpdates(softwareNumber);
			});
		}
	}
}
