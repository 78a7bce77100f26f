/*
 * Runs the payment-card step of a join walkthrough as an MvvmCross activity whose nested fragment
 * holds the whole form. The fragment takes the host activity's view model and binds the card
 * fields, fine print, promo code, error message, progress indicator and the activity's back and
 * next buttons to it through one binding set. It shows expiry month and year in picker dialogs
 * that write back into the view model. It waits until promo code typing has paused for three
 * seconds before running verification. A card-brand subscription swaps the icon at the end of the
 * card number field, and two nested converters turn cost data and renewal dates into styled
 * spannable text.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions;
using fenreVio.Extensions.Android;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.FieldBinding;
using MvvmCross.Platform.Converters;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Shire.Core.Interfaces;
using Shire.Core.ShireMvx;
using Shire.Core.Util.CreditCard;
using System;
using System.Globalization;
using System.Timers;
using Wolf.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Core.Resources;
using Wolf.Android.Spans;
using Wolf.Core.ViewModels.MembershipPlan;

namespace Wolf.Android.Views.MembershipPlan
{
    /// <summary>
    /// The activity declares that it handles screen size and orientation changes itself, so Android
    /// does not recreate it when the device rotates. It is locked to either landscape direction.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.SensorLandscape, Theme = "@style/LightNoActionBarTheme.NoAnimation")]
    public class PaymentCardInfoView : BaseJoinWalkthroughActivity<PaymentCardInfoViewModel>, IShowMessage, IMvxBindingContextOwner
    {
        /// <summary>
        /// Supplies the fragment that holds the form. The activity contributes previousButton,
        /// nextButton, indicator and containerHeight, which the fragment reads directly.
        /// </summary>
        protected override Fragment CreateFragment()
        {
            return new PaymentCardInfoFragment();
        }

        protected override void CleanUp()
        {
            base.CleanUp();
        }

        /// <summary>
        /// The fragment implements ITextWatcher so it can register itself on the promo code field.
        /// Only AfterTextChanged does any work.
        /// </summary>
        private class PaymentCardInfoFragment : Fragment, ITextWatcher
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.frag_join_payment_card, container, false);

                return view;
            }

            public override void OnViewCreated(View view, Bundle savedInstanceState)
            {
                // Precondition: the host must be a PaymentCardInfoView. Any other host makes this
                // cast null, and the next line then fails.
                var activity = Activity as PaymentCardInfoView;

                ViewModel = activity.ViewModel;

                // The subscription is kept so that Dispose can release it. Each CardBrand value
                // updates the icon in the card number field.
                cardBrandSubscription = ViewModel.CardBrand.Subscribe(UpdateCardBrand);

                var background = view.FindViewById(Resource.Id.payment_innner_container);
                // Post defers the call until the view is attached and laid out, so the activity's
                // containerHeight is applied as the minimum height after the first layout pass.
                background.Post(() =>
                {
                    background.SetMinimumHeight(activity.containerHeight);
                });

                var unlockCoachTitle = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_card_title);
                unlockCoachTitle.Text = AppStrings.payment_quick_breakdown;

                var unlockCoachContentTop = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_card_content_top);
                var unlockCoachContentBottom = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_card_content_bottom);
                var unlockCoachSkip = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_card_skip);
                unlockCoachSkip.Text = AppStrings.registration_skip;

                activity.previousButton.Text = AppStrings.back_button;
                activity.nextButton.Text = AppStrings.payment_unlock_coach;

                // SetupTextInputLayout looks up through the fragment's View, which already holds
                // the layout inflated in OnCreateView by the time OnViewCreated runs.
                var nameOnCard = SetupTextInputLayout(Resource.Id.frag_join_payment_card_name, AppStrings.payment_name_on_card);

                cardNumber = SetupTextInputLayout(Resource.Id.frag_join_payment_card_number, AppStrings.payment_card_number);

                var cardExpMonth = SetupTextInputLayout(Resource.Id.frag_join_payment_card_exp_month, AppStrings.payment_card_exp_month);
                var cardExpYear = SetupTextInputLayout(Resource.Id.frag_join_payment_card_exp_year, AppStrings.payment_card_exp_year);

                cardCVV = SetupTextInputLayout(Resource.Id.frag_join_payment_card_security_code, AppStrings.payment_card_security_code);

                promoCode = SetupTextInputLayout(Resource.Id.frag_join_payment_promo_code, AppStrings.payment_promo_code);

                var paymentTitle = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_card_info_title);
                paymentTitle.Text = AppStrings.payment_title;

                whyPaymentInfo = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_why_info);
                whyPaymentInfo.Text = AppStrings.payment_why_info;

                promoCodeText = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_promo_code_text);
                promoCodeText.Text = AppStrings.payment_promo_code_question;

                var unlockCoachFeetopText = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_card_feetop_text);
                var chargeFeetopText = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_charge_feetop_text);
                var renewalFeetopText = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_renewal_feetop_text);

                // The set is created on the activity, so every binding below reads and writes the
                // activity's view model. No binding takes effect until Apply is called.
                var bindingSet = activity.CreateBindingSet<PaymentCardInfoView, PaymentCardInfoViewModel>();

                bindingSet.Bind(unlockCoachContentTop).For(x => x.Text).To(vm => vm.TitleText);
                bindingSet.Bind(unlockCoachContentBottom).For(x => x.Text).To(vm => vm.SubtitleText);
                // Shown only when an activation code is present. The title below uses the inverted
                // converter, so exactly one of the two views is visible.
                bindingSet.Bind(whyPaymentInfo)
                          .For(x => x.Visibility)
                          .To(vm => vm.GotActivationCode)
                          .WithConversion("Visibility");

                bindingSet.Bind(paymentTitle)
                          .For(x => x.Visibility)
                          .To(vm => vm.GotActivationCode)
                          .WithConversion(new InvertedVisibilityGoneValueConverter());

                bindingSet.Bind(renewalFeetopText).For(x => x.Text).To(vm => vm.FinePrintText);

                bindingSet.Bind(nameOnCard.EditText).For(x => x.Text).To(x => x.NameOnCard);

                bindingSet.Bind(cardNumber.EditText).For(x => x.Text).To(x => x.CardNumber);

                bindingSet.Bind(cardCVV.EditText).For(x => x.Text).To(x => x.CardCode);

                // The cast gives access to HasError and ErrorText. It yields null if the layout
                // uses a plain EditText for this field.
                var promoCodEditText = promoCode.EditText as JoinLoginEditTextView;
                bindingSet.Bind(promoCode.EditText).For(x => x.Text).To(x => x.PromoCode);
                bindingSet.Bind(promoCodEditText).For(x => x.HasError).To(x => x.PromoCodeError);
                promoCodEditText.ErrorText = AppStrings.payment_invalid_promo;
                var promoCheckmark = view.FindViewById(Resource.Id.frag_join_promo_code_checkmark);

                bindingSet.Bind(promoCheckmark)
                          .For(x => x.Visibility)
                          .To(x => x.PromoCodeCheckMarkVisible)
                          .WithConversion("Visibility");

                // The "have a promo code?" text is hidden when an activation code exists.
                // Otherwise it stays visible until tapped.
                bindingSet.Bind(promoCodeText)
                          .For(x => x.Visibility)
                          .To(x => x.GotActivationCode)
                          .WithConversion(new InvertedVisibilityGoneValueConverter());

                promoCodeText.Click += PromoCodeText_Click;

                // Every edit to the promo code reaches AfterTextChanged, which delays verification
                // until typing pauses.
                promoCode.EditText.AddTextChangedListener(this);

                bindingSet.Bind(cardExpMonth.EditText).For(x => x.Text).To(vm => vm.SelectedMonth);

                // The month and year fields are text-bound but open a picker on click, so values
                // come from ViewModel.Months and ViewModel.Years rather than the keyboard.
                cardExpMonth.EditText.Click += ExpirationMonth_Click;

                bindingSet.Bind(cardExpYear.EditText).For(x => x.Text).To(vm => vm.SelectedYear);

                cardExpYear.EditText.Click += ExpirationYear_Click;

                bindingSet.Bind(unlockCoachFeetopText).For(x => x.SpannableText).To(vm => vm.Charges)
                          .WithConversion(new CostStringToFormattedString(Activity));

                bindingSet.Bind(chargeFeetopText).For(x => x.SpannableText).To(vm => vm.RenewDate)
                          .WithConversion(new ExpirationDateToFormattedString(Activity));

                bindingSet.Bind(activity.previousButton)
                          .For(MvxBindingHelpers.ClickEvent(activity.previousButton))
                          .To(vm => vm.CloseViewModel);

                bindingSet.Bind(activity.nextButton)
                          .For(MvxBindingHelpers.ClickEvent(activity.nextButton))
                          .To(vm => vm.UnlockCommand);

                // Next is enabled only while NextEnabled is true. CardCvvEditText_EditorAction
                // applies the same check before submitting from the keyboard.
                bindingSet.Bind(activity.nextButton).For(x => x.Enabled).To(vm => vm.NextEnabled);

                // Binds the activity's "Message" target to PurchaseError. The converter receives
                // payment_error as its parameter and turns the error flag into the message to
                // show.
                bindingSet.Bind(activity).For("Message")
                          .To(vm => vm.PurchaseError)
                          .WithConversion(new ErrorBoolToMessageValueConverter(), AppStrings.payment_error);

                var progressIndicator = activity.indicator;
                bindingSet.Bind(progressIndicator)
                          .For(x => x.Visibility)
                          .To(vm => vm.IsProcessing)
                          .WithConversion("Visibility");

                bindingSet.Bind(unlockCoachSkip).For(MvxBindingHelpers.ClickEvent(unlockCoachSkip)).To(vm => vm.Skip);

                bindingSet.Apply();

                whyPaymentInfo.Click += WhyPaymentInfo_Click;
            }

            /// <summary>
            /// Debounces promo verification. Each change cancels any pending timer and starts a new
            /// 3000 ms one-shot timer. For example, edits at 0 s, 1 s and 2 s cause a single
            /// verification at about 5 s.
            /// </summary>
            public void AfterTextChanged(IEditable s)
            {
                if (promoTimer != null)
                {
                    promoTimer.Stop();
                    promoTimer.Dispose();
                    promoTimer = null;
                }

                var timer = new System.Timers.Timer(3000);
                timer.AutoReset = false;
                promoTimer = timer;
                // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread,
                // because no SynchronizingObject is set. The command is posted to the UI thread.
                timer.Elapsed += (sender, e) =>
                {
                    // Elapsed runs on a pool thread. If the fragment is no longer attached,
                    // Activity is null and nothing runs.
                    Activity?.RunOnUiThread(() =>
                    {
                        // The identity check drops a callback that is already queued when a newer
                        // edit has replaced promoTimer, or when Dispose has cleared it.
                        if (promoTimer != timer)
                        {
                            return;
                        }

                        promoTimer = null;
                        timer.Dispose();
                        ViewModel.VerifyPromoCodeComand.Execute(null);
                    });
                };

                timer.Start();
            }

            public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
            {
            }

            public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
            {
            }

            public override void OnStart()
            {
                base.OnStart();

                // Editor-action handlers are attached in OnStart and removed in OnStop, so
                // keyboard actions only react while the fragment is started.
                cardNumber.EditText.EditorAction += CardNumberEditText_EditorAction;
                cardCVV.EditText.EditorAction += CardCvvEditText_EditorAction;
            }

            public override void OnStop()
            {
                base.OnStop();

                cardNumber.EditText.EditorAction -= CardNumberEditText_EditorAction;

                cardCVV.EditText.EditorAction -= CardCvvEditText_EditorAction;
            }

            /// <summary>
            /// The keyboard action on the card number hides the keyboard and moves straight to the
            /// month picker. The null event args are unused by ExpirationMonth_Click.
            /// </summary>
            private void CardNumberEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
            {
                Activity.DismissKeyboard();

                ExpirationMonth_Click(sender, null);
            }

            private void CardCvvEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
            {
                Activity.DismissKeyboard();

                // Submitting from the security code field only happens when the next button would
                // also be enabled. Otherwise the keyboard just closes.
                if (ViewModel.NextEnabled.Value)
                {
                    ViewModel.UnlockCommand.SafeExecute();
                }
            }

            /// <summary>
            /// Finds a TextInputLayout in the inflated view and sets its floating hint. It returns
            /// the layout so callers can bind its EditText.
            /// </summary>
            private TextInputLayout SetupTextInputLayout(int id, string hint)
            {
                var inputLayout = View.FindViewById<TextInputLayout>(id);

                inputLayout.Hint = hint;

                return inputLayout;
            }

            private void ExpirationMonth_Click(object sender, EventArgs e)
            {
                SetupDialogBinding(Activity, ViewModel.Months, ViewModel.SelectedMonth.Value, ViewModel.SelectedMonth);
            }

            private void ExpirationYear_Click(object sender, EventArgs e)
            {
                SetupDialogBinding(Activity, ViewModel.Years, ViewModel.SelectedYear.Value, ViewModel.SelectedYear);
            }

            /// <summary>
            /// Opens a picker preselected with the current value. The first selection writes into
            /// result, and both selection and cancel dispose both subscriptions, so each dialog
            /// affects the value at most once. The variables are declared before assignment so each
            /// lambda can reference them, and the null-conditionals tolerate a callback that
            /// arrives before assignment.
            /// </summary>
            private void SetupDialogBinding<T>(Activity activity, System.Collections.ObjectModel.ObservableCollection<T> values, T selectedItem, INC<T> result) where T : class
            {
                var dialog = new PickerDialogFragment<T>(activity, values, selectedItem, theme: Resource.Style.DialogTransparentNoTitle);

                IDisposable changedSub = null;
                IDisposable canceledSub = null;
                changedSub = dialog.WhenSelectionChanged.Subscribe(x =>
                {
                    result.Value = x;
                    changedSub?.Dispose();
                    canceledSub?.Dispose();
                });

                canceledSub = dialog.WhenDialogCanceled.Subscribe(x =>
                {
                    changedSub?.Dispose();
                    canceledSub?.Dispose();
                });

                dialog.Show(activity.FragmentManager, "picker_dialog");

                activity.DismissKeyboard();
            }

            /// <summary>
            /// One-shot reveal: the handler removes itself, hides the question text and shows the
            /// promo code field.
            /// </summary>
            private void PromoCodeText_Click(object sender, EventArgs e)
            {
                promoCodeText.Click -= PromoCodeText_Click;

                promoCodeText.Visibility = ViewStates.Gone;

                promoCode.Visibility = ViewStates.Visible;
            }

            /// <summary>
            /// Opens the explanation dialog each time the "why" text is tapped. Each tap creates a
            /// new instance.
            /// </summary>
            private void WhyPaymentInfo_Click(object sender, EventArgs e)
            {
                var explanationDialog = new PaymentExplanationView();

                explanationDialog.Show(Activity.FragmentManager, "explanation");
            }

            /// <summary>
            /// Maps the issuer to its logo. Any issuer without a case, including unknown ones, gets
            /// the generic bank card drawable.
            /// </summary>
            private void UpdateCardBrand(CardIssuer issuer)
            {
                Drawable iconDrawable = null;

                switch (issuer)
                {
                    case CardIssuer.AmericanExpress:
                        iconDrawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.amex);
                        break;
                    case CardIssuer.Discover:
                        iconDrawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.discover);
                        break;
                    case CardIssuer.MasterCard:
                        iconDrawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.masterCard);
                        break;
                    case CardIssuer.Visa:
                        iconDrawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.visa);
                        break;
                    default:
                        iconDrawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.bank_card);
                        break;
                }

                // Relative drawables come back as start, top, end and bottom. Only the end slot
                // (index 2) is replaced, so any other icons on the field are kept.
                var drawables = cardNumber.EditText.GetCompoundDrawablesRelative();

                cardNumber.EditText.SetCompoundDrawablesRelativeWithIntrinsicBounds(drawables[0], drawables[1], iconDrawable, drawables[3]);
            }

            /// <summary>
            /// Releases the brand subscription and any pending promo timer. Clearing promoTimer
            /// also makes an already-queued timer callback return early through its identity check.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    cardBrandSubscription?.Dispose();
                    cardBrandSubscription = null;

                    if (promoTimer != null)
                    {
                        promoTimer.Stop();
                        promoTimer.Dispose();
                        promoTimer = null;
                    }

                    promoCodeText.Click -= PromoCodeText_Click;
                    whyPaymentInfo.Click -= WhyPaymentInfo_Click;
                }

                base.Dispose(disposing);
            }

            /// <summary>
            /// Builds the charge line from one of three localized templates. The choice depends on
            /// IsDiscounted and on whether AdjustedCost is zero. Placeholders are filled by literal
            /// text replacement, not string.Format, and the inserted amounts are then located again
            /// to place styling spans.
            /// </summary>
            private class CostStringToFormattedString : MvxValueConverter<PaymentCardInfoViewModel.CostData, Java.Lang.ICharSequence>
            {
                private Context context;

                public CostStringToFormattedString(Context context)
                {
                    this.context = context;
                }

                protected override Java.Lang.ICharSequence Convert(PaymentCardInfoViewModel.CostData value, Type targetType, object parameter, CultureInfo culture)
                {
                    // These placeholders are matched as literal text in the template. {1:C0}
                    // becomes the full cost. {2:C0} becomes the adjusted cost when discounted, or
                    // the per-month amount otherwise. {3:C0} becomes the per-month amount only in
                    // the non-zero discount case, and {0} becomes "+".
                    var symbolPlaceholder = "{1:C0}";
                    var chargePlaceholder = "{2:C0}";
                    var discountedChargePlaceholder = "{3:C0}";
                    var activationCode = "{2:C0}";
                    var chargePlus = "{0}";

                    var type = FenrevioTypeface.Type.Semibold;

                    var chargeText = value.IsDiscounted ? (value.AdjustedCost.Equals(0f) ? AppStrings.payment_with_activation_code : AppStrings.payment_charge_discount)
                                        : AppStrings.payment_charge_cost;

                    chargeText = chargeText.Replace(chargePlus, "+");

                    // "C0" formats as currency with no decimals in the current culture, so a cost
                    // of 120 gives "$120" under en-US.
                    var costStr = value.Cost.ToString("C0");

                    chargeText = chargeText.Replace(symbolPlaceholder, costStr);

                    // Finds the first occurrence of the cost text. It is -1 if the chosen template
                    // has no cost placeholder.
                    var costPosition = chargeText.IndexOf(costStr, StringComparison.InvariantCulture);
                    var costLength = costStr.Length;

                    var adjustedCostPosition = -1;
                    var adjustedCostLength = -1;
                    var perMonthPosition = -1;
                    var perMonthLength = -1;

                    if (value.IsDiscounted)
                    {
                        // A zero adjusted cost is shown without decimals, such as "$0". Any other
                        // value uses two decimals, such as "$59.99".
                        var format = value.AdjustedCost.Equals(0f) ? "C0" : "C2";

                        var acStr = value.AdjustedCost.ToString(format);

                        chargeText = chargeText.Replace(activationCode, acStr);

                        adjustedCostLength = acStr.Length;

                        adjustedCostPosition = chargeText.IndexOf(acStr, StringComparison.InvariantCulture);

                        if(!value.AdjustedCost.Equals(0f))
                        {
                            var pmStr = value.PerMonth.ToString("C2");

                            chargeText = chargeText.Replace(discountedChargePlaceholder, pmStr);
                        }
                    }
                    else
                    {
                        var lStr = value.PerMonth.ToString("C2");

                        chargeText = chargeText.Replace(chargePlaceholder, lStr);

                        perMonthLength = lStr.Length;

                        perMonthPosition = chargeText.IndexOf(lStr, StringComparison.InvariantCulture);
                    }

                    var spanStr = new SpannableString(chargeText);

                    // Colors the first character green, whatever the template puts there. The same
                    // is done in ExpirationDateToFormattedString.
                    spanStr.SetSpan(new ForegroundColorSpan(context.GetColorCompat(Resource.Color.green)), 0, 1, SpanTypes.InclusiveExclusive);

                    // Discounted case: the original cost is struck through. A semibold span runs
                    // from the cost through one separator character and the adjusted cost, and the
                    // adjusted cost is greyed. With "$120" and "$59.99", the semibold span covers
                    // 4 + 1 + 6 = 11 characters from costPosition.
                    if (value.IsDiscounted && adjustedCostPosition != -1 && adjustedCostLength != -1)
                    {
                        spanStr.SetSpan(new StrikethroughSpan(), costPosition, costPosition + costLength, SpanTypes.InclusiveInclusive);

                        spanStr.SetSpan(new FenrevioCustomTypefaceSpan(type), costPosition, costPosition + costLength + 1 + adjustedCostLength, SpanTypes.InclusiveInclusive);

                        spanStr.SetSpan(new ForegroundColorSpan(context.GetColorCompat(Resource.Color.grey_secondaryTextColor)), adjustedCostPosition, adjustedCostPosition + adjustedCostLength, SpanTypes.InclusiveInclusive);
                    }

                    // Only the non-discounted branch sets these, so the per-month amount is made
                    // semibold only when no discount applies.
                    if (perMonthPosition != -1 && perMonthLength != -1)
                    {
                        spanStr.SetSpan(new FenrevioCustomTypefaceSpan(type), perMonthPosition, perMonthPosition + perMonthLength, SpanTypes.InclusiveInclusive);
                    }

                    return spanStr;
                }
            }

            /// <summary>
            /// Formats the renewal date with the current culture's short date pattern ("d"). It
            /// inserts "+" as argument 0 and the date as argument 1 of payment_membership_through,
            /// colors the first character green and makes the date semibold.
            /// </summary>
            private class ExpirationDateToFormattedString : MvxValueConverter<DateTime, Java.Lang.ICharSequence>
            {
                private Context context;

                public ExpirationDateToFormattedString(Context context)
                {
                    this.context = context;
                }

                protected override Java.Lang.ICharSequence Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
                {
                    var type = FenrevioTypeface.Type.Semibold;

                    var dateStr = value.ToString("d", DateTimeFormatInfo.CurrentInfo);

                    var formattedStr = string.Format(AppStrings.payment_membership_through, "+", dateStr);

                    // Finds the first occurrence of the date text in the formatted template to
                    // position the semibold span.
                    var locatedPosition = formattedStr.IndexOf(dateStr, StringComparison.InvariantCulture);

                    var spanStr = new SpannableString(formattedStr);

                    spanStr.SetSpan(new ForegroundColorSpan(context.GetColorCompat(Resource.Color.green)), 0, 1, SpanTypes.InclusiveExclusive);

                    spanStr.SetSpan(new FenrevioCustomTypefaceSpan(type), locatedPosition, locatedPosition + dateStr.Length, SpanTypes.InclusiveInclusive);

                    return spanStr;
                }
            }

            /// <summary>
            /// Set in OnViewCreated and released in Dispose.
            /// </summary>
            private IDisposable cardBrandSubscription;

            /// <summary>
            /// Taken from the host activity, so the fragment and activity bindings share one view
            /// model instance.
            /// </summary>
            private PaymentCardInfoViewModel ViewModel;

            private TextInputLayout cardNumber;
            private TextInputLayout cardCVV;
            private TextInputLayout promoCode;

            private FenrevioTextView promoCodeText;
            private FenrevioTextView whyPaymentInfo;

            /// <summary>
            /// The pending promo debounce timer, or null when none is pending. Callbacks compare
            /// against it by reference to tell whether they are still current.
            /// </summary>
            private Timer promoTimer;
        }
    }
}
