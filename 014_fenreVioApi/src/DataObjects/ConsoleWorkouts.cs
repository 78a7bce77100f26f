/*
 * Loads the versioned workout group list for a console software number from the service. It
 * returns null instead of throwing when the call ends in a Refit ApiException.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;
using fenreVio.Logger;

using Refit;

namespace fenreVio.Api.DataObjects
{
	public class ConsoleWorkouts : WebDataObject
	{
		public int Version { get; set; }
		public string Url { get; set; }
		public class Group
		{
			public string Name { get; set; }
			public List<string> WorkoutIds { get; set; }
		}
		public List<Group> Groups { get; set; }

		public static async Task<ConsoleWorkouts> Get(IFenrevioApiService api, int softwareNumber)
		{
			try { 
				return await DefaultPolicy.ExecuteAsync(async () =>
				{
					return await api.Service.GetConsoleWorkouts(softwareNumber).ConfigureAwait(false);
				}).ConfigureAwait(false);
			}
			catch (ApiException e)
			{
				// Only ApiException is traced and turned into null. Other exceptions still reach
				// the caller, so callers must handle both a null result and a thrown error.
				Log.Trace("Api", string.Format("Error when getting console workouts: {0}", e.Message));
				return null;
			}
		}
	}
}
