/*
 * Declares the in-app purchase contract: opening and closing a billing connection, prefetching
 * pricing into a string dictionary, purchases by SKU, payments with error callbacks, and storing,
 * reading, syncing and clearing one failed purchase per user id. Sync results arrive on two
 * observables, one of booleans and one of exceptions.
 */
namespace Wolf.Core.Services.InAppPurchase
{
    using Akavache;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IInAppPurchaseService
    {
        IObservable<bool> OnPurchaseSynced { get; }

        IObservable<InAppPurchaseException> OnPurchaseSyncError { get; }

        bool IsBillingSupported { get; }

        IDictionary<string, string> PricingInfo { get; }

        IBlobCache Cache { get; set; }

        Task<bool> OpenConnection();

        Task CloseConnection();

        Task<bool> MakePurchase(string sku);

        Task MakePayment(IDictionary<string, string> payment, Action<string, string, bool> onError,
                         Func<Plugin.InAppBilling.InAppBillingPurchaseException, Task> onException);

        Task PreFetchPricingInfo();

        Task RegisterFailedPurchase(InAppPurchaseOrder purchase, string userId);

        Task<InAppPurchaseOrder> FailedPurchaseForUser(string userId);

        Task ClearFailedPurchase(string userId);

        Task<SubscriptionStatus> GetSubscriptionStatus();

        Task ProcessPurchase(string paymentType, string itemId);

        Task SyncFailedPurchase(InAppPurchaseOrder order, string userId);
    }

    /// <summary>
    /// Result of GetSubscriptionStatus; None is zero, the default value.
    /// </summary>
    public enum SubscriptionStatus
    {
        None,
        Active,
        Expired
    }
}
