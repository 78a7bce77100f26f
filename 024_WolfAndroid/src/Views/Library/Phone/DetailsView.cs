/*
 * Registers the tablet details activity for handheld devices showing DetailsViewModel. It adds
 * nothing, so all behaviour comes from Tablet.DetailsView.
 */
using Android.App;
using Android.Content.PM;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Library;
using Wolf.Android.Views.Library.Tablet;

namespace Wolf.Android.Views.Library.Phone
{
    [Activity(Theme = "@style/LightNoActionBarTheme",
        ScreenOrientation = ScreenOrientation.Behind,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.UiMode)]
    [PlatformAttribute(PlatformAttribute.FormFactorType.HandHeld, typeof(DetailsViewModel))]
    public class DetailsView : Tablet.DetailsView
    {
    }
}
