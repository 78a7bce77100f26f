/*
 * Turns live-workout caption text into equipment commands and workout-runner phase changes.
 * ApplyControlStringToConsole parses only the last caption line. For an in-workout caption it
 * either sends a fixed safe speed (first caption) or works out speed, incline, gear or resistance
 * targets in the Update* helpers, which SendControlsToConsole merges into one SetValues call.
 * LastValuesSentToConsole, the caption counter and the cool-down flag persist across calls and
 * decide what gets sent; Reset clears them between workouts. Each phase change also sets runner
 * time, and in-workout captions publish time on WhenCaptionWorkoutTimeUpdated.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using fenreVio.Mathematics;
using fenreVio.Logger;
using fenreVio.Api.DataObjects;
using MathNet.Numerics;
using MoreLinq;
using Newtonsoft.Json.Linq;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Communication;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.Util;
using Shire.Core.Util.Units;
using Pelrenia.Core.Console;
using UnitConversion;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Playback
{
    public class LiveWorkoutTranslatorService : ILiveWorkoutTranslatorService
    {
        /// <summary>
        /// Thrown by TransitionToCoolDown when a cool-down caption arrives before the runner has
        /// started the workout phase.
        /// </summary>
        public class LiveWorkoutTranslatorServiceCoolDownStateException : Exception
        {
            public LiveWorkoutTranslatorServiceCoolDownStateException () : base ("It appears the user tried to join a live workout that was already in cool down")
            {
            }
        }

        /// <summary>
        /// Payload of WhenCaptionWorkoutTimeUpdated; PreviousTime is 0 before any clear, -1 right
        /// after ClearLastCaptionsSent, otherwise the prior in-workout caption time.
        /// </summary>
        public class LiveWorkoutTimeUpdate
        {
            public double PreviousTime { get; set; }
            public double CurrentTime { get; set; }
        }

        /// <summary>
        /// A null member means nothing has been sent on that channel yet, which makes the matching
        /// Update* helper send unconditionally on the next caption.
        /// </summary>
        public BasicEquipmentValues LastValuesSentToConsole { get; private set; }
        public IObservable<LiveWorkoutTimeUpdate> WhenCaptionWorkoutTimeUpdated => _whenCaptionTimeUpdated;

        private const double ComparisonEpsilon = 0.00000001;
        /// <summary>
        /// Speed set on the first applied caption when that caption is already in workout.
        /// </summary>
        private const double SafeTreadmillKph = 3.2;
        private readonly ICaptionParser captionParser;
        private readonly Subject<LiveWorkoutTimeUpdate> _whenCaptionTimeUpdated = new Subject<LiveWorkoutTimeUpdate> ();
        private bool hasTransitionedToCoolDown;
        /// <summary>
        /// Counts captions that passed validation and parsing, whatever their state; zero selects
        /// the safe-speed path.
        /// </summary>
        private int captionsAppliedCount;
        /// <summary>
        /// Last currentSeconds given to TransitionToInWorkout, reported as PreviousTime on the next
        /// update.
        /// </summary>
        private double lastTimeSentToRunner;
        /// <summary>
        /// Pending wait for the console to reach Running; it disposes itself after firing, and
        /// Reset also disposes it.
        /// </summary>
        private IDisposable safeWorkoutStartSub;

        public LiveWorkoutTranslatorService (ICaptionParser captionParser)
        {
            this.captionParser = captionParser;
            LastValuesSentToConsole = new BasicEquipmentValues ();
        }

        /// <summary>
        /// Invalid arguments are logged and ignored without counting the caption, while an
        /// ArgumentException from the parser is logged and rethrown. Controls are applied before
        /// the phase transition, so the first in-workout caption requests safe speed before
        /// FinishWarmUp runs.
        /// </summary>
        public void ApplyControlStringToConsole (string controlStr, IWorkoutRunner runner)
        {
            if (string.IsNullOrEmpty (controlStr)) {
                Log.Error ("Workout", "Can't apply null or empty control string to a console");
                return;
            }

            if (runner == null) {
                Log.Error ("Workout", "ApplyControlStringToConsole has null WorkoutRunner");
                return;
            }

            if (runner.Console == null) {
                Log.Error ("Workout", "ApplyControlStringToConsole has null console");
                return;
            }
            
            // If we're joining the live workout after the warm up has started, we won't get the first 5 captions.
            // While user overrides are enabled, no speed/incline changes from the captions get applied.
            // Therefore, for the first caption we turn user overrides off, set safe values once the console is running,
            // then turn user overrides back on

            var lines = controlStr.Split (new [] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            LiveWorkoutControlValues controlValues;
            try {
                // Only the last non-empty line counts; e.g. "a\nb\n" splits to [a, b] and b is
                // parsed.
                controlValues = captionParser.GetWorkoutControlValues (lines.Last());
            }
            catch (ArgumentException ex) {
                Log.Error ("Workout", "Not applying workout controls: " + ex.Message, ex);
                throw;
            }

            if (controlValues == null) {
                Log.Error ("Workout", "Not applying workout controls: Control values is null");
                return;
            }

            if (controlValues.WorkoutState == LiveWorkoutState.InWorkout)
            {
                // Because the counter also counts warm-up captions, this path runs only when the
                // very first applied caption is already in workout. Consoles that cannot set speed
                // skip it and use the caption values directly.
                if (captionsAppliedCount == 0 && (runner.Console?.ConsoleInfo?.CanSetKph == true))
                {
                    GoToDefaultSafeSpeed(runner);
                }
                else
                {
                    UpdateControls(runner, controlValues);
                }
            }
            

            // Any other state applies no controls and leaves the runner's phase as it is.
            switch (controlValues.WorkoutState)
            {
                case LiveWorkoutState.Warmup:
                    TransitionToWarmUp (runner);
                    break;
                case LiveWorkoutState.InWorkout:
                    TransitionToInWorkout(runner, controlValues.CurrentSeconds);
                    break;
                case LiveWorkoutState.Cooldown:
                    TransitionToCoolDown (runner);
                    break;
            }
            
            captionsAppliedCount++;
        }

        /// <summary>
        /// Sets the console to the default "safe" speed and incline, which is to turn off user overrides, set values once
        /// the console is running, then turn user overrides back on
        /// </summary>
        /// <param name="runner"></param>
        private void GoToDefaultSafeSpeed(IWorkoutRunner runner)
        {
            Log.Trace("Workout", "GoToDefaultSafeSpeed");
            // Overrides are turned off first so the override decorators don't block the safe
            // values; SetDefaultValuesAndTurnOverridesOn turns them back on.
            runner?.EnableUserOverrides(false);

            if (runner.Console?.LatestBasicInfo?.CurrentState == ConsoleState.Running)
            {
                SetDefaultValuesAndTurnOverridesOn();
            }
            else
            {
                // If Console is null no subscription is made, so overrides stay off.
                safeWorkoutStartSub = runner.Console?.WhenStateChanged.Where(x => x.Current == ConsoleState.Running).Subscribe(x =>
                {
                    SetDefaultValuesAndTurnOverridesOn();
                    safeWorkoutStartSub?.Dispose();
                    safeWorkoutStartSub = null;
                });
            }

            void SetDefaultValuesAndTurnOverridesOn()
            {
                var setValues = new BasicEquipmentValues
                {
                    Kph = SafeTreadmillKph,
                    Incline = 0
                };
                runner?.Console?.SetValues(setValues);
                runner?.EnableUserOverrides(true);
            }
        }

        /// <summary>
        /// User override decorators suppress caption speed and incline. Gear is used in preference
        /// to resistance when the console can set gear, so resistance is considered only for
        /// consoles without gear control.
        /// </summary>
        private void UpdateControls (IWorkoutRunner runner, LiveWorkoutControlValues controlValues)
        {
            Log.Trace("Workout", "Updating controls from captions: " + captionsAppliedCount);
            var consoleInfo = runner.Console.ConsoleInfo;
            if (consoleInfo == null) {
                Log.Error ("Workout", "ApplyControlStringToConsole doesn't have ConsoleInfo");
                return;
            }

            // Source console specs give the resistance range the captions were written for; any
            // link may be null, and each helper has its own fallback.
            var sourceConsole = runner.RunContext?.ScheduleInfo?.SourceConsole;

            var latestConsoleBasicInfo = runner.Console.LatestBasicInfo;
            double? setSpeed = null;
            double? setIncline = null;
            double? setResistance = null;
            int? setGear = null;
            var anySent = false;

            var isUserOverridingSpeed = runner.Decorators.Where(x => x is UserOverrideSpeedDecorator && x.Enabled).Any();
            var isUserOverridingIncline = runner.Decorators.Where(x => x is UserOverrideInclineDecorator && x.Enabled).Any();

            if (!isUserOverridingSpeed && consoleInfo.CanSetKph) {
                // The compound |= still evaluates the right-hand call, so every applicable helper
                // runs and fills its out value.
                anySent |= UpdateSpeed (controlValues.SpeedMph, latestConsoleBasicInfo.Kph, out setSpeed);
            }

            if (!isUserOverridingIncline && consoleInfo.CanSetIncline) {
                anySent |= UpdateIncline (consoleInfo, controlValues.Incline, latestConsoleBasicInfo.Grade, out setIncline);
            }

            if (consoleInfo.CanSetGear) {
                anySent |= UpdateGear(sourceConsole, consoleInfo, controlValues.Resistance, latestConsoleBasicInfo.Gear?.CurrentGear, out setGear);
            } else if (consoleInfo.CanSetResistance)
            {
                anySent |= UpdateResistance(sourceConsole, consoleInfo, controlValues.Resistance, latestConsoleBasicInfo.Resistance, out setResistance);
            }



            if (anySent) {
                SendControlsToConsole (consoleInfo, setSpeed, setIncline, setGear, setResistance, runner);
            }
        }


        /// <summary>
        /// Sends when nothing was sent yet, or when the console still shows the last value sent and
        /// that value differs from the caption target. E.g. last sent 8.0 kph, console reads 8.0,
        /// caption 6 mph (about 9.66 kph) gives a send; if the user had moved the console to 10,
        /// nothing is sent.
        /// </summary>
        private bool UpdateSpeed (float captionSpeedMph, double latestKph, out double? setSpeed)
        {
            setSpeed = null;

            var captionKph = UnitUtil.EnsureKph (SpeedUnit.Mph, captionSpeedMph);

            if (LastValuesSentToConsole.Kph == null || (LastValuesSentToConsole.Kph.Value.AlmostEqual (latestKph, 1) && !latestKph.AlmostEqual (captionKph, 1))) {
                setSpeed = captionKph;
                return true;
            }

            return false;
        }

        private bool UpdateIncline (IConsoleInfo consoleInfo, float captionIncline, double latestGrade, out double? setIncline)
        {
            setIncline = null;

            // Clamped to the console range, then doubled, rounded and halved: 3.25 becomes 6.5,
            // rounds away from zero to 7, then becomes 3.5; -1.25 becomes -1.5.
            double targetIncline = MathUtils.Clamp (captionIncline, consoleInfo.MinIncline, consoleInfo.MaxIncline);
            // Round to the nearest half
            targetIncline = Math.Round (targetIncline * 2, MidpointRounding.AwayFromZero) / 2;

            if (LastValuesSentToConsole.Incline == null || (LastValuesSentToConsole.Incline.Value.AlmostEqual (latestGrade, 1) && !latestGrade.AlmostEqual (targetIncline, 1))) {
                setIncline = targetIncline;
                return true;
            }

            return false;
        }

        private bool UpdateGear(ConsoleSpecs sourceConsole, IConsoleInfo consoleInfo, float captionResistance, int? latestGear, out int? setGear)
        {
            setGear = null;
            // Falls back to 26 as the caption scale when the source specs give no maximum.
            var maxLevelInCaption = sourceConsole?.Limits?.MaxResistance ?? 26;

            var targetGear = ResistanceToGear(maxLevelInCaption, consoleInfo.MaxGear, captionResistance);
            // Exact integer match; when the console reports no gear but a gear was sent before,
            // the comparison fails and nothing is sent.
            if (LastValuesSentToConsole.Gear == null || (LastValuesSentToConsole.Gear.Value == latestGear && targetGear != latestGear))
            {
                setGear = targetGear;
                return true;
            }

            return false;
        }

        private bool UpdateResistance (ConsoleSpecs sourceConsole, IConsoleInfo consoleInfo, float captionResistance, double latestResistance, out double? setResistance)
        {
            setResistance = null;
            // We have to scale the resistance because the source console's range can differ from this console's range
            var maxLevelInCaption = sourceConsole?.Limits?.MaxResistance ?? consoleInfo.MaxResistanceLevel;

            // Scales from the caption range to this console's range, then rounds up.
            var targetResistance = Math.Ceiling(ScaleResistance(maxLevelInCaption, consoleInfo.MaxResistanceLevel, captionResistance));

            // && binds tighter than ||, so this has the same send rule as speed and incline.
            if (LastValuesSentToConsole.Resistance == null || LastValuesSentToConsole.Resistance.Value.AlmostEqual (latestResistance, 1) && !latestResistance.AlmostEqual (targetResistance, 1)) {
                setResistance = targetResistance;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Forgets all the values we last sent
        /// </summary>
        public void ClearLastCaptionsSent ()
        {
            LastValuesSentToConsole = new BasicEquipmentValues ();
            lastTimeSentToRunner = -1;
        }

        /// <summary>
        /// Clears last sent values, resets the cool down flag and captions applied count, and drops any pending safe start
        /// </summary>
        public void Reset ()
        {
            ClearLastCaptionsSent ();
            hasTransitionedToCoolDown = false;
            captionsAppliedCount = 0;
            safeWorkoutStartSub?.Dispose();
            safeWorkoutStartSub = null;
        }

        /// <summary>
        /// Overrides are checked again null-safely; resistance is used only when no gear is sent.
        /// SetValues is called even if every channel was dropped.
        /// </summary>
        private void SendControlsToConsole (IConsoleInfo consoleInfo, double? setSpeed, double? setIncline, int? setGear, double? setResistance, IWorkoutRunner runner)
        {
            var setValues = new BasicEquipmentValues ();
            if (setSpeed != null && runner.Decorators?.OfType<UserOverrideSpeedDecorator>()?.Any(x => x.Enabled) != true)
            {
                setValues.Kph = setSpeed;
            }
            if (setIncline != null && runner.Decorators?.OfType<UserOverrideInclineDecorator>()?.Any(x => x.Enabled) != true)
            {
                setValues.Incline = setIncline;
            }
            if (setGear != null && runner.Decorators?.OfType<UserOverrideGearDecorator>()?.Any(x => x.Enabled) != true)
            {
                setValues.Gear = setGear;
            }
            else if (setResistance != null && runner.Decorators?.OfType<UserOverrideResistanceDecorator>()?.Any(x => x.Enabled) != true)
            {
                setValues.Resistance = setResistance;
            }

            runner.Console.SetValues (setValues);

            // We need to store what we actually sent, to avoid sending duplicates
            LastValuesSentToConsole.Kph = setValues.Kph != null ? setValues.Kph : LastValuesSentToConsole.Kph;
            LastValuesSentToConsole.Incline = setValues.Incline != null ? setValues.Incline : LastValuesSentToConsole.Incline;
            LastValuesSentToConsole.Gear = setValues.Gear != null ? setValues.Gear : LastValuesSentToConsole.Gear;
            LastValuesSentToConsole.Resistance = setValues.Resistance != null ? setValues.Resistance : LastValuesSentToConsole.Resistance;
        }

        /// <summary>
        /// Maps through ResistanceRelativeResistanceUtil with a lower bound of 0 for both ranges,
        /// then rounds with MathUtils.RoundToNearest.
        /// </summary>
        public double ScaleResistance (double sourceMax, double targetMax, double sourceValue)
        {
            var relativeResistance = ResistanceRelativeResistanceUtil.ResistanceToRelativeResistance (sourceValue, 0, sourceMax);
            return MathUtils.RoundToNearest (ResistanceRelativeResistanceUtil.RelativeResistanceToResistance (relativeResistance, 0, targetMax, false));
        }

        /// <summary>
        /// Unlike ScaleResistance this passes true as the last flag and truncates the result with
        /// an int cast instead of rounding.
        /// </summary>
        public int ResistanceToGear(double sourceMaxResistance, double targetMaxGear, double sourceValue)
        {
            var relativeResistance = ResistanceRelativeResistanceUtil.ResistanceToRelativeResistance(sourceValue, 0, sourceMaxResistance);
            return (int)ResistanceRelativeResistanceUtil.RelativeResistanceToResistance(relativeResistance, 0, targetMaxGear, true);
        }

        private void TransitionToWarmUp (IWorkoutRunner runner)
        {
            // This is the first caption, which basically turns on the console for us
            runner.WorkoutElapsedSeconds = double.NaN;
            // Warm-up and cool-down have no caption time, so both runner clocks are set to NaN.
            runner.WorkoutRunningSeconds = double.NaN;
            hasTransitionedToCoolDown = false;
            // Repeated warm-up captions call Start only once.
            if (runner.HasStartedWarmUp == false)
            {
                Log.Trace("Workout", "Live: transitioning to warmup");
                runner.Start();
            }
        }

        private void TransitionToInWorkout (IWorkoutRunner runner, double currentSeconds)
        {
            runner.WorkoutElapsedSeconds = currentSeconds;
            runner.WorkoutRunningSeconds = currentSeconds;
            // Published before lastTimeSentToRunner is updated, so PreviousTime is the earlier
            // caption's time.
            _whenCaptionTimeUpdated.OnNext (new LiveWorkoutTimeUpdate
			{
				PreviousTime = lastTimeSentToRunner,
				CurrentTime = currentSeconds
			});

			// Leaving cool down re-arms TransitionToCoolDown so a later cool-down caption finishes
			// the workout again.
			hasTransitionedToCoolDown = false;
            if (runner.HasStartedWorkout == false)
            {
                Log.Trace("Workout", "Live: ending warmup/starting workout");
                runner.FinishWarmUp ();
            }
            lastTimeSentToRunner = currentSeconds;
        }

        private void TransitionToCoolDown (IWorkoutRunner runner)
        {
            runner.WorkoutElapsedSeconds = double.NaN;
            runner.WorkoutRunningSeconds = double.NaN;

            // The clocks are already NaN when this throws.
            if (runner.HasStartedWorkout == false) {
                // If we've transitioned straight to cooldown out the outset
                // it means the user has joined the workout too late.
                throw new LiveWorkoutTranslatorServiceCoolDownStateException ();
            }

            // The flag makes FinishWorkout run once per cool down despite repeated cool-down
            // captions.
            if (hasTransitionedToCoolDown == false) {
                hasTransitionedToCoolDown = true;
                Log.Trace("Workout", "Live: ending workout/starting cooldown");
                runner.FinishWorkout (true);
            }
        }
    }
}
