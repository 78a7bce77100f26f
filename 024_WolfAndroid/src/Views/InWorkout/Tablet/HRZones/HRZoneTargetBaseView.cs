/*
 * Abstract tablet fragment that shows current and target heart-rate readings with a centre icon,
 * shared by the BPM and percentage variants. OnViewCreated finds the views, sets their typefaces
 * and binds ViewModel values to properties on the fragment itself. Those properties push text
 * straight into the TextViews or recolour them. InTargetZone and TargetZoneColor share the two
 * fields below, so a change to either one repaints the target texts consistently. Subclasses call
 * the base OnViewCreated first and then choose whether CurrentPercentage is shown. CleanUp
 * disposes the view wrappers and clears the references.
 */
using Android.App;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.InWorkout.HRZones;
using Wolf.Android.Converters.InWorkout;
using Shire.Android;
using Shire.Android.Controls;
using Splat;
using Color = Android.Graphics.Color;

namespace Wolf.Android.Views.InWorkout.Tablet.HRZones
{
    public abstract class HRZoneTargetBaseView<TViewModel> : BaseFragment<TViewModel>
        where TViewModel : HRZoneTargetBaseViewModel
    {
        protected override int LayoutId => Resource.Layout.hrzonetargetview;

        /// <summary>
        /// Read by the TargetZoneColor setter to decide whether the target texts need repainting
        /// with a new colour.
        /// </summary>
        bool _inTargetZone;
        SplatColor _targetZoneColor;

        protected TextView CurrentLabel { get; set; }
        protected TextView CurrentValue { get; set; }
        protected TextView CurrentPercentage { get; set; }
        protected TextView TargetLabel { get; set; }
        protected TextView TargetValue { get; set; }
        protected TextView TargetZone { get; set; }
        protected TextView DebugWorkoutLevelChange { get; set; }
        protected BasicImageView CenterImage { get; set; }

        /// <summary>
        /// Write-only binding target: the getter always returns null and the text lives in the
        /// TextView. Setting it is valid only between OnViewCreated and CleanUp, because the setter
        /// dereferences CurrentLabel. The other text properties below follow the same rule.
        /// </summary>
        public string CurrentLabelText
        {
            get => null;
            set => CurrentLabel.Text = value;
        }

        public string CurrentValueText
        {
            get => null;
            set => CurrentValue.Text = value;
        }

        public string TargetLabelText
        {
            get => null;
            set => TargetLabel.Text = value;
        }

        public string TargetValueText
        {
            get => null;
            set => TargetValue.Text = value;
        }

        public string TargetZoneText
        {
            get => null;
            set => TargetZone.Text = value;
        }
        
        public string DebugWorkoutLevelChangeText
        {
            get => null;
            set => DebugWorkoutLevelChange.Text = value;
        }

        /// <summary>
        /// Inside the zone, the three target texts take the zone colour and the zone text is shown.
        /// Outside it, they turn white and the zone text is Gone, so it takes no layout space.
        /// </summary>
        public bool InTargetZone
        {
            get => _inTargetZone;
            set
            {
                _inTargetZone = value;
                if (_inTargetZone)
                {
                    // Uses the colour stored at this moment; a later TargetZoneColor change
                    // reapplies it while still inside the zone.
                    TargetLabel.SetTextColor(_targetZoneColor.ToNative());
                    TargetValue.SetTextColor(_targetZoneColor.ToNative());
                    TargetZone.SetTextColor(_targetZoneColor.ToNative());
                    TargetZone.Visibility = ViewStates.Visible;
                }
                else
                {
                    var white = Color.White;
                    TargetLabel.SetTextColor(white);
                    TargetValue.SetTextColor(white);
                    TargetZone.SetTextColor(white);
                    TargetZone.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Multiply tints the centre image per colour channel. A white pixel becomes the zone
        /// colour, while a black pixel stays black.
        /// </summary>
        public SplatColor TargetZoneColor
        {
            get => _targetZoneColor;
            set
            {
                _targetZoneColor = value;
                CenterImage?.SetColorFilter(_targetZoneColor.ToNative(), PorterDuff.Mode.Multiply);
                // Assigning the flag its own value re-runs the InTargetZone setter so the texts
                // pick up the new colour. Out of the zone they stay white.
                if (_inTargetZone)
                    InTargetZone = _inTargetZone;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // These lookups must run before SetupTypeFace and the bindings, since both dereference
            // the views without null checks.
            CurrentLabel = view.FindViewById<TextView>(Resource.Id.CurrentLabel);
            CurrentValue = view.FindViewById<TextView>(Resource.Id.CurrentValue);
            TargetLabel = view.FindViewById<TextView>(Resource.Id.TargetLabel);
            TargetValue = view.FindViewById<TextView>(Resource.Id.TargetValue);
            TargetZone = view.FindViewById<TextView>(Resource.Id.TargetZone);
            CurrentPercentage = view.FindViewById<TextView>(Resource.Id.CurrentPercentage);
            DebugWorkoutLevelChange = view.FindViewById<TextView>(Resource.Id.DebugWorkoutLevelChange);
            CenterImage = view.FindViewById<BasicImageView>(Resource.Id.CenterImage);

            SetupTypeFace();

            // The set is typed with the base ViewModel type, so the same bindings work for every
            // subclass ViewModel.
            var set = this.CreateBindingSet<HRZoneTargetBaseView<TViewModel>, HRZoneTargetBaseViewModel>();
            // TargetZoneColor is bound before InTargetZone, so the texts take the zone colour
            // when first shown inside the zone.
            set.Bind(this).For(x => x.TargetZoneColor).To(vm => vm.TargetZoneColor);
            set.Bind(this).For(x => x.InTargetZone).To(vm => vm.InTargetZone);
            set.Bind(this).For(x => x.CurrentLabelText).To(vm => vm.CurrentLabelText);
            set.Bind(this).For(x => x.CurrentValueText).To(vm => vm.CurrentValueText);
            set.Bind(this).For(x => x.TargetLabelText).To(vm => vm.TargetLabelText);
            set.Bind(this).For(x => x.TargetValueText).To(vm => vm.TargetValueText);
            set.Bind(this).For(x => x.TargetZoneText).To(vm => vm.TargetZoneText);
            // The converter turns the ViewModel's CenterIcon into a drawable id for the image.
            set.Bind(CenterImage).For(x => x.ResourceId).To(vm => vm.CenterIcon).WithConversion(new CenterImageToResourceIdConverter());
            set.Apply();
        }

        /// <summary>
        /// Semibold is used for the value fields, bold for the labels and regular for the zone
        /// text.
        /// </summary>
        private void SetupTypeFace()
        {
            CurrentPercentage.Typeface = FenrevioTypeface.Type.Semibold.GetTypeface();
            CurrentValue.Typeface = FenrevioTypeface.Type.Semibold.GetTypeface();
            TargetValue.Typeface = FenrevioTypeface.Type.Semibold.GetTypeface();
            CurrentLabel.Typeface = FenrevioTypeface.Type.Bold.GetTypeface();
            TargetLabel.Typeface = FenrevioTypeface.Type.Bold.GetTypeface();
            TargetZone.Typeface = FenrevioTypeface.Type.Regular.GetTypeface();
        }

        /// <summary>
        /// After this runs, the text and InTargetZone setters would dereference null views, so
        /// bindings must no longer push values into them.
        /// </summary>
        protected override void CleanUp()
        {
            CurrentLabel?.Dispose();
            CurrentLabel = null;

            CurrentValue?.Dispose();
            CurrentValue = null;

            CurrentPercentage?.Dispose();
            CurrentPercentage = null;

            TargetLabel?.Dispose();
            TargetLabel = null;

            TargetValue?.Dispose();
            TargetValue = null;

            TargetZone?.Dispose();
            TargetZone = null;

            CenterImage?.Dispose();
            CenterImage = null;
        }
    }
}
