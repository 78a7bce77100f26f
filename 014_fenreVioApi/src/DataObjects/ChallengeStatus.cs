/*
 * Carries one participant's progress in a challenge, with user and workout ids and fields for
 * time, meters, incline, resistance, calories, elevation and position. Get lists the statuses for
 * a challenge, optionally passing a time value; Create posts this status under a challenge id.
 * Both run inside DefaultPolicy and skip the cache.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using fenreVio.Api.Util;
using System.Threading.Tasks;


namespace fenreVio.Api.DataObjects
{
	public class ChallengeStatus : WebDataObject
	{
		public ChallengeStatus()
		{
		}

		// Meta
		public string Id { get; set; }
		public string Username { get; set; }
		public string ChallengeId { get; set; }
		public string UserId { get; set; }
		public string WorkoutId { get; set; }

		// Status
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

		// Methods

		public static async Task<List<ChallengeStatus>> Get(IFenrevioApiService api, string id, long? time = null)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetChallengeStatus(id, time);
			});
		}

		/// <summary>
		/// id names the challenge to post under; the result is the service's copy, not this
		/// instance.
		/// </summary>
		public async Task<ChallengeStatus> Create (IFenrevioApiService api, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.CreateChallengeStatus(this, id);
			});
		}
	}
}
