using System;
using System.Reactive.Subjects;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using Shire.Core.Ble.Connection;
using Shire.Core.Ble.Filter;
using MvvmCross.FieldBinding;
using Shire.Core.Ble.Scan;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Dialogs.TryAgain;
using Wolf.Core.Ble.Filter;
using Wolf.Core.Services;
using Shire.Core.Services;
using System.Threading;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Shire.Core.Ble.Connection.Mocks;
using Pelrenia.Core.Ble.Service;

namespace Wolf.Core.ViewModels.Ble
{
    /// <summary>
    /// Looks for one console for up to ScanDurationSeconds, then opens the found list or the
    /// try-again dialog.
    /// </summary>
    public class BleScanningViewModel : BaseBleViewModel
    {
		#region Constants
		const int ScanDurationSeconds = 30;
		#endregion

		#region Variables
		private readonly Subject<object> _whenBleFoundScreenAppears = new Subject<object> ();
		private readonly Subject<object> _whenBleScanningFailed = new Subject<object> ();
		private readonly IScanner scanner;
		private readonly BaseDeviceFilter filter = new FitProDeviceFilter ();
		private IDisposable deviceFoundSub;

		/// <summary>
		/// Start and end points for each animation segment, as fractions of the whole animation
		/// from 0 to 1.
		/// </summary>
		public readonly Dictionary<BleAnimationSequence, Tuple<float, float>> AnimationDictionary = new Dictionary<BleAnimationSequence, Tuple<float, float>>
		{
			{ BleAnimationSequence.Tablet, new Tuple<float, float>(0.0f, 0.27f) },
			{ BleAnimationSequence.Search, new Tuple<float, float>(0.27f, 0.34f) },
			{ BleAnimationSequence.Success, new Tuple<float, float>(0.46f, 0.77f) },
			{ BleAnimationSequence.Error, new Tuple<float, float>(0.80f, 0.99f) }
		};
		#endregion

		#region Binding Properties
		public IObservable<object> WhenBleFoundScreenAppears {
			get{ return _whenBleFoundScreenAppears; }
		}
		public IObservable<object> WhenBleScanningFailed{
			get {
				return _whenBleScanningFailed;
			}
		}
		public string TitleText{
			get{ return AppStrings.ble_dialog_connecting_title; }
		}
		public string BeSureText {
			get{ return string.Format (AppStrings.ble_dialog_searching_be_sure, IsTablet ? AppStrings.tablet : AppStrings.phone); }
		}
		public string PowerOnText {
			get{ return AppStrings.ble_dialog_searching_power_on; }
		}
		public string BleOnText {
			get{ return AppStrings.ble_dialog_searching_ble_on; }
		}
		#endregion

		#region Constructor
		public BleScanningViewModel (ILocalSettings localSettings,
			IScanner scanner,
			IBleRadioStatusService bleRadioStatusService,
            IBleConsoleService bleConsoleService = null) : base(localSettings, bleRadioStatusService, bleConsoleService)
		{
			this.scanner = scanner;
		}
		#endregion

		private CancellationTokenSource scanCts;

		/// <summary>
		/// The phone's RoboRun (automated test) mode: no permission prompts.
		/// </summary>
		public bool IsRoboRunMode => localSettings.IsRoboRunMode;

		/// <summary>
		/// The scan runs again (after the permissions it needs were granted).
		/// </summary>
		public IMvxCommand RestartScan => new MvxAsyncCommand(async () =>
		{
			// Cleared before the cancel, so the scan that ends does not take itself for the current one.
			var previous = scanCts;
			scanCts = null;
			previous?.Cancel();
			await OnViewShown();
		});

		/// <summary>
		/// The scan ends now (location services are off, so it cannot find anything); the try-again
		/// screen follows, as when nothing is found.
		/// </summary>
		public void CancelScan() => scanCts?.Cancel();

		#region Private Methods
		private void NavigateToFoundViewModel(){
			_whenBleFoundScreenAppears?.OnNext(null);
			BaseDialogViewModel.ShowDialogViewModel<BleFoundViewModel>(ArbitraryData);

			Task.Run(async () =>
			{
				await Task.Delay(1000);
				DoClose();
			});
		}

