/*
 * Tracks which scaling mode a workout runs in and moves between Manual, Legacy, SmartAdjust and
 * ActivePulse on requests and heart rate monitor changes. WorkoutStarting must run first: it
 * records which modes are available, picks the starting mode and sets Saved, the mode that turning
 * Manual off returns to. TurnMode routes on and off requests. Changing Current publishes the new
 * mode on WhenModeChanged, while the two injected subjects are signalled for ActivePulse and
 * SmartAdjust requests that get past the early checks. ActivePulse counts as a form of
 * SmartAdjust, so SmartAdjust reads as enabled, and can be turned off, while ActivePulse is
 * current.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Timers;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.FitPro.Console;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.ShireMvx;
using Console = System.Console;
using ConsoleType = Pelrenia.Core.ConsoleType;
using Exception = System.Exception;

namespace Shire.Core.Services
{
    /// <summary>
    /// State Machine used to handle ScalingMode changes 
    /// </summary>
    public class ScalingModeStateMachine
    {
        private readonly Subject<bool> whenSmartAdjustModeChanged;
        private readonly Subject<bool> whenActivePulseModeChanged;
        private bool apAvailable;
        private bool saAvailable;
        /// <summary>
        /// Set by WorkoutStarting and turned on or off by ActivePulse requests; it gates whether
        /// monitor changes switch modes.
        /// </summary>
        private bool apSettingTurnedOn;
        private readonly Subject<ScalingMode> whenModeChanges = new Subject<ScalingMode>();

        /// <summary>
        /// Last saved scaling mode before switching to manual workouts or active pulse
        /// </summary>
        /// <value>The saved.</value>
        public ScalingMode Saved { get; private set; }

        private ScalingMode _current;
        /// <summary>
        /// Current <see cref="ScalingMode"/>
        /// </summary>
        /// <value>The current.</value>
        public ScalingMode Current
        {
            get { return _current; }
            protected set
            {
                // Only a real change publishes and logs, so setting the same mode twice is silent.
                if (_current == value) return;
                _current = value;
                whenModeChanges.OnNext(_current);
                Acr.Logging.Log.Info("ScalingControl", $"ScalingMode changed to={_current}");
            }
        }

        private bool _heartRateMonitorConnected;
        public bool HeartRateMonitorConnected
        {
            get { return _heartRateMonitorConnected; }
            set
            {
                if (value == _heartRateMonitorConnected)
                    return;

                _heartRateMonitorConnected = value;

                // The new value is stored first because TurnModeOn reads
                // HeartRateMonitorConnected. Connecting while in SmartAdjust tries ActivePulse and
                // stays in SmartAdjust if ActivePulse is unavailable. Disconnecting from
                // ActivePulse drops straight to SmartAdjust without signalling the ActivePulse
                // subject.
                if (apSettingTurnedOn)
                {
                    if (value && (Current == ScalingMode.SmartAdjust || Current == ScalingMode.ActivePulse))
                        TurnMode(ScalingMode.ActivePulse, true);
                    else if (!value && Current == ScalingMode.ActivePulse)
                        Current = ScalingMode.SmartAdjust;
                }
            }
        }

        public IObservable<ScalingMode> WhenModeChanged => whenModeChanges;

        public ScalingModeStateMachine(Subject<bool> whenActivePulseModeChanged, Subject<bool> whenSmartAdjustModeChanged)
        {
            this.whenActivePulseModeChanged = whenActivePulseModeChanged;
            this.whenSmartAdjustModeChanged = whenSmartAdjustModeChanged;
        }

        /// <summary>
        /// Should be called before the workout takes starts
        /// </summary>
        /// <param name="apAvailable">Active pulse available? Use <see cref="IWorkoutFeatureService.IsActivePulseAvailableInWorkout()"/></param>
        /// <param name="saAvailable">Smart adjust available? Use <see cref="IWorkoutFeatureService.IsSmartAdjustAvailableInWorkout()"/></param>
        /// <param name="apSettingTurnedOn">Have HR settings had a one-time switch of state?</param>
        /// <param name="recoveryWorkout">Was a recovery workout selected?</param>
        public void WorkoutStarting(bool apAvailable, bool saAvailable, bool apSettingTurnedOn, bool smartAdjustEnabled, bool recoveryWorkout)
        {
            this.apAvailable = apAvailable;
            this.saAvailable = saAvailable;
            this.apSettingTurnedOn = apSettingTurnedOn;

            // Restore saved state
            Saved = smartAdjustEnabled ? ScalingMode.SmartAdjust : ScalingMode.Legacy;

            // Writes go to _current, not Current, so the starting mode is neither published on
            // WhenModeChanged nor logged. A recovery workout starts in Manual, and Saved is what
            // turning Manual off later restores.
            if (recoveryWorkout)
            {
                // Manual scaling
                _current = ScalingMode.Manual;
                return;
            }

            if (!smartAdjustEnabled)
            {
                _current = ScalingMode.Legacy;
            }
            else
            {
                _current = ScalingMode.SmartAdjust;
            }
        }

        public bool IsModeEnabled(ScalingMode mode)
        {
            // ActivePulse implies SmartAdjust: while Current is ActivePulse, both ActivePulse and
            // SmartAdjust report enabled.
            return mode == Current || (mode == ScalingMode.SmartAdjust && Current == ScalingMode.ActivePulse);
        }

        public void TurnMode(ScalingMode mode, bool on)
        {
            if (on)
                TurnModeOn(mode);
            else
                TurnModeOff(mode);
        }

        private void TurnModeOn(ScalingMode mode)
        {
            // If the mode is already current, nothing happens, not even a subject signal.
            if (Current == mode)
            {
                return;
            }

            switch (mode)
            {
                case ScalingMode.Manual:
                    // Example: from SmartAdjust, turning Manual on stores SmartAdjust in Saved,
                    // and turning Manual off later restores it.
                    Saved = Current;
                    Current = ScalingMode.Manual;
                    break;
                case ScalingMode.Legacy:
                    Current = ScalingMode.Legacy;
                    break;
                case ScalingMode.ActivePulse:
                    // Live HR Scaling value should always be turned on if the workout is active and the customer has HR connected
                    apSettingTurnedOn = true;
                    // The request is signalled and remembered even when ActivePulse cannot start.
                    // Without a connected monitor, or with ActivePulse unavailable, the machine
                    // falls back to SmartAdjust if that is available; otherwise Current is left
                    // unchanged.
                    whenActivePulseModeChanged.OnNext(true);

                    if (HeartRateMonitorConnected && apAvailable)
                    {
                        Current = ScalingMode.ActivePulse;
                    }
                    else if (saAvailable && Current != ScalingMode.SmartAdjust)
                    {
                        Current = ScalingMode.SmartAdjust;
                    }

                    break;
                case ScalingMode.SmartAdjust:
                    whenSmartAdjustModeChanged.OnNext(true);

                    // If ActivePulse is current it stays, since it already includes SmartAdjust.
                    if (saAvailable && Current != ScalingMode.ActivePulse)
                        Current = ScalingMode.SmartAdjust;
                    break;
                default:
                    // Reached only for values outside the four handled modes.
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }

        private void TurnModeOff(ScalingMode mode)
        {
            // Only the current mode, or SmartAdjust while ActivePulse is current, can be turned
            // off; other requests are ignored without signalling.
            if (!CanTurnModeOff(mode))
            {
                return;
            }

            switch (mode)
            {
                case ScalingMode.Manual:
                    Current = Saved;
                    break;
                case ScalingMode.Legacy:
                    // Turning Legacy off means manual scaling, with Legacy as the mode that
                    // turning Manual off returns to.
                    Saved = ScalingMode.Legacy;
                    Current = ScalingMode.Manual;
                    break;
                case ScalingMode.ActivePulse:
                    apSettingTurnedOn = false;
                    whenActivePulseModeChanged.OnNext(false);

                    Current = ScalingMode.SmartAdjust;
                    break;
                case ScalingMode.SmartAdjust:
                    whenSmartAdjustModeChanged.OnNext(false);
                    // This also runs for SmartAdjust off while ActivePulse is current. That lands
                    // in Legacy with only the SmartAdjust subject signalled and apSettingTurnedOn
                    // unchanged.
                    Current = ScalingMode.Legacy;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }

        private bool CanTurnModeOff(ScalingMode mode)
        {
            return mode == Current || (mode == ScalingMode.SmartAdjust && Current == ScalingMode.ActivePulse);
        }
    }
}
