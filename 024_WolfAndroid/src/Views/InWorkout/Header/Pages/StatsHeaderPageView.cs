/*
 * Renders the in-workout stats header page as up to five metric flippers, each bound to one
 * flipper group of metrics from the view model. The page also pushes heart-rate and cool-down
 * state down to every flipper. OnViewCreated collects whichever flippers the chosen layout
 * contains and binds them, and on phones it picks a light theme during a running treadmill workout
 * or a dark one otherwise. Taps on a visible flipper advance it, and a strength-mirror rotation to
 * a large portrait screen resets padding and height. CleanUp disposes the flippers and drops the
 * list.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;
using fenreVio.Collections;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Core.Extensions;
using Shire.Core.Services;
using Pelrenia.Core.Console;
using System.Collections.Generic;
using Wolf.Android.Controls;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Resource = Wolf.Android.Resource;

namespace Wolf.Android.Views.InWorkout.Header.Pages
{
    [Register("wolf.android.views.inworkout.header.pages.StatsHeaderPageView")]
    public class StatsHeaderPageView : BaseHeaderPageView<StatsHeaderPageViewModel>
    {
        #region Fields

        /// <summary>
        /// Filled in OnViewCreated in layout order; SetupBindings reads the first three by index,
        /// so the layout must contain at least three flippers.
        /// </summary>
        private List<TabletStatsFlipperContainer> flippers = new List<TabletStatsFlipperContainer>();
        /// <summary>
        /// Starts true, so the header is shown unless something hides it.
        /// </summary>
        private bool _isVisible = true;
        private bool _connectedToHeartRate;
        private bool _isInCoolDown;

        #endregion

        #region Properties

        public override InWorkoutHeaderHudType PageType => InWorkoutHeaderHudType.Stats;
        /// <summary>
        /// Setting this, directly or through the binding to ConnectedToHeartRateMonitor, copies the
        /// value onto every flipper collected so far.
        /// </summary>
        public bool ConnectedToHeartRate
        {
            get => _connectedToHeartRate;
            set
            {
                _connectedToHeartRate = value;

                flippers.DoForEach(v => v.ConnectedToHeartRate = _connectedToHeartRate, true);
            }
        }
        public bool IsInCoolDown
        {
            get => _isInCoolDown;
            set
            {
                _isInCoolDown = value;

                flippers.DoForEach(v => v.IsInCoolDown = _isInCoolDown, true);
            }
        }
        /// <summary>
        /// The value is kept even when no view exists yet, and OnViewCreated applies it at its end,
        /// so a setting made earlier still takes effect. Hiding uses Invisible, so the header keeps
        /// its space in the layout.
        /// </summary>
        public bool IsHeaderVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;

                if (View != null)
                {
                    View.Visibility = _isVisible ? ViewStates.Visible : ViewStates.Invisible;
                }
            }
        }

        protected override int LayoutId
        {
            get
            {
                // Phones get a separate layout, which may hold fewer flippers. This uses the
                // view's own tablet flag, not the view model's flag that decides theming.
                return !IsTablet ? Resource.Layout.StatsHeaderPageView_Phone : Resource.Layout.StatsHeaderPageView;
            }
        }

        #endregion

        #region Methods

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // This only logs and the method carries on, so the phone theming below, which checks
            // for a view model, is skipped, and so is the strength padding in SetupBindings.
            if (ViewModel == null)
            {
                fenreVio.Logger.Log.Error("Video", "For some reason ViewModel is null in OnViewCreated method in StatsHeaderPageViewModel");
            }

            // FLIPPERS
            flippers.AddIfNotNull(view.FindViewById<TabletStatsFlipperContainer>(Resource.Id.tablet_stats_flipper_1));
            flippers.AddIfNotNull(view.FindViewById<TabletStatsFlipperContainer>(Resource.Id.tablet_stats_flipper_2));
            flippers.AddIfNotNull(view.FindViewById<TabletStatsFlipperContainer>(Resource.Id.tablet_stats_flipper_3));
            flippers.AddIfNotNull(view.FindViewById<TabletStatsFlipperContainer>(Resource.Id.tablet_stats_flipper_4));
            flippers.AddIfNotNull(view.FindViewById<TabletStatsFlipperContainer>(Resource.Id.tablet_stats_flipper_5));

            SetupBindings(view);

            // Only phones are themed. A treadmill workout whose console reports WorkoutRunning
            // gets the light theme, and every other case gets the dark one, including either
            // service failing to resolve.
            if (ViewModel != null && !ViewModel.IsTablet)
            {
                if (Mvx.TryResolve<IWorkoutSettings>(out var workoutSettings)
                    && Mvx.TryResolve<ICurrentConsoleService>(out var consoleService))
                {
                    if (workoutSettings.WorkoutContainer?.Workout?.Category() == fenreVio.Api.DataObjects.Workout.WorkoutCategory.Treadmill
                        && consoleService.Console?.LatestBasicInfo?.CurrentState == ConsoleState.WorkoutRunning)
                    {
                        SetThemeLight();
                    }
                    else
                    {
                        SetThemeDark();
                    }
                }
                else
                {
                    SetThemeDark();
                }

                // Copies the current heart-rate state so the phone flippers show it straight away.
                ConnectedToHeartRate = ViewModel.ConnectedToHeartRateMonitor.Value;
            }

            View.Visibility = IsHeaderVisible ? ViewStates.Visible : ViewStates.Invisible;
        }

        private void SetupBindings(View view)
        {
            var bindingSet = this.CreateBindingSet<StatsHeaderPageView, StatsHeaderPageViewModel>();
            // Flippers one to three are bound unconditionally; the fourth and fifth are bound only
            // when the layout provided them.
            bindingSet.Bind(flippers[0])
                      .For(v => v.Metrics)
                      .To(vm => vm.FlipperGroup1Metrics);

            bindingSet.Bind(flippers[1])
          .For(v => v.Metrics)
          .To(vm => vm.FlipperGroup2Metrics);

            bindingSet.Bind(flippers[2])
                      .For(v => v.Metrics)
                      .To(vm => vm.FlipperGroup3Metrics);

            // We need to increase the spacing for strength workouts
            if (ViewModel != null && ViewModel.IsInStrengthWorkout)
            {
                SetFlipperPaddingForStrengthWorkout(view);
            }

            // Custom Stats Layout
            if (flippers.Count >= 4)
            {
                bindingSet.Bind(flippers[3])
                          .For(v => v.Metrics)
                          .To(vm => vm.FlipperGroup4Metrics);
            }

            if (flippers.Count >= 5)
            {
                bindingSet.Bind(flippers[4])
                          .For(v => v.Metrics)
                          .To(vm => vm.FlipperGroup5Metrics);
            }

            bindingSet.Bind(this)
                      .For(v => v.ConnectedToHeartRate)
                      .To(vm => vm.ConnectedToHeartRateMonitor);

            bindingSet.Bind(this)
                      .For(v => v.IsInCoolDown)
                      .To(vm => vm.IsInCoolDown);

            // Every collected flipper gets the same UpdateVisibleFlipperCommand from the view
            // model.
            foreach (var flipper in flippers)
            {
            bindingSet.Bind(flipper)
                      .For(v => v.UpdateVisibleFlipperCommand)
                      .To(vm => vm.UpdateVisibleFlipperCommand);
            }

            bindingSet.Apply();
        }

        private void SetThemeDark()
        {
            // The colour goes on the page's root view, and each flipper switches its own styling
            // to match.
            View.SetBackgroundColor(Activity.GetColorCompat(Resource.Color.wolf_stats_grey));
            flippers.DoForEach(f => f.SetThemeDark(), false);
        }

        private void SetThemeLight()
        {
            View.SetBackgroundColor(Activity.GetColorCompat(Resource.Color.wolf_ghost_white));
            flippers.DoForEach(f => f.SetThemeLight(), false);
        }

        public override bool EvaluateClick(MotionEvent start, MotionEvent end)
        {
            // Only the first visible flipper whose bounds hold both the start and end of the touch
            // advances. Returning true marks the gesture handled, and false leaves it to the
            // caller.
            for (int i = 0; i < flippers.Count; i++)
            {
                if (flippers[i].ContainsStartAndEndTouch(start, end) && flippers[i].Visibility == ViewStates.Visible)
                {
                    flippers[i].MoveToNextIndex();

                    return true;
                }
            }

            return false;
        }

        protected override void CleanUp()
        {
            if (flippers != null)
            {
                // Each flipper is disposed as it is removed, and the list is then set to null.
                flippers.ClearWithDisposal(obj =>
                {
                    if (obj != null)
                    {
                        fenreVio.Extensions.Android.JavaExtensions.DisposeSafe(obj);
                    }
                });
                flippers = null;
            }
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // We need to reset the padding and height of the StatsHeaderPageView since the configuration has changed to the large screen and we inherited the smaller screen orientation in the 
            // inheritted orientation. See: https://developer.android.com/guide/topics/manifest/activity-element#orientation
            if (ViewModel != null)
            {
                // Only a strength mirror rotated to portrait on a screen whose smallest width
                // exceeds 800 dp is adjusted. Padding is set on the left and right only, and the
                // height comes from the stats header dimension.
                if (ViewModel.IsStrengthMirror && newConfig.Orientation == Orientation.Portrait
                    && newConfig.SmallestScreenWidthDp > 800)
                {
                    var statsHeaderPadding = (int)Resources.GetDimension(Resource.Dimension.stats_header_page_padding);
                    View.SetPadding(statsHeaderPadding, 0, statsHeaderPadding, 0);
                    // The cast assumes the page sits in a ViewPager; layout params of any other
                    // type would throw InvalidCastException here.
                    var layoutParams = (ViewPager.LayoutParams)View.LayoutParameters;
                    layoutParams.Height = (int)Resources.GetDimension(Resource.Dimension.stats_header_page_height);
                    View.LayoutParameters = layoutParams;
                }
            }
        }

        // We need to increase the spacing for strength workouts
        private void SetFlipperPaddingForStrengthWorkout(View view)
        {
            // On phones the right padding never goes below the regular flipper padding: with a
            // strength padding of 8 px and a minimum of 12 px, left is 8 and right is 12. Tablets
            // use the strength padding on both sides. The padding is applied to the page root view
            // passed in, not to each flipper.
            var strengthFlipperPadding = (int)Resources.GetDimension(Resource.Dimension.tablet_strength_flipper_padding);
            if (!IsTablet)
            {
                var flipperPaddingMin = (int)Resources.GetDimension(Resource.Dimension.tablet_stats_flipper_padding);
                view.SetPadding(strengthFlipperPadding, 0, strengthFlipperPadding < flipperPaddingMin ? flipperPaddingMin : strengthFlipperPadding, 0);
            }
            else
            {
                view.SetPadding(strengthFlipperPadding, 0, strengthFlipperPadding, 0);
            }
        }
        #endregion
    }
}
