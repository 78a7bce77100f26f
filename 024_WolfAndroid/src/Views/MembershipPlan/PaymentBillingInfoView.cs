/*
 * Hosts a billing-and-shipping address form in a fragment that binds to the activity's view model.
 * OnViewCreated labels the host's back and next buttons and the skip link, then builds one binding
 * set. Text fields use the binding's default mode. State and country use one-way bindings, because
 * their values are written by a picker dialog straight into the view model's INC fields. A
 * checkbox drives the shipping container's visibility through a converter. The last step wires
 * previous, next and skip to the view model's commands.
 */
using System;
using System.Collections.ObjectModel;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.FieldBinding;
using Shire.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.MembershipPlan;

namespace Wolf.Android.Views.MembershipPlan
{
    /// <summary>
    /// The check-out step before the card: billing address, and a shipping address unless it is the same. Country and
    /// state are chosen from the view model's lists in a picker, as the card step picks its expiry.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.SensorLandscape, Theme = "@style/LightNoActionBarTheme.NoAnimation")]
    public class PaymentBillingInfoView : BaseJoinWalkthroughActivity<PaymentBillingInfoViewModel>
    {
        protected override Fragment CreateFragment()
        {
            // A new fragment each call; it reads everything it binds from the host activity.
            return new PaymentBillingInfoFragment();
        }

        private class PaymentBillingInfoFragment : Fragment
        {
            private PaymentBillingInfoView activity;

            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                // Not attached to the container here, since the fragment manager adds the returned
                // view itself.
                return inflater.Inflate(Resource.Layout.frag_join_payment_billing, container, false);
            }

            public override void OnViewCreated(View view, Bundle savedInstanceState)
            {
                base.OnViewCreated(view, savedInstanceState);
                // The cast requires this fragment to be hosted by PaymentBillingInfoView. The
                // field keeps the activity for Picker's click handler, which opens the dialog on
                // it.
                activity = (PaymentBillingInfoView)Activity;
                var vm = activity.ViewModel;

                activity.previousButton.Text = AppStrings.back_button;
                activity.nextButton.Text = AppStrings.next_button;
                var skip = view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_billing_skip);
                skip.Text = AppStrings.registration_skip;

                // The set targets the activity's view model even though the bound controls live in
                // the fragment's view.
                var bindingSet = activity.CreateBindingSet<PaymentBillingInfoView, PaymentBillingInfoViewModel>();

                bindingSet.Bind(view.FindViewById<FenrevioTextView>(Resource.Id.frag_join_payment_billing_title)).For(x => x.Text).To(x => x.Title);

                bindingSet.Bind(Field(Resource.Id.frag_join_payment_billing_address, AppStrings.feedbackview_address_hint)).For(x => x.Text).To(x => x.BillingAddress);
                bindingSet.Bind(Field(Resource.Id.frag_join_payment_billing_city, AppStrings.feedbackview_city_hint)).For(x => x.Text).To(x => x.BillingCity);
                bindingSet.Bind(Field(Resource.Id.frag_join_payment_billing_postal, AppStrings.feedbackview_zipcode_hint)).For(x => x.Text).To(x => x.BillingPostal);
                // Country passes a null hint, so those fields get no hint text.
                bindingSet.Bind(Picker(Resource.Id.frag_join_payment_billing_state, AppStrings.feedbackview_state_hint, vm.States, vm.BillingState)).For(x => x.Text).To(x => x.BillingState).OneWay();
                bindingSet.Bind(Picker(Resource.Id.frag_join_payment_billing_country, null, vm.Countries, vm.BillingCountry)).For(x => x.Text).To(x => x.BillingCountry).OneWay();

                bindingSet.Bind(view.FindViewById<CheckBox>(Resource.Id.frag_join_payment_shipping_same_as_billing)).For(x => x.Checked).To(x => x.ShippingSameAsBilling);
                // The converter turns ShippingSameAsBilling into the Visibility of the whole
                // shipping block.
                bindingSet.Bind(view.FindViewById(Resource.Id.frag_join_payment_shipping_container))
                          .For(x => x.Visibility)
                          .To(x => x.ShippingSameAsBilling)
                          .WithConversion(new InvertedVisibilityGoneValueConverter());

                bindingSet.Bind(Field(Resource.Id.frag_join_payment_shipping_address, AppStrings.feedbackview_address_hint)).For(x => x.Text).To(x => x.ShippingAddress);
                bindingSet.Bind(Field(Resource.Id.frag_join_payment_shipping_city, AppStrings.feedbackview_city_hint)).For(x => x.Text).To(x => x.ShippingCity);
                bindingSet.Bind(Field(Resource.Id.frag_join_payment_shipping_postal, AppStrings.feedbackview_zipcode_hint)).For(x => x.Text).To(x => x.ShippingPostal);
                bindingSet.Bind(Picker(Resource.Id.frag_join_payment_shipping_state, AppStrings.feedbackview_state_hint, vm.States, vm.ShippingState)).For(x => x.Text).To(x => x.ShippingState).OneWay();
                bindingSet.Bind(Picker(Resource.Id.frag_join_payment_shipping_country, null, vm.Countries, vm.ShippingCountry)).For(x => x.Text).To(x => x.ShippingCountry).OneWay();

                bindingSet.Bind(activity.previousButton).For(MvxBindingHelpers.ClickEvent(activity.previousButton)).To(x => x.CloseViewModel);
                bindingSet.Bind(activity.nextButton).For(MvxBindingHelpers.ClickEvent(activity.nextButton)).To(x => x.NextCommand);
                // Next is enabled only while NextEnabled is true.
                bindingSet.Bind(activity.nextButton).For(x => x.Enabled).To(x => x.NextEnabled);
                bindingSet.Bind(skip).For(MvxBindingHelpers.ClickEvent(skip)).To(x => x.Skip);

                // No binding is active until Apply runs, so every Bind call must come before it.
                bindingSet.Apply();
            }

            private EditText Field(int id, string hint)
            {
                // Uses the fragment's View, which is already set by the time OnViewCreated runs.
                var inputLayout = View.FindViewById<TextInputLayout>(id);
                inputLayout.Hint = hint;
                return inputLayout.EditText;
            }

            /// <summary>
            /// A field that shows the chosen item and opens a picker of the list on a tap; a cancel leaves the choice.
            /// </summary>
            private EditText Picker<T>(int id, string hint, ObservableCollection<T> values, INC<T> result) where T : class
            {
                var editText = Field(id, hint);
                // Not focusable, so a tap raises Click for the picker instead of opening the
                // keyboard.
                editText.Focusable = false;
                editText.Click += (sender, e) =>
                {
                    // A new dialog on each tap, opened with the current choice preselected.
                    var dialog = new PickerDialogFragment<T>(activity, values, result.Value, theme: Resource.Style.DialogTransparentNoTitle);
                    // Declared before Subscribe so the handler can dispose its own subscription
                    // after the first selection; the null check covers a selection arriving before
                    // the assignment.
                    IDisposable changedSub = null;
                    changedSub = dialog.WhenSelectionChanged.Subscribe(x =>
                    {
                        // Setting the INC value updates the view model, and the one-way binding
                        // then shows the choice in the field.
                        result.Value = x;
                        changedSub?.Dispose();
                    });
                    dialog.Show(activity.FragmentManager, "picker_dialog");
                    // Closes a keyboard that another field may have left open.
                    activity.DismissKeyboard();
                };
                return editText;
            }
        }
    }
}
