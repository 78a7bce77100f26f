/*
 * Backs a membership sign-up payment screen that collects card details, checks an optional promo
 * code and then charges the card. When the view is shown, the expiry-month and expiry-year lists
 * are filled and any saved values are restored from the shared membership settings; when it is
 * hidden, those settings are written back. DependsOn methods recompute card brand and Next-button
 * state as the bound fields change. Unlock runs a fixed chain: card transaction, billing update,
 * shipping update, order and charge. Each step records failure in a shared result and throws a
 * private exception to stop the later steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Environments;
using fenreVio.Logger;
using Newtonsoft.Json;
using Refit;
using Shire.Core.Api.CyberSource;
using static Shire.Core.Api.CyberSource.CardType;
using Shire.Core.Api.CyberSource.Reply;
using Shire.Core.Api.CyberSource.Request;
using Shire.Core.Api.CyberSource.Service;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.Util;
using Shire.Core.Util.CreditCard;
using Wolf.Core.Resources;
using Wolf.Core.ControlModels.SpinnerModels;
using Wolf.Core.Services;
using System.Xml.Linq;
using RequestBuilder = Shire.Core.Api.CyberSource.Request.RequestBuilder;

namespace Wolf.Core.ViewModels.MembershipPlan
{
    public class PaymentCardInfoViewModel : BaseSignUpViewModel
    {
        #region Constructors

        /// <summary>
        /// The promo lock is a single-slot semaphore, so only one promo verification can run at a
        /// time.
        /// </summary>
        public PaymentCardInfoViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi,
            ITransactionRunner transactionRunner, IMembershipSettings membershipSettings) : base(localSettings,
            membershipSettings)
        {
            this.fenrevioApi = fenrevioApi;
            this.transactionRunner = transactionRunner;
            this.promoLock = new SemaphoreSlim(1);
        }

        /// <summary>
        /// Sets the starting prices and renewal date. It does nothing when there are no membership
        /// settings.
        /// </summary>
        public void Init()
        {
            if (membershipSettings == null)
            {
                return;
            }

            // With an activation code the plan costs nothing now: the three-argument CostData
            // marks the charge as discounted, with zero per month and zero adjusted cost.
            if (!string.IsNullOrWhiteSpace(membershipSettings.ActivationCode))
            {
                GotActivationCode.Value = true;
                Charges.Value = new CostData((float) membershipSettings.Price, 0, 0);
            }
            else
            {
                Charges.Value = new CostData(
                    (float) membershipSettings.Price,
                    (float) membershipSettings.PricePerMonth);
            }

            // A one-month plan renews a month from now; any other month count renews a year from
            // now.
            RenewDate.Value = membershipSettings.Months == 1
                ? DateTime.Now.AddMonths(1)
                : DateTime.Now.AddYears(1);
        }

        /// <summary>
        /// Order matters here: both lists must be filled before the settings are restored, because
        /// restoring looks up the selected month and year inside them.
        /// </summary>
        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            PopulateCardMonths();
            PopulateCardYears();
            PopulateFromMembershipSettings();
            if (string.IsNullOrWhiteSpace(NameOnCard.Value))
            {
                // The user lookup runs on a worker task and is awaited, so showing the view waits
                // for it. It runs only when no name was restored from the settings.
                await Task.Run(async () => { await PopulateNameOnCard(); });
            }
        }

        /// <summary>
        /// Saves the entered card fields to the settings so the next OnViewShown can restore them.
        /// </summary>
        protected override void OnViewHidden()
        {
            base.OnViewHidden();
            PopulateMembershipSettings();
        }

        #endregion

        #region Public Properties

        public string PromoCodeText
        {
            get
            {
                return AppStrings.payment_promo_code_question;
            }
        }

        public string CardExpirationYearHintText
        {
            get
            {
                return AppStrings.payment_card_exp_year;
            }
        }

        /// <summary>
        /// The check mark shows only for a verified promo that did not already turn the plan into a
        /// free activation.
        /// </summary>
        [DependsOn(nameof(GotActivationCode), nameof(IsPromoValid))]
        public bool PromoCodeCheckMarkVisible
        {
            get { return IsPromoValid.Value && !GotActivationCode.Value; }
        }

        [DependsOn(nameof(GotActivationCode))]
        public string TitleText
        {
            get { return GotActivationCode.Value ? AppStrings.payment_save_your_info : AppStrings.payment_almost_done; }
        }

        [DependsOn(nameof(GotActivationCode))]
        public string SubtitleText
        {
            get
            {
                return GotActivationCode.Value ? AppStrings.payment_enter_card_info : AppStrings.payment_one_more_step;
            }
        }

        public string FinePrintText
        {
            get { return FillInFinePrint(); }
        }

        [DependsOn(nameof(PromoCode))]
        public bool HasPromoCode => this.PromoCode.Value?.Length > 0;

        /// <summary>
        /// Each read of a command property creates a new command instance.
        /// </summary>
        public ICommand UnlockCommand
        {
            get { return new MvxCommand(DoUnlock); }
        }

        public ICommand VerifyPromoCodeComand
        {
            get { return new MvxAsyncCommand(VerifyPromoCode); }
        }

        public ICommand Skip
        {
            get { return new MvxCommand(DoSkip); }
        }

        /// <summary>
        /// Emits a brand each time DetectCardType runs. The emitted value is Unknown when the
        /// number fails validation.
        /// </summary>
        public IObservable<CardIssuer> CardBrand
        {
            get { return cardBrand; }
        }

        #endregion

        #region Observable Properties

        public readonly INC<string> NameOnCard = new NC<string>();
        public readonly INC<string> CardNumber = new NC<string>();
        public readonly INC<string> CardCode = new NC<string>();

        public readonly INC<FenrevioSpinnerModel> SelectedMonth =
          new NC<FenrevioSpinnerModel>();

        public readonly INC<FenrevioSpinnerModel> SelectedYear =
          new NC<FenrevioSpinnerModel>();

        public readonly INC<string> PromoCode = new NC<string>();
        public readonly INC<bool> GotActivationCode = new NC<bool>();
        public readonly INC<CostData> Charges = new NC<CostData>();
        /// <summary>
        /// The renewal date starts at construction time and is replaced by Init.
        /// </summary>
        public readonly INC<DateTime> RenewDate = new NC<DateTime>(DateTime.Now);

        //collections
        public readonly ObservableCollection<FenrevioSpinnerModel> Months = new ObservableCollection<FenrevioSpinnerModel>();

        public readonly ObservableCollection<FenrevioSpinnerModel> Years = new ObservableCollection<FenrevioSpinnerModel>();

        //status
        public readonly INC<bool> IsProcessing = new NC<bool>();
        public readonly INC<bool> PurchaseError = new NC<bool>();
        public readonly INC<bool> PromoCodeError = new NC<bool>();
        public readonly INC<bool> IsPromoValid = new NC<bool>();
        /// <summary>
        /// Set only by UpdateNextEnabled, which requires a valid name, card, security code and
        /// promo state.
        /// </summary>
        public readonly INC<bool> NextEnabled = new NC<bool>();

        public readonly INC<string> ErrorMessage = new NC<string>();

        #endregion

        #region Observable Variables

        private readonly Subject<CardIssuer> cardBrand = new Subject<CardIssuer>();

        #endregion

        #region Semaphores

        private readonly SemaphoreSlim promoLock;

        #endregion

        #region Class Variables

        private readonly ITransactionRunner transactionRunner;
        /// <summary>
        /// Keeps the detector from the most recent card-number change.
        /// </summary>
        private CreditCardDetector cardDetector;

        private readonly IFenrevioApiService fenrevioApi;
        /// <summary>
        /// Set by ProcessCyberSource when the transaction succeeds and read by UpdateUserBilling,
        /// so the billing step must run after it.
        /// </summary>
        private string subscriptionToken;

        #endregion

        #region Bindings

        /// <summary>
        /// Runs whenever CardNumber changes. It publishes the detected brand and copies it into the
        /// settings, then re-evaluates the Next button.
        /// </summary>
        [DependsOn(nameof(CardNumber))]
        private void DetectCardType()
        {
            try
            {
                cardDetector = new CreditCardDetector(CardNumber.Value);
                cardBrand.OnNext(cardDetector.IsValid()
                    ? cardDetector.Brand
                    : CardIssuer.Unknown);
                // The settings receive the detector's brand even when validation fails; only the
                // published value falls back to Unknown.
                membershipSettings.CardType = cardDetector.Brand;
            }
            catch
            {
                // If the detector throws, Unknown is published and the brand stored in the
                // settings keeps its previous value.
                cardBrand.OnNext(CardIssuer.Unknown);
            }

            UpdateNextEnabled();
        }

        [DependsOn(nameof(NameOnCard), nameof(CardNumber), nameof(CardCode), nameof(PromoCode), nameof(IsPromoValid))]
        private void UpdateNextEnabled()
        {
            bool isNameValid = !String.IsNullOrWhiteSpace(NameOnCard.Value);
            // The security code must be non-blank and made only of digits; its length is not
            // checked.
            bool isCardCodeValid = !String.IsNullOrWhiteSpace(CardCode.Value)
                                   && CardCode.Value.ToCharArray().All(char.IsDigit);
            bool isCardNumberValid;
            try
            {
                var validator = new CreditCardDetector(CardNumber.Value);
                isCardNumberValid = validator.IsValid();
            }
            catch (Exception)
            {
                isCardNumberValid = false;
            }

            // && binds tighter than ||, so the promo passes when it is verified without error, or
            // when no promo code is entered at all.
            bool isPromoValid = IsPromoValid.Value && !PromoCodeError.Value ||
                                (this.PromoCode.Value?.Length ?? 0) == 0;
            NextEnabled.Value = isNameValid && isCardCodeValid && isCardNumberValid && isPromoValid;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The name becomes first and last name joined by a space and trimmed, so a missing last
        /// name leaves just the first name. A failed lookup is logged and treated as a null user,
        /// which yields a blank name that is ignored.
        /// </summary>
        private async Task PopulateNameOnCard()
        {
            User user = null;
            try
            {
                user = await User.GetMe(fenrevioApi);
            }
            catch (Exception e)
            {
                Log.Error(Tag, "Error getting user to populate card name", e.GetBaseException());
            }

            string fullName = $"{user?.Firstname ?? string.Empty} {user?.Lastname ?? string.Empty}".Trim();
            if (!string.IsNullOrWhiteSpace(fullName))
            {
                NameOnCard.Value = fullName;
            }

            UpdateNextEnabled();
        }

        /// <summary>
        /// Adds twelve entries with indexes 0 to 11 and month names from the current culture. The
        /// stored expiry month is index plus one, so index 0 is month 1.
        /// </summary>
        private void PopulateCardMonths()
        {
            var dateTime = CultureInfo.CurrentCulture.DateTimeFormat;
            for (var i = 1; i < 13; i++)
            {
                Months.Add(new FenrevioSpinnerModel(i - 1, dateTime.GetMonthName(i)));
            }

            SelectedMonth.Value = Months.First();
        }

        /// <summary>
        /// Adds twenty consecutive years starting at the current year. Each caption is the year
        /// text and each index counts from 0.
        /// </summary>
        private void PopulateCardYears()
        {
            var index = 0;
            var now = DateTime.Now;
            foreach (var i in Enumerable.Range(now.Year, 20))
            {
                Years.Add(new FenrevioSpinnerModel(index, i.ToString()));
                index++;
            }

            SelectedYear.Value = Years.First();
        }

        /// <summary>
        /// Checks the entered code against the API and reprices the plan. A blank code clears both
        /// promo flags without any API call or lock.
        /// </summary>
        private async Task VerifyPromoCode()
        {
            UpdateNextEnabled();
            if (string.IsNullOrWhiteSpace(this.PromoCode.Value))
            {
                this.IsPromoValid.Value = false;
                this.PromoCodeError.Value = false;
                return;
            }

            await promoLock.WaitAsync();

            this.IsProcessing.Value = true;
            bool resetCost = false;
            try
            {
                var promoCode = await fenreVio.Api.DataObjects.PromoCode.GetPromoCode(fenrevioApi, this.PromoCode.Value, true);
                // A code applies only if it is valid, a store item has been chosen, and that
                // item's id is among the code's items.
                if (promoCode.IsValid && membershipSettings.ChosenStoreItem != null &&
                    promoCode.Items.Contains(membershipSettings.ChosenStoreItem.Id))
                {
                    CostData new_charges;
                    // A full discount turns the plan into the activation-code case, with nothing
                    // charged now.
                    if (promoCode.PercentDiscount == 100)
                    {
                        this.GotActivationCode.Value = true;
                        new_charges =
                            new CostData(Charges.Value.Cost, 0, 0);
                    }
                    else
                    {
                        // Example: a cost of 120 with 25 percent off gives 120 × 0.75 = 90.00,
                        // rounded to cents with midpoints away from zero; over 12 months that is
                        // 7.5 per month.
                        float new_total_cost = (float) Math.Round(Charges.Value.Cost *
                                                                  (1 - promoCode.PercentDiscount / 100f), 2,
                                                                  MidpointRounding.AwayFromZero);
                        new_charges = new CostData(Charges.Value.Cost,
                            new_total_cost / membershipSettings.Months, new_total_cost);
                    }

                    Charges.Value = new_charges;
                    IsPromoValid.Value = true;
                    PromoCodeError.Value = false;
                }
                else
                {
                    // A rejected code sets resetCost, which makes the finally block undo any
                    // earlier discount.
                    resetCost = true;
                    IsPromoValid.Value = false;
                    PromoCodeError.Value = true;
                }
            }
            catch (ApiException e)
            {
                // Only ApiException is caught here. Other exceptions still pass through the
                // finally block, which releases the lock and resets the processing flag.
                Log.Error("Api", "Failed to verify promo code", e);
                resetCost = true;
                IsPromoValid.Value = false;
                PromoCodeError.Value = true;
            }
            finally
            {
                // The base price is restored only when the current charges are marked discounted.
                // Example: a price of 120 over 12 months gives 10 per month.
                if (resetCost && this.Charges.Value.IsDiscounted)
                {
                    this.Charges.Value = new CostData(
                        (float) membershipSettings.Price, (float) membershipSettings.Price / membershipSettings.Months);
                }

                this.IsProcessing.Value = false;
                promoLock.Release();
                UpdateNextEnabled();
            }
        }

        /// <summary>
        /// Copies the entered card fields to the settings. The month index is converted back to a
        /// one-based month number.
        /// </summary>
        private void PopulateMembershipSettings()
        {
            membershipSettings.CardCode = CardCode.Value;
            membershipSettings.CardNumber = CardNumber.Value;
            membershipSettings.ExpireMonth = SelectedMonth.Value.Index + 1;
            membershipSettings.ExpireYear = SelectedYear.Value.Caption;
            membershipSettings.NameOnCard = NameOnCard.Value;
        }

        private void PopulateFromMembershipSettings()
        {
            CardCode.Value = membershipSettings.CardCode;
            CardNumber.Value = membershipSettings.CardNumber;
            // An expiry month of 0 means no month was saved. If no entry matches a saved month or
            // year, that selection becomes null.
            if (membershipSettings.ExpireMonth != default(int))
            {
                SelectedMonth.Value = Months.FirstOrDefault(x => x.Index == membershipSettings.ExpireMonth - 1);
            }

            if (membershipSettings.ExpireYear != default(string))
            {
                SelectedYear.Value = Years.FirstOrDefault(x => x.Caption.Equals(membershipSettings.ExpireYear));
            }

            NameOnCard.Value = membershipSettings.NameOnCard;
        }

        /// <summary>
        /// Fills the fine-print format string with the yearly price as {0} and the monthly price as
        /// {1}.
        /// </summary>
        private string FillInFinePrint()
        {
            var original = AppStrings.payment_fine_print;
            var yearly = membershipSettings.YearlyPlanPrice.ToString();
            var monthly = membershipSettings.MonthlyPlanPrice.ToString();
            return string.Format(original, yearly, monthly);
        }

        /// <summary>
        /// Clears all collected sign-up data before leaving the flow.
        /// </summary>
        private void DoSkip()
        {
            membershipSettings.Reset();
            ShowPairPopupOrDashboard();
        }

        /// <summary>
        /// Ignores taps while a verification or purchase is running. The purchase task is started
        /// but not awaited, so this returns at once.
        /// </summary>
        private void DoUnlock()
        {
            if (IsProcessing.Value)
            {
                return;
            }

            IsProcessing.Value = true;
            Task.Run<ProcessDataResult>(ProcessCardData);
        }

        /// <summary>
        /// Copies the fields to the settings first, because later steps read expiry and brand from
        /// them. The steps run in order, and any ProcessingException stops the rest. On success,
        /// the settings are cleared and the dashboard opens; otherwise PurchaseError is raised.
        /// </summary>
        protected virtual async Task<ProcessDataResult> ProcessCardData()
        {
            PopulateMembershipSettings();
            var result = new ProcessDataResult {Success = true};
            try
            {
                await ProcessCyberSource(result);
                await UpdateUserBilling(result);
                await UpdateUserShipping(result);
                await PerformOrder(result);
            }
            catch (ProcessingException e)
            {
                Log.Error("Api", "Failed to process card data", e);
                result.Success = false;
            }
            finally
            {
                IsProcessing.Value = false;
                if (result?.Success ?? false)
                {
                    membershipSettings.Reset();
                    NavigateToDashboardViewModel();
                }
                else
                {
                    PurchaseError.Value = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the card request from the split name, the user's email, the mapped brand and the
        /// billing address with the country fixed to US. The production flag is passed both to the
        /// request builder and to the transaction runner.
        /// </summary>
        private async Task ProcessCyberSource(ProcessDataResult result)
        {
            var names = HumanNameConverter.ConvertFullNameToFirstLastName(NameOnCard.Value);
            string email = (await User.GetMe(fenrevioApi)).Email;
            var cardType = MapCardIssuerToCardType();
            var addressInfo = new AddressInformation(membershipSettings.BillingAddress, membershipSettings.BillingCity,
                membershipSettings.BillingState, membershipSettings.BillingPostal, "US");
            CardInfo cardInfo =
                new CardInfo(names.Item1, names.Item2, email, CardNumber.Value,
                    (SelectedMonth.Value.Index + 1).ToString(), SelectedYear.Value.Caption,
                    CardCode.Value, cardType, addressInfo);

            ReplyResponse reply;
            try
            {
                XDocument request = RequestBuilder.BuildRequest(cardInfo,
                    localSettings.EnvironmentToUse == Environments.Prod);
                reply = await transactionRunner.RunTransaction(request,
                    localSettings.EnvironmentToUse == Environments.Prod);
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"ProcessCyberSource failed: {e}");
                throw new ProcessingException();
            }

            if (reply.IsSuccessfulResponse())
            {
                this.subscriptionToken = reply.PaySubscriptionReplySubscriptionId;
            }
            else
            {
                // A reply that is not successful stores its reason code in the result before
                // aborting.
                Log.Trace("Api", $"CyberSource response not successful, ReasonCode = {reply.ReasonCode}");
                result.Success = false;
                result.Reason = reply.ReasonCode;
                throw new ProcessingException();
            }
        }

        /// <summary>
        /// Sends the billing details with the card token from the transaction step. The year is
        /// sent as the year modulo 100, so a year whose last two digits are 07 goes out as "7".
        /// </summary>
        private async Task UpdateUserBilling(ProcessDataResult result)
        {
            try
            {
                var user = await User.GetMe(fenrevioApi);
                user.Billing = new UserBilling
                {
                    Type = membershipSettings.CardType.ToString().ToLower(),
                    Token = subscriptionToken,
                    Month = this.membershipSettings.ExpireMonth.ToString(),
                    Year = (int.Parse(membershipSettings.ExpireYear) % 100).ToString(),
                    Address = membershipSettings.BillingAddress,
                    State = membershipSettings.BillingState,
                    City = membershipSettings.BillingCity,
                    Country = membershipSettings.BillingCountry,
                    Zip = membershipSettings.BillingPostal
                };
                user.Billing = await user.UpdateBilling(fenrevioApi);
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.ToString());
                result.Success = false;
                result.Reason = AppStrings.unable_update_billing;
                throw new ProcessingException();
            }
        }

        /// <summary>
        /// Saves the shipping address from the settings on the user. Any failure records the
        /// shipping reason and aborts the chain.
        /// </summary>
        private async Task UpdateUserShipping(ProcessDataResult result)
        {
            try
            {
                var user = await User.GetMe(fenrevioApi);
                user.Shipping = new UserShipping
                {
                    Address = membershipSettings.ShippingAddress,
                    State = membershipSettings.ShippingState,
                    City = membershipSettings.ShippingCity,
                    Country = membershipSettings.ShippingCountry,
                    Zip = membershipSettings.ShippingPostal
                };
                user.Shipping = await user.UpdateShipping(fenrevioApi);
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.ToString());
                result.Success = false;
                result.Reason = AppStrings.unable_update_shipping;
                throw new ProcessingException();
            }
        }

        /// <summary>
        /// Creates an order with one unit of the chosen store item and the promo code from the
        /// settings, then charges it. An order whose charge did not go through counts as a failure.
        /// </summary>
        private async Task PerformOrder(ProcessDataResult result)
        {
            try
            {
                var cart = new Order.Cart
                {
                    PromoCode = membershipSettings.PromoCode,
                    Items = new List<Order.Item>
                    {
                        new Order.Item
                        {
                            Id = this.membershipSettings.ChosenStoreItem?.Id,
                            Quantity = 1
                        }
                    }
                };
                var order = await Order.Create(fenrevioApi, cart);
                order = await order.Charge(fenrevioApi);
                if (!order.OrderCharged)
                {
                    result.Success = false;
                    result.Reason = AppStrings.failed_card_charge;
                }

                if (!result.Success)
                {
                    Log.Trace("Api", "PerformOrder failed");
                    throw new ProcessingException();
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.ToString());
                result.Success = false;
                result.Reason = AppStrings.unable_place_order;
                throw new ProcessingException();
            }
        }

        /// <summary>
        /// Translates the detected issuer into the transaction's card type. Any issuer without a
        /// case here, Unknown included, is sent as Visa.
        /// </summary>
        private CardTypes MapCardIssuerToCardType()
        {
            switch (membershipSettings.CardType)
            {
                case CardIssuer.Visa:
                    return CardTypes.Visa;
                case CardIssuer.Mastercard:
                    return CardTypes.MasterCard;
                case CardIssuer.Discover:
                    return CardTypes.DiscoverCard;
                case CardIssuer.AmericanExpress:
                    return CardTypes.AmericanExpress;
                default:
                    return CardTypes.Visa;
            }
        }

        #endregion


        #region Nested Objects

        /// <summary>
        /// The hash code comes from Value and is 0 when Value is null.
        /// </summary>
        public class BasePaymentCardModel
        {
            public string Value { get; } = string.Empty;
            public string HintText;

            public override bool Equals(object obj)
            {
                var model = obj as PaymentCardMonthModel;
                return this.Value == model?.Value;
            }

            public override int GetHashCode()
            {
                return this.Value?.GetHashCode() ?? 0;
            }
        }

        public class PaymentCardMonthModel : BasePaymentCardModel
        {
            public int Month { get; set; }

            public PaymentCardMonthModel()
            {
                this.HintText = AppStrings.payment_card_exp_month;
            }
        }

        public class PaymentCardYearModel : BasePaymentCardModel
        {
            public PaymentCardYearModel()
            {
                this.HintText = AppStrings.payment_card_exp_year;
            }
        }

        /// <summary>
        /// IsDiscounted is true whenever an adjusted cost is passed, even 0. The two-argument form
        /// leaves it false with an adjusted cost of 0.
        /// </summary>
        public class CostData
        {
            public bool IsDiscounted { get; set; }

            public float Cost { get; set; }

            public float AdjustedCost { get; set; }

            public float PerMonth { get; set; }

            public CostData(float cost, float perMonth, float? adjusted = null)
            {
                this.Cost = cost;
                this.PerMonth = perMonth;
                this.IsDiscounted = adjusted != null;
                this.AdjustedCost = adjusted ?? 0;
            }
        }

        /// <summary>
        /// Signals that a purchase step has already recorded its failure. ProcessCardData catches
        /// it to stop the chain.
        /// </summary>
        private class ProcessingException : Exception
        {
        }

        /// <summary>
        /// Starts as successful in ProcessCardData. A failing step sets Success to false and fills
        /// Reason with a reply code or a message string.
        /// </summary>
        public class ProcessDataResult
        {
            public bool Success { get; set; }
            public string Reason { get; set; }
        }

        #endregion
    }
}
