/*
 * Dialog content for headphone troubleshooting during a workout, with a title plus general and
 * Apple-specific sections read from app strings. While open, it watches the current console's
 * state changes and closes itself once the connection helper reports that connecting during
 * playback stops buffering and the console enters a running state. Dismissing reopens the
 * headphone picker with the overlay source it was given. Disposing ends the state subscription.
 */
using System;
using System.Reactive.Linq;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Shire.Core.Ble.Headphone;
using Shire.Core.Services;
using Shire.Core.Extensions;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.Resources;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.ViewModels.InWorkout
{
	public class InWorkoutHeadphoneTroubleshootingViewModel : BaseDialogViewModel
	{
		public string Title => AppStrings.headphones_troubleshooting_title;

		public string GeneralTitle => AppStrings.headphones_troubleshooting_general_title;
		public string GeneralText => AppStrings.headphones_troubleshooting_general_text;

		public string AppleTitle => AppStrings.headphones_troubleshooting_apple_title;
		public string AppleText => AppStrings.headphones_troubleshooting_apple_text;

		/// <summary>
		/// Null when the data handed to the dialog is not picker options, because it uses an
		/// as-cast.
		/// </summary>
		InWorkoutHeadphonePickerViewModel.InWorkoutHeadphonePickerOptions ArbitraryData => base.ArbitraryData as InWorkoutHeadphonePickerViewModel.InWorkoutHeadphonePickerOptions;

		IDisposable consoleStateSub;

		public InWorkoutHeadphoneTroubleshootingViewModel(ILocalSettings localSettings, HeadphoneConnectionHelperBase connectionHelper, ICurrentConsoleService currentConsoleService) : base(localSettings)
		{
			// Stays null when there is no console or no state stream; Dispose allows for that.
			consoleStateSub = currentConsoleService.Console?.WhenStateChanged?
				.Where(sc => IsClosingStateChange(sc, connectionHelper))
				.SubscribeWithErrorLogging(onNext: _ => DoClose());
		}

		protected override void DoDismiss()
		{
			base.DoDismiss();
			InWorkoutHeadphonePickerViewModel.Show(ArbitraryData.OverlaySource);
		}

		static bool IsClosingStateChange(StateChange stateChange, HeadphoneConnectionHelperBase connectionHelper)
		{
			return connectionHelper.DoesConnectingDuringPlaybackStopBuffering &&
			            stateChange.Current.IsRunningState();
		}

		public override void Dispose()
		{
			consoleStateSub?.Dispose();
			consoleStateSub = null;

			base.Dispose();
		}
	}
}
