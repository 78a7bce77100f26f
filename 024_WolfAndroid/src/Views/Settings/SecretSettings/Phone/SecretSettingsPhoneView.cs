/*
 * Phone form of the secret settings screen, mapped to SecretSettingsViewModel for phones and
 * differing from the base only in its layout.
 */
using Android.App;
using Android.Content.PM;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Settings.SecretSettings;

namespace Wolf.Android.Views.Settings.SecretSettings.Phone
{
    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode)]
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(SecretSettingsViewModel))]
    public class SecretSettingsPhoneView : BaseSecretSettingsView
    {
        protected override int LayoutResId => Resource.Layout.secret_settings_phone;
    }
}
