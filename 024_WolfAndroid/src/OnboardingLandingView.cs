/*
 * Shows the onboarding landing screen. It fills a heading, three buttons and a cancel label from
 * the view model and app strings, and binds their taps to view model commands. The cancel label's
 * visibility follows AllowCancel, and so does the back key: when cancelling is allowed, back runs
 * the cancel command instead of the default handling. The activity also subscribes to the view
 * model's WiFi flag stream and asks the view model to show a no-connection dialog whenever that
 * stream reports true.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Splat;
using Wolf.Android.Controls;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Android.Views;
using Wolf.Core.ViewModels;

namespace Wolf.Android
{
	/// <summary>
	/// ScreenOrientation.Behind takes the orientation of the activity below this one in the stack.
	/// The listed configuration changes are handled by the running activity instead of recreating
	/// it.
	/// </summary>
	[Activity(Theme = "@style/LightNoActionBarTheme", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.UiMode | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
	public class OnboardingLandingView : BaseActivity<OnboardingLandingViewModel>
	{
		TypefaceButton activateButton;
		TypefaceButton alreadyMemberButton;
		TypefaceButton loginButton;

		protected override int LayoutResId => Resource.Layout.onboarding_landing_view;
		protected override StatusTextColorOptions StatusTextColor => StatusTextColorOptions.White;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

            var blurredOverlayView = FindViewById<LinearLayout>(Resource.Id.active_member_alpha_overlay);
			// The overlay is tinted with a named color converted to an Android color.
			blurredOverlayView.SetBackgroundColor(Colors.Named00000055.ToNative());

            var titleText = FindViewById<FenrevioTextView>(Resource.Id.landing_horizontal_content_heading);
            titleText.Text = ViewModel.TitleText;

			activateButton = FindViewById<TypefaceButton>(Resource.Id.active_member_activate_button);
			activateButton.Text = ViewModel.CtaText;

			alreadyMemberButton = FindViewById<TypefaceButton>(Resource.Id.active_member_already_member_button);
			alreadyMemberButton.Text = AppStrings.onboarding_already_member;

			loginButton = FindViewById<TypefaceButton>(Resource.Id.active_member_login_button);
			loginButton.Text = AppStrings.onboarding_login;

			var cancelButton = FindViewById<FenrevioTextView>(Resource.Id.active_member_cancel_button);
			cancelButton.Text = AppStrings.cancel;

			var set = this.CreateBindingSet<OnboardingLandingView, OnboardingLandingViewModel>();
            set.Bind(activateButton).For(MvxBindingHelpers.ClickEvent(activateButton)).To(vm => vm.ActivateTapped);
			// The already-member button and the login button both run the same LoginTapped
			// command.
			set.Bind(alreadyMemberButton).For(MvxBindingHelpers.ClickEvent(alreadyMemberButton)).To(vm => vm.LoginTapped);
			set.Bind(loginButton).For(MvxBindingHelpers.ClickEvent(loginButton)).To(vm => vm.LoginTapped);
            set.Bind(cancelButton).For(MvxBindingHelpers.ClickEvent(cancelButton)).To(vm => vm.CancelTapped);
			// The cancel label's visibility tracks AllowCancel through the gone-visibility
			// converter. AllowCancel also gates OnBackPressed below.
			set.Bind(cancelButton).For(x => x.Visibility).To(vm => vm.AllowCancel).WithConversion(new VisibilityGoneValueConverter(false));
			set.Apply();
            
			// Each value the stream pushes goes to DisplayWifiDialog.
			ViewModel.ShouldShowWiFiDialogChanged.Subscribe(DisplayWifiDialog);
		}

		public override void OnBackPressed()
        {
            // When cancelling is allowed, back runs the cancel command and returns without calling
            // base. The default back handling therefore only happens when AllowCancel is false.
            if (ViewModel.AllowCancel.Value)
            {
                ViewModel.CancelTapped.Execute();
                return;
            }
				
			base.OnBackPressed();
        }
        
        public void DisplayWifiDialog(bool shouldDisplay)
		{
			// A false value does nothing here, so this method only ever opens the dialog and never
			// closes it.
			if (shouldDisplay)
			{
				ViewModel.ShowNoInternetConnectionDialog(new NoWifiDialogViewModel.DisplayData{
					Title = AppStrings.android_no_wifi_title,
				    Description = AppStrings.android_no_wifi_description,
				    CancelButtonText = AppStrings.default_no_wifi_cancel,
				    OkButtonText = AppStrings.android_no_wifi_confirm,
				    ShowCentered = true
				});
			}
		}

		protected override void CleanUp()
		{
			base.CleanUp();
		}
	}
}
