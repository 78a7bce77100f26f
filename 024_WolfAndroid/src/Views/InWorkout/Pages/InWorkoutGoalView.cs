/*
 * Fragment for the in-workout goal page. It supplies only its layout resource and an empty
 * cleanup, and leaves view creation, binding and lifecycle to BaseFragment.
 */
using Android.OS;
using MvvmCross.Platform;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Android.Text;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.Constraints;
using Android.Support.V7.App;
using Shire.Core.Util.Extensions;
using Wolf.Core.ViewModels.InWorkout.HUD;
using Shire.Android.Controls;
using Wolf.Core.ViewModels;
using Wolf.Core.Services;
using static Android.Widget.AdapterView;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Graphics.Drawables.Shapes;

namespace Wolf.Android.Views.InWorkout.Pages
{
    /// <summary>
    /// Register gives the Java class name that Android uses to find and recreate this fragment.
    /// </summary>
    [global::Android.Runtime.Register("wolf.android.views.inworkout.pages.InWorkoutGoalView")]
    public class InWorkoutGoalView : BaseFragment<InWorkoutGoalViewModel>
    {
        protected override int LayoutId => Resource.Layout.in_workout_goal_page_view;

        /// <summary>
        /// Holds no subscriptions or native resources, so there is nothing to release.
        /// </summary>
        protected override void CleanUp() { }
    }
}
