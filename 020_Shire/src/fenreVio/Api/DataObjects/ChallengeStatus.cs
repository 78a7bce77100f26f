/*
 * Carries a per-user record for a challenge and reads or posts such records through the service,
 * with each call wrapped in DefaultPolicy.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Polly;
using fenreVio.Api.Support.Client;

namespace fenreVio.Api.DataObjects
{
	public class ChallengeStatus : WebDataObject
	{
		public string Id { get; set; }
		public string Username { get; set; }
		public string ChallengeId { get; set; }
		public string UserId { get; set; }
		public string WorkoutId { get; set; }
		public int Time { get; set; }
		public int Meters { get; set; }
		public int Incline { get; set; }
		public int Resistance { get; set; }
		public double Mps { get; set; }
		public int Calories { get; set; }
		public int Bpm { get; set; }
		public int Elevation { get; set; }
		public double Lat { get; set; }
		public double Lng { get; set; }

		/// <summary>
		/// time goes to the service as given, and when it is null that argument is null.
		/// </summary>
		public async static Task<List<ChallengeStatus>> Get(
			IFenrevioApiService api, string id, int? time = null)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetChallengeStatus(id, time);
			});
		}

		/// <summary>
		/// Posts this object under the challenge id and returns the object the service sends back,
		/// leaving this instance unchanged.
		/// </summary>
		public async Task<ChallengeStatus> Create(
		   IFenrevioApiService api, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.CreateChallengeStatus(this, id);
			});
		}
	}
}
