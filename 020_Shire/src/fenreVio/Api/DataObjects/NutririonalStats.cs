/*
 * Holds nutrient totals as integers, with property names in the lower-case, underscore style of
 * the JSON fields they map to. It fetches these totals for an id through DefaultPolicy, and the
 * optional Query narrows the request to a time range.
 */
using fenreVio.Api.Util;
using System;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class NutririonalStats : WebDataObject
    {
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

        public class Query
        {
            public DateTime? Before { get; set; } = null;
            public DateTime? After { get; set; } = null;
        }

        public async static Task<NutririonalStats> Get(IFenrevioApiService api, string id, NutririonalStats.Query query = null)
        {
            // Each bound is converted with DateTimeToUnix only when it is set; a missing query or
            // a missing bound is passed to the service as null.
            long? _before = query?.Before != null ? DateTimeToUnix((DateTime)query?.Before) : null;
            long? _after = query?.After != null ? DateTimeToUnix((DateTime)query?.After) : null;

            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetNutritionalStats(id, _before, _after);
            });
        }
    }
}
