/*
 * Describes a promo code fetched from the API and decides whether it can be applied right now.
 */
using System;
using Akavache;
using fenreVio.Api;
using fenreVio.Logger;
using Newtonsoft.Json;
using Splat;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Net.Http;
using fenreVio.Api.Util;

namespace fenreVio.Api.DataObjects
{
	public class PromoCode : WebDataObject
	{
		public async static Task<PromoCode> GetPromoCode(IFenrevioApiService api, string code, bool force = false)
		{
			// The lookup is not cached; every call goes to the service through DefaultPolicy.
			var coupon = await DefaultPolicy.ExecuteAsync(async () =>
			{
				var result = await api.Service.RetrievePromoCode(code);
				return result;
			});


			return coupon;
		}

		public string Code { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public int PercentDiscount { get; set; }
		public string[] Items { get; set; }
		public bool BypassBilling { get; set; }
		[JsonConverter(typeof(NullableUnixTimeConverter))]
		public DateTime? StartDate { get; set; }
		[JsonConverter(typeof(NullableUnixTimeConverter))]
		public DateTime? EndDate { get; set; }

		/// <summary>
		/// A code is valid only between its optional start and end dates and only if it lists at
		/// least one item; a missing date leaves that side open. Null Items makes Items?.Length
		/// &gt; 0 false, so such a code is invalid.
		/// </summary>
		[JsonIgnore]
		public bool IsValid =>
			(StartDate.HasValue ? DateTime.UtcNow >= StartDate.Value : true)
			&& (EndDate.HasValue ? DateTime.UtcNow <= EndDate.Value : true)
			&& (Items?.Length > 0);
	}
}
