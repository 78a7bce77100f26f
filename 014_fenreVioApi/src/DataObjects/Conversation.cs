/*
 * Models a message thread with participants and timestamped comments, and wraps the conversation
 * endpoints: fetch one, list with filters, subscribe, unsubscribe and create. Every call runs
 * through DefaultPolicy. Subscribe and Unsubscribe turn any failure into false, while the other
 * methods let exceptions propagate. Comment times and Updated go through UnixTimeConverter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Splat;
using fenreVio.Api.Util;

namespace fenreVio.Api.DataObjects
{
	public class Conversation : WebDataObject
	{
		public string Id { get; set; }

		public List<string> Participants { get; set; }

		public class Comment
		{
			public string Id { get; set; }
			public string UserId { get; set; }
			public string Name { get; set; }
			public string Text { get; set; }
			[JsonConverter(typeof(UnixTimeConverter))]
			public DateTime Time { get; set; }
		}

		public List<Comment> Comments { get; set; }

		public string Message { get; set; }

		[JsonConverter(typeof(UnixTimeConverter))]
		public DateTime Updated { get; set; }

		public static async Task<Conversation> Get(IFenrevioApiService api, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () => {
				return await api.Service.GetConversation(id).ConfigureAwait(false);
			}).ConfigureAwait(false);
		}

		public class Query
		{
			public string[] Ids { get; set; }
			public bool Subscribed { get; set; }
			public DateTime? Since { get; set; }
		}

		public static async Task<List<Conversation>> GetList(IFenrevioApiService api, Query query = null)
		{
			// Ids are sent as one comma-separated value, so {"a","b"} becomes "a,b". A null query
			// or null Ids sends null.
			var ids = query?.Ids == null ? null : string.Join(",", query.Ids);
			// When Since is set, DateTimeToUnix converts it to a long. A missing query or missing
			// Since sends null.
			var since = (query == null || !query.Since.HasValue) ? (long?)null : DateTimeToUnix(query.Since.Value);
			return await DefaultPolicy.ExecuteAsync(async () => {
				// Subscribed goes out as a nullable bool, so a null query sends null rather than
				// false.
				return await api.Service.GetConversations(ids, query?.Subscribed, since).ConfigureAwait(false);
			}).ConfigureAwait(false);
		}

		public static async Task<bool> Subscribe(IFenrevioApiService api, string id)
		{
			try
			{
				await DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.SubscribeConversation(id).ConfigureAwait(false);
				}).ConfigureAwait(false);
			}
			catch (Exception)
			{
				// Every exception is swallowed and reported as false, so the caller cannot tell
				// which kind of failure happened.
				return false;
			}

			return true;
		}

		public static async Task<bool> Unsubscribe(IFenrevioApiService api, string id)
		{
			try
			{
				await DefaultPolicy.ExecuteAsync(async () => {
					await api.Service.UnsubscribeConversation(id).ConfigureAwait(false);
				}).ConfigureAwait(false);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Posts this instance and returns the object the service sends back. This instance is left
		/// unchanged.
		/// </summary>
		public async Task<Conversation> Create(IFenrevioApiService api)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.CreateConversation(this).ConfigureAwait(false);
			}).ConfigureAwait(false);
		}
	}
}
