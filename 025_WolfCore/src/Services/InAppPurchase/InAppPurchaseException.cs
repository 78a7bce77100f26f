/*
 * Exceptions for the purchase flow, each pairing a user-facing UserError with a log Message;
 * MakePayment passes these two to its error callback. Most subclasses supply fixed resource text.
 * Among these types, only BillingNotSupportedException sets IsFatalError.
 */
using System;

namespace Wolf.Core.Services.InAppPurchase
{
    public class InAppPurchaseException : Exception
    {
        public string UserError { get; set; }
        public bool IsFatalError { get; set; }

        public InAppPurchaseException(string userError, string message) : base(message)
        {
            UserError = userError;
        }
    }

    public class BillingNotSupportedException : InAppPurchaseException
    {
        public BillingNotSupportedException() :
            base(Resources.AppStrings.onboarding_payment_billing_unsupported, "IAP Purchase not supported")
        {
            IsFatalError = true;
        }
    }

    public class BillingConnectionErrorException : InAppPurchaseException
    {
        public BillingConnectionErrorException(string error) :
            base (Resources.AppStrings.onboarding_payment_billing_connection_error,
                $"Couldn't connect to InAppBilling with exception: {error}")
        {
            
        }
    }

    public class SubscriptionActiveException : InAppPurchaseException
    {
        /// <summary>
        /// The user message comes from the caller, while the log message is fixed.
        /// </summary>
        public SubscriptionActiveException(string userError) :
            base(userError, "User already has active subscription")
        {

        }
    }

    public class SubscriptionStatusException : InAppPurchaseException
    {
        /// <summary>
        /// The error text goes only into the log message; the user sees the generic
        /// payment-incomplete string.
        /// </summary>
        public SubscriptionStatusException(string error) :
            base(Resources.AppStrings.onboarding_payment_incomplete,
                $"Exception getting subscription status: {error}")
        {

        }
    }
}
