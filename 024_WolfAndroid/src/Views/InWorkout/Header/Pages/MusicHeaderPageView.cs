/*
 * Builds the in-workout music header page, which binds the previous, next and pause/play buttons
 * to view-model commands and fills three stats flipper items with the view model's main metric and
 * two sub metrics. Button actions go through an MvvmCross binding set, while the metrics are
 * assigned directly once the view exists.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Android.Views.InWorkout.Header.Pages
{
    [Register("wolf.android.views.inworkout.header.pages.MusicHeaderPageView")]
    public class MusicHeaderPageView : BaseHeaderPageView<MusicHeaderPageViewModel>
    {
        #region Fields

        private ImageButton previousSongButton;
        private ImageButton nextSongButton;
        private ImageButton pausePlayButton;

        #endregion

        #region Properties

        /// <summary>
        /// This page reports the Music type, distinct from the one StatsHeaderPageView returns.
        /// </summary>
        public override InWorkoutHeaderHudType PageType => InWorkoutHeaderHudType.Music;

        protected override int LayoutId => Resource.Layout.MusicHeaderPageView;

        #endregion

        #region Methods

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            previousSongButton = view.FindViewById<ImageButton>(Resource.Id.previousSongButton);
            nextSongButton = view.FindViewById<ImageButton>(Resource.Id.nextSongButton);
            pausePlayButton = view.FindViewById<ImageButton>(Resource.Id.pausePlayButton);
            // These flipper items are not part of the binding set, so each one gets the metric
            // value present at view creation and is not updated through binding afterwards.
            var tabletStatsFlipper1 = view.FindViewById<Controls.TabletStatsFlipperItem>(Resource.Id.flipperLayout1);
            var tabletStatsFlipper2 = view.FindViewById<Controls.TabletStatsFlipperItem>(Resource.Id.flipperLayout2);
            var tabletStatsFlipper3 = view.FindViewById<Controls.TabletStatsFlipperItem>(Resource.Id.flipperLayout3);

            var bindingSet = this.CreateBindingSet<MusicHeaderPageView, MusicHeaderPageViewModel>();
            bindingSet
                .Bind(previousSongButton)
                .For(previousSongButton.ClickEvent())
                .To(vm => vm.PrevTrack);
            bindingSet
                .Bind(nextSongButton)
                .For(nextSongButton.ClickEvent())
                .To(vm => vm.NextTrack);
            bindingSet
                .Bind(pausePlayButton)
                .For(pausePlayButton.ClickEvent())
                .To(vm => vm.PausePlay);
            // Apply attaches the bindings declared above, so any Bind added to this set must come
            // before it.
            bindingSet.Apply();

            // The as cast yields null when a metric is not a MetricBase, which leaves that flipper
            // item with no metric.
            tabletStatsFlipper1.Metric = ViewModel.MainMetric as Wolf.Core.Services.WorkoutContainer.Metrics.MetricBase;
            tabletStatsFlipper2.Metric = ViewModel.TopSubMetric as Wolf.Core.Services.WorkoutContainer.Metrics.MetricBase;
            tabletStatsFlipper3.Metric = ViewModel.BottomSubMetric as Wolf.Core.Services.WorkoutContainer.Metrics.MetricBase;
        }

        /// <summary>
        /// Always returns false, so this page consumes no header tap or swipe; its buttons act only
        /// through their click bindings.
        /// </summary>
        public override bool EvaluateClick(MotionEvent start, MotionEvent end)
        {
            return false;
        }

        protected override void CleanUp()
        {
        }

        #endregion
    }
}
