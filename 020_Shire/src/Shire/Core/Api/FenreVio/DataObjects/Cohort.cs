using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using fenreVio.Api;
using Newtonsoft.Json;

namespace Shire.Core.Api.FenreVio.DataObjects
{
    /// <summary>
    /// The users who did one workout, each with their recorded metrics (CompetitionCohortRetriever reads it).
    /// </summary>
    public class Cohort
    {
        public List<CohortUser> Users { get; set; } = new List<CohortUser>();

        /// <summary>
        /// GETs the cohort at the path IIFitJunoApi.GetCohorts declares (fenreVio/Api/Juno/Api.cs, out of the build:
        /// no service implements it), on the API's client, whose handler fills the empty Bearer header with the token.
        /// </summary>
        public static async Task<Cohort> GetCohort(IFenrevioApiService api, string workoutId)
        {
            var url = api.Client.BaseAddress.AbsoluteUri.TrimEnd('/') + "/v1/cohort/" + Uri.EscapeDataString(workoutId);
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer");
                using (var response = await api.Client.SendAsync(request).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<Cohort>(json, api.JsonSerializerSettings) ?? new Cohort();
                }
            }
        }
    }

    public class CohortUser
    {
        public string UserId { get; set; }
        public List<CohortMetric> Metrics { get; set; } = new List<CohortMetric>();
    }

    /// <summary>
    /// One metric of a cohort user, encoded as segments: with Linear encoding each segment holds from its Offset
    /// (seconds) the line Slope * second + Intercept.
    /// </summary>
    public class CohortMetric
    {
        public MetricType Metric { get; set; }
        public EncodingType Encoding { get; set; }
        public List<CohortDistance> Data { get; set; } = new List<CohortDistance>();

        public enum MetricType
        {
            Unknown,
            Distance
        }

        public enum EncodingType
        {
            Unknown,
            Linear
        }
    }

    public class CohortDistance
    {
        public int Offset { get; set; }
        public LinearValue Value { get; set; }

        public class LinearValue
        {
            public double Slope { get; set; }
            public double Intercept { get; set; }
        }
    }
}
