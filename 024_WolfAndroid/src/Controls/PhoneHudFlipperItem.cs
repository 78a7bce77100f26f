/*
 * Shows one metric in the phone HUD flipper, using the phone_hud_flipper_item layout. It binds the
 * Value and Label text views to a MetricBase's Metric and CompactLabel through MvvmCross.
 */
using Android.Content;
using Android.Util;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Android.Widget;

namespace Wolf.Android.Controls
{
    [global::Android.Runtime.Register("wolf.android.controls.PhoneHudFlipperItem")]
    public class PhoneHudFlipperItem : BaseFlipperItem
    {
        protected override int LayoutResId => Resource.Layout.phone_hud_flipper_item;

        public PhoneHudFlipperItem(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        public PhoneHudFlipperItem(Context context) : base(context)
        {
        }

        public PhoneHudFlipperItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PhoneHudFlipperItem(Context context, IAttributeSet attrs, int styleRes) : base(context, attrs, styleRes)
        {
        }

        protected override void CreateBindings()
        {
            // The binding set is typed to MetricBase, so the item's data context is expected to be
            // a MetricBase.
            var bindingSet = this.CreateBindingSet<PhoneHudFlipperItem, MetricBase>();
            bindingSet.Bind(Value).For(v => v.Text).To(vm => vm.Metric);
            bindingSet.Bind(Label).For(v => v.Text).To(vm => vm.CompactLabel);
            // None of the bindings take effect until Apply runs.
            bindingSet.Apply();
        }

        /// <summary>
        /// The body is empty, so this item does no setup of its own.
        /// </summary>
        protected override void AdditionalInit(Context context, IAttributeSet attrs)
        {
            
        }

        /// <summary>
        /// The body is empty, so a marquee call has no effect on this item.
        /// </summary>
        public override void StartMarquee()
        {
            
        }
    }
}
