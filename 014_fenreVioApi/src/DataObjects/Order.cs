/*
 * Models a customer order with its line items and totals, and wraps the order calls of
 * api.Service. The two static reads, GetOrder and GetOrders, run through DefaultPolicy. Create and
 * Charge call the service directly, outside that policy, so any exception from those calls goes
 * straight to the caller.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using Akavache;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class Order : WebDataObject
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string OrderNumber { get; set; }
        public List<Item> Items { get; set; }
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
            return  await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetOrder(id));
        }

        public static async Task<List<Order>> GetOrders(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetOrders());
        }

        /// <summary>
        /// Sends this order with promo_code, which stays null when no code is given, and returns
        /// the order object the service hands back.
        /// </summary>
        public async Task<Order> Create(IFenrevioApiService api, string promo_code = null)
        {
            return await api.Service.CreateOrder(this, promo_code);
        }

        /// <summary>
        /// Charges the order named by the id argument; this instance's own Id and other fields are
        /// not used.
        /// </summary>
        public async Task<Order> Charge(IFenrevioApiService api, string id)
        {
            return await api.Service.ChargeOrder(id);
        }

        public class Item
        {
            public string Id { get; set; }
            public int Quantity { get; set; }
            public double Price { get; set; }
            public double Tax { get; set; }
        }
    }
}
