using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using System.Windows.Input;
using Wolf.Core.Services;
using MvvmCross.FieldBinding;
using Wolf.Core.Resources;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;

// ReSharper disable AssignNullToNotNullAttribute
namespace Wolf.Core.ViewModels.Settings.EquipmentInfo
{
	public class EquipmentInfoViewModel : BaseViewModel
	{
		public string AppInfo { get { return AppStrings.settings_app_info; } }

		public string MachineInfo { get { return AppStrings.stand_alone_settings_machineInfo_text; } }

		public string UnitOfMeasurementTitle { get { return AppStrings.settings_units_of_measurement; } }

		protected User CurrentUser { get; set; }

		public ICommand DoAppInfo
		{
			get { return new MvxCommand(OpenAppInfo); }
		}

		public ICommand DoMachineInfo
		{
			get { return new MvxCommand(OpenMachineInfo); }
		}

		public ICommand DoUnitOfMeasurement
		{
			get { return new MvxAsyncCommand(ToggleUnitOfMeasurement, null, false); }
		}

		public readonly INC<string> UnitOfMeasurementContent = new NC<string>();

		private readonly IFenrevioApiService fenrevioApi;

		public EquipmentInfoViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi) : base(localSettings)
		{
			this.fenrevioApi = fenrevioApi;
			UnitOfMeasurementContent.Value = FormattedUnitOfMeasurement(localSettings.IsMetric);
		}

		/// <summary>
		/// Opened from the club owner's settings: the units row is hidden there.
		/// </summary>
		public readonly INC<bool> FromClubOwnerSettings = new NC<bool>();

		public async Task Init(bool fromClubOwnerSettings = false)
		{
			FromClubOwnerSettings.Value = fromClubOwnerSettings;
			try
			{
				if (!String.IsNullOrEmpty(fenrevioApi.CurrentlyAuthenticatedUserId))
				{
					CurrentUser = await User.GetMe(fenrevioApi);
				}
			}
			catch (Exception)
			{
				Log.Error("Settings", "EquipmentInfoViewModel Init() - Unable to get user");
			}
		}

		public override async Task OnViewShown()
		{
			await base.OnViewShown();

			RegisterForStartButton();
		}

		private void OpenAppInfo()
		{
			ShowViewModel<AppInfoViewModel>();
		}

		private void OpenMachineInfo()
		{
			// Built-in machines always open the info screen; otherwise it needs a connected
			// console that has reported its info.
			if (!localSettings.IsBuiltIn && localSettings.Console?.ConsoleInfo == null)
			{
				ShowSimpleConfirmationDialog(AppStrings.machine_information.ToUpper(), AppStrings.machine_info_not_connected,
					AppStrings.ok.ToUpper(),
					subtitle: string.Empty);
				return;
			}

			ShowViewModel<MachineInfoViewModel>();
		}

		private async Task ToggleUnitOfMeasurement()
		{
			// The new value is derived from local settings, which take it at once, as the label
			// does, so the next toggle flips it back.
			bool isMetric = !localSettings.IsMetric;
			UnitOfMeasurementContent.Value = FormattedUnitOfMeasurement(isMetric);
			localSettings.IsMetric = isMetric;
			// CurrentUser stays null when Init found no authenticated user or failed to load one;
			// then the unit is kept on this device only and no reload flags are set.
			if (CurrentUser != null)
			{
				CurrentUser.IsMetric = isMetric;

				try
				{
					await UpdateUserSettings();
					// The reload flags are set only after the server accepts the change.
					localSettings.ReloadDashboard = true;
					localSettings.ReloadStatData = true;
					localSettings.ReloadFeedData = true;
				}
				catch (Exception)
				{
					Log.Error("Settings", "EquipmentInfoViewModel ToggleUnitOfMeasurement() - Unable to UpdateSettings");
				}
			}
		}

	    /// <summary>
	    /// Virtual so the server call can be replaced; it relies on CurrentUser being non-null,
	    /// which the caller checks.
	    /// </summary>
	    protected virtual Task UpdateUserSettings()
	    {
	        return CurrentUser.UpdateSettings(fenrevioApi);
	    }

	    private string FormattedUnitOfMeasurement(bool isMetric)
		{
			return isMetric
				? $"{AppStrings.settings_unit_metric} ({AppStrings.kph.ToUpper()})"
				: $"{AppStrings.settings_unit_standard} ({AppStrings.mph.ToUpper()})";
		}
	}
}
