/*
 * Shows a Bluetooth device picker dialog and remembers which overlay opened it, so closing can
 * return to that overlay and the theme can match it. The static Show method passes that overlay
 * source in a BluetoothDevicePickerOptions object, and InitWithArbitraryData reads it back. While
 * the picker is open, it watches the current console's state changes. It closes itself when a
 * running state arrives and the connection helper reports that connecting during playback stops
 * buffering. The troubleshooting command closes the picker with the plain base close and then
 * opens a troubleshooting dialog with the same source.
 */
using Shire.Core.Extensions;
using System;
using System.Reactive.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Shire.Core.PropertyDependency.Attributes;
using MvvmCross.Platform;
using Shire.Core.Ble.Headphone;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Pelrenia.Core;
using Pelrenia.Core.Ble;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.PresentationHints;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Theming;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.ViewModels.BluetoothDevicePicker
{
    [DependsOnProps]
    public class BluetoothDevicePickerViewModel : PickerViewModel
    {
        /// <summary>
        /// Stays null when there is no console or no state stream; Dispose releases it.
        /// </summary>
        private IDisposable consoleStateSub;

        public string TroubleshootingText => AppStrings.bluetooth_device_picker_troubleshooting_text;
        public string TroubleshootingHelpText => AppStrings.bluetooth_device_picker_troubleshooting_help_text;
        /// <summary>
        /// A new command object is built on every read of this property.
        /// </summary>
        public ICommand TroubleshootingButtonTapped => new MvxCommand(DoTroubleshootingButtonTapped);
        public OverlaySource OverlayScreen { get; private set; }

        public BluetoothDevicePickerViewModel(ILocalSettings localSettings,
                                              HeadphoneConnectionHelperBase connectionHelper,
                                              ICurrentConsoleService currentConsoleService,
                                              IHeartRateService heartRateService,
                                              IPersistentBluetoothDevices persistentBluetoothDevices,
                                              IWolfAnalytics wolfAnalytics)
            :base(localSettings, connectionHelper,heartRateService, persistentBluetoothDevices, wolfAnalytics)
        {
            try
            {
                // The null-conditional chain leaves the subscription null when no console is
                // present, and the finally block registers change handlers even if subscribing
                // throws.
                this.consoleStateSub = currentConsoleService.Console?.WhenStateChanged?
                    .Where(IsClosingStateChange)?
                    .SubscribeWithErrorLogging(c => ChangePresentation(new MvxClosePresentationHint(this)));
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public override void InitWithArbitraryData()
        {
            base.InitWithArbitraryData();
            // Precondition: the arbitrary data must be BluetoothDevicePickerOptions, because the
            // typed view below yields null for any other type and reading OverlaySource would then
            // throw.
            OverlayScreen = ArbitraryData.OverlaySource;
            AppTheme = ChooseAppTheme(OverlayScreen, Mvx.Resolve<IThemeService>());
        }

        /// <summary>
        /// Hides the base property with a typed view of the same object.
        /// </summary>
        private BluetoothDevicePickerOptions ArbitraryData => base.ArbitraryData as BluetoothDevicePickerOptions;

        public static void Show(OverlaySource source)
        {
            // With no presenter registered, or with a picker already shown, the call does nothing,
            // so repeated calls open at most one picker.
            if (!Mvx.TryResolve<IDialogPresenter>(out var presenter)) return;

            if (presenter.IsDialogShown<BluetoothDevicePickerViewModel>()) return;

            presenter.ShowDialog<BluetoothDevicePickerViewModel>(arbitraryData: new BluetoothDevicePickerOptions(source), cancelOnBackgroundTap: true);
        }

        /// <summary>
        /// For example, FromNone keeps the user's current app theme, while FromMusic, FromPause and
        /// FromWarmCool all force Dark.
        /// </summary>
        public static Theme ChooseAppTheme(OverlaySource overlaySource, IThemeService themeService)
        {
            if (overlaySource == OverlaySource.FromNone)
                return themeService.AppTheme;

            return Theme.Dark;
        }

        protected override void DoClose()
        {
            // Closing hands control back to the overlay recorded in OverlayScreen instead of only
            // dismissing the picker.
            ChangePresentation(new ShowPreviousOverlayPresentationHint(this, OverlayScreen));
        }

        private void DoTroubleshootingButtonTapped()
        {
            if (Mvx.TryResolve<IDialogPresenter>(out var presenter) && presenter.IsDialogShown<BluetoothDeviceTroubleshootingViewModel>())
                return;

            // The base close skips the previous-overlay hint, so that overlay is not restored
            // before troubleshooting opens; the source is forwarded so troubleshooting can return
            // to it.
            base.DoClose();
            ShowDialogViewModel<BluetoothDeviceTroubleshootingViewModel>(new BluetoothDevicePickerOptions(OverlayScreen));
        }

        private bool IsClosingStateChange(StateChange stateChange)
        {
            // Both conditions must hold; a running state alone does not close the picker.
            return ConnectionHelper.DoesConnectingDuringPlaybackStopBuffering
                && stateChange.Current.IsRunningState();
        }

        public override void Dispose()
        {
            // The console subscription is dropped first so no close hint fires during teardown.
            this.consoleStateSub?.Dispose();
            this.consoleStateSub = null;

            base.Dispose();

            this.UnregisterChangeHandlers();
        }

        /// <summary>
        /// Equality and hash depend only on the overlay source, so two options made with the same
        /// source compare equal.
        /// </summary>
        public class BluetoothDevicePickerOptions
        {
            public OverlaySource OverlaySource { get; }

            public BluetoothDevicePickerOptions(OverlaySource source)
            {
                OverlaySource = source;
            }

            public override bool Equals(object obj)
            {
                var x = obj as BluetoothDevicePickerOptions;
                return x != null
                    && OverlaySource == x.OverlaySource;
            }

            public override int GetHashCode()
            {
                // The hash is the enum's integer value; for example, FromPause gives 1.
                return (int)OverlaySource;
            }
        }

        public enum OverlaySource
        {
            FromMusic,
            FromPause,
            FromWarmCool,
            FromNone,
        }
    }
}
