/*
 * A RecyclerView row for a station picker, bound one-way to a StationChangerItemViewModel, whose
 * look follows three flags: enabled, selected and loading. The constructor looks up the child
 * views once and builds the enabled and disabled drawables for the background and the "new" badge
 * from the StationChangerButton styled attributes. The Selected, Enabled and IsLoading setters
 * store their flag first, then restyle the row; the text-color getters read those stored flags, so
 * the setters share that state. Selection also starts or cancels an endlessly repeating pulse
 * animation on a separate view, and Dispose stops that animation before releasing it.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Java.Lang;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.BindingContext;
using Wolf.Android.Util;
using Wolf.Android.Views;
using Wolf.Core.Music.ViewModels;
using fenreVio.Extensions.Android;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Wolf.Core.Resources;
using R = Wolf.Android.Resource;


namespace Wolf.Android.Music.FeedFm
{
    /// <summary>
    /// The base class calls SetupBindings with a binding set typed to this holder and its view
    /// model.
    /// </summary>
    public class StationChangerItemView : BaseMvxRecyclerViewHolder<StationChangerItemView, StationChangerItemViewModel>
    {
        public StationChangerItemView(global::Android.Views.View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            this.itemView = itemView;
            stationName = itemView?.FindViewById<AppCompatTextView>(R.Id.AnimatedStationChangerItem_StationName);
            loadingView = itemView?.FindViewById<CircularLoadingView>(R.Id.AnimatedStationChangerItem_LoadingView);
            animationView = itemView?.FindViewById<global::Android.Views.View>(R.Id.AnimatedStationChangerItem_AnimationView);
            backgroundView = itemView?.FindViewById<global::Android.Views.View>(R.Id.AnimatedStationChangerItem_Background);
            labelNew = itemView?.FindViewById<AppCompatTextView>(R.Id.AnimatedStationChangerItem_LabelNew);

            labelNew.Text = AppStrings.feed_fm_new_station_badge;

            var viewContext = itemView?.Context;
            // The disabled background is loaded from the resource before the styled attributes are
            // read, so it has a value even if they cannot be obtained.
            backgroundDisabledDrawable = viewContext?.GetDrawable(R.Drawable.button_station_changer_disabled);
            var attrs = viewContext?.ObtainStyledAttributes(R.Styleable.StationChangerButton);
            try
            {
                if (attrs != null)
                {
                    // GetResourceId returns the given resource when the theme does not define that
                    // attribute index, so these drawables fall back to the built-in station
                    // changer buttons.
                    backgroundEnabledDrawable = viewContext?.GetDrawable(attrs.GetResourceId(1, R.Drawable.button_station_changer_enabled));
                    backgroundDisabledDrawable = viewContext?.GetDrawable(attrs.GetResourceId(2, R.Drawable.button_station_changer_disabled));

                    // The enabled badge border uses the same selected color for both color
                    // arguments.
                    labelNewEnabledDrawable = ImageUtil.FeedFmNewLabelBorder(
                        new global::Android.Graphics.Color(ContextCompat.GetColor(viewContext, R.Color.wolf_feed_fm_station_changer_enabled_selected)),
                        new global::Android.Graphics.Color(ContextCompat.GetColor(viewContext, R.Color.wolf_feed_fm_station_changer_enabled_selected)),
                        viewContext.Resources.GetDimensionPixelSize(R.Dimension.border_width_station_selected),
                        viewContext.Resources.GetDimensionPixelSize(R.Dimension.border_radius));
                    labelNewDisabledDrawable = ImageUtil.FeedFmNewLabelBorder(
                        new global::Android.Graphics.Color(ContextCompat.GetColor(viewContext, 2131099940)),
                        new global::Android.Graphics.Color(ContextCompat.GetColor(viewContext, 2131099941)),
                        viewContext.Resources.GetDimensionPixelSize(R.Dimension.border_width_station_selected),
                        viewContext.Resources.GetDimensionPixelSize(R.Dimension.border_radius));
                }
            }
            finally
            {
                // Recycling in finally returns the TypedArray even if loading a drawable or color
                // throws.
                attrs?.Recycle();
            }

            visibilityGoneValue = new VisibilityGoneValueConverter(false);
        }

        /// <summary>
        /// Re-reads the styled attributes on every access, so the color follows the current theme.
        /// Selected wins over Enabled: selected=true with enabled=false still returns the selected
        /// color (index 4), and only an unselected row uses index 5 or 3.
        /// </summary>
        private Color StationTextColor
        {
            get
            {
                var attrs = stationName.Context?.ObtainStyledAttributes(R.Styleable.StationChangerButton);
                try
                {
                    if (attrs == null)
                    {
                        return stationName.Context.GetColorCompat(R.Color.wolf_feed_fm_station_changer_enabled_text);
                    }

                    if (selected)
                    {
                        return stationName.Context.GetColorCompat(attrs.GetResourceId(4, R.Color.wolf_feed_fm_station_changer_enabled_selected));
                    }

                    return enabled
                        ? stationName.Context.GetColorCompat(attrs.GetResourceId(5, R.Color.wolf_feed_fm_station_changer_enabled_text))
                        : stationName.Context.GetColorCompat(attrs.GetResourceId(3, R.Color.wolf_feed_fm_station_changer_disabled_text));
                }
                finally
                {
                    attrs?.Recycle();
                }
            }
        }

        /// <summary>
        /// Depends only on the enabled flag, so the badge text color ignores selection.
        /// </summary>
        private Color LabelNewTextColor =>
           stationName.Context.GetColorCompat(enabled ? 2131100155 : R.Color.wolf_feed_fm_station_changer_disabled_text);

        public bool Selected
        {
            get => selected;
            set
            {
                // The field is set before StationTextColor is read below, because that getter
                // branches on it.
                selected = value;
                itemView.Selected = selected;
                // The pulse view only shows when the row is selected and not loading. IsLoading
                // hides it again, and clearing loading brings it back for a selected row.
                animationView.Visibility = value && !IsLoading ? ViewStates.Visible : ViewStates.Gone;
                var attrs = itemView.Context?.ObtainStyledAttributes(R.Styleable.StationChangerButton);
                try
                {
                    // A selected row's name is drawn bold, an unselected one in the standard face.
                    stationName.SetTypeface(value ? FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.Bold) : FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.Standard), TypefaceStyle.Normal);
                    stationName.SetTextColor(StationTextColor);

                    labelNew.SetTextColor(LabelNewTextColor);
                }
                finally
                {
                    attrs?.Recycle();
                }

                // Selecting forces the enabled background even on a disabled row. Deselecting
                // restores the background that matches Enabled.
                if (value)
                {
                    StartPulseAnimation();
                    backgroundView.Background = backgroundEnabledDrawable;
                }
                else
                {
                    CancelPulseAnimation();
                    backgroundView.Background = enabled ? backgroundEnabledDrawable : backgroundDisabledDrawable;
                }
            }
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                // Also toggles the row's own enabled state, which affects touch handling as well
                // as drawing.
                itemView.Enabled = enabled;

                // The field must already be updated here, since StationTextColor and
                // LabelNewTextColor read it.
                stationName.SetTextColor(StationTextColor);

                // This ignores selection, so a later Enabled change on a selected row replaces the
                // enabled background that Selected forced.
                backgroundView.Background = value ? backgroundEnabledDrawable : backgroundDisabledDrawable;

                labelNew.SetTextColor(LabelNewTextColor);
                labelNew.SetTypeface(FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.Standard), TypefaceStyle.Normal);
                // The badge border drawables are the ones built in the constructor from the styled
                // attributes.
                labelNew.Background = value ? labelNewEnabledDrawable : labelNewDisabledDrawable;
            }
        }

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                // The spinner replaces the station name, so only one of the two is visible at a
                // time.
                stationName.Visibility = isLoading ? ViewStates.Gone : ViewStates.Visible;
                loadingView.Visibility = isLoading ? ViewStates.Visible : ViewStates.Gone;
                if (value)
                {
                    animationView.Visibility = ViewStates.Gone;
                }
                else if (selected)
                {
                    animationView.Visibility = ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// All bindings are one-way, so changes flow only from the view model into these setters
        /// and views.
        /// </summary>
        protected override void SetupBindings(MvxFluentBindingDescriptionSet<StationChangerItemView, StationChangerItemViewModel> bindingSet)
        {

            bindingSet.Bind(stationName).For(x => x.Text).To(vm => vm.DisplayName).OneWay();
            bindingSet.Bind(this).For(x => x.Enabled).To(vm => vm.Enabled).OneWay();
            bindingSet.Bind(this).For(x => x.Selected).To(vm => vm.Selected).OneWay();
            bindingSet.Bind(this).For(x => x.IsLoading).To(vm => vm.IsLoading).OneWay();
            // The badge's Visibility comes from IsNew through the converter created in the
            // constructor.
            bindingSet.Bind(labelNew).For(x => x.Visibility).To(vm => vm.IsNew).WithConversion(visibilityGoneValue, null);
        }

        /// <summary>
        /// Backing flags for the bound properties; the color getters and the other setters read
        /// them.
        /// </summary>
        private bool enabled;
        private AppCompatTextView stationName;
        private CircularLoadingView loadingView;
        private global::Android.Views.View animationView;
        private global::Android.Views.View itemView;
        private global::Android.Views.View backgroundView;
        private Drawable backgroundEnabledDrawable;
        private Drawable backgroundDisabledDrawable;

        private AppCompatTextView labelNew;
        private Drawable labelNewEnabledDrawable;
        private Drawable labelNewDisabledDrawable;
        private VisibilityGoneValueConverter visibilityGoneValue;

        private bool selected;

        /// <summary>
        /// Holds the current pulse animator, replaced on each selection and released on dispose.
        /// </summary>
        private ObjectAnimator objectAnimator;

        private void StartPulseAnimation()
        {
            // Each call cancels and releases the previous animator before building a new one
            // and replacing the field.
            CancelPulseAnimation();
            objectAnimator = objectAnimator?.DisposeSafe();
            // Each cycle grows the pulse view slightly (scaleX 1.02 to 1.045, scaleY 1.05 to 1.13)
            // while it fades from 0.7 opacity to fully transparent.
            objectAnimator = ObjectAnimator.OfPropertyValuesHolder(
                animationView,
                PropertyValuesHolder.OfFloat("scaleX", 1.02f, 1.045f),
                PropertyValuesHolder.OfFloat("scaleY", 1.05f, 1.13f),
                PropertyValuesHolder.OfFloat("alpha", 0.7f, 0f));

            objectAnimator.SetTarget(animationView);
            objectAnimator.SetDuration(1500);
            // A repeat count of -1 is ValueAnimator.INFINITE; with Restart, each 1500 ms cycle
            // jumps back to the start values instead of reversing.
            objectAnimator.RepeatCount = -1;
            objectAnimator.RepeatMode = ValueAnimatorRepeatMode.Restart;
            objectAnimator.Start();
        }

        private void CancelPulseAnimation()
        {
            // Only a running animator is cancelled; a stopped one is left as is, and a null field
            // makes the call a no-op.
            if (objectAnimator != null && !objectAnimator.IsRunning)
            {
                return;
            }
            objectAnimator?.Cancel();
        }

        private bool isLoading;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Bindings are cleared before the views are disposed, so no binding update reaches
                // a released view.
                BindingContext?.ClearAllBindings();
                itemView = itemView?.DisposeSafe();
                labelNew = labelNew?.DisposeSafe();
                loadingView = loadingView?.DisposeSafe();
                backgroundView = backgroundView?.DisposeSafe();
                stationName = stationName?.DisposeSafe();
                // The animator is cancelled before it is disposed so it stops driving the pulse
                // view first.
                CancelPulseAnimation();
                objectAnimator = objectAnimator?.DisposeSafe();
            }
        }
    }
}
