/*
 * Models a calendar entry that can point at a workout, challenge, program or meal. It also holds
 * the API calls that read, search, create, update and delete such entries through the inherited
 * DefaultPolicy. Equality is by value over the identifying fields, so events can be compared or
 * hashed by content. FetchEvents turns an optional Query into string arguments, formats its dates
 * as yyyy-MM-dd and pages the results, and Dispose releases the attached Workout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class Event : WebDataObject
    {
        /// <summary>
        /// The EnumMember values are the lowercase wire names of each calendar kind.
        /// </summary>
        public enum CalType
        {
            [EnumMember(Value = "calendar")]
            Calendar,
            [EnumMember(Value = "challenge")]
            Challenge,
            [EnumMember(Value = "meal")]
            Meal,
            [EnumMember(Value = "dailyvideo")]
            DailyVideo
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (!(obj is Event eventObj))
            {
                return false;
            }

            // Order and the attached Workout object are left out, so two events that differ only
            // in those count as equal.
            return this.Id == eventObj.Id && this.Calendar == eventObj.Calendar && this.Title == eventObj.Title &&
                   this.Date == eventObj.Date && this.WorkoutId == eventObj.WorkoutId &&
                   this.ChallengeId == eventObj.ChallengeId && this.ProgramId == eventObj.ProgramId &&
                   this.MealId == eventObj.MealId && this.MealType == eventObj.MealType;
        }
        public override int GetHashCode()
        {
            // unchecked lets the repeated multiply-by-397 wrap on overflow instead of throwing;
            // the fields match those in Equals, so equal events get equal hash codes.
            unchecked
            {
                // Null strings hash as 0, so events with missing ids or references still hash
                // without throwing.
                int hashCode = Id == null ? 0 : Id.GetHashCode();
                hashCode = (hashCode * 397) ^ (Calendar == null ? 0 : Calendar.GetHashCode());
                hashCode = (hashCode * 397) ^ (Title == null ? 0 : Title.GetHashCode());
                // Date is nullable, and a null Date hashes to 0.
                hashCode = (hashCode * 397) ^ Date.GetHashCode();
                hashCode = (hashCode * 397) ^ (WorkoutId == null ? 0 : WorkoutId.GetHashCode());
                hashCode = (hashCode * 397) ^ (ChallengeId == null ? 0 : ChallengeId.GetHashCode());
                hashCode = (hashCode * 397) ^ (ProgramId == null ? 0 : ProgramId.GetHashCode());
                hashCode = (hashCode * 397) ^ (MealId == null ? 0 : MealId.GetHashCode());
                hashCode = (hashCode * 397) ^ (MealType == null ? 0 : MealType.GetHashCode());
                return hashCode;
            }
        }

        public class Query
        {
            public string Calendar { get; set; }
            public string WorkoutId { get; set; }
            public string ChallengeId { get; set; }
            public string ProgramId { get; set; }
            public string MealId { get; set; }
            public string RecipeId { get; set; }
            public DateTime? Date { get; set; }
            public DateTime? DateAfter { get; set; }
            public DateTime? DateBefore { get; set; }

            /// <summary>
            /// FetchEvents uses this format for Date, DateAfter and DateBefore, so only the day
            /// part reaches the server.
            /// </summary>
            public const string QueryDateFormat = "yyyy-MM-dd";
        }


        public string Id { get; set; }
        public string Calendar { get; set; }
        public string Title { get; set; }
        public int Order { get; set; }
        [JsonConverter(typeof(Util.YearMonthDayConverter))] public DateTime? Date { get; set; }

        /// <summary>
        /// Json.NET finds this method by naming convention, so a null Date is left out of the body
        /// rather than sent as null.
        /// </summary>
        public bool ShouldSerializeDate()
        {
            return Date != null;
        }
        public string WorkoutId { get; set; }
        public Workout Workout { get; set; }
        public string ChallengeId { get; set; }
        public string ProgramId { get; set; }
        public string MealId { get; set; }
        public string MealType { get; set; }

        public static async Task<Event> Get(IFenrevioApiService api, string id)
        {
            var ret = await DefaultPolicy.ExecuteAsync<Event>(async () =>
            {
                return await api.Service.GetEvent(id);
            });
            return ret;
        }

        public static async Task<List<Event>> FetchEvents(IFenrevioApiService api, Query query = null, int page = 1,
            int perPage = 30)
        {
            // Invariant culture keeps the digits and separators fixed whatever the device locale;
            // a null query or null date gives a null argument.
            var _date = query?.Date?.ToString(Query.QueryDateFormat, CultureInfo.InvariantCulture);
            var _dateAfter = query?.DateAfter?.ToString(Query.QueryDateFormat, CultureInfo.InvariantCulture);
            var _dateBefore = query?.DateBefore?.ToString(Query.QueryDateFormat, CultureInfo.InvariantCulture);
            var ret = await DefaultPolicy.ExecuteAsync<List<Event>>(async () =>
            {
                var r = await api.Service.SearchEvents(query?.Calendar, query?.WorkoutId, query?.ChallengeId,
                    query?.ProgramId, query?.MealId, query?.RecipeId, _date, _dateAfter, _dateBefore,
                    page.ToString(), perPage.ToString());

                return r;
            });
            return ret;
        }

        public async Task<Event> Create(IFenrevioApiService api)
        {
            var ret = await DefaultPolicy.ExecuteAsync<Event>(async () =>
            {
                return await api.Service.CreateEvent(this);
            });
            return ret;
        }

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
                // Any exception leaving the policy becomes false, so a failed delete never throws
                // to the caller.
                return false;
            }

            return true;
        }

        public async Task<Event> Update(IFenrevioApiService api)
        {
            var ret = await DefaultPolicy.ExecuteAsync<Event>(async () =>
            {
                // Id names the event on the server, so it must be set before Update.
                return await api.Service.UpdateEvent(Id, this);
            });
            return ret;
        }

        public void Dispose()
        {
            // The Workout is disposed and the reference cleared, so a second Dispose does nothing
            // to it.
            this.Workout?.Dispose();
            Workout = null;
        }
    }
}
