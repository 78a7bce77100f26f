/*
 * Runs in-app subscription purchases through the cross-platform billing plugin and keeps a
 * per-user record of orders that could not be synced to the fenreVio API. MakePayment reads the
 * payment dictionary, calls MakePurchase (which keeps the store's purchase in currentPurchase),
 * records analytics and hands off to ProcessPurchase. Platform subclasses supply VerifyPurchase,
 * SyncPurchase and GetSubscriptionStatus. A failed sync is saved in the secure blob cache under
 * the user id by PurchaseSyncFailed, and is later read by FailedPurchaseForUser and sent again by
 * SyncFailedPurchase. Sync outcomes go out through the OnPurchaseSynced and OnPurchaseSyncError
 * observables, and PreFetchPricingInfo fills PricingInfo with localized prices between its own
 * connect and disconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api;
using Plugin.InAppBilling;


namespace Wolf.Core.Services.InAppPurchase
{
	public abstract class InAppPurchaseService : IInAppPurchaseService, IInAppBillingVerifyPurchase
	{
	    protected const String Tag = "InAppPurchase";

	    protected IFenrevioApiService apiService;
	    protected Analytics.IWolfAnalytics wolfAnalytics;

		protected InAppPurchaseService(fenreVio.Api.Util.IBlobCacheService cacheService, IFenrevioApiService apiService, Analytics.IWolfAnalytics wolfAnalytics)
		{
		    // Only the secure store of the cache service is used, so every failed order is kept
		    // there.
		    Cache = cacheService.Secure;
		    this.apiService = apiService;
		    this.wolfAnalytics = wolfAnalytics;

		    // Starts empty and gains entries only when PreFetchPricingInfo gets products back from
		    // the store.
		    PricingInfo = new Dictionary<string, string>();
		}

        /// <summary>
        /// The user id alone is the key, so each user has one slot and a second order for the same
        /// user replaces the first.
        /// </summary>
        public async Task RegisterFailedPurchase(InAppPurchaseOrder purchase, string userId)
        {
            var r = await Cache.InsertObject(userId, purchase);
        }

        /// <summary>
        /// Returns the stored failed order, or null when none is stored or when the API says the
        /// user is already a subscriber, in which case the stored order is also deleted. An
        /// ApiException from the status check keeps the order so it can still be claimed.
        /// </summary>
        public async Task<InAppPurchaseOrder> FailedPurchaseForUser(string userId)
        {
            try
            {
                var failedPurchase = await Cache.GetObject<InAppPurchaseOrder>(userId);

                if (failedPurchase != null)
                {
                    // There is already a pending failed purchase - before requesting a second order, check the user's subscription status.
                    try
                    {
                        bool isSubscriber = await fenreVio.Api.DataObjects.RenewalStatus.CheckStatus(apiService);

                        if (isSubscriber)
                        {
                            // There was an existing failed purchase, and when the user checked their subscription status it turns out they are a subscriber - clear out
                            // the failed order.
                            await ClearFailedPurchase(userId);
                            return null;
                        }
                    }
                    catch (Refit.ApiException)
                    {
                        // Unable to determine the user's subscription status - fall through and send this order to claim for the user.
                    }

                    return failedPurchase;
                }
            }
            catch (KeyNotFoundException) // GetObjectAsync will throw if key doesn't exist
            {
            }

            // No outstanding failed purchases found.
            return null;
        }

        public async Task ClearFailedPurchase(string userId)
        {
            // Removes the entry that RegisterFailedPurchase wrote for this user id.
            await Cache.InvalidateObject<InAppPurchaseOrder>(userId);
        }

        /// <summary>
        /// Returns whether the plugin connected. On a device without billing support it throws
        /// BillingNotSupportedException instead of returning false.
        /// </summary>
        public async Task<bool> OpenConnection()
        {
            if (!CrossInAppBilling.IsSupported)
            {
                throw new BillingNotSupportedException();
            }
            
            return await CrossInAppBilling.Current.ConnectAsync();
        }

        /// <summary>
        /// Products that PreFetchPricingInfo asks the store about. Only products returned for these
        /// SKUs get a price entry in PricingInfo.
        /// </summary>
        private string[] SubscriptionSkus = { "ifmmse", "ifmysekit102" };

	    // Publically accessible data about the user's locale-specific pricing information.
	    public IDictionary<string, string> PricingInfo { get; }

        /// <summary>
        /// Buys the SKU as a subscription and passes this instance as the verifier, so the plugin
        /// can call VerifyPurchase. The returned purchase is kept in currentPurchase, and a
        /// non-null result counts as success. Plugin exceptions reach the caller.
        /// </summary>
        public virtual async Task<bool> MakePurchase(string sku)
        {
            currentPurchase = await CrossInAppBilling.Current.PurchaseAsync(sku, ItemType.Subscription, "arbitraryPayload", this);

            return currentPurchase != null;

            // make sure not to close connection
        }

        /// <summary>
        /// The purchase the payment page asks for (its membershipSku, paymentType and kitOrItemId): the store's
        /// sheet, then the purchase is processed. A failure goes to onError (the user's message, the log's, and
        /// whether to log it as an error), the store's own exception to onException.
        /// </summary>
        public virtual async Task MakePayment(IDictionary<string, string> payment, Action<string, string, bool> onError,
                                              Func<InAppBillingPurchaseException, Task> onException)
        {
            // The || chain stops at the first missing key. A null dictionary or any absent key
            // therefore gives one parsing error, and no purchase is attempted. membershipSku is
            // the SKU to buy; paymentType and kitOrItemId go on to ProcessPurchase.
            string sku = null, paymentType = null, itemId = null;
            if (payment == null || !payment.TryGetValue("membershipSku", out sku) || !payment.TryGetValue("paymentType", out paymentType)
                || !payment.TryGetValue("kitOrItemId", out itemId))
            {
                onError(Resources.AppStrings.onboarding_payment_parsing_payment_error, "Error parsing payment info", true);
                return;
            }

            // The catches run in order from narrowest to broadest, so the plugin's own exception
            // reaches onException before the InAppPurchaseException or Exception handlers can take
            // it.
            try
            {
                if (!await MakePurchase(sku))
                {
                    onError(Resources.AppStrings.onboarding_payment_incomplete, "IAP> Purchase returned a null value.", true);
                    return;
                }
            }
            catch (InAppBillingPurchaseException e)
            {
                await onException(e);
                return;
            }
            catch (InAppPurchaseException e)
            {
                // UserError is the text for the user and Message is the text for the log, matching
                // the first two arguments of onError.
                onError(e.UserError, e.Message, true);
                return;
            }
            catch (Exception e)
            {
                onError(Resources.AppStrings.onboarding_payment_incomplete, $"Error purchasing subscription: {e}", true);
                return;
            }

            // Analytics is optional: when wolfAnalytics is null, the ?? swaps the null task for a
            // completed one, so awaiting it cannot throw. Analytics runs only after a non-null
            // purchase and before ProcessPurchase.
            await (wolfAnalytics?.SuccessfulInAppPurchase(payment) ?? Task.CompletedTask);
            // ProcessPurchase sits outside the try above, so its exceptions reach the caller of
            // MakePayment rather than onError.
            await ProcessPurchase(paymentType, itemId);
        }

        /// <summary>
        /// The base behaviour only disconnects from the store and leaves currentPurchase set.
        /// Overrides get the payment type and item id that MakePayment read.
        /// </summary>
        public virtual async Task ProcessPurchase(string paymentType, string itemId)
        {
            await CrossInAppBilling.Current.DisconnectAsync();
        }

        /// <summary>
        /// Invalid orders (see IsValid) are dropped without calling the API. If SyncPurchase
        /// throws, the clear after it is skipped and the order stays cached for a later try.
        /// </summary>
        public virtual async Task SyncFailedPurchase(InAppPurchaseOrder order, string userId)
        {
            if (!order.IsValid)
            {
                fenreVio.Logger.Log.Trace(Tag, "Clearing out invalid failed purchase");
                await ClearFailedPurchase(userId);
                return;
            }

            await SyncPurchase(order);

            // Purchase synced successfully - clear the pending failed purchase
            await ClearFailedPurchase(userId);
        }

        public abstract Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);

        abstract protected Task SyncPurchase(InAppPurchaseOrder order);

        /// <summary>
        /// The data the store signed for a purchase, as the platform's store gives it (none here).
        /// </summary>
        protected virtual string GetSignedDataFromPurchase(InAppBillingPurchase purchase) => null;

        /// <summary>
        /// Forgets currentPurchase first, then disconnects from the store.
        /// </summary>
        public virtual async Task CloseConnection()
        {
            currentPurchase = null;
            await CrossInAppBilling.Current.DisconnectAsync();
        }

	    /// <summary>
	    /// The last purchase returned by MakePurchase. It is null after CloseConnection or when the
	    /// store returned nothing.
	    /// </summary>
	    protected InAppBillingPurchase currentPurchase;
		/// <summary>
		/// These subjects back OnPurchaseSynced and OnPurchaseSyncError, and the two helpers below
		/// push into them.
		/// </summary>
		protected readonly Subject<bool> _onPurchaseSyncStatusChanged = new Subject<bool>();
        protected readonly Subject<InAppPurchaseException> _onPurchaseSyncError = new Subject<InAppPurchaseException>();

        /// <summary>
        /// The success path for the signed-in user: the stored failed order is deleted first, then
        /// subscribers receive true.
        /// </summary>
        protected async Task PurchaseSyncCompleted()
        {
            await ClearFailedPurchase(apiService.CurrentlyAuthenticatedUserId);

            _onPurchaseSyncStatusChanged.OnNext(true);
        }

        /// <summary>
        /// Clearing before registering leaves only this order in the user's slot. Subscribers get
        /// an exception carrying the finalize-error text for the user and the original exception in
        /// its log message; nothing is thrown to the caller.
        /// </summary>
        protected async Task PurchaseSyncFailed(InAppPurchaseOrder purchaseOrder, Exception e)
        {
            string userId = apiService.CurrentlyAuthenticatedUserId;

            await ClearFailedPurchase(userId);
            await RegisterFailedPurchase(purchaseOrder, userId);

            _onPurchaseSyncError.OnNext(new InAppPurchaseException(Resources.AppStrings.onboarding_payment_finalize_error,
                $"ERROR making fenrevio API call after successful IAP: {e}"));
		}

        abstract public Task<SubscriptionStatus> GetSubscriptionStatus();

        /// <summary>
        /// Store failures are logged, never rethrown, and PricingInfo keeps whatever it held
        /// before. The two flags steer the finally block: the connection is closed only if it was
        /// opened, and a fetch that fails on an open connection waits one second before closing.
        /// </summary>
        public async Task PreFetchPricingInfo()
		{
            bool connected = false;
            bool success = false;

		    try
		    {
                // When billing is unsupported, OpenConnection throws. The general catch takes it
                // with connected still false, so the finally block does nothing.
                connected = await OpenConnection();

		        if (!connected)
		        {
                    fenreVio.Logger.Log.Trace(Tag, "ERROR pulling currency code from app store: Connection.");
		            return;
		        }

                var productInfo = await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.Subscription, SubscriptionSkus);

		        if (productInfo == null || !productInfo.Any())
		        {
                    fenreVio.Logger.Log.Trace(Tag, "ERROR pulling currency code from app store: GetProductInfoAsync didn't return any products.");
		            return;
		        }

		        // For currency code, take the first sku pulled; should be the same across all skus queried
		        PricingInfo["currencyCode"] = productInfo.First().CurrencyCode;

		        // Each key is the product id plus "Price", so a product with id X gets the key
		        // XPrice holding its localized price string. Existing keys are overwritten, and
		        // keys from earlier calls remain.
		        foreach (var product in productInfo)
		        {
		            PricingInfo[$"{product.ProductId}Price"] = product.LocalizedPrice;
		        }

		        var sku = productInfo.FirstOrDefault();
                fenreVio.Logger.Log.Trace(Tag, $"IAP> Pricing info successfully fetched: {sku?.CurrencyCode}, {sku?.LocalizedPrice}");

		        success = true;
		    }
		    catch (InAppBillingPurchaseException e)
		    {
                fenreVio.Logger.Log.Fatal(Tag, $"IAB error pulling currency code.", e);
                fenreVio.Logger.Log.Error(Tag, $"ERROR pulling currency code from store: IAP exception", e);
            }
            catch (Exception e)
		    {
                fenreVio.Logger.Log.Fatal(Tag, $"Unknown error pulling currency code.", e);

                // `Error` to send it to our logs
                fenreVio.Logger.Log.Error(Tag, $"ERROR pulling currency code from store: Unknown", e);
            }
            finally
            {
                if (connected)
                {
                    if (!success)
                    {
                        // Because the user might be affected by this (queried locale information is incorrect), I have added a delay here
                        // to try to work around a known app store bug that returns a wrong localized price.
                        await Task.Delay(1000);
                    }

                    // CloseConnection also clears currentPurchase, so prefetching after
                    // MakePurchase drops the stored purchase.
                    await CloseConnection();
                }
            }
		}

        public System.IObservable<bool> OnPurchaseSynced => _onPurchaseSyncStatusChanged;
        public System.IObservable<InAppPurchaseException> OnPurchaseSyncError => _onPurchaseSyncError;

        public bool IsBillingSupported => CrossInAppBilling.IsSupported;
        
        /// <summary>
        /// Set from the cache service's Secure store in the constructor; the public setter lets it
        /// be replaced.
        /// </summary>
        public Akavache.IBlobCache Cache { get; set; }
    }

    /// <summary>
    /// A plain record of a store purchase that can be kept in the cache and turned back into the
    /// API's per-platform request object. iOS orders use ReceiptData, Android orders use
    /// PackageName, ProductId and PurchaseToken, and both carry PaymentType and KitOrItemId.
    /// </summary>
    public class InAppPurchaseOrder
    {
        public enum PurchaseSource
        {
            iOS,
            Android
        }

        public PurchaseSource Source { get; set; }

        public string PaymentType { get; set; }
        public string KitOrItemId { get; set; }

        public string ReceiptData { get; set; }

        public string PackageName { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }

        /// <summary>
        /// Leaves Source at iOS, the enum's first value, with every string null, so IsValid is
        /// false until the fields are set.
        /// </summary>
        public InAppPurchaseOrder()
        {

        }

        public InAppPurchaseOrder(fenreVio.Api.DataObjects.InAppPurchaseIos iosPurchase)
        {
            Source = PurchaseSource.iOS;
            
            ReceiptData = iosPurchase.ReceiptData;
            PaymentType = iosPurchase.PaymentType;
            KitOrItemId = iosPurchase.KitOrItemId;
        }

        public InAppPurchaseOrder(fenreVio.Api.DataObjects.InAppPurchaseAndroid androidPurchase)
        {
            Source = PurchaseSource.Android;

            PackageName = androidPurchase.PackageName;
            ProductId = androidPurchase.ProductId;
            PurchaseToken = androidPurchase.PurchaseToken;
            PaymentType = androidPurchase.PaymentType;
            KitOrItemId = androidPurchase.KitOrItemId;
        }

        public fenreVio.Api.DataObjects.WebDataObject GetPurchase()
        {
            // Any Source other than iOS builds the Android object, so only iOS needs its own case.
            switch (Source)
            {
                case PurchaseSource.iOS:
                    return new fenreVio.Api.DataObjects.InAppPurchaseIos
                    {
                        ReceiptData = ReceiptData,
                        PaymentType = PaymentType,
                        KitOrItemId = KitOrItemId
                    };

                default:
                    return new fenreVio.Api.DataObjects.InAppPurchaseAndroid
                    {
                        PackageName = PackageName,
                        ProductId = ProductId,
                        PurchaseToken = PurchaseToken,
                        PaymentType = PaymentType,
                        KitOrItemId = KitOrItemId
                    };
            }
        }

        /// <summary>
        /// Each check needs the matching Source, and whitespace-only strings count as missing. For
        /// example, Source iOS with PaymentType and KitOrItemId set but a blank ReceiptData is
        /// invalid, even if the Android fields are filled.
        /// </summary>
        public bool IsValid => IsValidiOS || IsValidAndroid;

        public bool IsValidAndroid => Source == PurchaseSource.Android
                                      && IsValidOrderData
                                      && !string.IsNullOrWhiteSpace(PackageName)
                                      && !string.IsNullOrWhiteSpace(ProductId)
                                      && !string.IsNullOrWhiteSpace(PurchaseToken);


        public bool IsValidiOS => Source == PurchaseSource.iOS
                                  && IsValidOrderData
                                  && !string.IsNullOrWhiteSpace(ReceiptData);

        private bool IsValidOrderData => !string.IsNullOrWhiteSpace(PaymentType)
                                         && !string.IsNullOrWhiteSpace(KitOrItemId);
    }
}