		private void NavigateToTryAgainViewModel(){
			var initData = new TryAgainDialogInitializationData {
				CanClose = CanClose.Value,
				IsOnboarding = IsOnboarding.Value,
				OnFinishedUpdateAvailable = this.ArbitraryData?.OnFinishedUpdateAvailable,
				OnFinished = this.ArbitraryData?.OnFinished,
				OnDismiss = this.ArbitraryData?.OnDismiss,
				Error1 = TryAgainErrors.BleSettings,
				Error2 = TryAgainErrors.BluetoothSupport2,
				Error3 = TryAgainErrors.BluetoothSupport3,
				Error4 = TryAgainErrors.None,
				Error5 = TryAgainErrors.None,
				Retry = RetryAndClose
			};
			// Signals failure and closes this dialog before opening try-again, so the two are not
			// shown together.
			_whenBleScanningFailed?.OnNext(null);
			DoClose ();
			BaseDialogViewModel.ShowDialogViewModel<TryAgainViewModel>(initData);
		}
		#endregion

		#region Lifecycle
		public override async Task OnViewShown ()
		{
			await base.OnViewShown ();

			CanClose.Value = this.ArbitraryData?.CanClose ?? false;
			IsOnboarding.Value = this.ArbitraryData?.IsOnboarding ?? false;

			if (IsBleConsoleServiceNull ("OnViewShown")) {
				ViewModelInitialized.Value = true;
				return;
			}

			// this is here because if they are setting the mocl devices, they want to skip to the found screen
            if (localSettings.MockDevicesEnabled)
            {
                NavigateToFoundViewModel();
                return;
            }

			var deviceAdded = false;
			deviceFoundSub?.Dispose ();
			// Take(1) plus deviceAdded make sure the found screen is opened only once, whether the
			// connection event or the scan result comes first.
			deviceFoundSub = bleConsoleService.WhenConnectionStateChanged.Where (x => x == ConsoleConnectionState.Connected || x == ConsoleConnectionState.Connecting).Take (1).Subscribe (x => {
				if (deviceAdded || bleConsoleService.CurrentDevice == null || bleConsoleService.ConnectionState == ConsoleConnectionState.Disconnecting)
					return;
				deviceAdded = true;
				NavigateToFoundViewModel();
			});

			ViewModelInitialized.Value = true;

			// This scan's own token: CancelScan ends it (then try-again shows), RestartScan starts
			// another and this one ends without a word.
			var cts = scanCts = new CancellationTokenSource();
            try
            {
                // A device already known to the service skips scanning. Timeout stops the wait
                // even if the scan emits nothing; a timeout falls through to try-again without
                // logging.
                var newDevice = bleConsoleService.CurrentDevice ?? await scanner.ScanWithFilter(filter, ScanDurationSeconds).Timeout(TimeSpan.FromSeconds(ScanDurationSeconds)).Take(1).ToTask(cts.Token);
				if (newDevice != null) {
					// The state-change subscription may already have navigated, or a disconnect is
					// in progress; either way this result is ignored.
					if (deviceAdded || bleConsoleService.ConnectionState == ConsoleConnectionState.Disconnecting)
						return;
					deviceAdded = true;
					NavigateToFoundViewModel ();
					return;
				}
            }
            catch(TimeoutException){}
            catch (OperationCanceledException){}
            catch (Exception ex)
            {
                Log.Error("Ble", "Failed to find device", ex);
            }

			if (cts != scanCts)
				return;

			// No device found: try-again appears only if the user did not dismiss this dialog
			// while waiting and no device connected meanwhile.
			if (!wasDismissed && !deviceAdded)
				NavigateToTryAgainViewModel ();
		}

		protected override void DoClose ()
		{
			base.DoClose ();
			// Closing also disposes, ending the state-change subscription so it cannot navigate
			// after this dialog is gone.
			Dispose ();
		}

		public override void Dispose ()
		{
			base.Dispose ();
			deviceFoundSub?.Dispose ();
		}
		#endregion
    }
}
