using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MoreLinq;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Plugin.DeviceInfo;
using Shire.Core.ShireMvx;
using Shire.Core.TimeZone;
using Shire.Core.Util.Extensions;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Settings.EquipmentInfo;
using AppStrings = Wolf.Core.Resources.AppStrings;
using Logger = fenreVio.Logger;
using Wolf.Core.ViewModels.Onboarding.TimeZone;
using fenreVio.Api;

namespace Wolf.Core.ViewModels.Settings.EquipmentSettings
{
	public class EquipmentSettingsViewModel : BaseViewModel
	{
		public readonly BooleanCycle IsLoading = new BooleanCycle(true);
		public readonly INC<bool> IsBuiltIn = new NC<bool>();
		public readonly INC<bool> FailedSettingsUpdate = new NC<bool>();
		public readonly INC<string> CurrentTimeZone = new NC<string>();

		private IFenrevioApiService fenrevioApi;
        private IPreferenceResolver preferences;
		private fenreVio.Api.DataObjects.User currentUser;

		public EquipmentSettingsViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IPreferenceResolver preferences) : base(localSettings)
		{
			this.fenrevioApi = fenrevioApi;
			this.preferences = preferences;
		}

		/// <summary>
		/// IsLoading is cleared right away, so the user lookup below does not hold the loading
		/// state.
		/// </summary>
		public async Task Init()
		{
			IsLoading.Value = false;

            IsBuiltIn.Value = localSettings.IsBuiltIn;

			// A failed lookup is only logged and currentUser keeps its previous value, possibly
			// null. Time zone setup still runs.
			try
			{
				if (!string.IsNullOrEmpty(fenrevioApi.CurrentlyAuthenticatedUserId))
				{
					currentUser = await fenreVio.Api.DataObjects.User.GetMe(fenrevioApi, true);
				}
			}
			catch (Exception)
			{
				Logger.Log.Error("Api", "EquipmentSettingsViewModel Init() - Unable to get user", null);
			}

			if (IsBuiltIn.Value)
			{
				UpdateCurrentTimeZone();
			}
		}

		public override async Task OnViewShown()
		{
			await base.OnViewShown();
			RegisterForStartButton();
		}

		/// <summary>
		/// A chosen zone shows its own text. Without one, the system zone is used, and the
		/// select-zone title is shown if none is found.
		/// </summary>
		public void UpdateCurrentTimeZone(AvailableTimeZone timezone = null)
		{
			if (timezone != null)
			{
				CurrentTimeZone.Value = timezone.Text;
				return;
			}

			var systemTz = SystemTimeZones.GetCurrentTimezone();
			CurrentTimeZone.Value = systemTz ?? AppStrings.select_timezone_title;
		}

		private void SelectTimeZone()
		{
			ShowViewModel<EquipmentSettingsViewModel>(presentationBundle: ShireViewParams.DialogView<SettingsTimeZoneDialogViewModel>());
		}

		public ICommand TimeZoneCommand
		{
			get
			{
				return new MvxCommand(SelectTimeZone);
			}
		}
	}
}
