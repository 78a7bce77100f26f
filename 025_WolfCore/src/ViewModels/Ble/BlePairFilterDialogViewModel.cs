using Shire.Core.Extensions;
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Plugins.Messenger;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Shire.Core.Services;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels.Onboarding.FirmwareUpdate;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.Services;
using Wolf.Core.Util.Dashboard;
using Shire.Core.Ble.Connection.Mocks;

namespace Wolf.Core.ViewModels.Ble
{
    /// <summary>
    /// Dialog for pairing a machine over Bluetooth or skipping to a non-connected mock device;
    /// every path ends in onboarding navigation or closing the dialog.
    /// </summary>
    public class BlePairFilterDialogViewModel : BaseDialogViewModel
    {
        private const string Tag = "BlePairFilter";

        private readonly IBleConsoleService bleConsoleService;
        private readonly IFenrevioApiService apiService;
        private readonly IMvxMessenger messenger;
        private readonly IBleRadioStatusService bleRadioStatusService;

        private IDisposable consoleState;
        private MockType desiredMockType;
        private bool navigatedAway;

        private bool IsUserPremium => apiService.CurrentlyAuthenticatedUser?.Premium ?? false;
        private bool softPaywallEnabled => featureFlagManager.IsFeatureEnabled(FeatureFlags.SoftPaywallEnabled);

        public bool EnableAutoUpdate { get; protected set; }
        public string Email { get; protected set; }

        public ICommand Cancel => new MvxAsyncCommand(DoCancel);
        public ICommand SkipConnection => new MvxAsyncCommand(DoSkipConnection);
        public ICommand PairDevice => new MvxAsyncCommand(DoPairDevice);

        // A simple queue to ensure no click race conditions
        private readonly SemaphoreSlim procCommand = new SemaphoreSlim(1);
        public readonly INC<bool> IsOnboarding = new NC<bool>();
        public readonly INC<bool> IsConnecting = new NC<bool>();

        protected BlePairFilterOptions ArbitraryData { get => base.ArbitraryData as BlePairFilterOptions; set => base.ArbitraryData = value; }

        public BlePairFilterDialogViewModel(
            ILocalSettings localSettings,
            IBleConsoleService bleConsoleService,
            IFenrevioApiService apiService,
            IMvxMessenger messenger,
            IBleRadioStatusService bleRadioStatusService,
            IFeatureFlagManager manager) : base(localSettings)
        {
            this.bleConsoleService = bleConsoleService;
            this.apiService = apiService;
            this.messenger = messenger;
            this.bleRadioStatusService = bleRadioStatusService;
        }

        public override void InitWithArbitraryData()
        {
            // While onboarding the dialog cannot be closed, so the user must pair or skip.
            CanClose.Value = !ArbitraryData.IsOnboarding;
            IsOnboarding.Value = ArbitraryData.IsOnboarding;
            EnableAutoUpdate = ArbitraryData.EnableAutoUpdate;
            Email = ArbitraryData.Email;
            desiredMockType = ArbitraryData.DesiredType.ToMockType();
        }

        public override Task OnViewShown()
        {
            navigatedAway = false;
            IsConnecting.Value = false;

            ViewModelInitialized.Value = true;

            // Re-subscribed each time the view is shown; the previous subscription is disposed
            // first so only one is live.
            SetupConnectionSubscription();

            return base.OnViewShown();
        }

        private void SetupConnectionSubscription()
        {
            if (bleConsoleService?.WhenConnectionStateChanged == null)
            {
                return;
            }

            consoleState?.Dispose();
            // Any transition to Connected finishes the dialog through the skip path;
            // ShouldConnectToNewMock then sees a console and, for a matching mock, skips
            // reconnecting.
            consoleState = bleConsoleService.WhenConnectionStateChanged
                .Where((x) => x == ConsoleConnectionState.Connected)
                .Subscribe(async (_) => await DoSkipConnection().ConfigureAwait(false));
        }

        private async Task DoCancel()
        {
            // Once the dialog has navigated away, further commands are ignored until OnDismiss
            // resets the flag.
            if (navigatedAway)
            {
                return;
            }

            try
            {
                // The flag is checked before the semaphore, so two quick taps can both pass the
                // check; the semaphore only serialises them.
                await procCommand.WaitAsync();

                messenger.Publish(new ResolvedConsoleMessage(this, ResolvedConsoleMessage.Resolution.Cancelled));
                DoClose();

                navigatedAway = true;
            }
            finally
            {
                procCommand.Release();
            }
        }

