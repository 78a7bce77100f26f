/*
 * Supplies the two embedded membership plans and derives the displayed price details from the
 * chosen plan. GetStoreItems fetches the embedded SKUs once, fills a missing yearly or monthly
 * entry by fetching its fallback id, caches the pair, and refreshes the plan prices from it on
 * every call.
 */
using Shire.Core.Services;
using System;
using System.Collections.Generic;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Wolf.Core.Resources;
using fenreVio.Collections;
using System.Threading.Tasks;
using Shire.Core.Util;

namespace Wolf.Core.Services
{
    public class WolfMembershipSettings : MembershipSettingsBase
    {
        /// <summary>
        /// Fallback ids fetched when the embedded list has no entry at the yearly or monthly
        /// position.
        /// </summary>
        public const string OneYearId = "59e624ef94c348003eb60cc1";
        public const string OneMonthId = "59e53fd46fc2360044e2f982";

        private readonly IFenrevioApiService fenrevioApi;
        private List<StoreItem> embeddedSkus;

        public WolfMembershipSettings(IFenrevioApiService fenrevioApi)
        {
            this.fenrevioApi = fenrevioApi;
        }


        public override async Task<List<StoreItem>> GetStoreItems()
        {
            if (embeddedSkus.CountSafe() == 0)
            {
                var items = await fenrevioApi.Service.GetEmbeddedSkus();
                // Position 0 is taken as the yearly plan and position 1 as the monthly plan.
                var yearlyItem = await ValidateStoreItem(items.GetSafe(0), OneYearId);
                var monthlyItem = await ValidateStoreItem(items.GetSafe(1), OneMonthId);
                embeddedSkus = new List<StoreItem>
                               {
                                   yearlyItem,
                                   monthlyItem
                               }; 
            }

            YearlyPlanPrice = embeddedSkus[0].Price;
            MonthlyPlanPrice = embeddedSkus[1].Price;

            return embeddedSkus;
        }

        private async Task<StoreItem> ValidateStoreItem(StoreItem item, string fallbackStoreId)
        {
            return item ?? await fenrevioApi.Service.GetStoreItem(fallbackStoreId);
        }

        public override StoreItem ChosenStoreItem
        {
            get
            {
                return base.ChosenStoreItem;
            }
            set
            {
                base.ChosenStoreItem = value;
                if (value == null)
                {
                    return;
                }
                // Only the exact text "Yearly" counts as yearly; any other value is treated as
                // monthly.
                var isYearly = value.AccountPaymentType == "Yearly";

                Months = isYearly ? 12 : 1;
                Price = value.Price;
                // For example, a yearly price of 120 gives 12 months and 10 per month; the
                // division result is rounded up.
                PricePerMonth = (int)Math.Ceiling(Price / Months);
                ChosenMembershipPlan = isYearly ? AppStrings.payment_chose_yearly : AppStrings.payment_chose_monthly;
            }
        }

    }
}
