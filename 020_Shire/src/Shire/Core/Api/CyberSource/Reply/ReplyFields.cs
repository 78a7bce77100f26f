/*
 * Field names read from a CyberSource reply: top-level keys such as the decision and request
 * token, the names of nested reply elements, and the keys listed with them. They are plain string
 * constants looked up by name, so each must match the reply text exactly.
 */
namespace Shire.Core.Api.CyberSource.Reply
{
    public static class ReplyFields
    {
        public const string ReplyMessage = "replyMessage";
        public const string Decision = "decision";
        public const string MerchantReferenceCode = "merchantReferenceCode";
        public const string RequestToken = "requestToken";

        public const string PaySubscriptionReply = "paySubscriptionCreateReply";

        //PaySubscriptionReply elements
        public const string SubscriptionId = "subscriptionID";

        //PaymentResult
        public const string PurchaseTotals = "purchaseTotals";
        public const string Currency = "currency";
        public const string ReasonCode = "reasonCode";
        public const string RequestId = "requestID";

        /// <summary>
        /// Name of the card-authorization reply element; the constants that follow are field keys
        /// listed with it.
        /// </summary>
        public const string CCAuthReply = "ccAuthReply";
        public const string Amount = "amount";
        public const string AuthorizationCode = "authorizationCode";
        public const string AvsCode = "avsCode";
        public const string AvsCodeRaw = "avsCodeRaw";
        public const string AuthorizedDateTime = "authorizedDateTime";
        public const string ProcessorResponse = "processorResponse";
        public const string ReconciliationId = "reconciliationID";
        public const string AuthRecord = "authRecord";
    }
}
