using Android.OS;
using MvvmCross.Platform;
using Wolf.Android.Common.Infrastructure;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Shire.Android.Controls.MvxBindings;
using Shire.Android.Adapters;
using Android.Text;
using Shire.Android.Animation.Common;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Shire.Android.Util.Logic;
using Android.Support.V7.Widget;
using Android.Support.Constraints;
using Android.Support.V7.App;
using Shire.Core.Models.Goals;
using Shire.Core.Util.Extensions;
using Wolf.Core.ViewModels.InWorkout.HUD;
using Wolf.Android.Common.Infrastructure.Common;
using Shire.Android.Animation;
using Shire.Core.Drawing.Animation;
using Shire.Android.Controls;
using Wolf.Core.ViewModels;
using Wolf.Core.Services;
using static Android.Widget.AdapterView;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Graphics.Drawables.Shapes;
using Android.Annotation;

namespace Wolf.Android.Views.InWorkout.Pages
{
    /// <summary>
    /// The Java name is fixed so Android can recreate this fragment by name.
    /// </summary>
    [global::Android.Runtime.Register("wolf.android.views.inworkout.pages.InWorkoutGoalView")]
    public class InWorkoutGoalView : BaseFragment<InWorkoutGoalViewModel>
    {
        protected override int LayoutId => Resource.Layout.in_workout_goal_page_view;

        /// <summary>
        /// Nothing to release, as this fragment creates no subscriptions.
        /// </summary>
        protected override void CleanUp() { }
    }
}
