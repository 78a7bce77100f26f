using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util.Calories;
using Pelrenia.FitPro1.Bits;
using MvvmCross.Binding.ExtensionMethods;
using Pelrenia.Core.Util;
namespace Shire.Core.FitPro.Console.Equipmentless
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using Ble.HeartRate;
    using Equipment.Bits;
    using Equipment.DataObjects;
    using fenreVio.Collections;
    using fenreVio.Logger;
    using Util;
    using Util.Extensions;

    /// <summary>
    /// A manager in charge of managing the changes in state of an equipmentless console.
    /// </summary>
    public class EquipmentlessBitFieldValueManager : IEquipmentlessBitFieldValueManager
    {
        /// <inheritdoc cref="IEquipmentlessBitFieldValueManager.WhenValuesUpdated"/>
        public IObservable<IBitFieldValues> WhenValuesUpdated => _whenValuesUpdated?.AsObservable();

        /// <inheritdoc/>
        public NonGenericObservable WhenWorkoutStarted => _whenWorkoutStarted;

        /// <inheritdoc/>
        public NonGenericObservable WhenWorkoutEnded => _whenWorkoutEnded;

        /// <inheritdoc/>
        public NonGenericObservable WhenWorkoutPaused => _whenWorkoutPaused;

        /// <inheritdoc/>
        public NonGenericObservable WhenWorkoutResumed => _whenWorkoutResumed;

        /// <inheritdoc/>
        public IHeartRateHelper HeartRateHelper
        {
            get => _heartRateHelper;
            set
            {
                _heartRateHelper = value;
                // Assigning a helper drops every subscription on the previous helper before any
                // new one is made, so an old strap can no longer update the pulse. Assigning null
                // leaves no heart-rate subscriptions at all.
                ResetHeartRateHelperSubscribers(value);
            }
        }

        private readonly IEquipmentlessWorkoutCalorieBurnEstimator calorieBurnEstimator;

        private readonly Subject<IBitFieldValues> _whenValuesUpdated = new Subject<IBitFieldValues>();
        private readonly NonGenericSubject _whenWorkoutStarted = new NonGenericSubject();
        private readonly NonGenericSubject _whenWorkoutEnded = new NonGenericSubject();
        private readonly NonGenericSubject _whenWorkoutPaused = new NonGenericSubject();
        private readonly NonGenericSubject _whenWorkoutResumed = new NonGenericSubject();
        private bool isDisposed;
        private int pauseTimeoutSeconds;

        private double cumulativeBurnedCals;
        private bool isUsingHeartRateStrap;
        private Pulse pulse;
        private IList<double> estimatedCalorieBreakdown;

        private IDisposable timerSub;
        private IDisposable heartRateConnectionGainedSub;
        private IDisposable heartRateConnectionLostSub;
        private IDisposable heartRateConnectionChangedSub;
        private IDisposable heartRateUpdateSub;

        private EquipmentlessBitFieldValues _currentValues;
        private Subject<IList<BitField>> whenBitFieldChanged;
        private IHeartRateHelper _heartRateHelper;

        private ConsoleState currentState;
        private int currentSeconds;
        private int calorieSecondCounted;
        private Dictionary<ConsoleState, int> stateDurations;

        /// <summary>
        /// Initializes a new EquipmentlessBitFieldValueManager.
        /// </summary>
        /// <param name="calorieBurnEstimator">The IEquipmentlessWorkoutCalorieBurnEstimator implementation to use.</param>
        public EquipmentlessBitFieldValueManager(IEquipmentlessWorkoutCalorieBurnEstimator calorieBurnEstimator)
        {
            this.calorieBurnEstimator = calorieBurnEstimator;
            // The per-second calorie table is built once, here, from the estimator's workout
            // duration. Later changes to the workout times do not resize it, so seconds past its
            // end fall through to the logged lookup failure in CalsBurnedLastSecond.
            estimatedCalorieBreakdown = GenerateEstimatedCalorieBreakdown();
            stateDurations = new Dictionary<ConsoleState, int>();

            whenBitFieldChanged = new Subject<IList<BitField>>();
            _currentValues = CreateDefaultValues(whenBitFieldChanged.AsObservable());

            currentState = ConsoleState.Idle;
            // The workout mode is set directly without a change notification, because nothing can
            // be subscribed this early in construction.
            _currentValues.WorkoutMode = currentState;
        }

        /// <summary>
        /// Generates the IEquipmentConsole.IEquipmentBitFieldValues instance containing the current values.
        /// </summary>
        public IBitFieldValues CurrentValues => _currentValues;

        /// <inheritdoc cref="IEquipmentlessBitFieldValueManager.CurrentState"/>
        public ConsoleState CurrentState
        {
            get
            {
                if (isDisposed) return ConsoleState.Unknown;

                return IsPaused ? ConsoleState.Pause : currentState;
            }
        }

        private bool CountDownwards =>
            currentState == ConsoleState.WarmUp || currentState == ConsoleState.CoolDown;

        /// <summary>
        /// Gets a value indicating whether or not this equipmentless workout is currently paused.
        /// </summary>
        public bool IsPaused { get; private set; }

        /// <summary>
        /// Generates an IList of doubles to be used to represent a breakdown of the estimated calories burned over time.
        /// The index into the IList represents the second during the workout, and the value stored at that index
        /// represents the total change in calories at that second into the workout.
        /// </summary>
        /// <returns>An IList of doubles that represents the change in calories at each second of the total workout period.</returns>
        private IList<double> GenerateEstimatedCalorieBreakdown()
        {
            // Fractional seconds round up, so a 90.2 s workout produces 91 entries and the last
            // partial second still gets an entry.
            var overallSecondCount = Convert.ToInt32(Math.Ceiling(calorieBurnEstimator.WorkoutDuration));

            var calorieList = new List<double>(overallSecondCount);
            var totallyBurnedCalories = 0.0;

            // iterates over each second in the workout and calculates the overall change in calories that occurred up to that point in the workout,
            // then it removes the already accounted for calories to render the change for that second (curr - prev = change)
            for (var i = 0; i < overallSecondCount; ++i)
            {
                // Entry i holds the burn during second i+1. For example, cumulative totals of 0.1
                // and 0.25 give deltas of 0.1 and 0.15. Because each delta is added back to the
                // running total, the entries always sum to the cumulative figure for the last
                // second.
                var currentTotal = calorieBurnEstimator.CaloriesBurnedAt(i + 1);
                var deltaCalories = currentTotal - totallyBurnedCalories;

                totallyBurnedCalories += deltaCalories;
                calorieList.Add(deltaCalories);
            }

            return calorieList;
        }

        /// <inheritdoc/>
        public void UpdateBasicEquipmentValues(BasicEquipmentValues basicEquipmentValues)
        {
            if (_currentValues == null || basicEquipmentValues == null) return;

            if (basicEquipmentValues.GoalTime.HasValue) _currentValues.GoalTime = basicEquipmentValues.GoalTime.Value;
        }

        /// <summary>
        /// Creates the default IEquipmentConsole.EquipmentBitFieldValues instance that contains the default values.
        /// </summary>
        /// <param name="whenBitFieldChangedObservable">
        /// An IObservable that should be notified when a value within the created EquipmentlessBitFieldValues instance has changed.
        /// </param>
        /// <returns>Returns the newly created default instance of EquipmentlessBitFieldValues.</returns>
        private EquipmentlessBitFieldValues CreateDefaultValues(IObservable<IList<BitField>> whenBitFieldChangedObservable) =>
            EquipmentlessBitFieldValues.CreateDefaultsWithFieldChangedObservable(whenBitFieldChangedObservable);

        /// <inheritdoc/>
        public void SetWorkoutTimes(int warmupSeconds, int runningSeconds, int cooldownSeconds)
        {
            if (isDisposed) return;

            var pauseSecondsLeft = stateDurations.GetValueSafely(ConsoleState.Pause, 0);
            stateDurations.Clear();
            if (IsPaused) stateDurations.Add(ConsoleState.Pause, pauseSecondsLeft);

            stateDurations.Add(ConsoleState.WarmUp, warmupSeconds);
            _currentValues.WarmupTimeout = warmupSeconds;

            stateDurations.Add(ConsoleState.Running, runningSeconds);
            _currentValues.GoalTime = runningSeconds;

            stateDurations.Add(ConsoleState.CoolDown, cooldownSeconds);
            _currentValues.CoolDownTimeout = cooldownSeconds;

            // The pause limit is fixed at 600 s, so a pause lasting ten minutes ends the workout.
            // Until this method runs the limit is 0, and a pause then ends the workout on the
            // first tick.
            pauseTimeoutSeconds = 600;
        }

        /// <inheritdoc/>
        public void SetCooldownTimeout(int seconds)
        {
            // This can be called before SetWorkoutTimes, so it adds the cooldown entry when
            // missing instead of assuming it exists. The value is read when cooldown starts and
            // counts down from there.
            if (stateDurations.ContainsKey(ConsoleState.CoolDown))
            {
                stateDurations[ConsoleState.CoolDown] = seconds;
            }
            else
            {
                stateDurations.Add(ConsoleState.CoolDown, seconds);
            }

            _currentValues.CoolDownTimeout = seconds;
        }

        /// <inheritdoc/>
        public void Start()
        {
            if (isDisposed) return;

            if (currentState != ConsoleState.Idle)
            {
                Log.Warn("EquipmentlessConsole", "Could not start EquipmentlessBitFieldValueManager workout in non-idle state.");
                return;
            }

            // Alwyas reset cumulative total when starting a new session.
            cumulativeBurnedCals = 0;
            calorieSecondCounted = 0;

            // Immediately kick off the workout from the idle state and move into the warmup state.
            AdvanceToNextStateOrEnd();
        }

        /// <inheritdoc/>
        public void Pause()
        {
            if (isDisposed) return;
            if (IsPaused) return;

            // Each pause gets a fresh copy of the full timeout rather than what was left from an
            // earlier pause, because the Pause entry is decremented in place while paused.
            if (!stateDurations.ContainsKey(ConsoleState.Pause))
            {
                stateDurations.Add(ConsoleState.Pause, pauseTimeoutSeconds);
            }
            else
            {
                stateDurations[ConsoleState.Pause] = pauseTimeoutSeconds;
            }

            IsPaused = true;
            // This must follow setting IsPaused so that CurrentState reports Pause and the
            // WorkoutMode field changes before the paused event fires.
            UpdateCurrentValues();

            _whenWorkoutPaused.OnNext();
        }

        /// <inheritdoc/>
        public void Resume()
        {
            if (isDisposed) return;
            if (!IsPaused) return;

            IsPaused = false;
            UpdateCurrentValues();

            _whenWorkoutResumed.OnNext();
        }

        /// <summary>
        /// Focal point for initiating a state change in the workout. Handles the validation for a current
        /// state threshold, and delegates the work internally.
        /// </summary>
        /// <param name="newState">The state we are initiating the change to.</param>
        /// <param name="acceptableCurrentStates">An IEnumerable of states to accept as a valid starting state.</param>
        /// <param name="startTimer">
        /// Whether or not to start applying the tick-down to the timer following the state change.
        /// </param>
        private void InitiateStateChange(ConsoleState newState, IEnumerable<ConsoleState> acceptableCurrentStates, bool startTimer)
        {
            if (isDisposed) return;
            // The transition is rejected with only a warning when the current state is not in the
            // allowed list, so callers such as SkipWarmup silently do nothing from the wrong
            // state.
            if (acceptableCurrentStates == null || !acceptableCurrentStates.Contains(currentState))
            {
                Log.Warn("EquipmentlessConsole", $"Tried to move to state {newState}, but the EquipmentlessBitFieldValueManager was in unacceptable state {currentState}.");
                return;
            }

            currentState = newState;
            currentSeconds = 0;
            UpdateCurrentValues();

            timerSub?.Dispose();
            // The previous timer is always disposed first, so no more than one tick stream ever
            // runs. The new stream starts its first tick one second from now.
            if (startTimer) timerSub = GenerateTimerTickObservable()?.SubscribeWithErrorLogging(OnTimerTicked);
        }

        /// <summary>
        /// Generates an IObservable that will be notified of each one-second tick that occurs during the workout.
        /// </summary>
        /// <returns>Returns an IObservable containing notifications for when the timer ticks every one second.</returns>
        protected virtual IObservable<long> GenerateTimerTickObservable() =>
            Observable.Timer(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));

        /// <summary>
        /// Gets the function invoked when the underlying 1 second timer has ticked during the workout.
        /// </summary>
        /// <param name="timerTime">The time of the timer.</param>
        private void OnTimerTicked(long timerTime)
        {
            if (isDisposed) return;

            if (IsPaused)
            {
                // While paused, only the pause countdown moves; the elapsed seconds and the state
                // durations stay frozen. The Pause key is guaranteed here because Pause always
                // adds it before setting IsPaused.
                stateDurations[ConsoleState.Pause]--;
                if (stateDurations[ConsoleState.Pause] <= 0) ForceEndWorkout();

                return;
            }

            currentSeconds++;
            UpdateCurrentValues();

            // States with no duration entry, such as Running before SetWorkoutTimes, count up
            // forever and never advance on their own.
            if (!stateDurations.ContainsKey(currentState)) return;

            // This decrements the stored duration in place. That is why warm-up and cooldown
            // display the remaining time, and why a skipped phase cannot be rerun without calling
            // SetWorkoutTimes again.
            stateDurations[currentState]--;
            // A duration of zero or less ends the phase on its first tick, so a zero-length
            // warm-up still lasts one second.
            if (stateDurations[currentState] <= 0)
            {
                AdvanceToNextStateOrEnd();
            }
        }

        /// <inheritdoc/>
        public void ForceEndWorkout()
        {
            if (isDisposed) return;

            ResetStateToIdle();
            _whenWorkoutEnded?.OnNext();
        }

        /// <inheritdoc/>
        public void SkipWarmup()
        {
            if (isDisposed) return;
            InitiateStateChange(ConsoleState.Running, new[] { ConsoleState.WarmUp }, true);
        }

        /// <inheritdoc/>
        public void SkipToCooldown()
        {
            if (isDisposed) return;
            InitiateStateChange(ConsoleState.CoolDown, new[] { ConsoleState.Running }, true);
        }

        /// <summary>
        /// Resets the value of currentState back to the default ConsoleState.Idle state.
        /// </summary>
        private void ResetStateToIdle()
        {
            timerSub?.Dispose();
            timerSub = null;

            currentSeconds = 0;
            currentState = ConsoleState.Idle;
            IsPaused = false;

            UpdateCurrentValues();
        }

        /// <summary>
        /// Changes the local value of currentState to the next state after the currentState, or to the Idle state
        /// if workout cannot continue.
        /// </summary>
        private void AdvanceToNextStateOrEnd()
        {
            if (isDisposed) return;

            switch (currentState)
            {
                case ConsoleState.Idle:
                    // Idle can also be reached after a cooldown ends, so each new Start restarts
                    // warm-up from whatever durations remain. Those durations were already counted
                    // down to zero by the previous workout.
                    InitiateStateChange(ConsoleState.WarmUp, new[] { ConsoleState.Idle }, true);
                    _whenWorkoutStarted?.OnNext();
                    break;

                case ConsoleState.WarmUp:
                    SkipWarmup();
                    break;

                case ConsoleState.Running:
                    SkipToCooldown();
                    break;

                case ConsoleState.CoolDown:
                    // A natural end returns to Idle without raising WhenWorkoutEnded, which only
                    // ForceEndWorkout raises.
                    ResetStateToIdle();
                    break;
            }
        }

        /// <summary>
        /// Updates the details of the local _currentValues with the latest values we have from the workout.
        /// </summary>
        private void UpdateCurrentValues()
        {
            if (isDisposed) return;

            // CurrentState folds in IsPaused, so pausing and resuming both change WorkoutMode even
            // though currentState stays the same.
            if (_currentValues.WorkoutMode != CurrentState)
            {
                _currentValues.WorkoutMode = CurrentState;
                whenBitFieldChanged.OnNext(new List<BitField> { BitField.WorkoutMode });
            }

            var time = currentSeconds;

            // for warmup and cooldown, we count down and need the full counter from the local stateDurations.
            if (CountDownwards) time = stateDurations.GetValueSafely(currentState, 0);

            if (_currentValues.CurrentTime != time)
            {
                _currentValues.CurrentTime = time;
                whenBitFieldChanged.OnNext(new List<BitField> { BitField.CurrentTime });
            }

            // only update the pulse if we've actually found a value from the heart rate strap.
            if (pulse != null)
            {
                _currentValues.Pulse = pulse;
                whenBitFieldChanged.OnNext(new List<BitField> { BitField.Pulse });
            }

            UpdateCalorieBurnBitFieldByState();
            UpdateTimeBitFieldByState();

            _whenValuesUpdated?.OnNext(_currentValues);
        }

        /// <summary>
        /// Updates the BitFieldValues regarding calorie burn data. We update the current calories burned last second
        /// as well as the cumulative calories burned over the course of the session.
        /// </summary>
        private void UpdateCalorieBurnBitFieldByState()
        {
            var cals = 0.0;
            if (CurrentState == ConsoleState.Running)
            {
                // This runs on every update, including state changes, pause and resume, and not
                // only on ticks. Each second's burn is added only once.
                if (currentSeconds != calorieSecondCounted)
                {
                    cumulativeBurnedCals += CalsBurnedLastSecond();
                    calorieSecondCounted = currentSeconds;
                }

                cals = cumulativeBurnedCals;
            }

            _currentValues.Calories = cals;
            // Outside Running, both calorie fields are reset to 0 even though the cumulative total
            // is kept, and they are published on every update.
            _currentValues.CurrentCalories = _currentValues.Calories;

            whenBitFieldChanged.OnNext(new List<BitField> { BitField.Calories });
            whenBitFieldChanged.OnNext(new List<BitField> { BitField.CurrentCalories });
        }

        /// <summary>
        /// Calculates the calories burned in the last single second of an equipmentless workout.
        /// </summary>
        /// <returns>Returns the double value representing the calories burned in the last secnod of the workout.</returns>
        private double CalsBurnedLastSecond()
        {
            // Seconds are 1-based here: second 1 reads table entry 0.
            if (currentSeconds < 1) return 0.0;

            if (isUsingHeartRateStrap)
            {
                // The strap formula is used only once a positive pulse has been seen. Otherwise
                // the estimated table is used even when a strap is connected.
                if (pulse?.UserPulse > 0)
                {
                    return CalorieFormulas.HeartRate(
                        1.0,
                        pulse.UserPulse,
                        calorieBurnEstimator.UserWeightKg,
                        calorieBurnEstimator.UserAge,
                        calorieBurnEstimator.UserMale);
                }
            }

            try
            {
                // An index past the end of the table, when running longer than the estimator's
                // duration, is caught and logged, and that second yields 0 calories.
                return estimatedCalorieBreakdown[currentSeconds - 1];
            }
            catch (Exception ex)
            {
                Log.Error("Workout", "Could not look up estimated caloric burn.", ex);
            }

            return 0.0;
        }

        /// <summary>
        /// Updates the time bit field based on the current state.
        /// </summary>
        private void UpdateTimeBitFieldByState()
        {
            switch (currentState)
            {
                case ConsoleState.WarmUp:
                    _currentValues.CurrentTime = stateDurations.GetValueSafely(ConsoleState.WarmUp, 0);
                    whenBitFieldChanged.OnNext(new List<BitField> { BitField.CurrentTime });

                    break;

                case ConsoleState.Running:
                    _currentValues.RunningTime = currentSeconds;
                    whenBitFieldChanged.OnNext(new List<BitField> { BitField.RunningTime });

                    break;

                case ConsoleState.CoolDown:
                    _currentValues.CurrentTime = stateDurations.GetValueSafely(ConsoleState.CoolDown, 0);
                    whenBitFieldChanged.OnNext(new List<BitField> { BitField.CurrentTime });

                    break;
            }
        }

        /// <summary>
        /// Resets the local IHeartRateHelper event subscribers to the given instance.
        /// </summary>
        /// <param name="heartRateHelper">The IHeartRateHelper instance to subscribe to.</param>
        private void ResetHeartRateHelperSubscribers(IHeartRateHelper heartRateHelper)
        {
            DisposeHeartRateHelperSubscribers();

            if (heartRateHelper != null)
            {
                // Strap use turns on only after the first connect event and then the first
                // positive reading. Take(1) means a reconnect after a loss never turns it back on,
                // unless the helper is reassigned.
                heartRateConnectionGainedSub = heartRateHelper
                    .WhenConnectionChanged
                    .Where(connected => connected)
                    .Take(1)
                    .SubscribeWithErrorLogging(_ =>
                    {
                        heartRateUpdateSub = heartRateHelper
                            .WhenStrapHeartRateUpdated
                            .Where(y => y > 0)
                            .SubscribeWithErrorLogging(hr =>
                            {
                                HandleHeartRateConnectionEstablished(true);
                            });
                    });

                heartRateConnectionLostSub = heartRateHelper
                    .WhenConnectionChanged
                    .Where(connected => !connected)
                    .Subscribe(_ => HandleHeartRateConnectionLost(true));

                heartRateConnectionChangedSub = heartRateHelper
                    .WhenStrapHeartRateUpdated
                    .SubscribeWithErrorLogging(HandleHeartRateConnectionUpdated);
            }
        }

        /// <summary>
        /// Handles the event of the HeartRateHelper receiving updates on the "connection" (heart beat update). This
        /// will not be called in cases where the HeartRateHelper is receiving updates even when no strap is connected,
        /// so it can be assumed that the heart rate monitoring strap is fully connected if this function is called.
        /// </summary>
        /// <param name="newBpm">The new beats per minute received update from the heart rate strap.</param>
        private void HandleHeartRateConnectionUpdated(int newBpm)
        {
            if (newBpm <= 0) return;

            if (pulse == null)
            {
                // The first reading seeds both the current and average values with a count of 1.
                pulse = new Pulse(newBpm, newBpm, 1, Pulse.Source.Ble);
            }
            else
            {
                pulse.Count++;
                pulse.UserPulse = newBpm;
                // This is a running mean: with an average of 80 over 3 readings and a new 100, it
                // becomes 80*3/4 + 100/4 = 85. Rounding on every step lets the average drift from
                // the exact mean.
                pulse.Average = Convert.ToInt32(Math.Round((1.0 * pulse.Average * (pulse.Count - 1) / pulse.Count) + (1.0 * newBpm / pulse.Count)));
            }
        }

        /// <summary>
        /// Handles the event of our connection to the heart rate monitoring strap being established.
        /// </summary>
        /// <param name="isConnected">Whether or not the IHeartRateHelper is considered "connected" or not.</param>
        private void HandleHeartRateConnectionEstablished(bool isConnected)
        {
            isUsingHeartRateStrap = true;
        }

        /// <summary>
        /// Handles the event of our connection to the heart rate monitoring strap being relinquished.
        /// </summary>
        /// <param name="isConnected">Whether or not the IHeartRateHelper is considered "connected" or not.</param>
        private void HandleHeartRateConnectionLost(bool isConnected)
        {
            isUsingHeartRateStrap = false;
            // Clearing the pulse stops UpdateCurrentValues from republishing it until a new
            // reading arrives.
            pulse = null;

            _currentValues.Pulse = null;
            whenBitFieldChanged.OnNext(new List<BitField> { BitField.Pulse });
        }

        /// <summary>
        /// Disposes of the local subscribers to the assigned HeartRateHelper instance.
        /// </summary>
        private void DisposeHeartRateHelperSubscribers()
        {
            heartRateConnectionGainedSub?.Dispose();
            heartRateConnectionGainedSub = null;

            heartRateConnectionLostSub?.Dispose();
            heartRateConnectionLostSub = null;

            heartRateConnectionChangedSub?.Dispose();
            heartRateConnectionChangedSub = null;

            heartRateUpdateSub?.Dispose();
            heartRateUpdateSub = null;
        }

        /// <summary>
        /// Gets the function invoked for the cleanup or
        /// disposal related tasks.
        /// </summary>
        /// <param name="disposing">A flag to indicate whether this call is the
        /// direct result of the Dispose function.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                // The state goes back to Idle even when finalizing, so a live timer is disposed
                // before the flag is set.
                ResetStateToIdle();

                // dispose of any places where we need to take care of things
                if (disposing)
                {
                    stateDurations?.Clear();
                    stateDurations = null;

                    estimatedCalorieBreakdown?.Clear();
                    estimatedCalorieBreakdown = null;

                    whenBitFieldChanged?.Dispose();
                    whenBitFieldChanged = null;

                    DisposeHeartRateHelperSubscribers();
                    _heartRateHelper = null;

                    _currentValues?.Dispose();
                    _currentValues = null;
                }

                isDisposed = true;
            }
        }

        /// <summary>
        /// Disposes of the resources used by the current instance of the
        /// <see cref="EquipmentlessBitFieldValueManager"/> class.
        /// </summary>
        public void Dispose() => Dispose(true);
    }
}
