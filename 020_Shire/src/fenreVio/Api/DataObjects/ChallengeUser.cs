/*
 * Reads and writes a user's membership in a challenge, with its rank and invitation status.
 * GetList caches the member list per user and challenge for fourteen days. It completes with an
 * ObservableCollection built from the first list that arrives, cached or fetched, and merges later
 * lists into that collection by Id. Get, Update and Create call the service directly under
 * DefaultPolicy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Polly;
using Newtonsoft.Json;
using fenreVio.Collections;
using Akavache;
using System.Reactive.Linq;

namespace fenreVio.Api.DataObjects
{
	public class ChallengeUser : WebDataObject
	{
		/// <summary>
		/// The converter is attached to the enum type itself, so the status travels as its
		/// EnumMember string, such as "invited", wherever it is serialized.
		/// </summary>
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public enum ChallengeStatus
		{
			[System.Runtime.Serialization.EnumMember(Value = "declined")]
			Declined,
			[System.Runtime.Serialization.EnumMember(Value = "invited")]
			Invited,
			[System.Runtime.Serialization.EnumMember(Value = "completed")]
			Completed
		}

		public string Id { get; set; }
		public int? Rank { get; set; }
		public ChallengeStatus Status { get; set; }

		public async static Task<ChallengeUser> Get(
			IFenrevioApiService api, string id, string userId)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetChallengeUser(id, userId);
			});
		}

		public async static Task<ObservableCollection<ChallengeUser>> GetList(IFenrevioApiService api, string id, bool force = false)
		{
			var key = $"{api.CurrentlyAuthenticatedUserId}-challenge-users-{id}";

			// With the cached entry gone, the fetched list is the only emission.
			if(force)
			{
				await api.Cache.InvalidateObject<List<ChallengeUser>>(key);
			}

			// Completes on the first emission, cached or fetched; a fetch failure before any
			// emission faults the task.
			var tcs = new TaskCompletionSource<ObservableCollection<ChallengeUser>>();
			ObservableCollection<ChallengeUser> result = null;

			async Task<List<ChallengeUser>> GetChallengeUsers()
			{
				return await FetchChallengeUsers(api, id);
			}

			api.Cache.GetAndFetchLatest(key, GetChallengeUsers, x => true, DateTimeOffset.Now.AddDays(14)).Subscribe(x => {
				if(result == null)
				{
					result = new ObservableCollection<ChallengeUser>(x);
					tcs.SetResult(result);
				}
				else
				{
					// Later lists go through Merge, keyed on Id, into the collection already
					// returned to the caller rather than replacing it.
					result.Merge(x, k => k.Id);
				}
			}, ex => {
				tcs.TrySetException(ex);
			});

			return await tcs.Task;
		}

		public async static Task<List<ChallengeUser>> FetchChallengeUsers(IFenrevioApiService api, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetChallengeUsers(id);
			});
		}

		public async Task<ChallengeUser> Update(
		   IFenrevioApiService api, string challengeId, string userId)
		{
			// An object without an Id has never been stored, so the update is refused before any
			// request is made.
			if(Id == null)
			{
				throw new Exception("update is only for existing objects with an id");
			}

			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.UpdateChallengeUser(this, challengeId, userId);
			});
		}

		/// <summary>
		/// Posts this object to the challenge's user list and returns what the service sends back.
		/// </summary>
		public async Task<ChallengeUser> Create(
			IFenrevioApiService api, string challengeId, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.CreateChallengeUsers(this, challengeId);
			});
		}
	}
}
