/*
 * Backs the appearance settings screen, where two commands switch between the light and dark
 * themes. The selected theme and two flags derived from it are observable fields: Init loads them
 * from the theme service, and UpdateThemeBools keeps the flags in step. On Android a change waits
 * for a confirmation dialog and then resets navigation. Elsewhere it is applied at once and the
 * cached web views are flushed.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.Util.Hardware;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Theming;

namespace Wolf.Core.ViewModels.Settings.Appearance {
	public class AppearanceSettingsViewModel : BaseViewModel {
		private readonly IThemeService themeService;
		public readonly ICommand EnableLightTheme;
		public readonly ICommand EnableDarkTheme;
		private readonly IMvxMainThreadDispatcher mainThreadDispatcher;

		public readonly INC<Theme> SelectedTheme = new NC<Theme>();
		public readonly INC<bool> DarkThemeEnabled = new NC<bool>();
		public readonly INC<bool> LightThemeEnabled = new NC<bool>();

		public AppearanceSettingsViewModel(ILocalSettings localSettings, IThemeService themeService, IMvxMainThreadDispatcher mainThreadDispatcher) :
			base(localSettings) {

			this.themeService = themeService;
			this.mainThreadDispatcher = mainThreadDispatcher;
			EnableLightTheme = new MvxCommand(DoEnableLightTheme);
			EnableDarkTheme = new MvxCommand(DoEnableDarkTheme);
		}

		/// <summary>
		/// Must be called before the fields mean anything, since the constructor leaves all three
		/// at their defaults.
		/// </summary>
		public void Init() {
			RefreshThemePropertyFromSettings();
		}

		private void RefreshThemePropertyFromSettings() {
			SelectedTheme.Value = themeService.CurrentTheme();
			UpdateThemeBools();
		}

		private void DoEnableLightTheme() {
			EnableTheme(Theme.Light);
		}

		private void DoEnableDarkTheme() {
			EnableTheme(Theme.Dark);
		}

		/// <summary>
		/// At most one flag is true, and a theme other than Light or Dark leaves both false.
		/// </summary>
		private void UpdateThemeBools() {
			DarkThemeEnabled.Value = SelectedTheme.Value == Theme.Dark;
			LightThemeEnabled.Value = SelectedTheme.Value == Theme.Light;
		}

		protected void EnableTheme(Theme newTheme) {
			// Set first so that the Android check and the dialog's cancel path compare against
			// this choice or revert it.
			SelectedTheme.Value = newTheme;

			//Only android works with on the fly theme changes
			if (Mvx.TryResolve<IHardwareInfo>(out var hardwareInfo) && hardwareInfo.IsAndroid) {
				// Choosing the theme that is already applied on Android does nothing further.
				if (themeService.AppTheme != SelectedTheme.Value) {
					ShowThemeChangeConfirmationDialog(newTheme);
				}
			} else {
				themeService.AppTheme = SelectedTheme.Value;
				UpdateThemeBools();
				themeService.NotifyAppThemeChanged(themeService.CurrentTheme());
				// Read before dispatching, so the flush keeps the page that was current at the
				// time of the change; an empty URL flushes every holder.
				var currentUrl = themeService.CurrentWebViewUrl;
				mainThreadDispatcher.RequestMainThreadAction(() => {
					if (string.IsNullOrEmpty(currentUrl)) {
						webviewHolderFactory.WebviewHolderStore.FlushAll();
					} else {
						webviewHolderFactory.WebviewHolderStore.FlushAllExcluding(currentUrl);
					}
				});
			}
		}

		private void ShowThemeChangeConfirmationDialog(Theme theme) {
			ShowSimpleConfirmationDialog(
				AppStrings.android_theme_change_dialog_title,
				AppStrings.android_theme_change_dialog_message,
				() => {
					themeService.AppTheme = theme;
					UpdateThemeBools();

					HardResetNavigation();
				},
				AppStrings.no.ToUpper(),
				AppStrings.yes.ToUpper(),
				onCancel: () => {
					// Cancel puts the selection back to the theme that is still applied.
					SelectedTheme.Value = themeService.AppTheme;
					UpdateThemeBools();
				});
		}
	}
}
