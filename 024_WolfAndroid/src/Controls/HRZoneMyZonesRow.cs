/*
 * Shows one heart-rate zone as a row with a colour swatch, number, name, bpm range and percentage
 * range, all bound from a UserHRZoneUIAdapter. Init inflates the row, sets a default swatch
 * colour, applies an optional text colour from XML attributes, and creates a binding context whose
 * bindings wait for a DataContext. SetTextStyleForSettings can be called afterwards to change
 * margins and text sizes for a settings screen. The same file holds InWorkoutProgressAnimation,
 * which moves a progress circle's total and step progress linearly from their current values to
 * new targets on each animation frame.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Splat;
using Wolf.Core.ViewModels.InWorkout.HRZones;
using Wolf.Core.Controls;
using fenreVio.Extensions.Android;

namespace Wolf.Android.Controls
{
    public class HRZoneMyZonesRow : ConstraintLayout, IMvxBindingContextOwner
    {
        View zoneColorView;
        FenrevioTextView zoneNumberText;
        FenrevioTextView zoneNameText;
        FenrevioTextView zoneBpmText;
        FenrevioTextView zonePercentageText;

        /// <summary>
        /// Stored as a native colour; the ZoneColor getter rebuilds a SplatColor from its four
        /// channels.
        /// </summary>
        global::Android.Graphics.Color _zoneColor;

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set
            {
                if (BindingContext.DataContext != value)
                {
                    BindingContext.DataContext = value;
                }
            }
        }

        public SplatColor ZoneColor
        {
            get => SplatColor.FromArgb(_zoneColor.A, _zoneColor.R, _zoneColor.G, _zoneColor.B);
            set
            {
                _zoneColor = value.ToNative();
                // The null-conditional skips painting when the swatch has not been looked up,
                // while the colour is still stored.
                zoneColorView?.SetBackgroundColor(_zoneColor);
            }
        }

        /// <summary>
        /// Runtime constructor for an existing Java peer; it runs no Init, so the child views stay
        /// unset.
        /// </summary>
        public HRZoneMyZonesRow(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        { }

        public HRZoneMyZonesRow(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public HRZoneMyZonesRow(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context, attrs);
        }

        void Init(Context context, IAttributeSet attrs)
        {
            LayoutInflater.From(context).Inflate(Resource.Layout.InWorkoutHRZoneMyZonesRow, this, true);

            zoneColorView = FindViewById(Resource.Id.zoneColor);
            // Placeholder colour shown until the binding supplies the zone's Color.
            zoneColorView.SetBackgroundColor(Colors.HRZone1Opaque.ToNative());

            zoneNumberText = FindViewById<FenrevioTextView>(Resource.Id.zoneNumber);
            zoneNameText = FindViewById<FenrevioTextView>(Resource.Id.zoneName);
            zoneBpmText = FindViewById<FenrevioTextView>(Resource.Id.zoneBpm);
            zonePercentageText = FindViewById<FenrevioTextView>(Resource.Id.zonePercentage);

            // Attributes are present only when the row is created from XML; otherwise the text
            // keeps the layout's colours.
            if (context != null && attrs != null)
            {
                TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.InWorkoutHRZones);
                if (a != null)
                {
                    // Falls back to Primary_Background when the TextColor attribute is absent.
                    var textColor = a.GetColor(Resource.Styleable.InWorkoutHRZones_TextColor, Context.GetColorCompat(Resource.Color.Primary_Background));
                    zoneNameText.SetTextColor(textColor);
                    zoneBpmText.SetTextColor(textColor);
                    zoneNumberText.SetTextColor(textColor);
                    zonePercentageText.SetTextColor(textColor);
                    // Recycled only after every value has been read from it.
                    a.Recycle();
                }
            }

            // Same requirement as elsewhere: the Context must implement IMvxLayoutInflaterHolder.
            BindingContext = new MvxAndroidBindingContext(Context, (MvvmCross.Binding.Droid.Views.IMvxLayoutInflaterHolder)Context, null);
            BindingContext.DelayBind(BindProperties);
        }

        void BindProperties()
        {

            // Title fills the number field; Name, the two range strings and Color fill the rest.
            var bindingSet = this.CreateBindingSet<HRZoneMyZonesRow, UserHRZoneUIAdapter>();

            bindingSet.Bind(zoneNumberText).For(x => x.Text).To(zone => zone.Title);

            bindingSet.Bind(zoneNameText).For(x => x.Text).To(zone => zone.Name);

            bindingSet.Bind(zoneBpmText).For(x => x.Text).To(zone => zone.BpmRangeString);

            bindingSet.Bind(zonePercentageText).For(x => x.Text).To(zone => zone.PercentageRangeString);

            // Routes Color through the ZoneColor setter, which converts it and paints the swatch.
            bindingSet.Bind(this).For(x => x.ZoneColor).To(zone => zone.Color);

            bindingSet.Apply();

        }

        /// <summary>
        /// Margins are changed in place on the existing params objects, which must be
        /// MarginLayoutParams; the text size changes that follow request a new layout.
        /// </summary>
        public void SetTextStyleForSettings()
        {
            var zoneNumberParams = zoneNumberText.LayoutParameters as ViewGroup.MarginLayoutParams;
            zoneNumberParams.MarginStart = Context.Resources.GetDimensionPixelSize(Resource.Dimension.Units_0_8);

            var zonePercentageParams = zonePercentageText.LayoutParameters as ViewGroup.MarginLayoutParams;
            zonePercentageParams.MarginEnd = Context.Resources.GetDimensionPixelSize(Resource.Dimension.Units_3);

            // Px is used because GetDimensionPixelSize has already converted to pixels; the
            // default sp unit would scale the size a second time.
            zoneNumberText.SetTextSize(global::Android.Util.ComplexUnitType.Px, Context.Resources.GetDimensionPixelSize(Resource.Dimension.UnitsNew_3_5));
            zoneNameText.SetTextSize(global::Android.Util.ComplexUnitType.Px, Context.Resources.GetDimensionPixelSize(Resource.Dimension.UnitsNew_3_5));
            zoneBpmText.SetTextSize(global::Android.Util.ComplexUnitType.Px, Context.Resources.GetDimensionPixelSize(Resource.Dimension.UnitsNew_3_5));
            zonePercentageText.SetTextSize(global::Android.Util.ComplexUnitType.Px, Context.Resources.GetDimensionPixelSize(Resource.Dimension.UnitsNew_3_5));
        }
    }

    /// <summary>
    /// Animates both progress values of an InWorkoutProgressCircleView between their start and
    /// target values.
    /// </summary>
    public class InWorkoutProgressAnimation : global::Android.Views.Animations.Animation
    {
        InWorkoutProgressCircleView progressCircle;
        float oldTotalProgress;
        float newTotalProgress;
        float oldStepProgress;
        float newStepProgress;

        /// <summary>
        /// Start values are read from the view when the animation is constructed, not when it
        /// starts, so later changes to the view before it runs are overwritten.
        /// </summary>
        public InWorkoutProgressAnimation(InWorkoutProgressCircleView progressView, float totalProgress, float stepProgress)
        {
            progressCircle = progressView;
            oldTotalProgress = progressView.TotalProgress;
            newTotalProgress = totalProgress;

            oldStepProgress = progressView.StepProgress;
            newStepProgress = stepProgress;
        }

        protected override void ApplyTransformation(float interpolatedTime, global::Android.Views.Animations.Transformation t)
        {
            base.ApplyTransformation(interpolatedTime, t);

            // Only a target above 0 is animated; a target of 0 or less leaves the current value as
            // it is.
            if (newTotalProgress > 0)
            {
                var interpolatedTotalProgress = CalculateInterpolatedProgress(oldTotalProgress, newTotalProgress, interpolatedTime);
                progressCircle.TotalProgress = interpolatedTotalProgress;
            }

            if (newStepProgress > 0)
            {
                var interpolatedStepProgress = CalculateInterpolatedProgress(oldStepProgress, newStepProgress, interpolatedTime);
                progressCircle.StepProgress = interpolatedStepProgress;
            }

            // Requested every frame so the circle is measured and drawn again with the new values.
            progressCircle.RequestLayout();
        }

        /// <summary>
        /// Linear blend of the already-interpolated time: old 0.2, new 0.6 and time 0.5 give 0.2 +
        /// 0.4 × 0.5 = 0.4.
        /// </summary>
        static float CalculateInterpolatedProgress(float oldProgress, float newProgress, float interpolatedTime)
        {
            var difference = newProgress - oldProgress;
            var nextProgress = oldProgress + (difference * interpolatedTime);
            return nextProgress;
        }
    }
}
