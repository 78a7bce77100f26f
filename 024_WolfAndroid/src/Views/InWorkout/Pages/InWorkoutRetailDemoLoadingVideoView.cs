/*
 * In-workout page for the retail demo loading video on both phone and tablet. It only supplies its
 * layout, and CleanUp is empty because the class holds no references of its own.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.InWorkout.Pages;

namespace Wolf.Android.Views.InWorkout.Pages
{
    [Register("wolf.android.views.inworkout.pages.InWorkoutRetailDemoLoadingVideoView")]
    [Platform(PlatformAttribute.FormFactorType.Both, typeof(InWorkoutRetailDemoLoadingVideoViewModel))]
    public class InWorkoutRetailDemoLoadingVideoView : BaseInWorkoutPageView<InWorkoutRetailDemoLoadingVideoViewModel>
    {
        protected override int LayoutId => Resource.Layout.inworkoutretaildemoloadingvideoview;
        protected override void CleanUp()
        {
        }
    }
}
