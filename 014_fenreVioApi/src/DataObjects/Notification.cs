/*
 * Models user notifications and wraps the service calls to read, list, mark and delete them.
 * MyNotifications builds a per-user cache key and starts a cache-then-fetch stream over
 * FetchNotifications. It hands back one observable collection that later emissions keep updating.
 * Update changes the local Viewed flag before sending the whole object, and Delete reports failure
 * as false instead of throwing.
 */
using Akavache;
using fenreVio.Collections;
using fenreVio.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
	public class Notification : WebDataObject
	{
		public class Query
		{
			public string[] Ids { get; set; }

			[JsonConverter(typeof(StringEnumConverter))]
			public Types? Type { get; set; }

			/// <summary>
			/// Defaults to false, so a Query built without setting Viewed asks only for unviewed
			/// notifications; set it to null to drop that filter.
			/// </summary>
			public bool? Viewed { get; set; } = false;
		}

		public enum Types
		{
			[EnumMember(Value = "follow")]
			Follow,
			[EnumMember(Value = "challenge")]
			Challenge,
			[EnumMember(Value = "message")]
			Message,
			[EnumMember(Value = "comment")]
			Comment,
			[EnumMember(Value = "workout")]
			Workout,
			[EnumMember(Value = "generic")]
			Generic
		}

		public static async Task<Notification> Get(IFenrevioApiService api, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetNotification(id);
			});
		}

		public string Id { get; set; }
		public string Description { get; set; }
		public bool Viewed { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public Types Type { get; set; }

		[JsonConverter(typeof(Util.UnixTimeConverter))]
		public DateTime Created { get; set; }

		public static async Task<ObservableCollection<Notification>> MyNotifications(IFenrevioApiService api, Query query = null, bool force = false)
		{
			// The cache key is per user, so one account never sees another's cached list, and,
			// when given, per query, so differently filtered calls keep separate entries.
			string key = api.CurrentlyAuthenticatedUserId + "-notifications";
			if (query != null)
				key += $"-{string.Join(",", query.Ids ?? new string[0])}-{query.Type}-{query.Viewed}";
			if (force)
			{
				await api.Cache.InvalidateObject<List<Notification>> (key);
			}

			// The stream can emit more than once, cached data first and then fresh data, so a
			// TaskCompletionSource lets the method return at the first emission while later ones
			// still arrive.
			var tcs = new TaskCompletionSource<ObservableCollection<Notification>>();
			ObservableCollection<Notification> result = null;
			// The predicate always returns true, so the service is queried on every call even when
			// a cached list exists. The fresh list is stored for one day.
			api.Cache.GetAndFetchLatest(key,
				async () => await FetchNotifications(api, query),
				offset => true, DateTimeOffset.Now.AddDays(1))
				.Subscribe((x) =>
			{
				// The first emission creates the collection and completes the task. Later
				// emissions merge into that same instance by Id, so the caller's collection keeps
				// changing after the method has returned.
				if (result == null)
				{
					result = new ObservableCollection<Notification>(x);
					tcs.SetResult(result);
				}
				else
				{
					result.Merge(x, k => k.Id);
				}
			}, ex => tcs.TrySetException(ex));

			// An error faults this task only if no list was delivered yet; TrySetException leaves
			// an already completed task unchanged.
			return await tcs.Task;
		}

		public static async Task<List<Notification>> FetchNotifications(IFenrevioApiService api, Notification.Query query)
		{
			var _ids = query?.Ids == null ? null : string.Join(",", query.Ids);
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				// With a query whose Type is null, no type filter is sent; else the type filter is
				// sent as the enum's lowercase wire name.
				return await api.Service.GetNotifications(_ids, query?.Type?.GetAttribute<EnumMemberAttribute>().Value, query?.Viewed);
			});
		}

		public async Task<Notification> Update(IFenrevioApiService api, bool viewed = true)
		{
			// Viewed is set locally before the request, so if the request fails this object keeps
			// the new value. On success the caller receives the service's response.
			Viewed = viewed;
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.UpdateNotification(Id, this);
			});
		}

		public static async Task<bool> Delete(IFenrevioApiService api, string id)
		{
			try
			{
				await DefaultPolicy.ExecuteAsync(async () =>
				{
					await api.Service.DeleteNotification(id);
				});
			}
			catch (Exception)
			{
				// Every exception, including any that escapes DefaultPolicy, becomes false, so the
				// cause does not reach the caller.
				return false;
			}
			return true;
		}
	}
}
