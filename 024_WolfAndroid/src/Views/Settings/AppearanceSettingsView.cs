/*
 * Sets up the appearance screen: the toolbar title and back button, plus two switch rows titled
 * with the names of the Light and Dark theme values. Each row's check state follows the view
 * model's flag one way, and a tap on a row runs that theme's command.
 */
using Android.App;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.Appearance;

namespace Wolf.Android.Views.Settings
{
	/// <summary>
	/// The appearance setting: the light and the dark theme, the chosen one checked; a tap chooses it (the view model
	/// asks before the app restarts in it).
	/// </summary>
	[Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = (global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.UiMode))]
	public class AppearanceSettingsView : BaseActivity<AppearanceSettingsViewModel>
	{
		protected override int LayoutResId => Resource.Layout.AppearanceSettingsView;

		protected override void SetupView()
		{
			base.SetupView();
			Toolbar.TitleText = AppStrings.appearance;

			var lightTheme = FindViewById<SettingsSwitchItem>(Resource.Id.appearanceLightTheme);
			var darkTheme = FindViewById<SettingsSwitchItem>(Resource.Id.appearanceDarkTheme);
			// The titles are the enum member names, so the rows read "Light" and "Dark".
			lightTheme.Title = Wolf.Core.Services.Theming.Theme.Light.ToString();
			darkTheme.Title = Wolf.Core.Services.Theming.Theme.Dark.ToString();
			// With the switches themselves not clickable, a tap on the row is the only way to
			// choose. The check mark moves only when the view model's flag changes.
			lightTheme.SwitchIsClickable = false;
			darkTheme.SwitchIsClickable = false;

			var set = this.CreateBindingSet<AppearanceSettingsView, AppearanceSettingsViewModel>();
			set.Bind(Toolbar.BackButtonView).For(Toolbar.BackButtonView.ClickEvent()).To(vm => vm.CloseViewModel);
			set.Bind(lightTheme).For(x => x.IsChecked).To(vm => vm.LightThemeEnabled).OneWay();
			set.Bind(darkTheme).For(x => x.IsChecked).To(vm => vm.DarkThemeEnabled).OneWay();
			set.Bind(lightTheme).For(lightTheme.ClickEvent()).To(vm => vm.EnableLightTheme);
			set.Bind(darkTheme).For(darkTheme.ClickEvent()).To(vm => vm.EnableDarkTheme);
			set.Apply();
		}
	}
}
