/*
 * Music page of the in-workout header HUD, built on the shared HUD base with its own layout.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.InWorkout.HUD;

namespace Wolf.Android.Views.InWorkout.HUD
{
    public class InWorkoutMusicHudView : BaseHudView<InWorkoutMusicHudViewModel>
    {
        public override InWorkoutHeaderHudType PageType => InWorkoutHeaderHudType.Music;

        protected override int LayoutId => Resource.Layout.IWInWorkoutMusicHUDView;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// Returns false for every start and end event pair, so this page never reports a header
        /// touch as handled.
        /// </summary>
        public override bool HandleTouchedInHeader(MotionEvent start, MotionEvent end)
        {
            return false;
        }

        /// <summary>
        /// Empty because this class holds no fields of its own to release.
        /// </summary>
        protected override void CleanUp() { }
    }
}
