/*
 * Hosts the membership-plan step of the join walkthrough as a landscape activity whose content is
 * a nested fragment. The fragment inflates its layout, fills its labels from AppStrings, and binds
 * two RegistrationPlan cards, the activity's previous and next buttons, and a skip link to
 * MembershipPlanViewModel through a binding set created on the host activity. The left card
 * carries the yearly plan and the right card the monthly plan. Hardware back and the previous
 * button both run the view model's GoBack command, so the view model decides where to navigate.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Wolf.Android.Controls;
using Android.App;
using Android.Content.PM;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.ViewModels.MembershipPlan;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.MembershipPlan
{
    /// <summary>
    /// Rotation and screen-size changes are handled in place instead of recreating the activity,
    /// and SensorLandscape lets the sensor switch only between the two landscape orientations.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.SensorLandscape,
        Theme = "@style/LightNoActionBarTheme.NoAnimation")]
    public class MembershipPlanView : BaseJoinWalkthroughActivity<MembershipPlanViewModel>
    {
        protected override bool IsStep2Done => false;

        /// <summary>
        /// The base implementation is not called, so a system back press never finishes the
        /// activity by itself and the GoBack command decides what happens.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.GoBack.Execute();
        }

        protected override Fragment CreateFragment()
        {
            return new MembershipFragment();
        }

        protected override void CleanUp()
        {
            base.CleanUp();
        }

        class MembershipFragment : Fragment
        {
            private RegistrationPlan leftPlan;
            private RegistrationPlan rightPlan;
            private FenrevioTextView skip;
            private MembershipPlanView activity;

            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                // attachToRoot is false because the fragment manager adds the returned view to the
                // container itself.
                return inflater.Inflate(Resource.Layout.fragment_membership_plan, container, attachToRoot: false);
            }

            public override void OnViewCreated(View view, Bundle savedInstanceState)
            {
                base.OnViewCreated(view, savedInstanceState);

                // This is null when the fragment sits in a different activity, and then the button
                // captions and every binding are skipped, since Bind reads the activity's buttons.
                activity = Activity as MembershipPlanView;
                view.FindViewById<FenrevioTextView>(Resource.Id.membership_plan_choose_a_plan).Text = AppStrings.membership_your_plan;
                view.FindViewById<FenrevioTextView>(Resource.Id.membership_plan_facts).Text = AppStrings.membership_choose_a_plan;
                skip = view.FindViewById<FenrevioTextView>(Resource.Id.membership_plan_skip);
                skip.Text = AppStrings.registration_skip;
                leftPlan = view.FindViewById<RegistrationPlan>(Resource.Id.left_plan);
                rightPlan = view.FindViewById<RegistrationPlan>(Resource.Id.right_plan);
                leftPlan.Title = AppStrings.membership_plan_best_value;
                rightPlan.Title = AppStrings.membership_plan_most_popular;
                leftPlan.BillingCycle = AppStrings.membership_plan_bill_annually;
                rightPlan.BillingCycle = AppStrings.membership_plan_bill_monthly;
                if (activity != null)
                {
                    // The previous and next buttons belong to the host activity, so this step sets
                    // their captions.
                    activity.previousButton.Text = AppStrings.back_button;
                    activity.nextButton.Text = AppStrings.next_button;
                    // The binding set is created on the activity, so these bindings resolve
                    // against the activity's view model.
                    Bind(activity.CreateBindingSet<MembershipPlanView, MembershipPlanViewModel>());
                }
            }


            private void Bind(MvxFluentBindingDescriptionSet<MembershipPlanView, MembershipPlanViewModel> bindingSet)
            {
                bindingSet.Bind(leftPlan.Card).For(MvxBindingHelpers.ClickEvent(leftPlan.Card)).To(vm => vm.YearlyPlanGetStartedCommand);
                bindingSet.Bind(leftPlan).For(x => x.IsSelected).To(vm => vm.YearlyPlanSelected);
                bindingSet.Bind(leftPlan).For(x => x.Cost).To(vm => vm.YearlyPlanPrice);
                bindingSet.Bind(leftPlan).For(x => x.PlanLength).To(vm => vm.YearlyPlanName);
                bindingSet.Bind(rightPlan.Card).For(MvxBindingHelpers.ClickEvent(rightPlan.Card)).To(vm => vm.MonthlyPlanGetStartedCommand);
                bindingSet.Bind(rightPlan).For(x => x.IsSelected).To(vm => vm.MonthlyPlanSelected);
                bindingSet.Bind(rightPlan).For(x => x.Cost).To(vm => vm.MonthlyPlanPrice);
                bindingSet.Bind(rightPlan).For(x => x.PlanLength).To(vm => vm.MonthlyPlanName);
                bindingSet.Bind(activity.previousButton).For(MvxBindingHelpers.ClickEvent(activity.previousButton)).To(vm => vm.GoBack);
                bindingSet.Bind(activity.nextButton).For(MvxBindingHelpers.ClickEvent(activity.nextButton)).To(vm => vm.NextCommand);
                bindingSet.Bind(skip).For(MvxBindingHelpers.ClickEvent(skip)).To(vm => vm.SkipCommand);
                // Apply must run last, because the bindings described above take effect only when
                // it runs.
                bindingSet.Apply();
            }
        }
    }
}
