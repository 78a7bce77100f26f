/*
 * Drives the warm-up and cool-down page from the workout console. State changes pick the phase and
 * reset the countdown, and elapsed-time changes in those phases update it. In a video workout
 * still in warm-up, buffer status from the monitoring service sets progress, bad-connection and
 * buffering flags and whether Skip is allowed, and a load failure ends the workout. A ui service
 * reports which modal is open, and the weight and headphone commands use it to close modals first.
 * Dispose cancels the binding token and releases every subscription and the buffer service.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Wolf.Core.Ble.ConnectedBluetoothAccessories;
using Wolf.Core.ViewModels.BluetoothDevicePicker;
using Shire.Core;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Wolf.Core.ControlModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer;
using Pelrenia.Core.Console;
using Wolf.Core.Hollywood.Services.VideoBufferMonitoring;
using Shire.Core.Hollywood;

namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    public class InWorkoutWarmCoolViewModel : InWorkoutPageViewModel
    {
        /// <summary>
        /// Set only while the console is in warm-up and the buffer status reports a bad connection.
        /// It is cleared when a video workout enters cool-down.
        /// </summary>
        public readonly INC<bool> WasBadConnectionDetected = new NC<bool>();
        /// <summary>
        /// Gates DoSkip. For a video workout in warm-up it stays false until the buffer status
        /// allows skipping.
        /// </summary>
        public readonly INC<bool> CanSkip = new NC<bool>(false);
        public readonly INC<bool> IsWarmup = new NC<bool>(true);
        /// <summary>
        /// In a phase this starts at the phase target and then takes each elapsed-time value the
        /// console reports.
        /// </summary>
        public readonly INC<double> TimeRemaining = new NC<double>(0);
        /// <summary>
        /// Buffer percentage scaled to 0..1, e.g. 45 becomes 0.45f.
        /// </summary>
        public readonly INC<float> BufferFullFraction = new NC<float>(0);
        public readonly INC<bool> IsBuiltIn = new NC<bool>();
        public readonly INC<bool> ShowBufferingText = new NC<bool>(false);

        /// <summary>
        /// These subscriptions are created in the constructor and stay null when the container or
        /// console is missing or when no video monitoring is started. Dispose copes with null.
        /// </summary>
        readonly IDisposable stateSub;
        readonly IDisposable timeUpdatedSub;
        readonly IDisposable videoBufferStatusSub;
        readonly IDisposable modalChangedSub;
        readonly CancellationTokenSource bindingCts = new CancellationTokenSource();
        readonly IInWorkoutWarmCoolUiService inWorkoutWarmCoolUiService;

        protected readonly IVideoService videoService;
        protected readonly IVideoBufferMonitoringService videoBufferService;

        protected DateTime CreationTime { get; set; } = DateTime.Now;
        public string BufferingText => AppStrings.buffering_video_warmup;

        /// <summary>
        /// Each read builds a new command around DoSkip.
        /// </summary>
        public ICommand Skip => new MvxCommand(DoSkip);

        /// <summary>
        /// Cancelled when the page is disposed, so a view bound late skips its startup work.
        /// </summary>
        public CancellationToken BindingCtsToken => bindingCts.Token;

        /// <summary>
        /// True while a warm-up/cool-down modal (the guest's weight entry) is open.
        /// </summary>
        public readonly INC<bool> IsModalVisible = new NC<bool>(false);

        /// <summary>
        /// The headphone / Bluetooth accessory button's state (count of connected accessories).
        /// </summary>
        public readonly BluetoothAccessoriesButtonViewModel BluetoothButtonViewModel;

        /// <summary>
        /// Built-in consoles pair their own headphones and accessories; other devices use their system's settings.
        /// </summary>
        public bool ShowBluetoothAccessoryButton => localSettings.IsBuiltIn;

        public string AddWeightButtonText => AppStrings.settings_myprofile_weight.ToUpper();

        /// <summary>
        /// A guest on a club console (no signed-in user, so no stored weight) may enter a weight during the warm-up,
        /// for the calories.
        /// </summary>
        [DependsOn(nameof(IsWarmup))]
        public bool ShowWeightButton => IsWarmup.Value && IsBuiltInClubUnit
                                        && Mvx.TryResolve(out fenreVio.Api.IFenrevioApiService fenrevioApi) && !fenrevioApi.HasLoggedInUser;

        public ICommand ShowWeightDialog => new MvxCommand(DoShowWeightDialog);

        public IMvxAsyncCommand ShowHeadphonePicker => new MvxAsyncCommand(DoShowHeadphonePicker);

        [DependsOn(nameof(IsWarmup))]
        public string HeaderText => IsWarmup.Value ? AppStrings.workout_begins_in : AppStrings.cooldown_great_work;

        /// <summary>
        /// In warm-up the value is shown as is. In cool-down it is the cool-down target minus the
        /// value; for example, target 300 and value 120.4 give 179.6, shown as 180.
        /// </summary>
        [DependsOn(nameof(IsWarmup), nameof(TimeRemaining))]
        public string TimeRemainingToDisplay
        {
                    get
                    {
                    double timeToDisplay;
                    if (IsWarmup.Value)
                    {
                        timeToDisplay = TimeRemaining.Value;
                    }
                    else
                    {
                        // Without a cool-down target, 18000 is used, the same fallback
                        // WarmCoolStateChange uses.
                        timeToDisplay = (localSettings.WorkoutContainer?.WorkoutRunner?.Cooldown?.TargetValue ?? 18000) -
                                        TimeRemaining.Value;
                    }
                    // Ceiling rounds partial seconds up, so 0.2 shows as one second, and Max keeps
                    // a negative result at zero.
                    return StatInfoLabelType.Time.GetFormattedValue(Math.Max(Math.Ceiling(timeToDisplay), 0));
                }
            }

        /// <summary>
        /// False when the console has no basic info yet.
        /// </summary>
        private bool IsConsoleInWarmup =>
            localSettings.Console.LatestBasicInfo?.IsInState(ConsoleState.Warmup) ?? false;

        public InWorkoutWarmCoolViewModel(ILocalSettings localSettings, IVideoBufferMonitoringService videoBufferService, IVideoService videoService = null)
            : base(localSettings)
        {
            this.videoService = videoService;
            this.videoBufferService = videoBufferService;

            IsBuiltIn.Value = localSettings?.IsBuiltIn ?? false;

            // The button view model exists only when the accessories service resolves; otherwise
            // it stays null, hence the null check in Dispose.
            if (Mvx.TryResolve(out IConnectedBluetoothAccessories connectedBluetoothAccessories))
            {
                BluetoothButtonViewModel = new BluetoothAccessoriesButtonViewModel(localSettings, connectedBluetoothAccessories);
            }

            if (Mvx.TryResolve(out inWorkoutWarmCoolUiService))
            {
                // The current modal is read before subscribing, so IsModalVisible is right even
                // when no change ever arrives.
                IsModalVisible.Value = inWorkoutWarmCoolUiService.CurrentModal != Modal.None;
                modalChangedSub = inWorkoutWarmCoolUiService.WhenModalChanged
                    .Subscribe(modal => IsModalVisible.Value = modal != Modal.None, ex => Log.Error("Workout", $"Error in {nameof(modalChangedSub)}", ex));
            }

            // The early returns below skip all console subscriptions and the video buffer setup,
            // leaving those fields null.
            var container = localSettings?.WorkoutContainer;
            if (container == null)
            {
                Log.Error("Workout", "WorkoutContainer null while constructing InWorkoutWarmCoolViewModel");
                return;
            }

            if (container.Console == null)
            {
                Log.Error("Workout", "WorkoutContainer's Console null while constructing InWorkoutWarmCoolViewModel");
                return;
            }

            // If the console exposes no metric stream, the null-conditional chain leaves
            // timeUpdatedSub null.
            timeUpdatedSub = container.Console.WhenMetricChanged?
                .Where(TimeUpdateSubWhere)
                .Select(x => x.Current)
                .Subscribe(UpdateTimeRemaining, ex => Log.Error("Workout", $"Error in {nameof(timeUpdatedSub)}", ex));

            stateSub = container.Console.WhenStateChanged?.Select(x => x.Current)
                .Subscribe(WarmCoolStateChange, ex => Log.Error("Workout", $"Error in {nameof(stateSub)}", ex));

            // Applies the console's current state at once instead of waiting for a change. Missing
            // info maps to Unknown, which WarmCoolStateChange ignores.
            WarmCoolStateChange(container.Console.LatestBasicInfo?.CurrentState ?? ConsoleState.Unknown);

            bool isVideoWorkout = container.Workout?.IsVideoWorkout() ?? false;
            // Skip is allowed at once for a non-video workout or when the console is past warm-up.
            // Only a video workout in warm-up waits for the buffer service's AllowSkip.
            CanSkip.Value = !isVideoWorkout || !IsConsoleInWarmup;
            if (isVideoWorkout && IsConsoleInWarmup)
            {
                ShowBufferingText.Value = true;
                videoBufferStatusSub = videoBufferService.WhenVideoBufferStatusChanged.Subscribe(HandleVideoBufferStatusChange);
                this.videoBufferService = videoBufferService;
                videoBufferService.StartVideoBufferMonitoring();
            }
            else
            {
                // if it's not a video workout or we're past the video warmup lets remove resources used only for the buffering
                videoBufferService.Dispose();
            }
        }

        /// <summary>
        /// A failed load short-circuits to the error path, so none of the status flags are updated.
        /// </summary>
        void HandleVideoBufferStatusChange(VideoBufferMonitoringService.VideoBufferingStatus status)
        {
            if (status.VideoFailedToLoad)
            {
                VideoFailedToLoad();
                return;
            }
            BufferFullFraction.Value = status.BufferPercentage / 100f;
            WasBadConnectionDetected.Value = IsConsoleInWarmup && status.BadConnection;
            // The buffering text shows exactly while skipping is not allowed.
            ShowBufferingText.Value = !status.AllowSkip;

            // Once the console leaves warm-up, skipping is allowed whatever the buffer reports.
            CanSkip.Value = !IsConsoleInWarmup || status.AllowSkip;
        }

        /// <summary>
        /// Passes only elapsed-time changes, and only while the console's latest state is Warmup or
        /// Cooldown. The state is read again for each change.
        /// </summary>
        bool TimeUpdateSubWhere(MetricChange change)
        {
            var state = localSettings?.WorkoutContainer?.Console?.LatestBasicInfo?.CurrentState;
            return change.Metric == MetricChange.MetricType.ElapsedTime &&
                    (state == ConsoleState.Warmup ||
                    state == ConsoleState.Cooldown);
        }

        void UpdateTimeRemaining(double current)
        {
            // The check is != true, so missing console info still lets the value through. Only
            // Active and Pausedprestart block the update.
            if (localSettings?.WorkoutContainer?.Console?.LatestBasicInfo?.IsInState(ConsoleState.Active, ConsoleState.Pausedprestart) != true)
            {
                TimeRemaining.Value = current;
            }
        }

        void VideoFailedToLoad()
        {
            // The buffer subscription is dropped first, so later statuses cannot reach this
            // handler and open the dialog again.
            videoBufferStatusSub?.Dispose();
            Log.Error("Video", "Video failed to load, abort workout");
            ShowSimpleConfirmationDialog(AppStrings.error, AppStrings.video_load_failed, null, string.Empty, AppStrings.ok, () =>
                {
                    // Confirming the dialog stops the workout runner, ending the workout.
                    localSettings?.WorkoutContainer?.WorkoutRunner?.Stop();
                });
        }

        /// <summary>
        /// States other than Warmup and Cooldown are ignored, so the phase and countdown keep their
        /// last values.
        /// </summary>
        protected virtual void WarmCoolStateChange(ConsoleState state)
        {
            if (state != ConsoleState.Warmup && state != ConsoleState.Cooldown)
                return;

            IsWarmup.Value = state == ConsoleState.Warmup;
            // The countdown resets to the phase target. Warm-up falls back to
            // localSettings.WarmUpSeconds and cool-down falls back to 18000.
            TimeRemaining.Value = IsWarmup.Value ?
                localSettings.WorkoutContainer?.WorkoutRunner?.Warmup?.TargetValue ?? localSettings.WarmUpSeconds :
                localSettings.WorkoutContainer?.WorkoutRunner?.Cooldown?.TargetValue ?? 18000;

            // if we're in cool down (i.e. not in warmup) then lets get rid of the buffering video monitoring since we don't need it anymore
            if (!IsWarmup.Value && localSettings.WorkoutContainer?.Workout?.IsVideoWorkout() == true)
            {
                videoBufferService?.StopVideoBufferMonitoring();
                // These match what HandleVideoBufferStatusChange would set outside warm-up, since
                // monitoring stops and sends no further statuses.
                CanSkip.Value = true;
                WasBadConnectionDetected.Value = false;
                ShowBufferingText.Value = false;
            }
        }

        /// <summary>
        /// The console state is read from localSettings.Console rather than the container's
        /// console. Warm-up finishes the warm-up; cool-down stops the runner.
        /// </summary>
        protected virtual void DoSkip()
        {
            if (!CanSkip.Value)
                return;

            if (localSettings.Console?.LatestBasicInfo?.CurrentState == ConsoleState.Warmup)
            {
                localSettings.WorkoutContainer?.WorkoutRunner?.FinishWarmup();
            }

            if (localSettings.Console?.LatestBasicInfo?.CurrentState == ConsoleState.Cooldown)
            {
                localSettings.WorkoutContainer?.WorkoutRunner?.Stop();
            }
        }

        /// <summary>
        /// Called once the view is bound: a guest who can enter a weight is asked for it at the start.
        /// </summary>
        public void StartupNotification()
        {
            // Opens the dialog only when no other modal is open, so it never replaces one the user
            // already has.
            if (ShowWeightButton && inWorkoutWarmCoolUiService?.CurrentModal == Modal.None)
            {
                DoShowWeightDialog();
            }
        }

        void DoShowWeightDialog()
        {
            // The ui service closes the open modal; asking for the open one again only closes it.
            if (inWorkoutWarmCoolUiService?.CloseChildModals(Modal.Weight) == true)
            {
                // Nothing opens when the ui service is missing, because a null result is not true.
                ShowViewModel<GuestWeightLogModalViewModel>();
            }
        }

        async Task DoShowHeadphonePicker()
        {
            // Any open modal is closed before a picker appears. Awaiting a completed task keeps
            // the method synchronous.
            inWorkoutWarmCoolUiService?.CloseChildModals(Modal.None);
            await Task.CompletedTask;

            // Built-in club consoles use the in-workout headphone picker; other devices get the
            // general Bluetooth picker.
            if (IsBuiltInClubUnit)
            {
                InWorkoutHeadphonePickerViewModel.Show(InWorkoutHeadphonePickerViewModel.OverlaySource.FromNone);
            }
            else
            {
                BluetoothDevicePickerViewModel.Show(BluetoothDevicePickerViewModel.OverlaySource.FromWarmCool);
            }
        }

        public override void Dispose()
        {
            // The token is cancelled first, so a view binding during teardown sees it before any
            // resources are released.
            bindingCts.Cancel();
            modalChangedSub?.Dispose();
            BluetoothButtonViewModel?.Dispose();
            base.Dispose();
            timeUpdatedSub?.Dispose();
            stateSub?.Dispose();
            videoBufferStatusSub?.Dispose();
            // The buffer service is disposed here as well as in the constructor's non-video
            // branch.
            videoBufferService?.Dispose();
        }
    }
}
