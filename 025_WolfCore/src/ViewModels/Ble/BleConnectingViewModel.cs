/*
 * Drives the BLE connecting dialog. When shown, it goes ahead at once if the target device is
 * already connected; otherwise it waits up to TryAgainAwaitTime seconds for the console service to
 * report Connected. TryToProgress then checks the machine's software number against the
 * supported-versions list, waiting for that list if it has not been retrieved yet. A supported
 * number, or the flag or test-mode bypass, leads to SuccessfulConnection; an unsupported number, a
 * timeout or a lookup failure leads to a Try Again dialog. Each outcome sets AnimationState, waits
 * for the animation on a background task, raises WhenBleConnectionSucceeded or
 * WhenBleConnectionFailed, and closes. scanCts is shared by the wait, the close command and
 * OnViewHidden, so either of the latter two can end the wait.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Shire.Core.Services;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Dialogs.TryAgain;
using TryAgain = Wolf.Core.ViewModels.Dialogs.TryAgain;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using System.Threading.Tasks;
using Wolf.Core.Resources;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Service;
using Shire.Core.Hollywood;

namespace Wolf.Core.ViewModels.Ble
{
	public class BleConnectingViewModel : BaseBleViewModel
	{
        /// <summary>
        /// This is the delay in seconds before success callbacks run; ErrorAnimationDelay is the
        /// matching pause before the Try Again dialog.
        /// </summary>
        public const double SuccessAnimationDelay = 3.1;
        private const double ErrorAnimationDelay = 2.2;
        
        private IDisposable softwareNumberCompatibleSub;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IVideoService videoService;
        
        /// <summary>
        /// This is set by TryToProgress only when the service resolves, and is then reused by the
        /// deferred subscription callback.
        /// </summary>
        private IBleSoftwareNumberCompatibilityService BleSoftwareNumberCompatibilityService;
        
        public int TryAgainAwaitTime { get; protected set; }
        private readonly Subject<object> _whenBleConnectionSucceeded = new Subject<object> ();
		public IObservable<object> WhenBleConnectionSucceeded { get { return _whenBleConnectionSucceeded; } }

        private readonly Subject<object> _whenBleConnectionFailed = new Subject<object>();
        public IObservable<object> WhenBleConnectionFailed { get { return _whenBleConnectionFailed; } }

        /// <summary>
        /// Each entry maps a sequence to two fractions between 0 and 1, the first below the second.
        /// For example, Success spans 0.46 to 0.77.
        /// </summary>
        public Dictionary<BleAnimationSequence, Tuple<float, float>> AnimationDictionary = new Dictionary<BleAnimationSequence, Tuple<float, float>>()
        {
            { BleAnimationSequence.Tablet, new Tuple< float, float>(0f, 0.27f) },
            { BleAnimationSequence.Search, new Tuple<float, float>(0.27f, 0.34f) },
            { BleAnimationSequence.Success, new Tuple<float, float>(0.46f, 0.77f) },
            { BleAnimationSequence.Error, new Tuple<float, float>(0.80f, 0.99f) },
            // the connecting screen's own names: the blinking tablet, then the search loop
            { BleAnimationSequence.Blinking, new Tuple<float, float>(0f, 0.27f) },
            { BleAnimationSequence.Loading, new Tuple<float, float>(0.27f, 0.34f) }
        };
        public readonly INC<BleAnimationState> AnimationState = new NC<BleAnimationState>(BleAnimationState.Connecting);

        /// <summary>
        /// This is replaced on each showing of the view. Cancelling it makes the pending connection
        /// wait throw, and the cancellation check later skips the Try Again screen.
        /// </summary>
        CancellationTokenSource scanCts;

        /// <summary>
        /// The close button while connecting: the wait ends, the half-made link is dropped and the
        /// dialog goes away.
        /// </summary>
        public IMvxCommand UserDisconnectDuringConnectingStep => new MvxCommand(() =>
        {
            // Cancelling first ends the wait in OnViewShown, so that method returns early instead
            // of showing Try Again over the dismissed dialog.
            scanCts?.Cancel();
            bleConsoleService?.DisconnectImmediate(false);
            DoDismiss();
        });

        public BleConnectingViewModel(ILocalSettings localSettings, IBleRadioStatusService bleRadioStatusService, 
			IFeatureFlagManager featureFlagManager, IVideoService videoService, IBleConsoleService bleConsoleService = null) 
            : base(localSettings, bleRadioStatusService, bleConsoleService)
        {
            this.featureFlagManager = featureFlagManager;
            this.videoService = videoService;
            
            TryAgainAwaitTime = 60;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            
            CanClose.Value = false;
            IsOnboarding.Value = ArbitraryData?.IsOnboarding ?? false;
            
            // When the service is missing, the helper has already navigated away; the view is
            // still marked initialized so it does not wait on that flag.
            if (IsBleConsoleServiceNull())
            {
                ViewModelInitialized.Value = true;
                return;
            }
            
            // Sometimes we call this view after connecting to the device
            // for example when we need a specific firmware version, and we 
            // actively go find it. Dont try to rescan in that case, since we already connected
            
            if (bleConsoleService?.CurrentDevice?.Id == ArbitraryData?.TargetDeviceGuid
                && bleConsoleService?.ConnectionState == ConsoleConnectionState.Connected)
            {
                // This is the already-connected path: there is no wait and no timeout, only the
                // software-number check.
                ViewModelInitialized.Value = true;                
                Log.Trace("Ble", "BleConnectingViewModel: Already connected to device, showing BleSuccessOverlay");
                TryToProgress();
            }
            else
            {
                ViewModelInitialized.Value = true;

                try
                {
                    // The previous source is disposed before a new one is made, so each showing
                    // waits under its own token.
                    scanCts?.Dispose();
                    scanCts = new CancellationTokenSource();

                    // Where keeps only Connected and Take(1) ends after the first one. If none
                    // comes within TryAgainAwaitTime (60 seconds by default), Timeout throws;
                    // cancelling the token also throws. Both are caught below.
                    var connected = await bleConsoleService.WhenConnectionStateChanged.Where(x => x == ConsoleConnectionState.Connected)
                        .Timeout(TimeSpan.FromSeconds(TryAgainAwaitTime)).Take(1).ToTask(scanCts.Token);

                    if (connected == ConsoleConnectionState.Connected)
                    {
                        Log.Trace("Ble", "Device connected, trying to progress.");

                        TryToProgress();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Ble", "Failed to connect to BLE device", ex);
                }

                // A link that is still connecting is left alone; any other state is dropped before
                // the Try Again decision.
                if (bleConsoleService?.ConnectionState != ConsoleConnectionState.Connected
                    && bleConsoleService?.ConnectionState != ConsoleConnectionState.Connecting)
                {
                    bleConsoleService?.DisconnectImmediate(false);   
                }

                // Cancellation comes from the close command or OnViewHidden. In those cases the
                // dialog is already going away, so no Try Again screen is shown.
                if (scanCts?.IsCancellationRequested == true)
                {
                    Log.Trace("Ble", "Scan Cancellation Token Source received cancellation request, ending scan.");
                    return;
                }
                
				Log.Trace("Ble", "Showing Try Again screen.");
				ShowTryAgainViewModel();
            }
        }
        
        public void TryToProgress()
        {
	        // If no compatibility service is registered, this method does nothing further.
	        if (Mvx.TryResolve(out IBleSoftwareNumberCompatibilityService bleSoftwareNumberCompatibilityService))
	        {
		        BleSoftwareNumberCompatibilityService = bleSoftwareNumberCompatibilityService;
                    
		        if (BleSoftwareNumberCompatibilityService.HasRetrieved)
		        {
			        CheckConnectedBleMachine(BleSoftwareNumberCompatibilityService);
		        }
		        else
		        {
			        // The old subscription is disposed before subscribing again, so repeated calls
			        // leave one pending check. Take(1) runs that check only for the first
			        // retrieval.
			        softwareNumberCompatibleSub?.Dispose();
				        
			        softwareNumberCompatibleSub = BleSoftwareNumberCompatibilityService
				        .WhenSupportedVersionsRetrieved
				        .Take(1)
				        .Subscribe(x => CheckConnectedBleMachine(BleSoftwareNumberCompatibilityService),
					        HandleSoftwareNumberError);
		        }
	        }
        }
        
        protected void HandleSoftwareNumberError(Exception ex)
        {
        	// A failed lookup of supported versions drops the machine link and offers Try Again; when
        	// offline, the no-internet dialog comes first and offers it once reconnected.
        	bleConsoleService?.DisconnectImmediate(false);
        	// Both branches end in the Try Again screen. In the not-connected branch it is passed
        	// as AfterConnected and waits for that dialog.
        	if (!aiq.IsConnected) {
        		// If disconnected, allow the user to connect to WIFi
	        	InvokeOnMainThread(() =>
	        	{
		        	ShowNoInternetConnectionDialog(new NoWifiDialogViewModel.DisplayData
		        	{
			        	ShowCentered = true,
			        	AfterConnected = ShowTryAgainViewModel
		        	});
	        	});
			}
			else
			{
				ShowTryAgainViewModel();
			}
        }
		
        protected virtual void CheckConnectedBleMachine(IBleSoftwareNumberCompatibilityService bleSoftwareNumberCompatibilityService)
        {
			// Since the server side process takes care of knowing whether the device connected is inside the range
			// we just need to focus on if the device supports the FW version retrieved from the device service
			if (!featureFlagManager.IsFeatureEnabled(FeatureFlags.FirmwareUpgradeSkus)
				|| bleSoftwareNumberCompatibilityService.IsSupported(localSettings.SoftwareNumber) // Successful connection. Keep going
				|| localSettings.IsAutomatedTestingMode)
            {
                // With the flag enabled, a number missing from the list and test mode off, the
                // code goes to SoftwareNumberNotCompatible instead.
                SuccessfulConnection();
            }
			else
			{
                // Better to be extra careful here instead of assuming the software numbers are correct.
                // There is a non-zero chance a user could be mistakenly shown the regressive error 2 and get stuck.
                SoftwareNumberNotCompatible();
            }
        }
        
        protected virtual async Task SuccessfulConnection()
        {
            softwareNumberCompatibleSub?.Dispose();

            var firmwareUpdateAvailable = false;
            // The firmware check runs only when a caller supplied an update callback, so
            // firmwareUpdateAvailable true means that callback was set.
            if (ArbitraryData?.OnFinishedUpdateAvailable != null)
            {
                firmwareUpdateAvailable = await ShouldUpdateFirmware();
            }

            if (firmwareUpdateAvailable)
            {
                // Prebuffering starts right away, during the success animation, with one of two
                // video ids chosen by IsTablet.
                videoService.StartPrebufferingVideo(
                    IsTablet ? "5727617898001" : "5727615112001"
                );
            }
            AnimationState.Value = BleAnimationState.Success;

            // The background task runs after the Success state is set. The update callback takes
            // precedence over OnFinished, and at most one of them is queued on the main thread
            // before the dialog closes.
            Task.Run(async () =>
            {
                // Allow for animation to complete
                await Task.Delay(TimeSpan.FromSeconds(SuccessAnimationDelay));
                _whenBleConnectionSucceeded.OnNext(null);

                if (firmwareUpdateAvailable)
                {
                    InvokeOnMainThread(ArbitraryData?.OnFinishedUpdateAvailable);
                }
                else if (ArbitraryData?.OnFinished != null)
                {
                    InvokeOnMainThread(ArbitraryData?.OnFinished);
                }

                DoClose();
            });
		}

        private async Task<bool> ShouldUpdateFirmware()
        {
            // The result is false when no ICheckUpdateService resolves or the device is a
            // MockDevice; in those cases CheckForUpdate is not called. Otherwise it is true only
            // for NeedsUpdate.
            return Mvx.TryResolve(out ICheckUpdateService checkUpdateService) &&
                   (!(bleConsoleService.CurrentDevice is Shire.Core.Ble.Connection.Mocks.MockDevice) &&
                   (await checkUpdateService.CheckForUpdate())
                   .Equals(Shire.Core.Services.Update.CheckUpdateState.NeedsUpdate));
        }
        
		protected virtual void SoftwareNumberNotCompatible()
		{
            softwareNumberCompatibleSub?.Dispose();
            
			// " (spoofed)" is appended when SpoofedSoftwareNumber is set.
			Log.Error("Connection", $"Software number not compatible. Software number {localSettings.SoftwareNumber}{(localSettings.SpoofedSoftwareNumber != null ? " (spoofed)" : "")} could not be found in compatibility JSON.");
			
			AnimationState.Value = BleAnimationState.Error;
			
			bleConsoleService?.DisconnectImmediate(false);
			
			// The data is built now, before the delayed close, so it captures the current
			// callbacks and IsOnboarding. Retry reopens the scanning dialog through RetryAndClose.
			var initData = new TryAgainDialogInitializationData
			{
				OnFinishedUpdateAvailable = ArbitraryData?.OnFinishedUpdateAvailable,
				OnFinished = ArbitraryData?.OnFinished,
				OnDismiss = ArbitraryData?.OnDismiss,
				Error1 = TryAgain.TryAgainErrors.LegacyApp,
				Error2 = TryAgain.TryAgainErrors.FirmwareSupport,
				Error3 = TryAgain.TryAgainErrors.EmptyBluetoothSupport3,
				Error4 = TryAgain.TryAgainErrors.None,
				Error5 = TryAgain.TryAgainErrors.None,
                CanClose = ArbitraryData?.CanClose ?? false,
                IsOnboarding = IsOnboarding.Value,
				ErrorSubText = AppStrings.ble_dialog_invalid_software_number_error_subtext,
				ButtonText = AppStrings.ble_dialog_invalid_software_number_button,
				Retry = RetryAndClose
			};
			
            // The failed event and the close come before the Try Again dialog is opened, so
            // subscribers see the failure first.
            Task.Run(async () =>
            {
                // Allow for animation to complete
                await Task.Delay(TimeSpan.FromSeconds(ErrorAnimationDelay));
                _whenBleConnectionFailed.OnNext(null);
                DoClose();

                BaseDialogViewModel.ShowDialogViewModel<TryAgainViewModel>(initData);
			});
		}

        /// <summary>
        /// This is used for a timeout, a failed wait and a software-number lookup error. It lists
        /// five troubleshooting errors, where the incompatible-number path lists three.
        /// </summary>
        private void ShowTryAgainViewModel()
		{
			AnimationState.Value = BleAnimationState.Error;
			
			bleConsoleService?.DisconnectImmediate(false);
			
			var initData = new TryAgainDialogInitializationData
			{
                CanClose = ArbitraryData?.CanClose ?? false,
                IsOnboarding = IsOnboarding.Value,
				OnFinishedUpdateAvailable = ArbitraryData?.OnFinishedUpdateAvailable,
				OnFinished = ArbitraryData?.OnFinished,
				OnDismiss = ArbitraryData?.OnDismiss,
				Error1 = TryAgain.TryAgainErrors.BleSettings,
				Error2 = TryAgain.TryAgainErrors.BluetoothSupport2,
				Error3 = TryAgain.TryAgainErrors.BluetoothSupport3,
				Error4 = TryAgain.TryAgainErrors.BleActivationInstructions,
				Error5 = TryAgain.TryAgainErrors.EquipmentRecovery,
				Retry = RetryAndClose
			};

            Task.Run(async () =>
            {
                // Allow for animation to complete
                await Task.Delay(TimeSpan.FromSeconds(ErrorAnimationDelay));
                _whenBleConnectionFailed.OnNext(null);
                DoClose();

                BaseDialogViewModel.ShowDialogViewModel<TryAgainViewModel>(initData);
			});
		}

        protected override void OnViewHidden()
        {
            base.OnViewHidden();
            
            // Leaving the view ends any pending connection wait, which then returns without
            // showing Try Again.
            scanCts?.Cancel();
        }
        
        public string TitleText => AppStrings.ble_dialog_connecting_title;

        /// <summary>
        /// The format string receives the localized tablet or phone word, depending on IsTablet.
        /// </summary>
        public string BeSureText => string.Format(AppStrings.ble_dialog_searching_be_sure, IsTablet ? AppStrings.tablet : AppStrings.phone);
        public string PowerOnText => AppStrings.ble_dialog_searching_power_on;
        public string BleOnText => AppStrings.ble_dialog_searching_ble_on;
	}

}
