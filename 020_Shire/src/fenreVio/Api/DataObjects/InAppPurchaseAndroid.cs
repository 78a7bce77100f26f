/*
 * Carries an Android purchase (package, product, token, payment type, kit or item id) and sends
 * this same object to the service, each call run through DefaultPolicy.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api;

namespace fenreVio.Api.DataObjects
{
    public class InAppPurchaseAndroid : WebDataObject
    {
        public string PackageName { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public string PaymentType { get; set; }
        public string KitOrItemId { get; set; }

        /// <summary>
        /// Any exception thrown out of DefaultPolicy becomes false, and the service result itself
        /// is discarded.
        /// </summary>
        public async Task<bool> PurchaseMembershipAndroid(IFenrevioApiService api)
        {
            try {
                await DefaultPolicy.ExecuteAsync(async () => {
                    var result = await api.Service.PurchaseAndroidMembership(this);
                    return result;
                });
            } catch (Exception) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the membership call, exceptions propagate to the caller, and the service's string
        /// is returned as is.
        /// </summary>
        public async Task<string> PurchaseAndroid(IFenrevioApiService api)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () => {
                var res = await api.Service.MakePurchaseAndroid(this);
                return res;
            });

            return result;
        }
    }
}
