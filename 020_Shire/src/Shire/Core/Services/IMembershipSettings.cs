/*
 * Holds a membership purchase in read-write properties: the chosen plan and store item, pricing,
 * card details, promo and activation codes, and billing and shipping addresses. GetStoreItems
 * loads the available store items asynchronously. Reset is the only call here that acts on the
 * whole set.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

using fenreVio.Api.DataObjects;
using Shire.Core.Util.CreditCard;

namespace Shire.Core.Services
{
    public interface IMembershipSettings
    {
        string ChosenMembershipPlan { get; set; }
        StoreItem ChosenStoreItem { get; set; }
        /// <summary>
        /// Price, months, per-month price and the two plan prices are independent settable values,
        /// and nothing here links them, so a caller must keep them consistent.
        /// </summary>
        double Price { get; set; }
        int Months { get; set; }
        double PricePerMonth { get; set; }
        double YearlyPlanPrice { get; set; }
        double MonthlyPlanPrice { get; set; }
        string NameOnCard { get; set; }
        string CardNumber { get; set; }
        /// <summary>
        /// The expiry month is an int but the expiry year is a string, so the two are parsed and
        /// compared differently.
        /// </summary>
        int ExpireMonth { get; set; }
        string ExpireYear { get; set; }
        string CardCode { get; set; }
        /// <summary>
        /// Uses CardIssuer, in which Mastercard and MasterCard are the same value.
        /// </summary>
        CardIssuer CardType { get; set; }
        string PromoCode { get; set; }
        string BillingAddress { get; set; }
        string BillingPostal { get; set; }
        string BillingCity { get; set; }
        string BillingCountry { get; set; }
        string BillingState { get; set; }
        string ShippingAddress { get; set; }
        string ShippingPostal { get; set; }
        string ShippingCity { get; set; }
        string ShippingCountry { get; set; }
        string ShippingState { get; set; }
        string ActivationCode { get; set; }
        Task<List<StoreItem>> GetStoreItems();
        void Reset();
    }
}
