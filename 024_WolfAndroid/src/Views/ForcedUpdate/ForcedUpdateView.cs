/*
 * Shows the forced-update layout and fills its status text from the app's strings. Because of
 * NoHistory, this activity is not kept in the back stack after the user leaves it.
 */
using Android.App;
using Android.Content.PM;
using Wolf.Core.ViewModels.ForcedUpdate;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.ForcedUpdate
{
    [Activity(Theme = "@style/NoActionBarTheme",
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode,
              NoHistory = true)]
    public class ForcedUpdateView : BaseActivity<ForcedUpdateViewModel>
    {
        protected override int LayoutResId
        {
            get
            {
                return Resource.Layout.Forced_Update_View;
            }
        }

        protected override void SetupView()
        {
            base.SetupView();
            // The status text is set once in code, with no binding.
            FindViewById<global::Android.Widget.TextView>(Resource.Id.forced_update_checking_for_updates_txt).Text = AppStrings.forced_update_checking_for_updates;
        }
    }
}
