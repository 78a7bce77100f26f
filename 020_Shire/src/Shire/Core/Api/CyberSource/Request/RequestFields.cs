/*
 * Field names written into CyberSource requests. The bill-to, card, merchant, subscription and
 * purchase-totals names are bare element names, while the ship-to names and the service-run flag
 * carry a prefix joined by an underscore. Both forms are used as they stand, so the text must
 * match the request format exactly.
 */
namespace Shire.Core.Api.CyberSource.Request
{
    public static class RequestFields
    {
        // "elements of" requests
        public const string BillToCity = "city";
        public const string BillToCountry = "country";
        public const string BillToFirstName = "firstName";
        public const string BillToLastName = "lastName";
        public const string BillToPostalCode = "postalCode";
        public const string BillToState = "state";
        public const string BillToStreetOne = "street1";

        public const string BillToEmailAddress = "email";
        public const string BillToCustomerId = "customerID";
        public const string BillToHostName = "hostname";
        public const string BillToHttpBrowserCookiesAccepted = "httpBrowserCookiesAccepted";
        public const string BillToHttpBrowserEmail = "httpBrowserEmail";
        public const string BillToHttpBorwserType = "httpBrowserType";
        public const string BillToIpAddress = "ipAddress";
        public const string BillToPhoneNumber = "phoneNumber";
        public const string BillToStreetTwo = "street2";
        public const string BillToUserId = "userID";

        public const string CardExpirationMonth = "expirationMonth";
        public const string CardExpirationYear = "expirationYear";
        public const string CardAccountNumber = "accountNumber";
        public const string CardCardType = "cardType";
        public const string CardCvNumber = "cvNumber";

        public const string MerchantId = "merchantID";
        public const string MerchantReferenceCode = "merchantReferenceCode";

        /// <summary>
        /// Unlike the bill-to names above, these carry their group as a prefix, so the same field
        /// word, such as city or country, gives a different key here than there.
        /// </summary>
        public const string ShipToCity = "shipTo_city";
        public const string ShipToCountry = "shipTo_country";
        public const string ShipToPhoneNumber = "shipTo_phoneNumber";
        public const string ShipToPostalCode = "shipTo_postalCode";
        public const string ShipToShippingMethod = "shipTo_shippingMethod";
        public const string ShipToState = "shipTo_state";
        public const string ShipToStreetOne = "shipTo_street1";
        public const string ShipToStreetTwo = "shipTo_street2";

        /// <summary>
        /// Same text as the Currency key in ReplyFields; the two classes are kept apart by
        /// namespace, not by value.
        /// </summary>
        public const string PurchaseTotalsCurrency = "currency";

        public const string RecurringSubscriptionInfoFrequency = "frequency";
        public const string RecurringSubscriptionInfoAmount = "amount";

        public const string SubscriptionTitle = "title";
        public const string SubscriptionPaymentMethod = "paymentMethod";

        /// <summary>
        /// A flag name rather than a data field: the request key that names the subscription-create
        /// service to run.
        /// </summary>
        public const string PaySubscriptionCreateServiceRun = "paySubscriptionCreateService_run";
    }
}
