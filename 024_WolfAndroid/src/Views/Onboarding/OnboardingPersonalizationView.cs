using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platform;
using Shire.Android.Webview;
using Shire.Core.WebView;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Android.Views.Onboarding
{
	/// <summary>
	/// The onboarding page where the user fills in the profile (the personalization web page), shown as the other
	/// onboarding web pages are.
	/// </summary>
	[Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.UiMode | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
	public class OnboardingPersonalizationView : BaseOnboardingView<OnboardingPersonalizationViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			AssistActivity = AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity(this, ViewModel, true);
		}

		protected override void CleanUp()
		{
			base.CleanUp();

			(Mvx.Resolve<IWebViewStore>() as AndroidWebViewStore).Flush(ViewModel.WebviewUrl.Value);
		}
	}
}
