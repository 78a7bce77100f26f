/*
 * Shows the demo-mode screensaver text and, on the first tap, moves to the marketing page. When a
 * touch monitor is registered, the tap is also recorded as the latest observed touch.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System.Windows.Input;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.RetailDemo.Services;
using fenreVio.Logger;

namespace Wolf.Core.RetailDemo.ViewModels.StrengthMirror
{
	public class StrengthMirrorDemoModeScreensaverViewModel
		: DemoModeViewModelBase
	{
		/// <summary>
		/// Set on the first tap, so later taps cannot start a second navigation.
		/// </summary>
		private bool isNavigatingAway = false;

		public string ExperienceTraining => AppStrings.strength_mirror_demo_mode_screen_saver_experience;
		public string TouchHere => AppStrings.strength_mirror_demo_mode_screen_saver_touch;

		public ICommand ScreenTapped { get; }

		public StrengthMirrorDemoModeScreensaverViewModel(
			ILocalSettings localSettings,
			IOldRetailDemoMode1Service demoMode1Service)
			: base(localSettings, demoMode1Service)
		{
			ScreenTapped = new MvxCommand(DoGoToMarketingPage);
		}

		private void DoGoToMarketingPage()
		{
			if (isNavigatingAway || isDisposed)
			{
				return;
			}

			isNavigatingAway = true;

			// Touch recording is optional; if no ITouchMonitor resolves, navigation proceeds
			// without it.
			if (Mvx.TryResolve<ITouchMonitor>(out ITouchMonitor touchMon))
			{
				Log.Trace(LogTag, $"DoGoToMarketingPage called in {GetType().Name}");
				Log.Trace(LogTag, $"Calling ITouchMonitor.UpdateLastObservedTouch");
				touchMon.UpdateLastObservedTouch();
				Log.Trace(LogTag, $"{nameof(touchMon.SecondsSinceLastTouch)}: {touchMon.SecondsSinceLastTouch:0.000}");
			}

			Log.Trace(LogTag, $"Navigating to Demo Mode marketing page.");
			GoToDemoModeMarketingPage(false);
		}
	}
}
