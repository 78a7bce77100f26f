/*
 * Shows a workout log screen bound to NoWifiLogScreenViewModel: a fixed banner photo, the workout
 * title, delete, finish and repeat buttons, and a grid of summary stats. SetupView builds one
 * binding set and sets up the stats RecyclerView with a GridLayoutManager and a LogScreenAdapter.
 * It binds SummaryStats both to the list and to the Columns property, whose setter narrows the
 * grid for short lists. The banner's first layout pass reports a size to the view model, activity
 * results are passed to the sharing helper, and back presses finish through the view model.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platform.Core;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Util.Share;
using Shire.Core.Converters;
using Wolf.Android.Controls.RecyclerDecorations;
using Wolf.Android.Converters;
using Wolf.Android.Util;
using Wolf.Core.ControlModels;
using Wolf.Core.Converters;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.LogScreen;
using AUri = Android.Net.Uri;
using MvvmCross.Binding.Droid.BindingContext;
using Android.Runtime;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using Shire.Android.Controls.WebViews;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Wolf.Core.ControlModels;

namespace Wolf.Android.Views.LogScreen
{
    /// <summary>
    /// AdjustResize lets the window shrink when the soft keyboard opens. The listed configuration
    /// changes are handled without recreating the activity.
    /// </summary>
    [Activity(Theme = "@style/NoWifiLogScreenTheme.Light",
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class NoWifiLogScreenView : BaseActivity<NoWifiLogScreenViewModel>, View.IOnLayoutChangeListener
    {
        /// <summary>
        /// Kept so the layout listener can be removed in OnLayoutChange and CleanUp.
        /// </summary>
        private BetterImageView bannerImage;
        /// <summary>
        /// Kept so the Columns setter can change the span count after setup.
        /// </summary>
        private GridLayoutManager layoutManager;

        protected override int LayoutResId => Resource.Layout.NoWifiLogScreenView;

        /// <summary>
        /// Clean up any resources here
        /// </summary>
        protected override void CleanUp()
        {
            // Removes the listener in case the banner was never laid out, since OnLayoutChange
            // removes it only on its first call.
            bannerImage?.RemoveOnLayoutChangeListener(this);
        }

        /// <summary>
        /// Helper method to setup the activity.  Should be called after SetContentView()
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();

            var visibilityConverter = new VisibilityGoneValueConverter();
            var visibilityInverseConverter = new InvertedVisibilityGoneValueConverter();

            var set = this.CreateBindingSet<NoWifiLogScreenView, NoWifiLogScreenViewModel>();

            var deleteBtn = FindViewById<ImageButton>(Resource.Id.log_screen_delete);
            set.Bind(deleteBtn)
                .For(deleteBtn.ClickEvent())
                .To(x => x.DeleteWorkout);

            var finishButton = FindViewById<FenrevioTextView>(Resource.Id.bottom_button);
            set.Bind(finishButton)
               .For(x => x.Text)
               .To(vm => vm.FinishButtonText)
               .OneWay();
            set.Bind(finishButton)
                .For(finishButton.ClickEvent())
                .To(x => x.FinishWorkout);

            var repeatButton = FindViewById<FenrevioTextView>(Resource.Id.repeat_workout);
            // The repeat label is set once from AppStrings and upper-cased rather than bound, so
            // it does not follow view model changes.
            repeatButton.Text = AppStrings.repeat.ToUpper();
            set.Bind(repeatButton)
                .For(finishButton.ClickEvent())
                .To(x => x.RepeatWorkout);

            bannerImage = FindViewById<BetterImageView>(Resource.Id.log_screen_banner_image);
            // Registers this activity for the banner's layout changes; OnLayoutChange uses the
            // first one to report dimensions to the view model.
            bannerImage.AddOnLayoutChangeListener(this);

            var fixedBgId = Resource.Drawable.fitness_stock_photo_1_720p;

            bannerImage.ResourceId = fixedBgId;

            var transparentOverlay = FindViewById<RelativeLayout>(Resource.Id.log_screen_banner_overlay);
            var loadingIndicator = FindViewById<View>(Resource.Id.loading_indicator_outer);
            var workoutStatsTextView = FindViewById<LinearLayout>(Resource.Id.log_screen_stats_layout_v4);
            var workoutTitle = FindViewById<FenrevioTextView>(Resource.Id.log_screen_title);
            var statsItems = FindViewById<MvxRecyclerView>(Resource.Id.log_screen_stats_items);
            var footer = FindViewById<CoordinatorLayout>(Resource.Id.log_screen_footer_layout);

            set.Bind(deleteBtn)
               .For(x => x.Visibility)
               .To(vm => vm.ShowDeleteBtn)
               .OneWay()
               .WithConversion(visibilityConverter);

            set.Bind(repeatButton)
               .For(x => x.Visibility)
               .To(vm => vm.ShowRepeatWorkoutButton)
               .OneWay()
               .WithConversion(visibilityConverter);

            // Bound through the inverted converter, so the overlay's visibility runs opposite to
            // the Loading flag.
            set.Bind(transparentOverlay)
               .For(x => x.Visibility)
               .To(vm => vm.Loading)
               .OneWay()
               .WithConversion(visibilityInverseConverter);

            int phoneRecyclerStatColumnCount = Resources.GetInteger(Resource.Integer.log_screen_stat_grid_column_count_phone);
            set.Bind(workoutTitle)
               .For(x => x.Text)
               .To(x => x.WorkoutTitle);

            // The grid starts with the phone column count from resources, and Columns may lower it
            // later.
            layoutManager = new GridLayoutManager(this, phoneRecyclerStatColumnCount);
            // HasFixedSize tells the RecyclerView that adapter content changes do not change its
            // own size, so it can skip resizing itself on updates.
            statsItems.HasFixedSize = true;
            statsItems.SetLayoutManager(layoutManager);
            statsItems.AddItemDecoration(new ItemOffsetDecoration(this, Resource.Dimension.wolf_log_screen_stat_item_horizontal_margin_half, Resource.Dimension.wolf_log_screen_stat_item_vertical_margin_half));

            // The adapter gets a binding context tied to this activity, but each view holder still
            // creates its own context in OnCreateViewHolder.
            var adapter = new LogScreenAdapter(new MvxAndroidBindingContext(this, this));
            statsItems.Adapter = adapter;

            set.Bind(statsItems)
               .For(v => v.ItemsSource)
               .To(vm => vm.SummaryStats);

            // Binding the same SummaryStats to Columns runs its setter each time the list changes,
            // which keeps the span count in step with the item count.
            set.Bind(this)
               .For(v => v.Columns)
               .To(vm => vm.SummaryStats);

            set.Apply();

        }

        public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            // The listener is removed at once, so only the first layout change is used.
            bannerImage.RemoveOnLayoutChangeListener(this);

            // right and bottom are edges in the parent's coordinates, so they equal width and
            // height only when the banner sits at the parent's left and top. For example, right
            // 540 and bottom 300 give a width of 1080 and a height of 600.
            ViewModel.StreetViewImageHeight.Value = bottom * 2;
            ViewModel.StreetViewImageWidth.Value = right * 2;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            (ViewModel.WolfSharingService.SocialShareUtil as AndroidSocialShareUtil)?.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            // Back never calls the base handler here; DoFinish on the view model handles closing
            // the screen.
            ViewModel.DoFinish();
        }

        public List<LogScreenStatModel> Columns
        {
            get
            {
                // ItemsSource binding uses List<> instead of ICollection<>
                // Otherwise this shouldn't be used for any "get" behavior
                return (null);
            }
            set
            {
                // count is null for a null list, and the lifted comparisons below are then false,
                // so the span count is left unchanged.
                int? count = value?.Count;

                int maxRowCount = Resources.GetInteger(Resource.Integer.log_screen_stat_grid_column_count_phone);
                // Only lists shorter than the resource count narrow the grid. With a count of 3,
                // two stats give a span of 2, while zero, three or more stats leave the span as it
                // is.
                if (count > 0 && count < maxRowCount)
                {
                    layoutManager.SpanCount = value.Count;
                }

            }
        }
        /// <summary>
        /// Inflates each stat row from the HomeScreenEquipmentStatsRow layout and wraps it in a
        /// LogScreenItemViewHolder.
        /// </summary>
        private class LogScreenAdapter
            : MvxRecyclerAdapter
        {
            public LogScreenAdapter(MvxAndroidBindingContext bindingContext) : base(bindingContext)
            {
            }

            protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
            {
                return bindingContext.BindingInflate(Resource.Layout.HomeScreenEquipmentStatsRow, parent, false);
            }

            public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // Each holder gets its own binding context, built from the parent's context and
                // the adapter's inflater holder, so its bindings stay separate from other rows.
                var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                var view = InflateViewForHolder(parent, viewType, bindingContext);

                return new LogScreenItemViewHolder(view, bindingContext);
            }
        }

        /// <summary>
        /// Finds the icon and three metric views once, then binds them to a LogScreenStatModel.
        /// </summary>
        class LogScreenItemViewHolder : MvxRecyclerViewHolder
        {
            public LogScreenItemViewHolder(View itemView, MvxAndroidBindingContext context) : base(itemView, context)
            {
                var icon = itemView.FindViewById<BasicImageView>(Resource.Id.first_ride_item_prop_icon);
                var mainMetric = itemView.FindViewById<SummaryMetricItem>(Resource.Id.first_ride_item_prop_main_stat);
                var leftMetric = itemView.FindViewById<SummaryMetricItem>(Resource.Id.first_ride_item_prop_left_stat);
                var rightMetric = itemView.FindViewById<SummaryMetricItem>(Resource.Id.first_ride_item_prop_right_stat);

                // The icon converter is made from a stat name converter and a string-to-drawable
                // converter, and yields the drawable id for StatType.
                var statTypeToImageConverter = new ValueConverterDecorator<StatInfoLabelType, int>(
                       new SummaryMetricNameValueConverter(),
                       new Shire.Android.Converters.StringToDrawableConverter(itemView.Context)
                   );

                // DelayBind postpones these bindings until the holder's data context is set, which
                // is when a row model is bound to it.
                this.DelayBind(() =>
                   {
                    var set = this.CreateBindingSet<LogScreenItemViewHolder, LogScreenStatModel>();

                    set.Bind(icon)
                    .For(v => v.ResourceId)
                    .To(m => m.StatType)
                    .WithConversion(statTypeToImageConverter);

                    set.Bind(mainMetric)
                        .For(v => v.Value)
                        .To(m => m.MainValue);
                    set.Bind(mainMetric)
                        .For(v => v.Label)
                        .To(m => m.MainLabel);
                    set.Bind(mainMetric)
                        .For(v => v.Units)
                        .To(m => m.MainUnits);

                    set.Bind(leftMetric)
                        .For(v => v.Value)
                        .To(m => m.LeftValue);
                    set.Bind(leftMetric)
                        .For(v => v.Label)
                        .To(m => m.LeftLabel);
                    set.Bind(leftMetric)
                        .For(v => v.Units)
                        .To(m => m.LeftUnits);

                    set.Bind(rightMetric)
                        .For(v => v.Value)
                        .To(m => m.RightValue);
                    set.Bind(rightMetric)
                        .For(v => v.Label)
                        .To(m => m.RightLabel);
                    set.Bind(rightMetric)
                        .For(v => v.Units)
                        .To(m => m.RightUnits);

                    set.Apply();
                });
            }
        }
    }
}
