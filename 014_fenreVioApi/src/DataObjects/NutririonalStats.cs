/*
 * Models a set of integer nutrient totals and fetches them for an id, optionally within a date
 * window. Each bound is turned into a long by DateTimeToUnix before the single service call, which
 * runs through DefaultPolicy.
 */
using System;
using System.Threading.Tasks;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class NutririonalStats : WebDataObject
    {
        public class Query
        {
            /// <summary>
            /// Either bound may be left null to leave that side of the window open.
            /// </summary>
            public DateTime? Before { get; set; }
            public DateTime? After { get; set; }
        }

        public int calories { get; set; }
        public int calcium { get; set; }
        public int carbohydrates { get; set; }
        public int cholesterol { get; set; }
        public int fat { get; set; }
        public int fiber { get; set; }
        public int iron { get; set; }
        public int potassium { get; set; }
        public int protein { get; set; }
        public int sodium { get; set; }
        public int sugar { get; set; }
        public int monounsaturated_fat { get; set; }
        public int polyunsaturated_fat { get; set; }
        public int saturated_fat { get; set; }
        public int trans_fat { get; set; }
        public int vitamin_a { get; set; }
        public int vitamin_c { get; set; }

        public static async Task<NutririonalStats> Get(IFenrevioApiService api, string id, Query query = null)
        {
            // A null query or a null bound gives null, so the service receives no limit for that
            // side; each date that is present goes through DateTimeToUnix.
            long? _before = query?.Before == null ? (long?)null : DateTimeToUnix(query.Before.Value),
              _after = query?.After == null ? (long?)null : DateTimeToUnix(query.After.Value);

            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetNutritionalStats(id, _before, _after);
            });
        }
    }
}
