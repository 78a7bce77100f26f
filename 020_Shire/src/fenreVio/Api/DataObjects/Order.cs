/*
 * Represents a placed order with priced line items and totals, and wraps the order service calls.
 * Reads go through DefaultPolicy. An order is made by sending a Cart of unpriced items and an
 * optional promo code to Create, and the Id of the returned Order is what Charge uses afterward.
 */
using fenreVio.Api.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class Order : WebDataObject
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string OrderNumber { get; set; }

        public class Item
        {
            public string Id { get; set; }
            public int Quantity { get; set; }
        }

        /// <summary>
        /// PricedItem extends Item with the price and tax of a line, so an order's Items carry
        /// amounts that a Cart's Items do not.
        /// </summary>
        public class PricedItem : Item
        {
            public double Price { get; set; }
            public double Tax { get; set; }
        }

        public List<PricedItem> Items { get; set; }

        public double OrderDate { get; set; }
        public bool OrderCharged { get; set; }
        public double OrderChargedDate { get; set; }

        public int ShipTotal { get; set; }
        public double TaxTotal { get; set; }
        public double ItemTotal { get; set; }
        public double Total { get; set; }

        public bool Prorated { get; set; }
        public bool ApprovalOrder { get; set; }
		
        
        public static async Task<Order> GetOrder(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetOrder(id);
            });
        }

        public static async Task<List<Order>> GetOrders(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetOrders();
            });
        }

        public class Cart 
        {
            public List<Item> Items { get; set; }
            public string PromoCode { get; set; }
        }

        /// <summary>
        /// Create and Charge call the service directly, outside DefaultPolicy, so any exception
        /// reaches the caller unchanged.
        /// </summary>
        public static async Task<Order> Create(IFenrevioApiService api, Order.Cart cart)
        {
            return await api.Service.CreateOrder(cart);
        }

        /// <summary>
        /// Charges by this instance's Id, so it needs an Order that already came back from the
        /// service, e.g. from Create.
        /// </summary>
        public async Task<Order> Charge(IFenrevioApiService api)
        {
            return await api.Service.ChargeOrder(this.Id);
        }
    }
}
