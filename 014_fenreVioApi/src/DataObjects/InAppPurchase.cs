using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Refit;

namespace fenreVio.Api.DataObjects
{
    public class InAppPurchaseAndroid : WebDataObject
    {
        public string PackageName { get; set; }
        public string ProductId { get; set; }

        //A json generated token unique for every purchase - this token is used to check on GooglePlay for a receipt of purchase to validate
        public string PurchaseToken { get; set; }

        //Payment type on Android is a String, cannot determine at runtime what types are possible from Android docs
        public string PaymentType { get; set; }

        //An integer that either represents the offeringsKitID (if itemGroup is kit) or the purchased itemID of the single non-kit item purchased
        public string KitOrItemId { get; set; }

        /// <summary>
        /// Purchases the membership if the token is valid.
        /// </summary>
        public async Task<bool> PurchaseMembershipAndroid(IFenrevioApiService api)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () => await api.Service.PurchaseAndroidMembership(this));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the membership call, failures here propagate to the caller; the server's string
        /// response is returned.
        /// </summary>
        public async Task<string> PurchaseAndroid(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.MakePurchaseAndroid(this));
        }
    }

    public class InAppPurchaseIos : WebDataObject
    {
        public string ReceiptData { get; set; }
        public string PaymentType { get; set; }
        public string KitOrItemId { get; set; }

        /// <summary>
        /// Purchases the membership if the token is valid.
        /// </summary>
        public async Task<bool> PurchaseMembershipIos(IFenrevioApiService api)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () => await api.Service.PurchaseIosMembership(this));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Failures propagate to the caller; the server's string response is returned unchanged.
        /// </summary>
        public async Task<string> PurchaseIos(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.MakePurchaseIos(this));
        }
    }

}