        private async Task DoSkipConnection()
        {
            if (navigatedAway)
            {
                return;
            }

            try
            {
                await procCommand.WaitAsync();

                // Left true after finishing; OnViewShown resets it.
                IsConnecting.Value = true;
                bool shouldConnectToNewMock = ShouldConnectToNewMock();

                if (shouldConnectToNewMock)
                {
                    Log.Trace(Tag, $"Connecting to {desiredMockType} non-connected device.");
                    var device = MockDeviceUtil.GetNonConnectedMockDevice(desiredMockType);
                    // The second argument to Connect is passed as 45.
                    await bleConsoleService.Connect(device, 45);
                }

                PairingFinished(IsUserPremium);

                navigatedAway = true;
            }
            finally
            {
                procCommand.Release();
            }
        }

        /// <summary>
        /// Returns true when no console exists or the current device is not a non-connected mock;
        /// otherwise true only when the mock type differs from the desired one.
        /// </summary>
        private bool ShouldConnectToNewMock()
        {
            if (bleConsoleService.Console == null)
            {
                return true;
            }

            var currentMock = bleConsoleService.CurrentDevice as NonConnectedMockDevice;
            var currentMockSource = currentMock?.Type;

            // If a device already exists and is the same as the desired mock being selected then don't reconnect to the device.
            // There is no need to reconnect since the connection exists and the device is the same.
            if (!currentMockSource.HasValue)
            {
                return true;
            }

            // A desired BowflexC6 is satisfied by any of the listed mock types already connected,
            // so no reconnect happens for those.
            if (desiredMockType == MockType.BowflexC6)
            {
                if (currentMockSource != null)
                {
                    switch (currentMockSource.Value)
                    {
                        case MockType.BowflexC6:
                        case MockType.Max:
                        case MockType.MaxB:
                        case MockType.MaxC:
                        case MockType.C7:
                        case MockType.Max_AFTC:
                        case MockType.MaxB_AFTC:
                        case MockType.MaxC_AFTC:
                        case MockType.Max_Orange:
                            return false;
                    }
                }
                return true;
            }
            else
            {
                return currentMockSource != desiredMockType;
            }
        }

        private async Task DoPairDevice()
        {
            if (navigatedAway)
            {
                return;
            }

            // A null radio service counts as Bluetooth disabled, so the scan dialog is never
            // shown.
            bool isBluetoothEnabled = bleRadioStatusService?.CheckAndRequestBluetooth(true, GetType().Name) ?? false;
            if (!isBluetoothEnabled)
            {
                Log.Warn(Tag, $"BLE radio is disabled. Not proceeding to scan screen.");
                return;
            }

            // Unlike the other commands, the wait sits outside the try, so Release only runs after
            // the semaphore was actually acquired.
            await procCommand.WaitAsync();

            try
            {
                ShowBleScanningDialog(false, new BleDialogInitializationData
                {
                    CanClose = true,
                    IsOnboarding = IsOnboarding.Value,
                    OnFinishedUpdateAvailable = () =>
                    {
                        if (EnableAutoUpdate)
                        {
                            // Show onboarding screen to perform update automatically
                            ShowViewModel<OnboardingFirmwareUpdateViewModel>();
                        }
                        else
                        {
                            PairingFinished(IsUserPremium);
                        }
                    },
                    OnFinished = () =>
                    {
                        PairingFinished(IsUserPremium);
                    },
                    OnDismiss = () =>
                    {
                        // Dismissing the scan dialog re-enables the commands on this dialog.
                        navigatedAway = false;
                    },
                    CloseOnDismiss = true,
                    Email = Email
                });

                // Set right after showing the scan dialog, before pairing completes; the callbacks
                // above finish the flow later.
                navigatedAway = true;
            }
            finally
            {
                procCommand.Release();
            }
        }

        /// <summary>
        /// During onboarding, premium users or an enabled soft paywall go to the first view model;
        /// others see the web onboarding for a non-connected console or the pre-video screen
        /// otherwise. Outside onboarding the dialog closes and publishes Resolved.
        /// </summary>
        private void PairingFinished(bool isPremium)
        {
            if (IsOnboarding.Value)
            {
                if (softPaywallEnabled || isPremium)
                {
                    HardResetNavigation();
                }
                else
                {
                    if (bleConsoleService.Console?.IsNonconnectedConsole() ?? false)
                    {
                        ShowViewModel<OnboardingWebViewModel>();
                    }
                    else
                    {
                        ShowViewModel<OnboardingPreVideoViewModel>();
                    }
                }

                DoClose();
            }
            else
            {
                DoClose();
                messenger.Publish(new ResolvedConsoleMessage(this, ResolvedConsoleMessage.Resolution.Resolved));
            }
        }

        /// <summary>
        /// Drops the connection subscription so a later Connected event cannot navigate from a
        /// disposed dialog.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            consoleState?.Dispose();
            consoleState = null;
        }

        public class BlePairFilterOptions
        {
            public bool IsOnboarding { get; set; }
            public bool EnableAutoUpdate { get; set; }
            public string Email { get; set; }
            public WorkoutType DesiredType { get; set; }
        }
    }
}
