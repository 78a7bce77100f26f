/*
 * Models one participant in a challenge and wraps the API calls that read, list, update and create
 * participants. Single reads and writes call api.Service through WebDataObject.DefaultPolicy.
 * GetList reads through the Akavache cache under a per-user key and returns a collection that
 * later fetched lists are merged into.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.ObjectModel;
using Akavache;
using fenreVio.Collections;

namespace fenreVio.Api.DataObjects
{
    public class ChallengeUser : WebDataObject
    {
        /// <summary>
        /// user id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("rank")]
        public int? Rank { get; set; }

        /// <summary>
        /// Because the enum carries StringEnumConverter, the status is written and read as its
        /// EnumMember string, for example "invited".
        /// </summary>
        [JsonProperty("status")]
        public ChallengeStatus Status { get; set; }

        /// <summary>
        /// valid status' for a challenge user object
        /// </summary>
        [JsonConverter( typeof (StringEnumConverter) )]
        public enum ChallengeStatus
        {
            [EnumMember(Value = "declined")]
            Declined,

            [EnumMember(Value = "invited")]
            Invited,

            [EnumMember(Value = "completed")]
            Completed
        }

        public static async Task<ChallengeUser> Get(IFenrevioApiService api, string id, string userId)
        {
            return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => await api.Service.GetChallengeUser(id, userId));
        }

        public static async Task<ObservableCollection<ChallengeUser>> GetList(IFenrevioApiService api, string id, bool force = false)
	    {
		    // The key is the user id, a fixed tag and the challenge id, so user "u1" and challenge
		    // "c7" give "u1-challenge-users-c7". With force set, that entry is dropped first, so
		    // the first list seen comes from a fresh fetch.
		    var key = api.CurrentlyAuthenticatedUserId + "-challenge-users-" + id;
		    if (force)
		    	await api.Cache.InvalidateObject<List<ChallengeUser>>(key);
		    var tcs = new TaskCompletionSource<ObservableCollection<ChallengeUser>>();

		    ObservableCollection<ChallengeUser> result = null;
		    var fetch = new Func<Task<List<ChallengeUser>>>(async () => await ChallengeUser.FetchChallengeUsers(api, id));
		    // The predicate always allows a fetch, so a cached list is emitted first if there is
		    // one, and then the fetched list, which is stored for 14 days.
		    api.Cache.GetAndFetchLatest(key, fetch, x => true, DateTimeOffset.Now.AddDays(14))
		       .Subscribe(x =>
		       {
		    		   // The first emission builds the collection and completes the task. Later
		    		   // emissions go to Merge on that same instance, keyed on Id.
		    		   if (result == null)
		    		   {
		    			   result = new ObservableCollection<ChallengeUser>(x);
		    			   tcs.SetResult(result);
		    			   return;
		    		   }

                       result.Merge(x, k => k.Id);
		    	   },
		    	   ex =>
		    	   {
		    		   // An error faults the task only if nothing has been returned yet; later
		    		   // errors are dropped.
		    		   if (result == null)
		    			   tcs.TrySetException(ex);
		    	   });

		    return await tcs.Task;
		}

        public static async Task<List<ChallengeUser>> FetchChallengeUsers(IFenrevioApiService api, string id) 
        {
            return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => await api.Service.GetChallengeUsers(id));
        }

        public async Task<ChallengeUser> Update(IFenrevioApiService api, string challengeId, string userId)
        {
            // Objects without an Id are refused here, before any request is sent.
            if (Id == null)
                throw new Exception("update is only for existing objects with an id");

            return await WebDataObject.DefaultPolicy
                .ExecuteAsync(
                async ()
                 => await api.Service.UpdateChallengeUser(this, challengeId, userId));         
        }
       
        public async Task<ChallengeUser> Create(IFenrevioApiService api, string challengeId, string id)
        {
            return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => await api.Service.CreateChallengeUsers(this, challengeId));
        }
    }
}
