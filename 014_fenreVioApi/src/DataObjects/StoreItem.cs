/*
 * Store catalogue entries with pricing, product and account details, read through the API service.
 * GetItem fetches one entry by id, and GetItems fetches a filtered list built from an optional
 * Query. Both calls run the service request inside DefaultPolicy.ExecuteAsync, so whatever that
 * policy applies wraps the whole request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using fenreVio.Logger;
using fenreVio.Api.Gateway.DataObjects;

using Akavache;
using System.Reactive.Linq;

namespace fenreVio.Api.DataObjects
{
    public class StoreItem : WebDataObject
    {
        public string Id { get; set; }

        public double Price { get; set; }
        public double Shipping { get; set; }

        public string Name { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }

        public bool Physical { get; set; }

        public string SapProductId { get; set; }
        public string AccountType { get; set; }
        public string AccountPaymentType { get; set; }

        public bool TrialMembership { get; set; }

        public class PriceItem
        {
            public double Price { get; set; }
            public double ShippingPrice { get; set; }
        }

        /// <summary>
        /// Per-key price and shipping pairs, beside the single top-level Price and Shipping values.
        /// </summary>
        public Dictionary<string, PriceItem> Prices { get; set; }

        public static async Task<StoreItem> GetItem(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetStoreItem(id);

            });
        }
        /// <summary>
        /// Optional filter for GetItems; any property left null is passed to the service as null.
        /// </summary>
        public class Query
        {
            public string Category { get; set; }
            public string AccountType { get; set; }
            public string MainAccountMembership { get; set; }
            public string[] Ids { get; set; }
        }

        public static async Task<List<StoreItem>> GetItems(IFenrevioApiService api, Query query = null)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                // Ids go to the service as one comma-joined string, so ["a","b"] becomes "a,b"; a
                // null query, null Ids or an empty array all yield null.
                var ids = query?.Ids?.Length > 0 
                        ? string.Join(",", query.Ids) 
                        : null;

                // With no query, all four filter arguments are null.
                return await api.Service.GetStoreItems(query?.Category, query?.AccountType, query?.MainAccountMembership, ids);

            });
        }
    }
}
