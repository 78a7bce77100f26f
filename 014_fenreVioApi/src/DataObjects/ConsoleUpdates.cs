/*
 * Lists app updates for a console software number, each with a type, name, version and download
 * URL. They come straight from the service through DefaultPolicy and are not cached.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Refit;
using Polly;
using Splat;

namespace fenreVio.Api.DataObjects
{
	public class ConsoleUpdates : WebDataObject
	{
		public List<ConsoleUpdateItem> Apps { get; set; }

		public class ConsoleUpdateItem
		{
			public string Type { get; set; }
			public string Name { get; set; }
			public string Version { get; set; }
			public string Url { get; set; }
		}

		public static async Task<ConsoleUpdates> GetConsoleUpdates(IFenrevioApiService api, int softwareNumber, bool force = false)
		{
			// Nothing is caught here, so a failed service call reaches the caller as an exception.
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetConsoleUpdates(softwareNumber).ConfigureAwait(false);
			}).ConfigureAwait(false);
		}
	}
}
