/*
 * Android settings screen that shows app, machine and units-of-measurement items plus a back
 * button, each wired to an EquipmentInfoViewModel property or command. SetupView runs the base
 * setup, sets the toolbar title, declares every binding in one MvvmCross binding set, and then
 * applies them together.
 */
using Android.App;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.Settings.EquipmentInfo;

namespace Wolf.Android.Views.Settings {
	[Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.UiMode | global::Android.Content.PM.ConfigChanges.ScreenSize)]
	public class EquipmentInfoView : BaseActivity<EquipmentInfoViewModel> {
		// Properties
		protected override int LayoutResId {
			get {
				// The item ids looked up in SetupView are read from whichever of the tablet or
				// phone layouts this returns.
				return IsTablet ? Resource.Layout.EquipmentInfoView_Tablet : Resource.Layout.EquipmentInfoView;
			}
		}

		// Methods
		protected override void SetupView() {
			// Base setup runs before the Toolbar is used for the title and the back-button
			// binding.
			base.SetupView();
			Toolbar.TitleText = Core.Resources.AppStrings.settings_equipment_info;

			var set = this.CreateBindingSet<EquipmentInfoView, EquipmentInfoViewModel>();

			var appInfo = FindViewById<Controls.BaseSettingsItem>(Resource.Id.EquipmentInfoView_appInfoItem);
			set.Bind(appInfo)
				.For(mb => mb.Title)
				.To(vm => vm.AppInfo);
			set.Bind(appInfo)
				.For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(appInfo))
				.To(vm => vm.DoAppInfo);
			var uiInfo = FindViewById<Controls.BaseSettingsItem>(Resource.Id.EquipmentInfoView_uiInfoItem);
			set.Bind(uiInfo)
				.For(mb => mb.Title)
				.To(vm => vm.MachineInfo);
			set.Bind(uiInfo)
				.For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(uiInfo))
				.To(vm => vm.DoMachineInfo);
			var unitsOfMeasurement = FindViewById<Controls.BaseSettingsItem>(Resource.Id.EquipmentInfoView_unitsOfMeasurementItem);
			set.Bind(unitsOfMeasurement)
				.For(mb => mb.Title)
				.To(vm => vm.UnitOfMeasurementTitle);
			set.Bind(unitsOfMeasurement)
				.For(mb => mb.Content)
				.To(vm => vm.UnitOfMeasurementContent);
			set.Bind(unitsOfMeasurement)
				.For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(unitsOfMeasurement))
				.To(vm => vm.DoUnitOfMeasurement);

			// Shows or hides the units item according to FromClubOwnerSettings, passed through
			// VisibilityGoneValueConverter.
			set.Bind(unitsOfMeasurement)
				.For("Visibility")
				.To(vm => vm.FromClubOwnerSettings)
				.WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(true), null);

			// The back tap runs the view model's CloseViewModel command.
			set.Bind(Toolbar.BackButtonView)
				.For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView))
				.To(vm => vm.CloseViewModel);

			// None of the bindings declared above take effect until Apply runs.
			set.Apply();
		}
	}
}
