/*
 * Tablet fragment, separate from the shared heart-rate base, that shows a target BPM and a target
 * maximum-heart-rate value with a zone text and a heart icon. The two labels are copied once from
 * the ViewModel, while the values, zone text and zone colour are bound. The zone colour tints the
 * icon and recolours the BPM label, BPM value and zone text; the MHR texts keep their layout
 * colour. The views must be found before the bindings are applied, because the colour setter uses
 * them directly.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.InWorkout.HRZones;
using Shire.Android;
using Shire.Android.Controls;
using Splat;

namespace Wolf.Android.Views.InWorkout.Tablet.HRZones
{
    public class HRZoneTargetMhrBpmView : BaseFragment<HRZoneTargetMhrBpmViewModel>
    {
        protected override int LayoutId => Resource.Layout.hrzonetargetmhrbpmview;

        private TextView TargetBpmLabel { get; set; }
        private TextView TargetBpmValue { get; set; }
        private TextView TargetZoneLabel { get; set; }
        private TextView TargetMhrLabel { get; set; }
        private TextView TargetMhrValue { get; set; }
        private BasicImageView CenterIcon { get; set; }

        /// <summary>
        /// Starts as white, so reading the property before the first binding update gives white.
        /// </summary>
        private SplatColor _targetZoneColor = SplatColor.White;
        public SplatColor TargetZoneColor
        {
            get => _targetZoneColor;
            set
            {
                // Only the icon is null-checked. The three labels must already exist, which holds
                // because Apply runs after the lookups in OnViewCreated.
                _targetZoneColor = value;
                CenterIcon?.SetColorFilter(_targetZoneColor.ToNative(), PorterDuff.Mode.Multiply);
                TargetBpmLabel.SetTextColor(_targetZoneColor.ToNative());
                TargetBpmValue.SetTextColor(_targetZoneColor.ToNative());
                TargetZoneLabel.SetTextColor(_targetZoneColor.ToNative());
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            TargetBpmLabel = view.FindViewById<TextView>(Resource.Id.TargetBpmLabel);
            // Requires ViewModel to be set by this point. The label is copied once rather than
            // bound, so later ViewModel changes to it are not shown.
            TargetBpmLabel.Text = ViewModel.TargetBpmLabel;
            TargetBpmValue = view.FindViewById<TextView>(Resource.Id.TargetBpmValue);
            TargetZoneLabel = view.FindViewById<TextView>(Resource.Id.TargetZone);

            TargetMhrLabel = view.FindViewById<TextView>(Resource.Id.TargetMhrLabel);
            TargetMhrLabel.Text = ViewModel.TargetMhrLabel;
            TargetMhrValue = view.FindViewById<TextView>(Resource.Id.TargetMhrValue);

            CenterIcon = view.FindViewById<BasicImageView>(Resource.Id.CenterImage);
            // The icon is always the heart drawable. Only its tint follows the zone colour.
            CenterIcon.ResourceId = Resource.Drawable.heart;

            SetupTypeFace();

            var set = this.CreateBindingSet<HRZoneTargetMhrBpmView, HRZoneTargetMhrBpmViewModel>();
            // Applying this binding runs the colour setter, so every view it touches must be
            // assigned above.
            set.Bind(this).For(x => x.TargetZoneColor).To(vm => vm.TargetZoneColor);
            set.Bind(TargetBpmValue).For(x => x.Text).To(vm => vm.TargetBpmText);
            set.Bind(TargetMhrValue).For(x => x.Text).To(vm => vm.TargetMhrText);
            set.Bind(TargetZoneLabel).For(x => x.Text).To(vm => vm.TargetZoneText);
            set.Apply();
        }

        private void SetupTypeFace()
        {
            TargetBpmValue.Typeface = FenrevioTypeface.Type.Semibold.GetTypeface();
            TargetBpmLabel.Typeface = FenrevioTypeface.Type.Bold.GetTypeface();
            TargetMhrValue.Typeface = FenrevioTypeface.Type.Semibold.GetTypeface();
            TargetMhrLabel.Typeface = FenrevioTypeface.Type.Bold.GetTypeface();
            TargetZoneLabel.Typeface = FenrevioTypeface.Type.Regular.GetTypeface();
        }

        /// <summary>
        /// Disposes the Java view wrappers and clears the references, after which the colour setter
        /// would fail on the null labels.
        /// </summary>
        protected override void CleanUp()
        {
            TargetBpmLabel?.Dispose();
            TargetBpmLabel = null;

            TargetBpmValue?.Dispose();
            TargetBpmValue = null;

            TargetMhrLabel?.Dispose();
            TargetMhrLabel = null;

            TargetMhrValue?.Dispose();
            TargetMhrValue = null;

            TargetZoneLabel?.Dispose();
            TargetZoneLabel = null;

            CenterIcon?.Dispose();
            CenterIcon = null;
        }
    }
}
