/*
 * Dims the screen and opens a screen-saver dialog after 300 seconds without an observed touch, and
 * restores brightness on touch or on some console states. Nothing starts until the first console
 * change from local settings. After a 5-second wait, the Eru version is checked against a minimum,
 * and the handler disposes itself if the version is lower or cannot be parsed. Otherwise it
 * restores brightness, polls the last touch every 5 seconds, and listens for console state changes
 * and workout endings. localSettings.LastObservedTouch is the shared idle clock: polling, workout
 * endings, the DefaultActivity state and brightness restores all move it forward, and
 * HandleTouchUpdate measures idle time from it.
 */
using Shire.Core.Eru;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.ShireMvx;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Extensions;
using Wolf.Core.Interfaces;
using Wolf.Core.ScreenSaver;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Wolf.Core.Services
{
    public class ScreenSaverHandler : IScreenSaverHandler, IDisposable
    {
        private bool isScreenSaverVisible;
        public bool IsScreenSaverVisible
        {
            get => isScreenSaverVisible;
            private set
            {
                // Repeated identical sets are dropped, so subscribers only see real changes.
                if (isScreenSaverVisible == value)
                {
                    return;
                }
                isScreenSaverVisible = value;
                whenIsScreenSaverVisibleChanged.OnNext(value);
            }
        }

        private readonly System.Reactive.Subjects.Subject<bool> whenIsScreenSaverVisibleChanged = new System.Reactive.Subjects.Subject<bool>();
        public IObservable<bool> WhenIsScreenSaverVisibleChanged => whenIsScreenSaverVisibleChanged;

        private IDisposable touchWatchSub;
        private IDisposable workoutEndingSub;

        /// <summary>
        /// Idle threshold in seconds, compared with the whole seconds elapsed since
        /// LastObservedTouch.
        /// </summary>
        private const int CountDownSeconds = 300;

        private readonly ILocalSettings localSettings;
        private readonly IMvxMainThreadDispatcher dispatcher;
        private readonly IDialogPresenter presenter;
        private readonly IScreenBrightness screenBrightness;
        private readonly ILastTouch lastTouch;

        private IVersionInfo versionInfo;

        /// <summary>
        /// Minimum Eru version. Anything lower makes ConsoleChanged dispose the handler.
        /// </summary>
        private readonly System.Version NeededEruVersion = new System.Version("1.0.47");

        private readonly IDisposable consoleChangedSub;
        private IDisposable consoleStateChangedSub;

        public ScreenSaverHandler(ILocalSettings localSettings, IMvxMainThreadDispatcher dispatcher, IDialogPresenter presenter, IScreenBrightness screenBrightness, ILastTouch lastTouch, IVersionInfo versionInfo)
        {
            this.localSettings = localSettings;
            this.dispatcher = dispatcher;
            this.presenter = presenter;
            this.lastTouch = lastTouch;
            this.screenBrightness = screenBrightness;
            this.versionInfo = versionInfo;

            // Take(1) means only the first console change starts the handler. With null settings
            // it never starts.
            if (localSettings != null)
                consoleChangedSub = localSettings.WhenConsoleChanged.Take(1).SubscribeAsync(x => ConsoleChanged());
        }

        public void Touched()
        {
            IsScreenSaverVisible = false;
            AdjustBrightness(false);
        }

        private async Task ConsoleChanged()
        {
            await Task.Delay(5000);

            if (!await CheckEruVersion())
            {
                // Polling and state subscriptions have not been created yet, so after this the
                // handler stays inert.
                Dispose();
                return;
            }

            // Resets brightness and LastObservedTouch, so idle time counts from this moment.
            Touched();
            StartCountdown();

            consoleStateChangedSub = localSettings?.Console?.WhenStateChanged.Subscribe(ConsoleStateChanged);
        }

        private void ConsoleStateChanged(StateChange change)
        {
            // Only acts while dimmed. Unknown, Workout and Running restore brightness, but
            // IsScreenSaverVisible is left unchanged.
            if (!screenBrightness.IsDimmed)
                return;

            switch (change.Current)
            {
                case ConsoleState.Unknown:
                case ConsoleState.Workout:
                case ConsoleState.Running:
                    AdjustBrightness(false);
                    break;
            }
        }

        private void StartCountdown()
        {
            // The 5-second poll means dimming can come up to one interval after the 300-second
            // mark.
            touchWatchSub = Observable.Interval(TimeSpan.FromSeconds(5)).SubscribeAsync(x => GetMostRecentTouch());
            workoutEndingSub = localSettings?.Console?.WhenWorkoutEnding.Subscribe(x =>
            {
                // The end of a workout counts as a touch and restarts the idle period.
                localSettings.LastObservedTouch = DateTime.Now;
            });
        }

        private async Task GetMostRecentTouch()
        {
            try
            {
                // The value is converted to local time to match the DateTime.Now-based stored
                // value, and it only ever moves the stored time forward.
                var lt = (await lastTouch.GetLastTouchAysnc()).ToLocalTime();

                if (lt > localSettings?.LastObservedTouch)
                    localSettings.LastObservedTouch = lt;
            }
            catch (Exception e)
            {
                fenreVio.Logger.Log.Error("Ipc", "Failed getting last touch from Eru.", e);
            }
            finally
            {
                // Runs even when the fetch fails, so the idle check still uses the stored time.
                HandleTouchUpdate(localSettings.LastObservedTouch);
            }
        }

        private void HandleTouchUpdate(DateTime dateTime)
        {
            var state = localSettings.Console?.LatestBasicInfo?.CurrentState ?? ConsoleState.Unknown;

            // In DefaultActivity the clock keeps being reset, so the screen never dims in that
            // state.
            if (state == ConsoleState.DefaultActivity)
            {
                localSettings.LastObservedTouch = DateTime.Now;
                return;
            }

            // For example, a last touch at 10:00:00 checked at 10:05:02 gives 302 ≥ 300 and
            // proceeds. An already dimmed screen is skipped, so the dialog is not reopened on
            // every poll.
            if ((DateTime.Now - dateTime).TotalSeconds >= CountDownSeconds && !screenBrightness.IsDimmed)
            {
                HandleCurrentConsoleState(state);
            }
        }

        /// <summary>
        /// Brake and cool-down states only dim. Workout-like, Idle and Unknown states leave the
        /// screen alone. Any other state shows the dialog, marks it visible and dims.
        /// </summary>
        private void HandleCurrentConsoleState(ConsoleState state)
        {
            switch (state)
            {
                case ConsoleState.Brake:
                case ConsoleState.Cool:
                case ConsoleState.CoolDown:
                    AdjustBrightness(true);
                    break;

                // (Running and WarmUp: a FitPro1 console's names of the workout)
                case ConsoleState.Workout:
                case ConsoleState.Running:
                case ConsoleState.WarmUp:
                case ConsoleState.Pause:
                case ConsoleState.Idle:
                case ConsoleState.Unknown:
                    break;

                default:
                    dispatcher.RequestMainThreadAction(() => presenter.ShowDialog(typeof (ScreenSaverDialogViewModel).FullName));
                    IsScreenSaverVisible = true;
                    AdjustBrightness(true);
                    break;
            }
        }

        /// <summary>
        /// Dimming sets brightness to 0.1. Restoring resets LastObservedTouch and uses the saved
        /// brightness, falling back to 1 if reading it throws.
        /// </summary>
        private async Task AdjustBrightness(bool dimmingScreen = true)
        {
            if (dimmingScreen)
            {
                await screenBrightness.SetBrightness(0.1f);
                screenBrightness.IsDimmed = true;
            }
            else
            {
                localSettings.LastObservedTouch = DateTime.Now;
                var brightness = 1f;
                try
                {
                    brightness = await screenBrightness.GetSavedBrightness();
                }
                catch (Exception)
                {
                }
                await screenBrightness.SetBrightness(brightness);
                screenBrightness.IsDimmed = false;
            }
        }


        private async Task<bool> CheckEruVersion()
        {
            var versionIsValid = false;
            // Resolved from the container here, replacing the instance passed to the constructor.
            versionInfo = Mvx.Resolve<IVersionInfo>();

            await versionInfo.GetVersions();

            try
            {
                // A parse failure is logged and returns false, which leads to disposal.
                var curEruVersion = System.Version.Parse(versionInfo.EruVersion);
                versionIsValid = curEruVersion >= NeededEruVersion;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is OverflowException)
            {
                fenreVio.Logger.Log.Error("Ipc", $"Unable to parse Eru Version: {versionInfo.EruVersion}");
            }

            return versionIsValid;
        }

        public void Dispose()
        {
            // Each subscription is null if its stage was never reached.
            touchWatchSub?.Dispose();
            consoleChangedSub?.Dispose();
            consoleStateChangedSub?.Dispose();
            workoutEndingSub?.Dispose();
        }
    }

    /// <summary>
    /// Never visible, never emits a change, and ignores touches.
    /// </summary>
    public class EmptyScreenSaverHandler : IScreenSaverHandler
    {
        public bool IsScreenSaverVisible => false;
        public IObservable<bool> WhenIsScreenSaverVisibleChanged => Observable.Never<bool>();
        public void Touched() { }
    }
}
