/*
 * Shows the login-info settings screen as an Android activity. It finds four settings rows in its
 * layout and binds their titles, contents, a click and a visibility to the view model through one
 * MvvmCross binding set, which is applied at the end of SetupView. CleanUp disposes the rows and
 * clears their fields before the base cleanup runs.
 */
using Android.App;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.MyProfile;

namespace Wolf.Android.Views.Settings
{
	/// <summary>
	/// Listing these configuration changes means Android hands keyboard, orientation, screen-size
	/// and UI-mode changes to the running activity instead of recreating it.
	/// </summary>
	[Activity(Theme="@style/SettingsTheme.Light", ConfigurationChanges = (global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.UiMode))]	
	public class LoginInfoView : BaseActivity<LoginInfoViewModel>
	{
		protected override int LayoutResId => Resource.Layout.LoginInfoView;

		private SettingsItem username; 

		private SettingsItem password; 

		private SettingsItem email; 

		private SettingsSwitchItem autoLogin; 

		protected override void SetupView()
		{
			base.SetupView();
			this.Toolbar.TitleText = AppStrings.settings_myprofile_logininfo;
			MvxFluentBindingDescriptionSet<LoginInfoView, LoginInfoViewModel> set = this.CreateBindingSet<LoginInfoView, LoginInfoViewModel>();
			set.Bind(Toolbar.BackButtonView).For(Toolbar.BackButtonView.ClickEvent()).To(vm => vm.CloseViewModel);
			username = FindViewById<SettingsItem>(Resource.Id.username);
			set.Bind(username).For(x => x.Title).To(vm => vm.UsernameTitle);
			set.Bind(username).For(x => x.Content).To(vm => vm.UsernameContent);
			password = FindViewById<SettingsItem>(Resource.Id.password);
			set.Bind(password).For(x => x.Title).To(vm => vm.PasswordTitle);
			set.Bind(password).For(x => x.Content).To(vm => vm.PasswordContent);
			// Only the password row is tied to a command on click; the username and email rows
			// just display text.
			set.Bind(password).For(password.ClickEvent()).To(vm => vm.EditPassword);
			email = FindViewById<SettingsItem>(Resource.Id.email);
			set.Bind(email).For(x => x.Title).To(vm => vm.EmailTitle);
			set.Bind(email).For(x => x.Content).To(vm => vm.EmailContent);
			autoLogin = FindViewById<SettingsSwitchItem>(Resource.Id.autoLogin);
			set.Bind(autoLogin).For(x => x.Title).To(vm => vm.AutoLoginTitle);
			// The auto-login row's visibility, not a switch state, follows AutoLogin through the
			// converter.
			set.Bind(autoLogin).For(x => x.Visibility).To(vm => vm.AutoLogin).WithConversion(new VisibilityGoneValueConverter(false));
			// No binding takes effect until Apply runs, so every Bind call must come before it.
			set.Apply();
		}

		protected override void CleanUp()
		{
			// The null checks cover fields that were never assigned, and nulling afterwards stops
			// disposed rows from being used again.
			username?.Dispose();
			username = null;
			password?.Dispose();
			password = null;
			email?.Dispose();
			email = null;
			autoLogin?.Dispose();
			autoLogin = null;
			base.CleanUp();
		}
		
	}
}
