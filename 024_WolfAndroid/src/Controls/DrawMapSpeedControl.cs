/*
 * Shows the workout speed with decrease and increase buttons on the map drawing screen. SetupViews
 * inflates the layout into this control and only then looks up its child views, so those lookups
 * depend on that order. AddBindings connects the value text to the view model's speed through a
 * double-to-string converter and sends each button's click to a view model command. The control
 * keeps no speed state of its own, so a new value appears only when the bound property changes.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls.DrawMap;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.DrawMap;

namespace Wolf.Android.Controls
{
    public class DrawMapSpeedControl : BaseDrawMapWidget
    {
        private ImageButton downButton;
        private FenrevioTextView speedValue;
        private FenrevioTextView mphLabel;
        private ImageButton upButton;

        protected override int LayoutId => Resource.Layout.draw_map_speed_control;

        public DrawMapSpeedControl(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DrawMapSpeedControl(Context context) : base(context)
        {
        }

        public DrawMapSpeedControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DrawMapSpeedControl(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public DrawMapSpeedControl(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override void SetupViews()
        {
            // With attachToRoot set to true, the inflated views become children of this control,
            // which lets the FindViewById calls below find them.
            LayoutInflater.From(Context).Inflate(LayoutId, this, true);

            speedValue = FindViewById<FenrevioTextView>(Resource.Id.drawMapSpeedControlValue);
            downButton = FindViewById<ImageButton>(Resource.Id.drawMapSpeedControlDecrease);
            upButton = FindViewById<ImageButton>(Resource.Id.drawMapSpeedControlIncrease);
            var speedLabel = FindViewById<FenrevioTextView>(Resource.Id.drawMapSpeedControlLabel);

            // The label is set once from app strings and is not bound, so it stays the same after
            // setup.
            speedLabel.Text = AppStrings.default_speed;
        }

        public override void AddBindings(DrawMapBindingSetWrapper bindingSet)
        {
            bindingSet.Bind(speedValue)
                      .For(v => v.Text)
                      .To(vm => vm.WorkoutSpeed)
                      .WithConversion(new Shire.Core.Converters.DoubleToStringValueConverter(1));

            bindingSet.Bind(downButton)
                      .For(MvxBindingHelpers.ClickEvent(downButton))
                      .To(vm => vm.SpeedDecrementButtonTapped);

            bindingSet.Bind(upButton)
                      .For(MvxBindingHelpers.ClickEvent(upButton))
                      .To(vm => vm.SpeedIncrementButtonTapped);
        }
    }
}
