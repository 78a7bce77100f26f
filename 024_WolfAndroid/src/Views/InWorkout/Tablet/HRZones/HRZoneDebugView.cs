/*
 * A fragment that shows heart-rate-zone debug information: scaling text, current scale, a
 * zero-heart-rate warning and a reason. It paints its background with the shared HR-zone widget
 * color, converted to an Android color. Every text comes through bindings to view-model strings,
 * so updates need no code here. A tap on the more-info text runs the MoreInfo command. CleanUp has
 * nothing to release, because no fields or manual handlers are kept.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Splat;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.InWorkout.HRZones;
using Color = Android.Graphics.Color;

namespace Wolf.Android.Views.InWorkout.Tablet.HRZones
{
    public class HRZoneDebugView : BaseFragment<HRZoneDebugViewModel>
    {
        protected override int LayoutId => Resource.Layout.workout_hr_zone_debug_tablet;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            view.SetBackgroundColor(Colors.HRZoneDefaultWidgetBackground.ToNative());

            var txtScalingDebugInfo = view.FindViewById<TextView>(Resource.Id.txt_scaling_debug_info);
            var txtCurrentScale = view.FindViewById<TextView>(Resource.Id.txt_current_scale_debug_info);
            var txtZeroHRWarning = view.FindViewById<TextView>(Resource.Id.txt_zero_hr_warning);
            var txtReason = view.FindViewById<TextView>(Resource.Id.txt_reason);
            var txtMoreInfo = view.FindViewById<TextView>(Resource.Id.txt_more_info);

            var set = this.CreateBindingSet<HRZoneDebugView, HRZoneDebugViewModel>();
            set.Bind(txtScalingDebugInfo).For(x => x.Text).To(vm => vm.ScalingText);
            set.Bind(txtCurrentScale).For(x => x.Text).To(vm => vm.CurrentScaleText);
            set.Bind(txtZeroHRWarning).For(x => x.Text).To(vm => vm.ZeroHRWarningText);
            set.Bind(txtReason).For(x => x.Text).To(vm => vm.ReasonText);
            // The binding target is the text view's click event, not a property, so each click
            // invokes MoreInfo on the view model.
            set.Bind(txtMoreInfo).For(MvxBindingHelpers.ClickEvent(txtMoreInfo)).To<HRZoneDebugViewModel>(vm => vm.MoreInfo);
            set.Apply();
        }

        protected override void CleanUp()
        {
        }
    }
}
