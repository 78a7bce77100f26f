/*
 * Provides the in-workout headphone picker dialog on top of the shared picker. It records which
 * overlay opened it (music, pause or none) so that Back can return there. Troubleshooting opens a
 * separate dialog that carries the same source. Show resolves the dialog presenter and opens the
 * picker only when it is not already shown, passing an options object that InitWithArbitraryData
 * copies into OverlayScreen. While open, the picker closes itself when the console enters a
 * running state and the connection helper says connecting during playback stops buffering.
 */
using Shire.Core.FitPro.Console;
namespace Wolf.Core.ViewModels.InWorkout
{
    using System;
    using System.Reactive.Linq;
    using System.Windows.Input;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Platform;
    using MvvmCross.Platform.WeakSubscription;
    using Shire.Core.Ble.Headphone;
    using Shire.Core.ShireMvx;
    using Shire.Core.Services;
    using Shire.Core.Extensions;
    using Pelrenia.Core;
    using Pelrenia.Core.Util;
    using Wolf.Core.PresentationHints;
    using Wolf.Core.Resources;
    using Wolf.Core.Services;
    using Wolf.Core.ViewModels.InWorkout.HeadphonePicker;

    public class InWorkoutHeadphonePickerViewModel : HeadphonePickerViewModel
    {
        private IDisposable? consoleStateSub;

        /// <summary>
        /// Hides the base property with new, so only bindings through this type see the
        /// club-dependent text: a non-club console gets the audio-device wording and a club console
        /// gets the headphones wording.
        /// </summary>
        public new string TroubleshootingText
        {
            get
            {
                if (!currentConsoleService.IsCurrentConsoleClub)
                {
                    return AppStrings.audio_device_picker_troubleshooting_text;
                }
                return AppStrings.headphones_picker_troubleshooting_text;
            }
        }

        public ICommand BackButtonTapped => new MvxCommand(this.DoOnBackButtonPressed);

        public ICommand TroubleshootingButtonTapped => new MvxCommand(this.DoTroubleshootingButtonTapped);

        public InWorkoutHeadphonePickerViewModel.OverlaySource OverlayScreen { get; private set; }

        public InWorkoutHeadphonePickerViewModel(ILocalSettings localSettings, HeadphoneConnectionHelperBase connectionHelper, ICurrentConsoleService currentConsoleService)
            : base(localSettings, connectionHelper, currentConsoleService)
        {
            this.RegisterChangeHandlers();

            // If we get a change to a closing state, let's force ourselves closed 
            this.consoleStateSub = currentConsoleService.Console?.WhenStateChanged?.Where(IsClosingStateChange)?.SubscribeWithErrorLogging((c) => { this.DoClose(); });
        }

        /// <summary>
        /// The precondition is that the dialog was opened with InWorkoutHeadphonePickerOptions as
        /// its data, as Show and DoTroubleshootingButtonTapped do; any other type makes
        /// ArbitraryData null here.
        /// </summary>
        public override void InitWithArbitraryData()
        {
            base.InitWithArbitraryData();
            this.OverlayScreen = this.ArbitraryData.OverlaySource;
        }

        /// <summary>
        /// A typed view of the base data; the as cast yields null for any other type.
        /// </summary>
        private new InWorkoutHeadphonePickerViewModel.InWorkoutHeadphonePickerOptions ArbitraryData => base.ArbitraryData as InWorkoutHeadphonePickerViewModel.InWorkoutHeadphonePickerOptions;

        /// <summary>
        /// Returns silently if no IDialogPresenter is registered or if a picker is already open, so
        /// repeated calls open at most one picker.
        /// </summary>
        public static void Show(InWorkoutHeadphonePickerViewModel.OverlaySource source)
        {
            if (!Mvx.TryResolve<IDialogPresenter>(out var DialogPresenter))
            {
                return;
            }
            if (DialogPresenter.IsDialogShown<InWorkoutHeadphonePickerViewModel>())
            {
                return;
            }
            DialogPresenter.ShowDialog<InWorkoutHeadphonePickerViewModel>(null, true, new InWorkoutHeadphonePickerViewModel.InWorkoutHeadphonePickerOptions(source), true);
        }

        /// <summary>
        /// The hint carries OverlayScreen so the presenter can bring back the overlay that opened
        /// this picker.
        /// </summary>
        private void DoOnBackButtonPressed()
        {
            this.ChangePresentation(new ShowPreviousOverlayPresentationHint(this, this.OverlayScreen));
        }

        /// <summary>
        /// If troubleshooting is already showing, this picker stays open and nothing happens.
        /// Otherwise the picker closes first, then troubleshooting opens with the same overlay
        /// source.
        /// </summary>
        private void DoTroubleshootingButtonTapped()
        {
            if (Mvx.TryResolve<IDialogPresenter>(out var DialogPresenter) && DialogPresenter.IsDialogShown<InWorkoutHeadphoneTroubleshootingViewModel>())
            {
                return;
            }
            
            this.DoClose();
            BaseViewModel.ShowDialogViewModel<InWorkoutHeadphoneTroubleshootingViewModel>(new InWorkoutHeadphonePickerViewModel.InWorkoutHeadphonePickerOptions(this.OverlayScreen));
        }

        /// <summary>
        /// Both conditions must hold; a running state alone does not close the picker.
        /// </summary>
        private bool IsClosingStateChange(StateChange stateChange)
        {
            return ConnectionHelper.DoesConnectingDuringPlaybackStopBuffering && 
                   stateChange.Current.IsRunningState();
        }

        /// <summary>
        /// The console subscription is released before base disposal.
        /// </summary>
        public override void Dispose()
        {
            this.consoleStateSub?.Dispose();
            this.consoleStateSub = null;
            base.Dispose();
            this.UnregisterChangeHandlers();
        }

        /// <summary>
        /// Equality and the hash depend only on OverlaySource, so two options built from the same
        /// source compare equal.
        /// </summary>
        public class InWorkoutHeadphonePickerOptions
        {
            public InWorkoutHeadphonePickerViewModel.OverlaySource OverlaySource { get; }

            public InWorkoutHeadphonePickerOptions(InWorkoutHeadphonePickerViewModel.OverlaySource source) => this.OverlaySource = source;

            public override bool Equals(object obj)
            {
                return obj is InWorkoutHeadphonePickerViewModel.InWorkoutHeadphonePickerOptions workoutHeadphonePickerOptions && this.OverlaySource == workoutHeadphonePickerOptions.OverlaySource;
            }

            /// <summary>
            /// The hash is the enum's underlying value, for example 1 for FromPause.
            /// </summary>
            public override int GetHashCode() => (int) this.OverlaySource;
        }

        public enum OverlaySource
        {
            FromMusic,
            FromPause,
            FromNone,
        }
    }
}
