// Stands in for Plugin.InAppBilling (CrossInAppBilling and its types), written from its callers. There is
// no app store on this machine: the store answers unpaid. Nothing is owned, no product is listed, and a
// purchase ends as when the user closes the store's sheet without paying (PurchaseError.UserCancelled).
// Only a test's own call (internal SetPurchase) puts a purchase into the store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        static readonly Lazy<IInAppBilling> implementation = new Lazy<IInAppBilling>(() => new InAppBillingImplementation());

        /// <summary>The platform has an implementation (Android's billing client).</summary>
        public static bool IsSupported => true;

        public static IInAppBilling Current => implementation.Value;
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null);
    }

    /// <summary>Checks a purchase's signed data before the purchase is handed back.</summary>
    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }

    public enum ItemType
    {
        InAppPurchase,
        Subscription,
    }

    public enum PurchaseState
    {
        Purchased,
        Purchasing,
        Failed,
        Deferred,
        PaymentPending,
    }

    public enum PurchaseError
    {
        GeneralError,
        UserCancelled,
        BillingUnavailable,
        AppStoreUnavailable,
        PaymentNotAllowed,
        ServiceDisconnected,
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public PurchaseState State { get; set; }
        public string PurchaseToken { get; set; }
        public string Payload { get; set; }
        public string Signature { get; set; }
        /// <summary>The purchase as the store signed it (JSON).</summary>
        public string OriginalJson { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error)
            : this(error, $"In-app billing failed: {error}")
        {
        }

        public InAppBillingPurchaseException(PurchaseError error, string message)
            : base(message)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        readonly object sync = new object();
        readonly List<InAppBillingPurchase> owned = new List<InAppBillingPurchase>();
        readonly Dictionary<string, InAppBillingPurchase> offered = new Dictionary<string, InAppBillingPurchase>();
        bool connected;

        /// <summary>For a test only: the store will sell this purchase (its ProductId) on the next attempt.</summary>
        internal void SetPurchase(InAppBillingPurchase purchase)
        {
            lock (sync)
                offered[purchase.ProductId] = purchase;
        }

        public Task<bool> ConnectAsync()
        {
            connected = true;
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            connected = false;
            return Task.CompletedTask;
        }

        /// <summary>The store lists no product.</summary>
        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            EnsureConnected();
            return Task.FromResult(Enumerable.Empty<InAppBillingProduct>());
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            EnsureConnected();
            lock (sync)
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(owned.ToList());
        }

        public async Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            EnsureConnected();
            InAppBillingPurchase purchase;
            lock (sync)
            {
                if (!offered.TryGetValue(productId ?? string.Empty, out purchase))
                    throw new InAppBillingPurchaseException(PurchaseError.UserCancelled);
                offered.Remove(productId);
            }
            purchase.Payload = payload;
            if (verifyPurchase != null && !await verifyPurchase.VerifyPurchase(purchase.OriginalJson, purchase.Signature, purchase.ProductId, purchase.Id).ConfigureAwait(false))
                return null;
            lock (sync)
                owned.Add(purchase);
            return purchase;
        }

        void EnsureConnected()
        {
            if (!connected)
                throw new InAppBillingPurchaseException(PurchaseError.ServiceDisconnected);
        }
    }
}
