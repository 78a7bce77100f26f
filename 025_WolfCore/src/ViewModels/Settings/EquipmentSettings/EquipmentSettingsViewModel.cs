/*
 * Backs the equipment settings page. On top of the base page it adds a club owner's workout and
 * pause limits, a time-zone row for built-in consoles, and a link to the TV tuner's page. The
 * constructor fills both minute pickers from the club settings, then subscribes so that each later
 * choice is written back to them. Init must run after construction: it awaits the base Init,
 * clears the loading flag, fetches the signed-in user when there is one, and shows the current
 * time zone on built-in consoles.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MoreLinq;
using System.Linq;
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
	public class EquipmentSettingsViewModel : BaseEquipmentSettingsViewModel
	{
		/// <summary>
		/// A choice of minutes in the club's time-limit pickers.
		/// </summary>
		public class MinutesSpinnerModel : ControlModels.SpinnerModels.FenrevioSpinnerModel
		{
			public int Minutes { get; }

			/// <summary>
			/// The label is the minutes value put into the abbreviated-minutes resource format.
			/// </summary>
			public MinutesSpinnerModel(int index, int minutes) : base(index, string.Format(AppStrings.minutes_abbreviated_value, minutes))
			{
				Minutes = minutes;
			}
		}

		/// <summary>
		/// Ascending order matters, because FillMinutes picks the first choice at or above the
		/// stored value.
		/// </summary>
		static readonly int[] MaxWorkoutTimeMinutes = { 30, 45, 60, 90, 120 };
		static readonly int[] MaxPauseTimeMinutes = { 1, 2, 3, 5, 10 };

		/// <summary>
		/// A club's built-in console: its owner sets the units and the workout and pause limits here.
		/// </summary>
		public bool IsBuiltInClub => IsBuiltInClubUnit;

		public override string UnitOfMeasurementTitle => AppStrings.settings_units_of_measurement;

		public readonly System.Collections.ObjectModel.ObservableCollection<MinutesSpinnerModel> MaxWorkoutTimeData = new System.Collections.ObjectModel.ObservableCollection<MinutesSpinnerModel>();
		public readonly INC<MinutesSpinnerModel> SelectedMaxWorkoutTime = new NC<MinutesSpinnerModel>();
		public readonly System.Collections.ObjectModel.ObservableCollection<MinutesSpinnerModel> MaxPauseTimeData = new System.Collections.ObjectModel.ObservableCollection<MinutesSpinnerModel>();
		public readonly INC<MinutesSpinnerModel> SelectedMaxPauseTime = new NC<MinutesSpinnerModel>();

		/// <summary>
		/// The TV tuner's own page, where it tunes its channels.
		/// </summary>
		public ICommand NavigateToAutotune => new MvxCommand(() =>
		{
			// Nothing happens when no ITelevisionSettings service is registered.
			if (MvvmCross.Platform.Mvx.TryResolve(out ITelevisionSettings televisionSettings))
				ShowViewModel<CloseableWebViewViewModel>(new CloseableWebViewViewModel.NavObject { LogTag = "Settings", Url = televisionSettings.TelevisionUrl });
		});

		private readonly IClubLocalSettings clubLocalSettings;

		public readonly BooleanCycle IsLoading = new BooleanCycle(true);
		public readonly INC<bool> IsBuiltIn = new NC<bool>();
		public readonly INC<bool> FailedSettingsUpdate = new NC<bool>();
		public readonly INC<string> CurrentTimeZone = new NC<string>();

		private IFenrevioApiService fenrevioApi;
        private IPreferenceResolver preferences;
		private fenreVio.Api.DataObjects.User currentUser;

		public EquipmentSettingsViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IPreferenceResolver preferences,
			ISettingsRouter settingsRouter, ITelevisionTunerService televisionTunerService, Analytics.IWolfAnalytics wolfAnalytics, ISetUnitsService setUnitsService,
			IClubLocalSettings clubLocalSettings = null)
			: base(localSettings, settingsRouter, fenrevioApi, televisionTunerService, wolfAnalytics, setUnitsService)
		{
			this.fenrevioApi = fenrevioApi;
			this.preferences = preferences;
			this.clubLocalSettings = clubLocalSettings;
			TvClosedCaptionsTitle.Value = AppStrings.tv_closed_captions_default;

			// With no club settings the workout limit starts from 0, which selects the first
			// choice, 30; the pause limit then comes from the router's pause time.
			FillMinutes(MaxWorkoutTimeData, SelectedMaxWorkoutTime, MaxWorkoutTimeMinutes, clubLocalSettings?.ClubMaxWorkoutTimeMinutes ?? 0);
			// Both pickers are filled before the Changed handlers are attached, so the initial
			// selection is not written back to the club settings.
			FillMinutes(MaxPauseTimeData, SelectedMaxPauseTime, MaxPauseTimeMinutes, clubLocalSettings?.ClubMaxPauseTimeMinutes ?? settingsRouter.GetPauseTimeMinutes());
			// Each choice is stored as it is made.
			SelectedMaxWorkoutTime.Changed += (sender, e) =>
			{
				// The write is skipped when there are no club settings or the selection is null.
				if (clubLocalSettings != null && SelectedMaxWorkoutTime.Value != null)
					clubLocalSettings.ClubMaxWorkoutTimeMinutes = SelectedMaxWorkoutTime.Value.Minutes;
			};
			SelectedMaxPauseTime.Changed += (sender, e) =>
			{
				// The club's limits are the club owner's settings (the account's own router takes no pause time).
				if (clubLocalSettings != null && SelectedMaxPauseTime.Value != null)
					clubLocalSettings.ClubMaxPauseTimeMinutes = SelectedMaxPauseTime.Value.Minutes;
			};
		}

		/// <summary>
		/// Appends to models, so it expects an empty collection. For example, with choices 30, 45,
		/// 60, 90, 120: a stored 50 selects 60, a stored 0 selects 30, and a stored 200 matches
		/// none and selects 120.
		/// </summary>
		static void FillMinutes(System.Collections.ObjectModel.ObservableCollection<MinutesSpinnerModel> models, INC<MinutesSpinnerModel> selected, int[] choices, int current)
		{
			for (var i = 0; i < choices.Length; i++)
				models.Add(new MinutesSpinnerModel(i, choices[i]));
			// The stored value, else the nearest choice above it (the longest when none is).
			selected.Value = models.FirstOrDefault(m => m.Minutes >= current) ?? models.Last();
		}

		public override async Task Init(bool fromClubOwnerSettings)
		{
			await base.Init(fromClubOwnerSettings);
			// Cleared right after the base Init and before the user fetch, so the page does not
			// wait on the network.
			IsLoading.Value = false;

            IsBuiltIn.Value = localSettings.IsBuiltIn;

			try
			{
				// The user is fetched only while an account is signed in; a failure is logged and
				// leaves currentUser unchanged.
				if (!string.IsNullOrEmpty(fenrevioApi.CurrentlyAuthenticatedUserId))
				{
					currentUser = await fenreVio.Api.DataObjects.User.GetMe(fenrevioApi, true);
				}
			}
			catch (Exception)
			{
				Logger.Log.Error("Api", "EquipmentSettingsViewModel Init() - Unable to get user", null);
			}

			// IsBuiltIn was copied from the local settings just above, so the time-zone row is
			// filled only on built-in consoles.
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

		public void UpdateCurrentTimeZone(Services.TimeZone.AvailableTimeZone timezone = null)
		{
			// A zone passed in is shown by its text; otherwise the system's current zone is shown,
			// or the select prompt when that is null.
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
			// Opens the time-zone dialog as a dialog presentation over this page.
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
