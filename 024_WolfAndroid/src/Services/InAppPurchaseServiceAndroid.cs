/*
 * Adapts the shared in-app purchase service to Google Play billing. A purchase first checks for an
 * active subscription, then goes through the base class, retrying when the billing service
 * disconnects. Afterwards, ProcessPurchase and VerifyPurchase each fill in part of an Android
 * purchase record held in shared fields. Whichever call completes the record sends it to the API.
 * CloseConnection clears that state.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using fenreVio.Logger;
using Newtonsoft.Json;
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Wolf.Core;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services.InAppPurchase;
using Wolf.Core.Util;
using static Plugin.InAppBilling.CrossInAppBilling;

namespace Wolf.Android.Services
{
	public class InAppPurchaseServiceAndroid : InAppPurchaseService, IInAppPurchaseService
	{
		private InAppPurchaseAndroid androidPurchase;
		private string currentSku;

		public InAppPurchaseServiceAndroid
		(
			IBlobCacheService cacheService,
			IFenrevioApiService apiService,
			IWolfAnalytics wolfAnalytics
		) : base(cacheService, apiService, wolfAnalytics) { }

		public override async Task<bool> MakePurchase(string sku)
		{
			SubscriptionStatus currentStatus = SubscriptionStatus.None;
			
			try
			{
				currentStatus = await GetSubscriptionStatus();
			}
			catch (Exception exception)
			{
				// Any failure while reading status is rethrown as SubscriptionStatusException
				// carrying only the original message.
				throw new SubscriptionStatusException(exception.Message);
			}
			
			// An active subscription blocks a new purchase with a localized message naming the
			// Android store.
			if (currentStatus == SubscriptionStatus.Active)
			{
				throw new SubscriptionActiveException
				(
					string.Format
					(
						AppStrings.onboarding_payment_subscription_active,
						AppStrings.onboarding_store_android
					)
				);
			}
			
			// Starts a fresh purchase record and remembers the SKU, which ProcessPurchase later
			// passes as the product ID.
			androidPurchase = null;
			currentSku = sku;
			var result = await RetryWithExponentialBackoff(() => base.MakePurchase(sku), nameof(MakePurchase));
			return result;
		}

		private async Task<TRESULT> RetryWithExponentialBackoff<TRESULT>(Func<Task<TRESULT>> billingCall, string description)
		{
			Log.Trace("InAppPurchase", $"IAP> calling {description}.");
			var result = await billingCall.RetryWithExponentialBackoff
			(
				null,
				exception =>
				{
					// The predicate returns true only for PurchaseError.ServiceDisconnected, so
					// that is the only error treated as retryable; every other exception is logged
					// as an error and reported as not retryable.
					if (exception is InAppBillingPurchaseException iapException)
					{
						if (iapException.PurchaseError == PurchaseError.ServiceDisconnected)
						{
							Log.Trace("InAppPurchase", $"IAP> {description} failed with PurchaseError.ServiceDisconnected.");
							return true;
						}
						else
						{
							Log.Error("InAppPurchase", $"IAP> {description} error {iapException.PurchaseError}", exception);
							return false;
						}
					}
					else
					{
						Log.Error("InAppPurchase", $"IAP> {description} error {exception.GetType().Name}", exception);
						return false;
					}
				},
				3,
				null
			);
			Log.Trace("InAppPurchase", $"IAP> {description} completed with {result}.");
			return result;
		}

		protected override string GetSignedDataFromPurchase(InAppBillingPurchase purchase)
		{
			// The purchase's original JSON serves as the signed data; VerifyPurchase reads
			// packageName from it.
			return purchase.OriginalJson;
		}

		public override async Task ProcessPurchase(string paymentType, string itemId)
		{
			await base.ProcessPurchase(paymentType, itemId);

			// Supplies the token, SKU, payment type and item ID; the package name comes from
			// VerifyPurchase.
			await TryContinueWithAndroidPurchase(null, currentPurchase.PurchaseToken, currentSku, paymentType, itemId);
		}

		public override async Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null)
		{
			// Indexing throws KeyNotFoundException if the JSON has no packageName key. The method
			// returns true whether or not the sync ran.
			var kv = JsonConvert.DeserializeObject<IDictionary<string, string>>(signedData);

			await TryContinueWithAndroidPurchase(kv["packageName"]);

			Log.Trace("InAppPurchase", "IAP> One of two post-IAP functions completed");
			return true;
		}

		public override Task CloseConnection()
		{
			androidPurchase = null;
			currentSku = string.Empty;
			return base.CloseConnection();
		}

		public override async Task<SubscriptionStatus> GetSubscriptionStatus()
		{
			var currentStatus = SubscriptionStatus.None;
			
			try
			{
				var purchases = await RetryWithExponentialBackoff(() => Current.GetPurchasesAsync(ItemType.Subscription), "GetPurchasesAsync");

				// Example: purchases in states Failed and Restored give Expired, since neither
				// counts as active but Restored is not Failed. An empty list or only failed
				// purchases leave None, as does any exception, which is logged.
				if (purchases.Any
					(
						x => x.State == PurchaseState.Purchased
						     || x.State == PurchaseState.PaymentPending
						     || x.State == PurchaseState.Purchasing
						     || x.State == PurchaseState.Deferred)
				)
				{
					currentStatus = SubscriptionStatus.Active;
				}
				else if (purchases.Any(x => x.State != PurchaseState.Failed))
				{
					currentStatus = SubscriptionStatus.Expired;
				}
			}
			catch (Exception e)
			{
				Log.Error("InAppPurchase", $"Exception getting IAP purchase history", e);
			}
			
			return currentStatus;
		}

		protected override async Task SyncPurchase(InAppPurchaseOrder order)
		{
			// The as cast yields null when the order holds a different purchase type.
			var purchase = order.GetPurchase() as InAppPurchaseAndroid;
			await apiService.Service.PurchaseAndroidMembership(purchase);
		}

		private async Task<bool> TryContinueWithAndroidPurchase(string packageName = null, string purchaseToken = null, string productId = null, string paymentType = null, string kitOrItemId = null)
		{
			// Creates the record lazily so either post-purchase call may come first.
			if (androidPurchase == null)
			{
				androidPurchase = new InAppPurchaseAndroid();
			}

			// Only non-null arguments overwrite fields, so values from the earlier call survive
			// the later one.
			if (packageName != null) androidPurchase.PackageName = packageName;
			if (purchaseToken != null) androidPurchase.PurchaseToken = purchaseToken;
			if (productId != null) androidPurchase.ProductId = productId;
			if (paymentType != null) androidPurchase.PaymentType = paymentType;
			if (kitOrItemId != null) androidPurchase.KitOrItemId = kitOrItemId;

			// Syncs only when all five fields are set; otherwise it returns false and keeps the
			// partial record.
			if (androidPurchase.PackageName != null &&
			    androidPurchase.PurchaseToken != null &&
			    androidPurchase.ProductId != null &&
			    androidPurchase.PaymentType != null &&
			    androidPurchase.KitOrItemId != null)
			{
				try
				{
					Log.Trace("InAppPurchase", $"IAP> Syncing Android purchase");
					await apiService.Service.PurchaseAndroidMembership(androidPurchase);
					await PurchaseSyncCompleted();
					// Clearing the record after success, and likewise after failure, stops a later
					// call from resending it.
					androidPurchase = null;
					return true;
				}
				catch (Exception ex)
				{
					wolfAnalytics.SuccessfulIapFailedApi
					(
						new Dictionary<string, string>
						{
							["productId"] = androidPurchase.ProductId,
							["packageName"] = androidPurchase.PackageName,
							["kitOrItemId"] = androidPurchase.KitOrItemId
						}
					);
					Log.Error("InAppPurchase", "Error making purchase", ex);
					// The failed record is wrapped in an order before the field is cleared, so
					// PurchaseSyncFailed still receives it.
					var order = new InAppPurchaseOrder(androidPurchase);
					androidPurchase = null;
					await PurchaseSyncFailed(order, ex);
				}
			}

			return false;
		}
	}
}
