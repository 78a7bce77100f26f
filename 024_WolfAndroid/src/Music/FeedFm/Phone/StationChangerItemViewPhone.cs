/*
 * Recycler row for a music station whose bound properties restyle the child views directly.
 * Bindings push the view model's name, Enabled, Selected, IsLoading and IsNew into the row. Each
 * setter recomputes colors from the current selected and enabled fields, so the look depends on
 * which setter ran last. Selecting starts an endlessly repeating pulse on a separate view, and
 * loading swaps the name for a spinner and hides that pulse. The constructor must find the child
 * views and build the drawables before any binding fires, since every setter uses them.
 */
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Wolf.Android.Util;
using Wolf.Android.Views;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Resources;

namespace Wolf.Android.Music.FeedFm.Phone
{
    public class StationChangerItemViewPhone : BaseMvxRecyclerViewHolder<StationChangerItemViewPhone, StationChangerItemViewModel>
    {
        /// <summary>
        /// Backs Enabled and is read by both color getters.
        /// </summary>
        private bool enabled;
        private View itemView;
        private AppCompatTextView stationName;
        private CircularLoadingView loadingView;
        private View animationView;
        private View backgroundView;
        private Drawable backgroundEnabledDrawable;
        private Drawable backgroundDisabledDrawable;
        private AppCompatTextView labelNew;
        private Drawable labelNewEnabledDrawable;
        private Drawable labelNewDisabledDrawable;

        private VisibilityGoneValueConverter visibilityGoneValue;

        /// <summary>
        /// Selection outranks the enabled flag: a selected row uses the selected color even when
        /// disabled. Otherwise the disabled or enabled color applies.
        /// </summary>
        private Color StationTextColor
        {
            get
            {
                return selected ?
                    stationName.Context.GetColorCompat(Resource.Color.feed_fm_new_station_label_text_selected)
                    :
                    !enabled ?
                    stationName.Context.GetColorCompat(Resource.Color.feed_fm_station_label_text_disabled)
                    :
                    stationName.Context.GetColorCompat(Resource.Color.feed_fm_station_label_text_enabled);
            }
        }

        /// <summary>
        /// Ignores selection, so the badge keeps its enabled or disabled color whichever way
        /// Selected is set.
        /// </summary>
        private Color LabelNewTextColor
        {
            get
            {
                return !enabled ?
                    stationName.Context.GetColorCompat(Resource.Color.feed_fm_station_label_text_disabled)
                    :
                    stationName.Context.GetColorCompat(Resource.Color.feed_fm_new_station_label_text_enabled);
            }
        }

