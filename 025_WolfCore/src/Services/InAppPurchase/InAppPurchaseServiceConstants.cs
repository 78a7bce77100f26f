/*
 * Holds string keys for a membership SKU, a payment type and a kit or item id.
 */
namespace Wolf.Core.Services.InAppPurchase
{
    public static class InAppPurchaseServiceConstants
    {
        public const string MembershipSkuKey = "membershipSku";
        public const string PaymentTypeKey = "paymentType";
        public const string KitOrItemIdKey = "kitOrItemId";
    }
}
