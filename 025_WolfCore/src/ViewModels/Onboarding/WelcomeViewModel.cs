/*
 * Start-up screen for a built-in console on its first run. Init sends every other case to the
 * launch screen and closes the welcome screen. For a first run it stays, calls TurnWifiOn on aip,
 * and GoToNext opens setup with Wi-Fi selection as the child view. It also exposes a demo-mode
 * command and a flag that says when that button should show.
 */
using MvvmCross.Core.ViewModels;
using fenreVio.Logger;
using Wolf.Core.Services;
using Wolf.Core.Services.GeoLocation;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.ViewModels.Onboarding.Wifi;
using Shire.Core.ShireMvx;
using Wolf.Core.DemoMode;

namespace Wolf.Core.ViewModels.Onboarding
{
	public class WelcomeViewModel : BaseViewModel
	{
		#region Members

		const string Tag = "Welcome";

		IGeoLocationService geoLocationService;

		readonly IDemoModeService demoModeService;

		#endregion

		#region Bindings

		public MvxCommand GoToNext
		{
			get { return new MvxCommand (DoGoToNext); }
		}

		/// <summary>
		/// A built-in console whose demo service can enter demo mode offers it on the welcome screen, as onboarding does.
		/// </summary>
		public MvxCommand DoEnableDemoMode => new MvxCommand (() => demoModeService?.EnterDemoModeAsync ());

		/// <summary>
		/// False when the device isn't built in, when the demo service is null, or when it can't
		/// enter demo mode.
		/// </summary>
		public bool ShouldShowEnableRetailDemoModeButton => localSettings.IsBuiltIn && demoModeService?.CanEnterDemoMode () == true;

		#endregion

		#region Constructor


		public WelcomeViewModel (ILocalSettings localSettings, IGeoLocationService geoLocationService, IDemoModeService demoModeService) : base (localSettings)
		{
			this.geoLocationService = geoLocationService;
			this.demoModeService = demoModeService;
		}

		public void Init ()
		{
			Log.Trace (Tag, "Startup completed, initializing WelcomeViewModel");

			Log.Trace (Tag, "Built in status: " + localSettings.IsBuiltIn);
			Log.Trace (Tag, "First run: " + localSettings.FirstRun);

			if (localSettings.IsBuiltIn) {
				// Runs for every built-in device before the first-run check, so it also runs when
				// the screen is skipped.
				geoLocationService.PreFetchIsLocatedInUs ();
			}

			// For example, a built-in console that isn't on its first run goes to the launch
			// screen, and a device that isn't built in goes there whatever the first-run flag
			// says.
			if (!localSettings.IsBuiltIn || !localSettings.FirstRun) {
				Log.Trace (Tag, "Not first run or not built in, skipping Welcome screen");
				ShowViewModel<LaunchScreenViewModel> ();

				// Closed after navigating, so the welcome screen doesn't stay behind the launch
				// screen.
				DoClose ();

				return;
			}

			Log.Trace (Tag, "First run not completed, continuing with Welcome screen");
			aip.TurnWifiOn ();
		}

		#endregion

		#region Commands

		public void DoGoToNext ()
		{
			// No bundle is passed; the view parameters show setup with WifiSelectionViewModel as
			// its child view.
			ShowViewModel<OnBoardingSetupViewModel> ((IMvxBundle)null, ShireViewParams.ChildView<WifiSelectionViewModel> ());
		}

		#endregion
	}
}
