/*
 * Describes a promo code with its discount and optional validity window; codes are looked up from
 * the service by their code string through DefaultPolicy.
 */
using System;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.Util;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class PromoCode : WebDataObject
    {

        public string Code { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public int PercentDiscount { get; set; }

        public string[] Items { get; set; }

        public bool RequireBilling { get; set; }

        /// <summary>
        /// Both dates are read and written through NullableUnixTimeConverter into a nullable
        /// DateTime, and a null date leaves that side of IsValid open.
        /// </summary>
        [JsonConverter(typeof(NullableUnixTimeConverter))]
        public DateTime? StartDate { get; set; }

        [JsonConverter(typeof(NullableUnixTimeConverter))]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Computed locally from DateTime.UtcNow and kept out of JSON. Both bounds are inclusive.
        /// Example: with StartDate null and EndDate one hour ago, the start test passes, the end
        /// test fails, and the result is false.
        /// </summary>
        [JsonIgnore]
        public bool IsValid
        {
            get
            {
                return
                    (StartDate.HasValue ? DateTime.UtcNow >= StartDate.Value : true) &&
                    (EndDate.HasValue ? DateTime.UtcNow <= EndDate.Value : true);
            }
        }

        /// <summary>
        /// Gets the promo code for a given <paramref name="code"/>
        /// </summary>
        /// <returns>The promo code.</returns>
        /// <param name="api">Api.</param>
        /// <param name="code">Code.</param>
        public static async Task<PromoCode> GetPromoCode(IFenrevioApiService api, string code, bool force = false)
        {
            // Each call goes to the service through DefaultPolicy, and nothing is cached here.
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.RetrievePromoCode(code));
        }
    }
}
