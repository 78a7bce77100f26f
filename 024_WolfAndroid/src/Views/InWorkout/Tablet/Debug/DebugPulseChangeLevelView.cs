/*
 * Debug popup fragment that binds three text labels to ViewModel strings and ties eight tappable
 * controls to ViewModel actions: scale up and down, close, plus and minus one or two, and a
 * siderail trigger. All bindings go into one set that takes effect only when Apply runs at the end
 * of OnViewCreated. The views are kept in local variables, so no references remain on the fragment
 * to release later.
 */
using Android.Widget;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.InWorkout.Debug;

namespace Wolf.Android.Views.InWorkout.Tablet.Debug
{
    public class DebugPulseChangeLevelView : BaseFragment<DebugPulseChangeLevelViewModel>
    {
        protected override int LayoutId => Resource.Layout.debugpopupview;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The set only collects bindings; none of them updates the view or reacts to taps
            // until Apply is called.
            var set = this.CreateBindingSet<DebugPulseChangeLevelView, DebugPulseChangeLevelViewModel>();

            // The three labels are one-way text targets; their text changes whenever the matching
            // ViewModel property raises a change.
            var scaleLevelTwoLabel = view.FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.DebugScaleLevelTwo);
            set.Bind(scaleLevelTwoLabel).For(x => x.Text).To(vm => vm.ScaleLevels2);

            var scaleLevelOneLabel = view.FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.DebugScaleLevelOne);
            set.Bind(scaleLevelOneLabel).For(x => x.Text).To(vm => vm.ScaleLevels1);

            var maxLabel = view.FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.DebugMaxLabel);
            set.Bind(maxLabel).For(x => x.Text).To(vm => vm.MaxText);

            var scaleUp = view.FindViewById<Button>(Resource.Id.DebugScaleUpButton);
            // The helper gives a click target for this button, so each tap invokes the ViewModel's
            // ScaleUp member; the following click bindings use the same pattern.
            set.Bind(scaleUp).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(scaleUp)).To(vm => vm.ScaleUp);

            var scaleDown = view.FindViewById<Button>(Resource.Id.DebugScaleDownButton);
            set.Bind(scaleDown).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(scaleDown)).To(vm => vm.ScaleDown);

            // Close is a plain TextView rather than a Button; any view that raises clicks can be
            // bound this way.
            var close = view.FindViewById<TextView>(Resource.Id.DebugCloseBtn);
            set.Bind(close).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(close)).To(vm => vm.CloseDebugView);

            var plus2 = view.FindViewById<TextView>(Resource.Id.DebugPlus2);
            // The click event bound here and on the following controls is taken from the control
            // named on the left, so taps go through that control.
            set.Bind(plus2).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(plus2)).To(vm => vm.Plus2);

            var plus1 = view.FindViewById<TextView>(Resource.Id.DebugPlus1);
            set.Bind(plus1).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(plus1)).To(vm => vm.Plus1);

            var minus2 = view.FindViewById<TextView>(Resource.Id.DebugMinus2);
            set.Bind(minus2).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(minus2)).To(vm => vm.Minus2);

            var minus1 = view.FindViewById<TextView>(Resource.Id.DebugMinus1);
            set.Bind(minus1).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(minus1)).To(vm => vm.Minus1);

            var siderailTrigger = view.FindViewById<TextView>(Resource.Id.DebugSiderailTrigger);
            set.Bind(siderailTrigger).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(siderailTrigger)).To(vm => vm.SiderailTrigger);

            // Must come after every Bind call, since bindings added after Apply are not activated
            // by it.
            set.Apply();
        }

        /// <summary>
        /// Left empty because this fragment stores no view references in fields.
        /// </summary>
        protected override void CleanUp()
        {
        }
    }
}
