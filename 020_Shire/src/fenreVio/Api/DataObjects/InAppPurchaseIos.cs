/*
 * Carries an iOS receipt with payment type and kit or item id, and sends this same object to the
 * service through DefaultPolicy.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api;

namespace fenreVio.Api.DataObjects
{
    public class InAppPurchaseIos : WebDataObject
    {
        public string ReceiptData { get; set; }
        public string PaymentType { get; set; }
        public string KitOrItemId { get; set; }

        /// <summary>
        /// Any exception thrown out of DefaultPolicy becomes false, and the service result itself
        /// is discarded.
        /// </summary>
        public async Task<bool> PurchaseMembershipIos(IFenrevioApiService api)
        {
            try {
                await DefaultPolicy.ExecuteAsync(async () => {
                    var result = await api.Service.PurchaseIosMembership(this);
                    return result;
                });
            } catch (Exception) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exceptions propagate here, and the service's string is returned unchanged.
        /// </summary>
        public async Task<string> PurchaseIos(IFenrevioApiService api)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () => {
                var res = await api.Service.MakePurchaseIos(this);
                return res;
            });

            return result;
        }
    }
}
