/*
 * Provides the music page of the in-workout header HUD by giving the base HUD view a page type and
 * a layout resource, while its setup, cleanup and header touch methods do nothing.
 */
using Android.OS;
using Android.Views;
using Wolf.Core.ViewModels.InWorkout.Hud;
using Wolf.Core.ViewModels.InWorkout.HUD;

namespace Wolf.Android.Views.InWorkout.Hud
{
    public class InWorkoutMusicHudView : BaseHudView<InWorkoutMusicHudViewModel>
    {
        public override Core.ViewModels.InWorkout.Header.Pages.InWorkoutHeaderHudType PageType => Core.ViewModels.InWorkout.Header.Pages.InWorkoutHeaderHudType.MUSIC;
        protected override int LayoutId => Resource.Layout.InWorkoutMusicHudView;
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }
        protected override void SetupViewAndBind()
        {

        }
        /// <summary>
        /// Returns false for every pair of start and end events.
        /// </summary>
        public override bool HandleTouchedInHeader(MotionEvent start, MotionEvent end)
        {
            return false;
        }

        protected override void CleanUp()
        {

        }
    }
}
