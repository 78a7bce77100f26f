/*
 * Holds the state of a membership purchase in progress: chosen plan and store item, prices, card
 * details, billing and shipping addresses, and promo and activation codes. Derived classes supply
 * the list of store items, and Reset returns every field to its default.
 */
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using System.Collections.Generic;
using Shire.Core.Services;

namespace Shire.Core.Util
{
	public abstract class MembershipSettingsBase : IMembershipSettings
	{
		public string ChosenMembershipPlan { get; set; }

		public virtual StoreItem ChosenStoreItem { get; set; }

		public double Price { get; set; }

		public int Months { get; set; }

		public double PricePerMonth { get; set; }

		public double YearlyPlanPrice { get; set; }

		public double MonthlyPlanPrice { get; set; }

		public string NameOnCard { get; set; }

		public string CardNumber { get; set; }

		public int ExpireMonth { get; set; }

		public string ExpireYear { get; set; }

		public string CardCode { get; set; }

		public CreditCard.CardIssuer CardType { get; set; }

		public string PromoCode { get; set; }

		public string BillingAddress { get; set; }

		public string BillingPostal { get; set; }

		public string BillingCity { get; set; }

		public string BillingCountry { get; set; }

		public string BillingState { get; set; }

		public string ShippingAddress { get; set; }

		public string ShippingPostal { get; set; }

		public string ShippingCity { get; set; }

		public string ShippingCountry { get; set; }

		public string ShippingState { get; set; }

		public string ActivationCode { get; set; }

        public abstract Task<List<StoreItem>> GetStoreItems();

		/// <summary>
		/// Any property added to this class must also be cleared here, or its value carries over
		/// into the next purchase.
		/// </summary>
		public virtual void Reset()
		{
			ChosenMembershipPlan = null;
			// ChosenStoreItem is virtual, so this assignment goes through any override.
			ChosenStoreItem = null;
			Price = 0.0;
			Months = 0;
			PricePerMonth = 0.0;
			YearlyPlanPrice = 0.0;
			MonthlyPlanPrice = 0;
			NameOnCard = null;
			CardNumber = null;
			ExpireMonth = 0;
			ExpireYear = null;
			CardCode = null;
			// The enum cannot be null, so CardType is set to AmericanExpress; after Reset it reads
			// as that issuer rather than as no selection.
			CardType = CreditCard.CardIssuer.AmericanExpress;
			PromoCode = null;
			BillingAddress = null;
			BillingPostal = null;
			BillingCity = null;
			BillingCountry = null;
			BillingState = null;
			ShippingAddress = null;
			ShippingPostal = null;
			ShippingCity = null;
			ShippingCountry = null;
			ShippingState = null;
			ActivationCode = null;
		}
	}
}