        private bool selected;

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                itemView.Selected = selected;
                // The pulse view stays hidden while loading, so a row selected during loading
                // shows no pulse until loading ends.
                animationView.Visibility = value && !IsLoading ? ViewStates.Visible : ViewStates.Gone;
                // Selected rows switch to the light face, and unselected rows return to the
                // regular one.
                stationName.SetTypeface(value ? FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.FranklinGothicLight) : FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.FranklinGothic), TypefaceStyle.Normal);
                // Colors are refreshed after selected is stored, since the getters read that
                // field.
                stationName.SetTextColor(StationTextColor);
                labelNew.SetTextColor(LabelNewTextColor);

                // Selecting forces the enabled background even when Enabled is false; deselecting
                // restores the background that matches Enabled.
                if (value)
                {
                    // Each selection cancels the previous animator before creating a new one and
                    // replacing the field.
                    CancelPulseAnimation();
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

        /// <summary>
        /// Only the latest pulse animator is held; each selection replaces it.
        /// </summary>
        private ObjectAnimator objectAnimator;

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // Setting Enabled after Selected replaces the forced enabled background, so a
                // selected row set to disabled shows the disabled background.
                enabled = value;
                itemView.Enabled = enabled;
                stationName.SetTextColor(StationTextColor);
                backgroundView.Background = value ? backgroundEnabledDrawable : backgroundDisabledDrawable;
                labelNew.SetTextColor(LabelNewTextColor);

                // The badge always uses the regular face, whatever the state.
                labelNew.SetTypeface(FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.FranklinGothic), TypefaceStyle.Normal);
                // Badge border drawables are built once in the constructor and only swapped here.
                labelNew.Background = value ? labelNewEnabledDrawable : labelNewDisabledDrawable;
            }
        }

        private bool isLoading;

        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                // Clearing IsLoading brings the pulse view back when the row is selected.
                isLoading = value;
                stationName.Visibility = isLoading ? ViewStates.Gone : ViewStates.Visible;
                loadingView.Visibility = isLoading ? ViewStates.Visible : ViewStates.Gone;
                // Neither branch touches the animator; only the visibility of the pulse view
                // changes.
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
        /// Child views are looked up once by id and kept in fields for the setters.
        /// </summary>
        public StationChangerItemViewPhone(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            this.itemView = itemView;
            stationName = itemView?.FindViewById<AppCompatTextView>(Resource.Id.station_name);
            loadingView = itemView?.FindViewById<CircularLoadingView>(Resource.Id.stations_name_loading_view);
            animationView = itemView?.FindViewById<View>(Resource.Id.animation_view);
            backgroundView = itemView?.FindViewById<View>(Resource.Id.background_view);
            labelNew = itemView?.FindViewById<AppCompatTextView>(Resource.Id.feed_fm_label_new_station);
            // The badge text is set once here; bindings only control its visibility.
            labelNew.Text = AppStrings.feed_fm_new_station_badge;

            var itemContext = itemView.Context;
            // The enabled background reuses the dialog background drawable.
            backgroundDisabledDrawable = itemContext?.GetDrawable(Resource.Drawable.station_changer_item_background_disabled);
            backgroundEnabledDrawable = itemContext?.GetDrawable(Resource.Drawable.confirm_dialog_background);

            // Border width and corner radius are read in pixels for the badge drawables.
            var labelNewBorder = itemContext.Resources.GetDimensionPixelSize(Resource.Dimension.feed_fm_label_border);
            var labelNewRadius = itemContext.Resources.GetDimensionPixelSize(Resource.Dimension.label_border_radius);
            // The enabled badge passes the selected-label color twice, while the disabled badge
            // takes separate border and fill colors.
            labelNewEnabledDrawable = ImageUtil.FeedFmNewLabelBorder(
                                        new Color(ContextCompat.GetColor(itemContext, Resource.Color.feed_fm_new_station_label_text_selected)),
                                        new Color(ContextCompat.GetColor(itemContext, Resource.Color.feed_fm_new_station_label_text_selected)),
                                        labelNewRadius, labelNewBorder);
            labelNewDisabledDrawable = ImageUtil.FeedFmNewLabelBorder(
                                        new Color(ContextCompat.GetColor(itemContext, Resource.Color.feed_fm_new_station_label_border_disabled)),
                                        new Color(ContextCompat.GetColor(itemContext, Resource.Color.feed_fm_new_station_label_fill_disabled)),
                                        labelNewRadius, labelNewBorder);
            // Converter for the IsNew binding, created once per row.
            visibilityGoneValue = new VisibilityGoneValueConverter(false);
        }

        /// <summary>
        /// The first four bindings are one-way; IsNew uses the binding's default mode.
        /// </summary>
        protected override void SetupBindings(MvxFluentBindingDescriptionSet<StationChangerItemViewPhone, StationChangerItemViewModel> bindingSet)
        {
            bindingSet.Bind(stationName).For(x => x.Text).To(vm => vm.DisplayName).OneWay();
            bindingSet.Bind(this).For(x => x.Enabled).To(vm => vm.Enabled).OneWay();
            bindingSet.Bind(this).For(x => x.Selected).To(vm => vm.Selected).OneWay();
            bindingSet.Bind(this).For(x => x.IsLoading).To(vm => vm.IsLoading).OneWay();
            bindingSet.Bind(labelNew).For(x => x.Visibility).To(vm => vm.IsNew).WithConversion(visibilityGoneValue);
        }

        private void StartPulseAnimation()
        {
            // The pulse grows from 1.02 to 1.045 wide and from 1.05 to 1.13 tall while fading from
            // fully opaque to transparent.
            objectAnimator = ObjectAnimator.OfPropertyValuesHolder(animationView,
                PropertyValuesHolder.OfFloat("scaleX", 1.02f, 1.045f),
                PropertyValuesHolder.OfFloat("scaleY", 1.05f, 1.13f),
                PropertyValuesHolder.OfFloat("alpha", 1f, 0.0f));

            objectAnimator.SetTarget(animationView);
            // Each cycle lasts 1500 ms and restarts from the start values without end, so the
            // animation runs until it is cancelled.
            objectAnimator.SetDuration(1500);
            objectAnimator.RepeatCount = ValueAnimator.Infinite;
            objectAnimator.RepeatMode = ValueAnimatorRepeatMode.Restart;
            objectAnimator.Start();
        }

        /// <summary>
        /// Cancels only a running animator. The field keeps the stopped instance until the next
        /// selection replaces it or Dispose runs.
        /// </summary>
        private void CancelPulseAnimation()
        {
            if (objectAnimator != null && objectAnimator.IsRunning)
                objectAnimator?.Cancel();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Bindings are cleared before the views go, so later view-model changes reach no
                // setter.
                BindingContext?.ClearAllBindings();
                itemView = itemView?.DisposeSafe();
                stationName = stationName?.DisposeSafe();
                loadingView = loadingView?.DisposeSafe();
                backgroundView = backgroundView?.DisposeSafe();
                labelNew = labelNew?.DisposeSafe();
                // The animator is cancelled before its disposal, so it stops driving the pulse
                // view.
                CancelPulseAnimation();
                objectAnimator = objectAnimator?.DisposeSafe();
            }
        }
    }
}
