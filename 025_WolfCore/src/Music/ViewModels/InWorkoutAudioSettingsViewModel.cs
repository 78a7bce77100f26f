/*
 * View model for the in-workout audio settings overlay: it holds a two-page pager (music settings
 * and volume mixer), tracks whether the console is running and which music track is current, turns
 * music-service callbacks into a displayed music state, and closes itself after a period with no
 * interaction. The constructor stores services, builds the tab commands, subscribes to console
 * state and wires the MusicStateService callbacks. Init then subscribes to track changes and to
 * messenger messages from the child pages, starts the 15-second dismiss timer and selects the
 * preferred tab from the initialization data. Tab taps and child-page messages restart the timer.
 * On tablets, closing raises a visibility animation request and waits for it before DoClose fires
 * OnDismiss, and Dispose tears down every subscription, the timer, the token source and the music
 * state service.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using fenreVio.Analytics;
using fenreVio.Logger;
using Newtonsoft.Json;
using Shire.Core.Extensions;
using Shire.Core.Ble.Headphone;
using Shire.Core.Music.FeedFm;
using Shire.Core.Services.Playback;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Controls;
using Wolf.Core.Media.Analytics;
using Wolf.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Wolf.Core.Media;
using Wolf.Core.Media.Services;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.BluetoothDevicePicker;
using Wolf.Core.ViewModels.InWorkout;
using Shire.Core.Util.Extensions;
using Shire.Core.PropertyDependency.Attributes;
using MvvmCross.FieldBinding;
using Wolf.Core.Ble.ConnectedBluetoothAccessories;

namespace Wolf.Core.Music.ViewModels
{
    public class InWorkoutAudioSettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Set to true by the volume-changed message and back to false by the volume-released
        /// message, both subscribed in Init.
        /// </summary>
        public bool VolumeMovedShouldLockDismiss { get; private set; } = false;
        /// <summary>
        /// Payload raised to the view through AnimateVisibility. DoCloseWithAnimation awaits
        /// Tcs.Task, so the close goes ahead only when the view completes or cancels Tcs. Token
        /// comes from fadeAnimCts, so a newer request cancels an older one.
        /// </summary>
        public class VisibilityAnimationRequest
        {
            public readonly bool Visible;
            public readonly TaskCompletionSource<object> Tcs;
            public readonly CancellationToken Token;

            public VisibilityAnimationRequest(bool visible, TaskCompletionSource<object> tcs, CancellationToken token)
            {
                Visible = visible;
                Tcs = tcs;
                Token = token;
            }
        }

        private readonly MvxInteraction<VisibilityAnimationRequest> _animateVisibility = new MvxInteraction<VisibilityAnimationRequest>();
        public IMvxInteraction<VisibilityAnimationRequest> AnimateVisibility => _animateVisibility;

        /// <summary>
        /// Replaced on each animated close after the previous source is cancelled, so only the
        /// latest fade request keeps a live token.
        /// </summary>
        private CancellationTokenSource fadeAnimCts = new CancellationTokenSource();

        public IMusicStateService MusicStateService { get; private set; }

        /// <summary>
        /// A new command instance is built on every read, so HasLoadedValueChanged raises
        /// property-changed as well as CanExecuteChanged to make bindings fetch a fresh instance.
        /// </summary>
        public IMvxAsyncCommand CloseWithAnimation =>
            new MvxAsyncCommand(DoCloseWithAnimationFromView, CloseAnimationCanExecute);

        public readonly INC<bool> IsConsoleRunning = new NC<bool>();

        public readonly INC<AudioTrack> AudioTrack = new NC<AudioTrack>();

        public readonly INC<bool> HasDisposed = new NC<bool>();

        /// <summary>
        /// Starts as NotLoaded and is then driven by the MusicStateService callbacks and by
        /// HandleExternalSettingsAction.
        /// </summary>
        public readonly INC<MusicState> FeedFmMusicState = new NC<MusicState>(MusicState.NotLoaded);

        /// <summary>
        /// Emits the page index chosen in SelectTab: 0 for the music tab, 1 for the volume mixer.
        /// </summary>
        private readonly Subject<int> _whenTabIsTapped = new Subject<int>();
        public IObservable<int> WhenTabIsTapped => _whenTabIsTapped;

        /// <summary>
        /// Page order is relied on by index: SelectTab sets 0 or 1, and
        /// IsShowingBluetoothHeadphones requires page 1.
        /// </summary>
        public readonly ViewPagerSource Pages = new ViewPagerSource
        {
            typeof(InWorkoutMusicSettingsViewModel),
            typeof(InWorkoutVolumeMixerViewModel)
        };

        private const string Tag = "Music";
        private readonly HeadphoneConnectionHelperBase headphoneConnectionHelper;
        private readonly IMediaService mediaService;
        private readonly IMediaSettings mediaSettings;
        private readonly IMvxMessenger mvxMessenger;
        private readonly IFeedFmAnalyticsService feedFmAnalyticsService;
        private readonly IFeedFmAvailabilityService feedFmAvailabilityService;
        private readonly IConnectedBluetoothAccessories connectedBluetoothAccessories;
        private MvxSubscriptionToken messageTokenMusicSettingsAction;
        private MvxSubscriptionToken messageTokenMusicControlsAction;
        private MvxSubscriptionToken messageTokenVolumeReleasedAction;
        private IDisposable consoleStateSub;

        /// <summary>
        /// 15000 ms, so the overlay auto-closes after 15 seconds without a timer restart.
        /// </summary>
        private const int AutoDismissTimeoutMS = 15000;
        private const int RetryCount = 5;
        private const int RetryDelayMillis = 200;
        /// <summary>
        /// With AutoReset false the timer fires once per Start, and it is created disabled until
        /// Init starts it. Dispose sets it to null, which is why every use checks it for null.
        /// </summary>
        public System.Timers.Timer autoDismissTimer = new System.Timers.Timer(AutoDismissTimeoutMS) {AutoReset = false, Enabled = false};

        /// <summary>
        /// The messenger and the two FeedFm services are optional and may be null, so every use of
        /// them goes through ?. or a null check.
        /// </summary>
        public InWorkoutAudioSettingsViewModel(ILocalSettings localSettings, HeadphoneConnectionHelperBase headphoneConnectionHelper, IMediaService mediaService, IMediaSettings mediaSettings,
            IConnectedBluetoothAccessories connectedBluetoothAccessories, IMusicStateService musicStateService, 
            IMvxMessenger mvxMessenger = null, IFeedFmAnalyticsService feedFmAnalyticsService = null, IFeedFmAvailabilityService feedFmAvailabilityService = null) : base(localSettings)
        {
            // The finally block makes RegisterChangeHandlers run even when setup throws partway,
            // for example when a null musicStateService fails at the callback wiring. The
            // exception still propagates.
            try
            {
                this.headphoneConnectionHelper = headphoneConnectionHelper;
                this.mediaService = mediaService;
                this.mediaSettings = mediaSettings;
                this.mvxMessenger = mvxMessenger;
                this.feedFmAnalyticsService = feedFmAnalyticsService;
                this.connectedBluetoothAccessories = connectedBluetoothAccessories;
                this.feedFmAvailabilityService = feedFmAvailabilityService;

                MusicButtonTapped = new MvxCommand(() => SelectTab(AudioSettingsTab.FeedFm));
                VolumeButtonTapped = new MvxCommand(() => SelectTab(AudioSettingsTab.VolumeMixer));

                BluetoothAccessoriesButtonVM = new BluetoothAccessoriesButtonViewModel(localSettings, connectedBluetoothAccessories);

                // The == true comparison turns a missing console or missing basic info into false.
                IsConsoleRunning.Value = currentConsoleService.ActiveConsole?.LatestBasicInfo?.CurrentState.IsRunningState() == true;
                // Keeps IsConsoleRunning current after the initial seed. The result is null when
                // there is no active console, and it is disposed in Dispose.
                consoleStateSub = currentConsoleService.ActiveConsole?.WhenStateChanged.SubscribeWithErrorLogging(sc =>
                {
                    IsConsoleRunning.Value = sc.Current.IsRunningState();
                });

                // Evaluated once here. Nothing in this class recomputes it later.
                ShowMusicFeatures.Value = IsFeedFm && IsUsingFeedFmService;

                MusicStateService = musicStateService;
                // Each music-state transition calls back into this view model, where it is mapped
                // onto FeedFmMusicState.
                MusicStateService.OnPausedAsync = OnPausedTask;
                MusicStateService.OnPlayingAsync = OnPlayingAsync;
                MusicStateService.OnStoppedAsync = OnStoppedAsync;
                MusicStateService.OnReadyAsync = OnReadyAsync;
                MusicStateService.OnLoadingAsync = OnLoadingAsync;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        /// <summary>
        /// Init can run more than once: every subscription and token is disposed before it is
        /// replaced, so handlers are not duplicated. The setup work runs inside Task.Run, and the
        /// tab focus runs after it completes.
        /// </summary>
        public async Task Init()
        {
            IsConsoleRunning.Value =
                currentConsoleService?.ActiveConsole?.LatestBasicInfo?.CurrentState.IsRunningState() == true;
            
            await Task.Run(() =>
            {

                if (IsFeedFm)
                {
                    feedFmTrackChangeSub?.Dispose();
                    feedFmTrackChangeSub =
                        mediaService?.Music?.FeedFm?.WhenPlayStarted?.SubscribeWithErrorLogging(UpdateFeedFmTrack);
                    MusicStateService.Init(mediaService?.Music?.FeedFm);
                    // Called once right away so the current or most recent track shows without
                    // waiting for the next play-start event.
                    UpdateFeedFmTrack();
                }

                messageTokenMusicSettingsAction?.Dispose();
                messageTokenMusicControlsAction?.Dispose();
                messageTokenVolumeReleasedAction?.Dispose();
                messageTokenMusicSettingsAction = null;
                messageTokenMusicControlsAction = null;
                messageTokenVolumeReleasedAction = null;
                // Messages from the music settings page carry the loading flag and whether the
                // displayed state should change.
                messageTokenMusicSettingsAction = mvxMessenger?.Subscribe<InWorkoutMusicSettingsViewModel.InWorkoutMusicSettingsActionMessage>(x => HandleExternalSettingsAction(x.StationIsLoading, x.ShouldChangeMusicState));
                // A volume change restarts the dismiss timer without touching the music state,
                // because it passes the current StationIsLoading and false.
                messageTokenMusicControlsAction = mvxMessenger?.Subscribe<InWorkoutVolumeMixerViewModel.InWorkoutVolumeMixerVolumeChangedMessage>(_ => 
                {
                    VolumeMovedShouldLockDismiss = true;
                    HandleExternalSettingsAction(StationIsLoading, false);
                });
                messageTokenVolumeReleasedAction = mvxMessenger?.Subscribe<InWorkoutVolumeMixerViewModel.InWorkoutVolumeMixerVolumeReleasedMessage>(_ => VolumeMovedShouldLockDismiss = false);
                if (autoDismissTimer != null)
                {
                    // Removing the handler before adding it keeps exactly one subscription when
                    // Init runs again.
                    autoDismissTimer.Elapsed -= AudioSettingsScreenDismissFromTimer;
                    autoDismissTimer.Elapsed += AudioSettingsScreenDismissFromTimer;
                    autoDismissTimer.Start();
                }
                else
                {
                    string msg = "autoDismissTimer is null in InWorkoutAudioSettingsViewModel.Init";
                    Log.Error(Tag, msg);
                }
            });
            
            // FocusPreferredTab reads ArbitraryData.PreferredTab, so it is only reached when the
            // initialization data has the expected type. Otherwise ArbitraryData is null and an
            // error is logged.
            if (ArbitraryData != null)
            {
                FocusPreferredTab();
                ArbitraryData.OnAppear?.Invoke();
            }
            else
            {
                string msg = "ArbitraryData is null in InWorkoutAudioSettingsViewModel.Init";
                Log.Error(Tag, msg);
            }
        }

        [DependsOn(nameof(HasLoaded))]
        private void HasLoadedValueChanged()
        {
            RaisePropertyChanged(() => CloseWithAnimation);
            CloseWithAnimation.RaiseCanExecuteChanged();
        }

        public readonly INC<bool> ShowMusicFeatures = new NC<bool>();

        /// <summary>
        /// Example: isLoading true with shouldChangeMusicState true shows Loading, and isLoading
        /// false shows Playing. With shouldChangeMusicState false only StationIsLoading changes.
        /// The timer is restarted in every case.
        /// </summary>
        private void HandleExternalSettingsAction(bool isLoading = false, bool shouldChangeMusicState = true)
        {
            StationIsLoading = isLoading;
            if (shouldChangeMusicState)
            {
                FeedFmMusicState.Value = isLoading ? MusicState.Loading : MusicState.Playing;
            }
            Log.Trace("Audio", "Action Taken on Music Settings or Volume Mixer. Resetting Auto Dismiss Timer.");
            ResetAutoDismissTimer();
        }

        /// <summary>
        /// Maps the service's pause type onto a display state. A null or unlisted pause type leaves
        /// FeedFmMusicState unchanged.
        /// </summary>
        private async Task OnPausedTask()
        {
            switch (mediaService?.Music?.FeedFm?.PauseType)
            {
                case PauseMusicType.Error:
                    FeedFmMusicState.Value = MusicState.PauseError;
                    break;
                case PauseMusicType.Offline:
                    FeedFmMusicState.Value = MusicState.PauseOffline;
                    break;
                case PauseMusicType.NotEnoughContent:
                    FeedFmMusicState.Value = MusicState.NotEnoughTracks;
                    break;
                case PauseMusicType.UserPause:
                    FeedFmMusicState.Value = MusicState.UserPause;
                    break;
            }
        }

        private async Task OnPlayingAsync()
        {
            FeedFmMusicState.Value = MusicState.Playing;
        }

        private async Task OnStoppedAsync()
        {
            FeedFmMusicState.Value = MusicState.StoppedDueToWorkoutComplete;
        }
        
        /// <summary>
        /// A live workout whose console reports Ready shows PauseOffline. Otherwise the state is
        /// PauseOffline if the user disabled FeedFm playback, and Loading if not.
        /// </summary>
        private async Task OnReadyAsync()
        {
            if (workoutSettings?.WorkoutContainer?.WorkoutRunner is LiveWorkoutRunner &&
                currentConsoleService.ActiveConsole?.LatestBasicInfo?.CurrentState == ConsoleState.Ready)
            {
                FeedFmMusicState.Value = MusicState.PauseOffline;
            } else
            {
                FeedFmMusicState.Value = mediaSettings.HasDisabledFeedFmPlayback ? MusicState.PauseOffline : MusicState.Loading;
            }
        }
        
        private async Task OnLoadingAsync()
        {
            FeedFmMusicState.Value = MusicState.Loading;
        }

        /// <summary>
        /// Prefers the active track and falls back to the last entry in the play history. Any
        /// exception is logged rather than thrown, which keeps the WhenPlayStarted subscription
        /// from breaking.
        /// </summary>
        private void UpdateFeedFmTrack()
        {
            try
            {
                var track = mediaService?.Music?.FeedFm?.ActiveTrack
                            ?? mediaService?.Music?.FeedFm?.PlayHistory?.LastOrDefault();
                UpdateFeedFmTrack(track);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, "Error updating FeedFm track info.", ex);
            }
        }

        /// <summary>
        /// A null track is ignored, so the last shown track stays. The update is marshalled to the
        /// main thread because it can arrive from the Task.Run in Init or from the play-start
        /// subscription.
        /// </summary>
        private void UpdateFeedFmTrack(AudioTrack track)
        {
            if (isDisposed) return;
            if (track != null)
            {
                InvokeOnMainThread(() => AudioTrack.SafeUpdateValue(track));
            }
        }

        public bool FeedFmEnabledByUser => !mediaSettings.HasDisabledFeedFmPlayback;
        
        public bool IsTrainerSelectStation => mediaService?.Music?.CurrentStationIsTrainerSelect == true;

        public bool StationIsLoading { get; set; }

        public bool IsHeadlessBike => deviceInfo.UseHeadlessBikeTheme;

        public bool VisibilityAnimationRequestsDisabled { get; set; }

        /// <summary>
        /// True only when all of these hold: the device is built-in, the headphone feature flag is
        /// on, connecting during playback does not stop buffering or the console is not running,
        /// and the volume mixer page (index 1) is current.
        /// </summary>
        [DependsOn(nameof(IsConsoleRunning))]
        public bool IsShowingBluetoothHeadphones =>
            deviceInfo.IsBuiltIn &&
            featureFlagManager?.IsFeatureEnabled(Shire.Core.Services.FeatureFlags.EmbeddedBluetoothHeadphoneFeature) == true &&
            (headphoneConnectionHelper?.DoesConnectingDuringPlaybackStopBuffering != true ||
            !IsConsoleRunning.Value) &&
            Pages?.CurrentPage?.Value == 1;

        private bool IsFeedFm => mediaService?.Music?.WorkoutHasFeedFmMix == true;
        /// <summary>
        /// FeedFm is chosen only when the music service reports it uses the FeedFM service. Null or
        /// false falls back to Stock.
        /// </summary>
        private AudioPlayerType ActivePlayer => mediaService.Music?.IsUsingFeedFMService == true ? AudioPlayerType.FeedFm : AudioPlayerType.Stock;
        public bool IsUsingFeedFmService => ActivePlayer == AudioPlayerType.FeedFm;

        private IDisposable feedFmTrackChangeSub;
        private IDisposable feedFmServiceStateChanged;

        /// <summary>
        /// Closing is blocked until ViewWasLoaded sets HasLoaded.
        /// </summary>
        private bool CloseAnimationCanExecute()
        {
            return HasLoaded.Value;
        }

        public IMvxAsyncCommand ShowHeadphonePicker => new MvxAsyncCommand(DoShowHeadphonePicker);
        public ICommand MusicButtonTapped { get; }
        public ICommand VolumeButtonTapped { get; }
        public ICommand ViewLoaded => new MvxCommand(ViewWasLoaded);

        public INC<bool> HasLoaded = new NC<bool>();
        public readonly BluetoothAccessoriesButtonViewModel BluetoothAccessoriesButtonVM;

        /// <summary>
        /// Reports the dismissal to analytics with false before running the shared close path.
        /// </summary>
        private async Task DoCloseWithAnimationFromView()
        {
            feedFmAnalyticsService?.HandleUserOpenedDismissedVolumeMixer(false);
            await DoCloseWithAnimation();
        }

        /// <summary>
        /// Does nothing before the view has loaded. Phones, or tablets with animation requests
        /// disabled, close at once. On tablets any pending fade is cancelled, a hide request is
        /// raised, and the code waits for it. A cancelled wait is swallowed, so DoClose still runs.
        /// </summary>
        private async Task DoCloseWithAnimation()
        {
            if (!HasLoaded.Value) return;
            if (!IsTablet || VisibilityAnimationRequestsDisabled)
            {
                DoClose();
                return;
            }

            fadeAnimCts.Cancel();
            fadeAnimCts = new CancellationTokenSource();
            var completion = new TaskCompletionSource<object>();
            _animateVisibility.Raise(new VisibilityAnimationRequest(false, completion, fadeAnimCts.Token));

            try
            {
                await completion.Task;
            }
            catch (OperationCanceledException)
            {
            }

            DoClose();
        }

        /// <summary>
        /// OnDismiss is invoked before the base close, while this view model is still open.
        /// </summary>
        protected override void DoClose()
        {
            ArbitraryData?.OnDismiss?.Invoke();
            base.DoClose();
        }

        /// <summary>
        /// Returns early without restarting the timer when the pager has no current page. The page
        /// index is set on the main thread, while WhenTabIsTapped emits on the calling thread.
        /// Example: VolumeMixer sets page 1 and emits 1.
        /// </summary>
        public void SelectTab(AudioSettingsTab tab)
        {
            if (Pages?.CurrentPage == null) return;
            switch (tab)
            {
                case AudioSettingsTab.FeedFm:
                    InvokeOnMainThread(() => Pages.CurrentPage.Value = 0);
                    _whenTabIsTapped.OnNext(0);
                    break;
                case AudioSettingsTab.VolumeMixer:
                    InvokeOnMainThread(() => Pages.CurrentPage.Value = 1);
                    _whenTabIsTapped.OnNext(1);
                    break;
            }

            ResetAutoDismissTimer();
        }

        /// <summary>
        /// Marks the view loaded, which enables CloseWithAnimation through HasLoadedValueChanged,
        /// and announces it with AudioSettingsViewLoaded.
        /// </summary>
        private void ViewWasLoaded()
        {
            HasLoaded.Value = true;
            mvxMessenger?.Publish(new AudioSettingsViewLoaded(this));
        }

        public void FocusPreferredTab()
        {
            SelectTab(PreferredTab);
        }

        /// <summary>
        /// The overlay closes first, then a picker opens: the headphone picker on built-in club
        /// units, and the general Bluetooth device picker otherwise.
        /// </summary>
        private async Task DoShowHeadphonePicker()
        {
            await DoCloseWithAnimation();

            if (IsBuiltInClubUnit)
            {
                InWorkoutHeadphonePickerViewModel.Show(InWorkoutHeadphonePickerViewModel.OverlaySource.FromMusic);
            }
            else
            {
                BluetoothDevicePickerViewModel.Show(BluetoothDevicePickerViewModel.OverlaySource.FromMusic);
            }
        }

        /// <summary>
        /// Stop then Start restarts the full 15-second countdown instead of continuing the old one.
        /// </summary>
        private void ResetAutoDismissTimer()
        {
            autoDismissTimer?.Stop();
            autoDismissTimer?.Start();
        }

        /// <summary>
        /// Runs on a System.Timers.Timer thread. It does nothing on non-tablets. While a station is
        /// loading it restarts the countdown, so the close is put off in 15-second steps until
        /// loading clears. The close task is started but not awaited.
        /// </summary>
        private void AudioSettingsScreenDismissFromTimer(object sender, EventArgs e)
        {
            if (!IsTablet)
            {
                return;
            }

            if (StationIsLoading)
            {
                Log.Trace("Workout", "Resetting audio settings auto dismiss timer because the selected station is still loading.");
                ResetAutoDismissTimer();
                return;
            }

            Log.Trace("Workout", "AudioSettingsScreenDismissFromTimer");
            CloseWithAnimation.ExecuteAsync();
        }

        /// <summary>
        /// Null when the base initialization data is not MusicControlsInitializationData.
        /// </summary>
        private MusicControlsInitializationData ArbitraryData => base.ArbitraryData as MusicControlsInitializationData;
        /// <summary>
        /// Dereferences ArbitraryData without a null check, so callers must check it first, as Init
        /// does.
        /// </summary>
        public AudioSettingsTab PreferredTab => ArbitraryData.PreferredTab;

        /// <summary>
        /// HasDisposed is set first, so observers see disposal before teardown. The timer handler
        /// is detached before the timer is disposed, and fields are set to null so later
        /// null-conditional calls become no-ops.
        /// </summary>
        public override void Dispose()
        {
            HasDisposed.Value = true;
            consoleStateSub?.Dispose();
            consoleStateSub = null;
            BluetoothAccessoriesButtonVM.Dispose();
            feedFmTrackChangeSub?.Dispose();
            feedFmTrackChangeSub = null;
            feedFmServiceStateChanged?.Dispose();
            feedFmServiceStateChanged = null;
            if (autoDismissTimer != null)
            {
                autoDismissTimer.Stop();
                autoDismissTimer.Elapsed -= AudioSettingsScreenDismissFromTimer;
                autoDismissTimer.Dispose();
                autoDismissTimer = null;
            }
            fadeAnimCts?.Cancel();
            fadeAnimCts?.Dispose();
            fadeAnimCts = null;

            messageTokenMusicSettingsAction?.Dispose();
            messageTokenMusicControlsAction?.Dispose();
            messageTokenVolumeReleasedAction?.Dispose();
            messageTokenMusicSettingsAction = null;
            messageTokenMusicControlsAction = null;
            messageTokenVolumeReleasedAction = null;

            MusicStateService?.Dispose();
            MusicStateService = null;
            UnregisterChangeHandlers();
        }

        /// <summary>
        /// Published by ViewWasLoaded with this view model as the sender.
        /// </summary>
        public class AudioSettingsViewLoaded : MvxMessage
        {
            public AudioSettingsViewLoaded(object sender) : base(sender)
            {
            }
        }
    }
}
