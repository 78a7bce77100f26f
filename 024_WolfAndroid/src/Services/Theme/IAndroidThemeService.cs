/*
 * Disposable theme service that extends IThemeService with Android lookups. Each lookup returns a
 * nullable int style for an Activity, a View or a Fragment, and the Fragment lookup takes an
 * optional Theme that defaults to null.
 */
using System;
using Android.App;
using Android.Views;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using Wolf.Core.Services.Theming;

namespace Wolf.Android.Services.Theme
{
    public interface IAndroidThemeService: IThemeService, IDisposable
    {
        int? GetStyleForActivity(Activity activity);

        int? GetStyleForView(View view);

        int? GetStyleForFragment(Fragment fragment, Core.Services.Theming.Theme? theme = null);
    }
}
