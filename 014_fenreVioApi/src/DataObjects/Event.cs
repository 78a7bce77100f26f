/*
 * Defines a calendar event record that is serialized with Newtonsoft.Json, along with static and
 * instance helpers that send event reads, searches, creates, updates and deletes to api.Service.
 * Every remote call is wrapped in DefaultPolicy.ExecuteAsync. The nested Query class carries
 * optional search filters, which FetchEvents turns into string arguments.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Polly;
using System.Reactive.Linq;
using fenreVio.Api.Util;

namespace fenreVio.Api.DataObjects
{
	public class Event : WebDataObject
	{
		public string Id { get; set; }

		public string Calendar { get; set; }

		public string Title { get; set; }

		public int Order { get; set; }

		/// <summary>
		/// The converter handles Date's JSON form; ShouldSerializeDate below controls whether Date
		/// is written at all.
		/// </summary>
		[JsonConverter(typeof(YearMonthDayConverter))]
		public DateTime? Date { get; set; }

		/// <summary>
		/// Newtonsoft.Json calls ShouldSerialize{Property} by convention, so a null Date is left
		/// out of the serialized JSON entirely rather than sent as null.
		/// </summary>
		public bool ShouldSerializeDate()
		{
			return Date.HasValue;
		}

		public string WorkoutId { get; set; }

		public Workout Workout { get; set; }

		public string ChallengeId { get; set; }

		public string ProgramId { get; set; }

		public string MealId { get; set; }

		public string MealType { get; set; }
		
		/// <summary>
		/// Compares identifiers, title, date and meal type only, so two events that differ only in
		/// Order or in the embedded Workout object count as equal.
		/// </summary>
		public override bool Equals (object obj)
		{
			var evt = obj as Event;
			if (evt == null)
			{
				return false;
			}

			return this.Id == evt.Id
				&& this.Calendar == evt.Calendar
				&& this.Title == evt.Title
				&& this.Date == evt.Date
				&& this.WorkoutId == evt.WorkoutId
				&& this.ChallengeId == evt.ChallengeId
				&& this.ProgramId == evt.ProgramId
				&& this.MealId == evt.MealId
				&& this.MealType == evt.MealType;
		}
    
		public static async Task<Event> Get(IFenrevioApiService api, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetEvent(id);
			});
		}

		/// <summary>
		/// A null query sends every filter as null, and unset dates also stay null. Set dates are
		/// formatted as yyyy-MM-dd, so any time of day is dropped. Paging values are sent as
		/// strings, so page 2 with perPage 30 becomes "2" and "30".
		/// </summary>
		public static async Task<List<Event>> FetchEvents(IFenrevioApiService api, Query query = null, int page = 1, int perPage = 30)
		{
			var _date = query?.Date.HasValue == true ? query.Date.Value.ToString(Query.QueryDateFormat) : null;
			var _dateAfter = query?.DateAfter.HasValue == true ? query.DateAfter.Value.ToString(Query.QueryDateFormat) : null;
			var _dateBefore = query?.DateBefore.HasValue == true ? query.DateBefore.Value.ToString(Query.QueryDateFormat) : null;

			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.SearchEvents(query?.Calendar, query?.WorkoutId, query?.ChallengeId, query?.ProgramId, query?.MealId, query?.RecipeId, _date, _dateAfter, _dateBefore, page.ToString(), perPage.ToString());
			});
		}

		public async Task<Event> Create(IFenrevioApiService api)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.CreateEvent(this);
			});
		}

		/// <summary>
		/// Any exception from the call, including one that escapes DefaultPolicy, is swallowed and
		/// reported as false, so callers cannot tell a missing event from a network failure.
		/// </summary>
		public static async Task<bool> Delete(IFenrevioApiService api, string id)
		{
			try
			{
				await DefaultPolicy.ExecuteAsync(async () =>
				{
					await api.Service.DeleteEvent(id);
				});
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		public async Task<Event> Update(IFenrevioApiService api)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				// The Id is sent separately as the target of the update and is also included in
				// the body.
				return await api.Service.UpdateEvent(this.Id, this);
			});
		}

		public enum CalType
		{
			/// <summary>
			/// The EnumMember values are the lowercase wire names for each calendar type.
			/// </summary>
			[EnumMember(Value = "calendar")] Calendar,
			[EnumMember(Value = "challenge")] Challenge,
			[EnumMember(Value = "meal")] Meal,
			[EnumMember(Value = "dailyvideo")] DailyVideo
		}
        
		public class Query {
			public const string QueryDateFormat = "yyyy-MM-dd";

			public string Calendar { get; set; }
			public string WorkoutId { get; set; }
			public string ChallengeId { get; set; }
			public string ProgramId { get; set; }
			public string MealId { get; set; }
			public string RecipeId { get; set; }
			public DateTime? Date { get; set; }
			public DateTime? DateAfter { get; set; }
			public DateTime? DateBefore { get; set; }
		};
	}
}
