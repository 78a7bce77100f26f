/*
 * Keeps a locked table of the latest value for each fitness value and publishes a change for each
 * stored value that differs from the one held, or that is the first for its field. SetValue checks
 * and writes any registered property, then updates the table. It publishes at once or, between
 * BeginBatchUpdate and EndBatchUpdate, queues the change until the outermost batch ends.
 * Publishing always runs after the lock is released. The typed getters read the table and fall
 * back to zero, false, null or NoState when a value is missing or has another type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Facades;

namespace Pelrenia.Core.Console
{
    /// <summary>
    /// Keeps the latest value of each fitness value and publishes each change. Properties marked
    /// with FitnessValueProperty (registered through AddProperties) are set along with the table.
    /// </summary>
    public class ConsoleBasicInfo : IConsoleBasicInfo
    {
        private readonly object valuesLock = new object();
        private readonly Dictionary<FitnessValue, object> values = new Dictionary<FitnessValue, object>();
        private readonly Dictionary<FitnessValue, PropertyInfo> properties = new Dictionary<FitnessValue, PropertyInfo>();
        private readonly Subject<AnyFitnessValueChange> whenValueChanged = new Subject<AnyFitnessValueChange>();
        /// <summary>
        /// The list exists only while batchDepth is above zero; batchDepth counts nested
        /// BeginBatchUpdate calls that have not yet been ended.
        /// </summary>
        private List<AnyFitnessValueChange> batch;
        private int batchDepth;

        public IObservable<AnyFitnessValueChange> WhenValueChanged => whenValueChanged;

        public bool SupportsPauseOverride { get; }

        public ConsoleBasicInfo(bool supportsPauseOverride = false)
        {
            SupportsPauseOverride = supportsPauseOverride;
        }

        /// <summary>
        /// Scans public and non-public instance properties and keeps only the writable ones with
        /// the attribute; a later property for the same fitness value replaces an earlier one.
        /// </summary>
        protected void AddProperties(Type type)
        {
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var attribute = property.GetCustomAttribute<FitnessValueProperty>();
                if (attribute != null && property.CanWrite)
                    properties[attribute.FitnessValue] = property;
            }
        }

        public object GetValue(FitnessValue type)
        {
            lock (valuesLock)
                return values.TryGetValue(type, out var value) ? value : null;
        }

        public bool HasValue(FitnessValue type)
        {
            lock (valuesLock)
                return values.ContainsKey(type);
        }

        /// <summary>
        /// Stores the value; returns false when it equals the one held. A value of the wrong type
        /// for a registered property throws FitnessValueArgumentTypeException.
        /// </summary>
        public virtual bool SetValue(FitnessValue type, object value)
        {
            AnyFitnessValueChange change;
            lock (valuesLock)
            {
                // The property is written before the equality check, so it is set even when
                // SetValue returns false. A null value passes the type check, and a wrong type
                // throws before anything is stored.
                if (properties.TryGetValue(type, out var property))
                {
                    if (value != null && !property.PropertyType.IsInstanceOfType(value))
                        throw new FitnessValueArgumentTypeException(type, value, property.PropertyType);
                    property.SetValue(this, value);
                }

                // The first value of a field comes as a change from itself.
                var old = values.TryGetValue(type, out var held) ? held : value;
                // Worked example: set Kph 5.0 first and the change is (5.0 to 5.0); set 5.0 again
                // and this returns false; set 6.0 and the change is (5.0 to 6.0). A boxed int 5
                // does not equal a boxed double 5.0 here, so it counts as a change. ContainsKey
                // lets a first null value be stored.
                if (Equals(held, value) && values.ContainsKey(type))
                    return false;

                values[type] = value;
                change = new AnyFitnessValueChange(type, old, value);
                if (batchDepth > 0)
                {
                    batch.Add(change);
                    return true;
                }
            }

            // Called outside the lock, so subscribers that call back into this object do not run
            // while valuesLock is held.
            whenValueChanged.OnNext(change);
            return true;
        }

        public void BeginBatchUpdate()
        {
            lock (valuesLock)
            {
                if (batchDepth++ == 0)
                    batch = new List<AnyFitnessValueChange>();
            }
        }

        public void EndBatchUpdate()
        {
            List<AnyFitnessValueChange> changes;
            lock (valuesLock)
            {
                // An EndBatchUpdate with no open batch is ignored, and inner ends only lower the
                // depth. For Begin, Begin, Set, End, End, the change is published only at the
                // second End.
                if (batchDepth == 0 || --batchDepth > 0) return;
                changes = batch;
                batch = null;
            }

            // Queued changes go out in the order they were set; two sets of one field in a batch
            // give two changes.
            foreach (var change in changes)
                whenValueChanged.OnNext(change);
        }

        /// <summary>
        /// A missing value, text (even numeric text) and any value that is not IConvertible all
        /// read as 0.
        /// </summary>
        protected double GetDouble(FitnessValue type) => GetValue(type) is object v && !(v is string) && v is IConvertible ? Convert.ToDouble(v) : 0;
        /// <summary>
        /// Math.Round defaults to rounding halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        protected int GetInt(FitnessValue type) => (int) Math.Round(GetDouble(type));
        /// <summary>
        /// Only a stored boolean true reads as true.
        /// </summary>
        protected bool GetBool(FitnessValue type) => GetValue(type) is bool b && b;

        public ConsoleState CurrentState => GetValue(FitnessValue.WorkoutMode) is ConsoleState state ? state : ConsoleState.NoState;
        public double Kph => GetDouble(FitnessValue.Kph);
        public double ActualKph => GetDouble(FitnessValue.ActualKph);
        public double Grade => GetDouble(FitnessValue.Grade);
        public double Resistance => GetDouble(FitnessValue.Resistance);
        public double MaxResistanceLevel => GetDouble(FitnessValue.MaxResistanceLevel);
        public int Watts => GetInt(FitnessValue.Watts);
        public int Rpm => GetInt(FitnessValue.Rpm);
        public Gear Gear => GetValue(FitnessValue.Gear) as Gear;
        public Pulse CurrentPulse => GetValue(FitnessValue.Pulse) as Pulse;
        public int MaxPulse => GetInt(FitnessValue.MaxPulse);
        public double Weight => GetDouble(FitnessValue.Weight);
        public int RunningTime => GetInt(FitnessValue.RunningTime);
        public int TimeSeconds => GetInt(FitnessValue.CurrentTime);
        public int PausedTime => GetInt(FitnessValue.PausedTime);
        public int GoalTime => GetInt(FitnessValue.GoalTime);
        public double DistanceMeters => GetDouble(FitnessValue.CurrentDistance);
        public double Calories => GetDouble(FitnessValue.CurrentCalories);
        public int Volume => GetInt(FitnessValue.Volume);
        public int Strokes => GetInt(FitnessValue.Strokes);
        public double VerticalMetersNet => GetDouble(FitnessValue.VerticalMeterNet);
        public double VerticalMetersGain => GetDouble(FitnessValue.VerticalMeterGain);
        public double MaxKph => GetDouble(FitnessValue.MaxKph);
        public double MinKph => GetDouble(FitnessValue.MinKph);
        public double MaxGrade => GetDouble(FitnessValue.MaxGrade);
        public double MinGrade => GetDouble(FitnessValue.MinGrade);
        public bool IsClubUnit => GetBool(FitnessValue.IsClubUnit);
        public int WarmUpTimeoutSeconds => GetInt(FitnessValue.WarmupTimeout);
        public int CoolDownTimeoutSeconds => GetInt(FitnessValue.CoolDownTimeout);

        /// <summary>
        /// Returns false when no states are given.
        /// </summary>
        public bool IsInState(params ConsoleState[] states) => states.Contains(CurrentState);

        public bool InWarmupCooldown => IsInState(ConsoleState.WarmUp, ConsoleState.CoolDown);

        public bool IsInRecoverableWorkout =>
            IsInState(ConsoleState.WarmUp, ConsoleState.Running, ConsoleState.CoolDown, ConsoleState.Pause,
                ConsoleState.Paused, ConsoleState.SafetyPause, ConsoleState.PauseOverride);
    }
}
