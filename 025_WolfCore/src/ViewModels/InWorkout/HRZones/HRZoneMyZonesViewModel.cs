/*
 * Loads the signed-in user's heart-rate zones 1 to 5 and exposes each one as a bindable adapter.
 * It also tells listeners when the user leaves the screen. Init first shows the cached
 * authenticated user, then fetches the user record and its heart-rate settings, and assigns each
 * zone by its zone number. Exit sends HRTarget through the subject that HRWidgetTypeChanged
 * exposes, so a subscriber can switch the widget.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using fenreVio.Logger;
using System;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
	public class HRZoneMyZonesViewModel : BaseViewModel, IHRWidgetModeNotifier
	{
		readonly IFenrevioApiService api;

		public IObservable<WidgetType> HRWidgetTypeChanged => _hrWidgetModeChanged;
		public string TitleString => AppStrings.activepulse_training;
		public string DescriptionString => AppStrings.my_hr_zone_description;
		/// <summary>
		/// Each read of Exit builds a new command, and every one of them calls DoExit.
		/// </summary>
		public ICommand Exit => new MvxCommand(DoExit);

		readonly Subject<WidgetType> _hrWidgetModeChanged = new Subject<WidgetType>();

		public INC<UserHRZoneUIAdapter> Zone5 = new NC<UserHRZoneUIAdapter>();
		public INC<UserHRZoneUIAdapter> Zone4 = new NC<UserHRZoneUIAdapter>();
		public INC<UserHRZoneUIAdapter> Zone3 = new NC<UserHRZoneUIAdapter>();
		public INC<UserHRZoneUIAdapter> Zone2 = new NC<UserHRZoneUIAdapter>();
		public INC<UserHRZoneUIAdapter> Zone1 = new NC<UserHRZoneUIAdapter>();

		public INC<User> LoggedInUser = new NC<User>();

		public HRZoneMyZonesViewModel(
			ILocalSettings localSettings,
			IFenrevioApiService api)
			: base(localSettings)
		{
			this.api = api;
		}

		public async Task Init()
		{
			// Set from the cached user before any await, so bindings have a value even if the
			// fetch below fails.
			LoggedInUser.Value = api.CurrentlyAuthenticatedUser;

			try
			{
				// Any exception except ConnectivityException is logged and swallowed, and a
				// ConnectivityException propagates to the caller of Init. A failure partway
				// through keeps whichever zones were already assigned.
				var user = await User.GetMe(api, true, false);
				var heartRateSettings = await user.GetHeartRateSettings(api, true);

				// If no zone has number 5, FirstOrDefault sets Zone5 to null. If several do, only
				// the first is used.
				Zone5.Value = heartRateSettings.Zones.Where(x => x.ZoneNumber == 5).Select(x => new UserHRZoneUIAdapter(x)).FirstOrDefault();
				Zone4.Value = heartRateSettings.Zones.Where(x => x.ZoneNumber == 4).Select(x => new UserHRZoneUIAdapter(x)).FirstOrDefault();
				Zone3.Value = heartRateSettings.Zones.Where(x => x.ZoneNumber == 3).Select(x => new UserHRZoneUIAdapter(x)).FirstOrDefault();
				Zone2.Value = heartRateSettings.Zones.Where(x => x.ZoneNumber == 2).Select(x => new UserHRZoneUIAdapter(x)).FirstOrDefault();
				Zone1.Value = heartRateSettings.Zones.Where(x => x.ZoneNumber == 1).Select(x => new UserHRZoneUIAdapter(x)).FirstOrDefault();
			}
			catch (Exception e) when (!(e is ConnectivityException))
			{
				Log.Error(nameof(HRZoneMyZonesViewModel), "Failed to retrieve HR zones", e);
			}
		}

		void DoExit()
		{
			// The subject is never completed, so this can fire on every exit.
			_hrWidgetModeChanged.OnNext(WidgetType.HRTarget);
		}
	}
}
