/*
 * Holds one snapshot of equipment values, with one property per BitField, and lets callers update
 * them by key through SetValue. SetValue validates the value, skips writes equal to the stored
 * value, and publishes the key on WhenBitFieldChanged when it does write. The constructor uses
 * reflection over BitFieldPropertyInfo attributes to map each BitField to its property, so a
 * property without that attribute cannot be reached by key. BitFieldValidator checks type and
 * range for a subset of keys, taking its enum bounds from BitFieldValidationDefaults. BitFieldInfo
 * attributes on BitField members supply converters and read-only flags through the extension
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using Shire.Core.FitPro.Equipment.DataObjects;

using fenreVio.Extensions;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Bits.Converters;

namespace Shire.Core.FitPro.Equipment.Bits
{
    public class BitFieldValues : IBitFieldValueUpdater, IBitFieldValues, IDeepCloneable<IBitFieldValues>, IDeepCloneable
    {
        /// <summary>
        /// Exclusive upper bound for RunningTime: 86399 is stored, while 86400 throws.
        /// </summary>
        private const int MaxRunningTimeValue = 86400;
        
        /// <summary>
        /// Backing fields for the properties whose setters clamp, range-check or timestamp instead
        /// of storing the value as given.
        /// </summary>
        private int _runningTime;
        private int _currentTime;
        private int _warmupTime;
        private int _warmupTimeout;
        private int _coolDownTimeout;
        private int _coolDownTime;
        private bool _startRequested;

        private readonly BitFieldValidator validator;
        /// <summary>
        /// Emits a key only from SetValue after a write, so assigning a property directly never
        /// notifies subscribers.
        /// </summary>
        private readonly Subject<BitField> _whenBitFieldChanged = new Subject<BitField>();
        /// <summary>
        /// Filled once in the constructor with Dictionary.Add, so two properties tagged with the
        /// same BitField make construction throw.
        /// </summary>
        private readonly Dictionary<BitField, PropertyInfo> propertyMap = new Dictionary<BitField, PropertyInfo>();

        #region BitField Properties

        [BitFieldPropertyInfo(BitField.Kph)]
        public double Kph { get; set; }

        [BitFieldPropertyInfo(BitField.Grade)]
        public double Grade { get; set; }

        [BitFieldPropertyInfo(BitField.Resistance)]
        public double Resistance { get; set; }

        [BitFieldPropertyInfo(BitField.Watts)]
        public int Watts { get; set; }

        [BitFieldPropertyInfo(BitField.Gear)]
        public Gear Gear { get; set; }

        [BitFieldPropertyInfo(BitField.CurrentDistance)]
        public int CurrentDistance { get; set; }

        [BitFieldPropertyInfo(BitField.Rpm)]
        public int Rpm { get; set; }

        [BitFieldPropertyInfo(BitField.Distance)]
        public int Distance { get; set; }

        [BitFieldPropertyInfo(BitField.KeyObject)]
        public KeyObj KeyObject { get; set; }

        /// <summary>
        /// Starts explicitly at Unknown rather than at whatever value the enum's default is.
        /// </summary>
        [BitFieldPropertyInfo(BitField.FanState)]
        public FanState FanState { get; set; } = FanState.Unknown;

        [BitFieldPropertyInfo(BitField.Volume)]
        public int Volume { get; set; }

        [BitFieldPropertyInfo(BitField.Pulse)]
        public Pulse Pulse { get; set; }

        [BitFieldPropertyInfo(BitField.RunningTime)]
        public int RunningTime
        {
            get { return _runningTime; }
            // Unlike the other time properties, which clamp, this setter throws. Through SetValue
            // the exception surfaces after validation has passed, and nothing is emitted.
            set
            {
                if (value < 0 || value >= MaxRunningTimeValue)
                {
                    throw new ArgumentOutOfRangeException("value", value, "RunningTime not set.  Requested value: " + value + " was out of range");
                }

                _runningTime = value;
            }
        }

        [BitFieldPropertyInfo(BitField.WorkoutMode)]
        public ConsoleState WorkoutMode { get; set; }

        [BitFieldPropertyInfo(BitField.Calories)]
        public double Calories { get; set; }

        [BitFieldPropertyInfo(BitField.AudioSource)]
        public AudioSource AudioSource { get; set; }

        [BitFieldPropertyInfo(BitField.LapTime)]
        public int LapTime { get; set; }

        [BitFieldPropertyInfo(BitField.ActualKph)]
        public double ActualKph { get; set; }

        [BitFieldPropertyInfo(BitField.ActualIncline)]
        public double ActualIncline { get; set; }

        [BitFieldPropertyInfo(BitField.ActualResistance)]
        public double ActualResistance { get; set; }

        [BitFieldPropertyInfo(BitField.ActualDistance)]
        public int ActualDistance { get; set; }

        [BitFieldPropertyInfo(BitField.CurrentTime)]
        public int CurrentTime
        {
            get { return _currentTime; }
            // Negative values are stored as 0. Because SetValue compares the raw value, setting -5
            // while 0 is stored still counts as a change: it stores 0 and emits CurrentTime.
            set { _currentTime = Math.Max(0, value); }
        }

        [BitFieldPropertyInfo(BitField.PausedTime)]
        public int PausedTime { get; set; }

        [BitFieldPropertyInfo(BitField.CurrentCalories)]
        public double CurrentCalories { get; set; }

        [BitFieldPropertyInfo(BitField.GoalTime)]
        public int GoalTime { get; set; }

        [BitFieldPropertyInfo(BitField.IntervalKph)]
        public Interval IntervalKph { get; set; }

        [BitFieldPropertyInfo(BitField.Age)]
        public int Age { get; set; }

        [BitFieldPropertyInfo(BitField.Weight)]
        public double Weight { get; set; }

        [BitFieldPropertyInfo(BitField.MaxGrade)]
        public double MaxGrade { get; set; }

        [BitFieldPropertyInfo(BitField.MinGrade)]
        public double MinGrade { get; set; }

        [BitFieldPropertyInfo(BitField.TransMax)]
        public int TransMax { get; set; }

        [BitFieldPropertyInfo(BitField.MaxKph)]
        public double MaxKph { get; set; }

        [BitFieldPropertyInfo(BitField.MinKph)]
        public double MinKph { get; set; }

        [BitFieldPropertyInfo(BitField.IdleTimeout)]
        public int IdleTimeout { get; set; }

        [BitFieldPropertyInfo(BitField.PauseTimeout)]
        public int PauseTimeout { get; set; }

        [BitFieldPropertyInfo(BitField.SystemUnits)]
        public bool SystemUnits { get; set; }

        [BitFieldPropertyInfo(BitField.Gender)]
        public bool Gender { get; set; }

        [BitFieldPropertyInfo(BitField.FirstName)]
        public string FirstName { get; set; }

        [BitFieldPropertyInfo(BitField.LastName)]
        public string LastName { get; set; }

        [BitFieldPropertyInfo(BitField.UserName)]
        public string UserName { get; set; }

        [BitFieldPropertyInfo(BitField.Height)]
        public int Height { get; set; }

        [BitFieldPropertyInfo(BitField.MaxResistanceLevel)]
        public double MaxResistanceLevel { get; set; }

        [BitFieldPropertyInfo(BitField.MaxWeight)]
        public double MaxWeight { get; set; }

        [BitFieldPropertyInfo(BitField.WarmupDistance)]
        public int WarmupDistance { get; set; }

        [BitFieldPropertyInfo(BitField.WarmupTime)]
        public int WarmupTime
        {
            get { return _warmupTime; }
            // Clamps negatives to 0, the same way CurrentTime does.
            set { _warmupTime = Math.Max(0, value); }
        }

        [BitFieldPropertyInfo(BitField.WarmupTimeout)]
        public int WarmupTimeout { get { return _warmupTimeout; } set { _warmupTimeout = Math.Max(0, value); } }

        [BitFieldPropertyInfo(BitField.WarmupCalories)]
        public double WarmupCalories { get; set; }

        [BitFieldPropertyInfo(BitField.IntervalGrade)]
        public double IntervalGrade { get; set; }

        [BitFieldPropertyInfo(BitField.MaxPulse)]
        public int MaxPulse { get; set; }

        [BitFieldPropertyInfo(BitField.WtMaxKph)]
        public double WtMaxKph { get; set; }

        [BitFieldPropertyInfo(BitField.AverageGrade)]
        public double AverageGrade { get; set; }

        [BitFieldPropertyInfo(BitField.WtMaxGrade)]
        public double WtMaxGrade { get; set; }

        [BitFieldPropertyInfo(BitField.AverageWatts)]
        public int AverageWatts { get; set; }

        [BitFieldPropertyInfo(BitField.MaxWatts)]
        public int MaxWatts { get; set; }

        [BitFieldPropertyInfo(BitField.AverageRpm)]
        public int AverageRpm { get; set; }

        [BitFieldPropertyInfo(BitField.MaxRpm)]
        public int MaxRpm { get; set; }

        [BitFieldPropertyInfo(BitField.KphGoal)]
        public double KphGoal { get; set; }

        [BitFieldPropertyInfo(BitField.GradeGoal)]
        public double GradeGoal { get; set; }

        [BitFieldPropertyInfo(BitField.ResistanceGoal)]
        public double ResistanceGoal { get; set; }

        [BitFieldPropertyInfo(BitField.WattGoal)]
        public int WattGoal { get; set; }

        [BitFieldPropertyInfo(BitField.RpmGoal)]
        public int RpmGoal { get; set; }

        [BitFieldPropertyInfo(BitField.DistanceGoal)]
        public int DistanceGoal { get; set; }

        [BitFieldPropertyInfo(BitField.PulseGoal)]
        public int PulseGoal { get; set; }

        [BitFieldPropertyInfo(BitField.StartUpTime)]
        public int StartUpTime { get; set; }

        [BitFieldPropertyInfo(BitField.BeltTotalTime)]
        public int BeltTotalTime { get; set; }

        [BitFieldPropertyInfo(BitField.BeltTotalMeters)]
        public int BeltTotalMeters { get; set; }

        [BitFieldPropertyInfo(BitField.MotorTotalDistance)] 
        public int MotorTotalDistance { get; set; }

        [BitFieldPropertyInfo(BitField.TotalTime)]
        public int TotalTime { get; set; }

        [BitFieldPropertyInfo(BitField.CoolDownTimeout)]
        public int CoolDownTimeout { get { return _coolDownTimeout; } set { _coolDownTimeout = Math.Max(0, value); } }

        [BitFieldPropertyInfo(BitField.CoolDownTime)]
        public int CoolDownTime { get { return _coolDownTime; } set { _coolDownTime = Math.Max(0, value); } }

        [BitFieldPropertyInfo(BitField.CoolDownDistance)]
        public int CoolDownDistance { get; set; }

        [BitFieldPropertyInfo(BitField.CoolDownCalories)]
        public double CoolDownCalories { get; set; }

        [BitFieldPropertyInfo(BitField.VerticalMeterNet)]
        public double VerticalMeterNet { get; set; }

        [BitFieldPropertyInfo(BitField.VerticalMeterGain)]
        public double VerticalMeterGain { get; set; }

        [BitFieldPropertyInfo(BitField.Reps)]
        public int Reps { get; set; }

        [BitFieldPropertyInfo(BitField.LeftReps)]
        public int LeftReps { get; set; }

        [BitFieldPropertyInfo(BitField.RightReps)]
        public int RightReps { get; set; }

        [BitFieldPropertyInfo(BitField.RepLength)]
        public int RepLength { get; set; }

        [BitFieldPropertyInfo(BitField.RepLeftLength)]
        public int RepLeftLength { get; set; }

        [BitFieldPropertyInfo(BitField.RepRightLength)]
        public int RepRightLength { get; set; }

        [BitFieldPropertyInfo(BitField.BurnRate)]
        public double BurnRate { get; set; }

        [BitFieldPropertyInfo(BitField.AvgBurnRate)]
        public double AvgBurnRate { get; set; }

        [BitFieldPropertyInfo(BitField.MaxBurnRate)]
        public double MaxBurnRate { get; set; }

        [BitFieldPropertyInfo(BitField.IntervalRpm)]
        public Interval IntervalRpm { get; set; }

        [BitFieldPropertyInfo(BitField.IntervalResistance)]
        public Interval IntervalResistance { get; set; }

        [BitFieldPropertyInfo(BitField.GoalCalories)]
        public double GoalCalories { get; set; }

        /// <summary>
        /// SetValue sends this key to a validator branch that only accepts a boxed bool, and a null
        /// bool? boxes to null. So this property can be set back to null only by direct assignment.
        /// </summary>
        [BitFieldPropertyInfo(BitField.IdleModeLockout)]
        public bool? IdleModeLockout { get; set; }

        [BitFieldPropertyInfo(BitField.SleepTimerState)]
        public bool SleepTimerState { get; set; }

        /// <summary>
        /// These three properties have no BitFieldPropertyInfo, so they are outside propertyMap and
        /// can be changed only by direct assignment.
        /// </summary>
        public int ReportedCurrentTime { get; set; }

        public double ReportedCalories { get; set; }

        public DateTime StartRequestedAt { get; set; }

        [BitFieldPropertyInfo(BitField.StartRequested)]
        public bool StartRequested
        {
            get { return _startRequested; }
            set
            {
                // Every assignment restamps the time with local DateTime.Now, even when the value
                // is unchanged or false.
                StartRequestedAt = DateTime.Now;
                _startRequested = value;
            }
        }

        [BitFieldPropertyInfo(BitField.RequireStartRequested)]
        public bool? RequireStartRequested { get; set; }

        [BitFieldPropertyInfo(BitField.ActivationLock)]
        public ActivationLockState ActivationLock { get; set; } = ActivationLockState.Unknown;

        [BitFieldPropertyInfo(BitField.Strokes)]
        public int Strokes { get; set; }

        [BitFieldPropertyInfo(BitField.StrokesPerMin)]
        public int StrokesPerMin { get; set; }

        [BitFieldPropertyInfo(BitField.FiveHundredSplit)]
        public int FiveHundredSplit { get; set; }

        [BitFieldPropertyInfo(BitField.AvgFiveHundredSplit)]
        public int AvgFiveHundredSplit { get; set; }

        [BitFieldPropertyInfo(BitField.IsClubUnit)]
        public bool IsClubUnit { get; set; }

        [BitFieldPropertyInfo(BitField.IsReadyToDisconnect)]
        public bool IsReadyToDisconnect { get; set; }
        #endregion

        /// <summary>
        /// Observers receive only the key, and must read the new value from this object.
        /// </summary>
        public IObservable<BitField> WhenBitFieldChanged => _whenBitFieldChanged;

        public BitFieldValues(BitFieldValidator validator = null)
        {
            // DeclaredProperties covers only properties declared on the runtime type itself, so
            // inherited tagged properties would not be mapped.
            var properties = GetType().GetTypeInfo().DeclaredProperties
                .Where(x => x.GetCustomAttribute<BitFieldPropertyInfo>() != null);

            foreach (var prop in properties)
            {
                var info = prop.GetCustomAttribute<BitFieldPropertyInfo>();
                propertyMap.Add(info.BitField, prop);
            }

            // Without a validator argument a new one is created. The validator has no fields, so
            // instances can be shared.
            this.validator = validator ?? new BitFieldValidator();
        }

        /// <summary>
        /// Returns true when it wrote and emitted, and false when the value equals the stored one.
        /// Validation runs before the lookup, so an invalid value throws even for a key with no
        /// property. A valid key with no mapped property throws from the dictionary indexer.
        /// </summary>
        public bool SetValue(BitField bitField, object value)
        {
            validator.Validate(bitField, value);

            var prop = propertyMap[bitField];
            var cachedValue = prop.GetValue(this);
            // A null value skips the comparison, so null is always written and emitted, even over
            // null. For types such as Gear, Pulse or Interval, whether an equal-looking value is
            // skipped depends on their Equals.
            if (value != null && value.Equals(cachedValue))
            {
                return false;
            }

            prop.SetValue(this, value);
            // Emits only after the property is set, so a subscriber that reads the property sees
            // the new value.
            _whenBitFieldChanged.OnNext(bitField);
            return true;
        }

        public IBitFieldValues DeepClone()
        {
            // Builds the copy through the property setters: clamping is reapplied, RunningTime is
            // range-checked again, and no change is emitted. The copy has its own Subject, so the
            // original's subscribers are not attached, but it shares the validator. Any new
            // property must be added to this list, or clones will lose it.
            return new BitFieldValues(validator)
            {
                Kph = Kph,
                Grade = Grade,
                Resistance = Resistance,
                Gear = Gear,
                Watts = Watts,
                CurrentDistance = CurrentDistance,
                Rpm = Rpm,
                Distance = Distance,
                KeyObject = KeyObject, 
                FanState = FanState,
                Volume = Volume,
                Pulse = Pulse,
                RunningTime = RunningTime,
                WorkoutMode = WorkoutMode,
                Calories = Calories,
                AudioSource = AudioSource,
                LapTime = LapTime,
                ActualKph = ActualKph,
                ActualIncline = ActualIncline,
                ActualResistance = ActualResistance,
                ActualDistance = ActualDistance,
                CurrentTime = CurrentTime,
                PausedTime = PausedTime,
                ReportedCurrentTime = ReportedCurrentTime,

                CurrentCalories = CurrentCalories,
                ReportedCalories = ReportedCalories,
                GoalTime = GoalTime,
                IntervalKph = IntervalKph,
                Age = Age,
                Weight = Weight,
                MaxGrade = MaxGrade,
                MinGrade = MinGrade,
                TransMax = TransMax,
                MaxKph = MaxKph,
                MinKph = MinKph,
                IdleTimeout = IdleTimeout,
                PauseTimeout = PauseTimeout,
                SystemUnits = SystemUnits,
                Gender = Gender,
                FirstName = FirstName,
                LastName = LastName,
                UserName = UserName,
                Height = Height,
                MaxResistanceLevel = MaxResistanceLevel,
                MaxWeight = MaxWeight,
                WarmupDistance = WarmupDistance,
                WarmupTime = WarmupTime,
                WarmupTimeout = WarmupTimeout,
                WarmupCalories = WarmupCalories,
                IntervalGrade = IntervalGrade,
                MaxPulse = MaxPulse,
                WtMaxKph = WtMaxKph,
                AverageGrade = AverageGrade,
                WtMaxGrade = WtMaxGrade,
                AverageWatts = AverageWatts,
                MaxWatts = MaxWatts,
                AverageRpm = AverageRpm,
                MaxRpm = MaxRpm,
                KphGoal = KphGoal,
                GradeGoal = GradeGoal,
                ResistanceGoal = ResistanceGoal,
                WattGoal = WattGoal,
                RpmGoal = RpmGoal,
                DistanceGoal = DistanceGoal,
                PulseGoal = PulseGoal,
                StartUpTime = StartUpTime,
                BeltTotalTime = BeltTotalTime,
                BeltTotalMeters = BeltTotalMeters,
                MotorTotalDistance = MotorTotalDistance,
                TotalTime = TotalTime,
                CoolDownTimeout = CoolDownTimeout,
                CoolDownTime = CoolDownTime,
                CoolDownDistance = CoolDownDistance,
                CoolDownCalories = CoolDownCalories,
                VerticalMeterNet = VerticalMeterNet,
                VerticalMeterGain = VerticalMeterGain,
                Reps = Reps,
                LeftReps = LeftReps,
                RightReps = RightReps,
                RepLength = RepLength,
                RepLeftLength = RepLeftLength,
                RepRightLength = RepRightLength,
                BurnRate = BurnRate,
                AvgBurnRate = AvgBurnRate,
                MaxBurnRate = MaxBurnRate,
                IntervalRpm = IntervalRpm,
                IntervalResistance = IntervalResistance,
                GoalCalories = GoalCalories,
                IdleModeLockout = IdleModeLockout,
                StartRequested = StartRequested,
                StartRequestedAt = StartRequestedAt,
                RequireStartRequested = RequireStartRequested,
                Strokes = Strokes,
                StrokesPerMin = StrokesPerMin,
                FiveHundredSplit = FiveHundredSplit,
                AvgFiveHundredSplit = AvgFiveHundredSplit,
                SleepTimerState = SleepTimerState,
                ActivationLock = ActivationLock,
                IsClubUnit = IsClubUnit,
                IsReadyToDisconnect = IsReadyToDisconnect,
            };
        }

        /// <summary>
        /// The untyped interface method forwards to the typed DeepClone.
        /// </summary>
        object IDeepCloneable.DeepClone() => DeepClone();
    }

    /// <summary>
    /// Read from BitField enum members by GetConverter and IsReadOnly.
    /// </summary>
    public class BitFieldInfo : Attribute
    {
        public string ConverterName { get; set; }
        public IBitFieldConverter Converter { get; }
        public bool ReadOnly { get; set; }

        /// <summary>
        /// The converter is looked up when the attribute is instantiated by reflection. A failed
        /// lookup for an unknown name therefore surfaces at the first GetAttribute call, not at
        /// compile time.
        /// </summary>
        public BitFieldInfo(string converterName, bool readOnly=false)
        {
            ConverterName = converterName;
            // Converter has no setter, so changing ConverterName later does not change which
            // converter is returned.
            Converter = ConverterMap.Map[converterName];
            ReadOnly = readOnly;
        }
    }

    /// <summary>
    /// Links a BitFieldValues property to its BitField key. The constructor's reflection pass reads
    /// this to build propertyMap.
    /// </summary>
    public class BitFieldPropertyInfo : Attribute
    {
        public BitField BitField { get; set; }

        public BitFieldPropertyInfo(BitField bitField)
        {
            BitField = bitField;
        }
    }

    public static class BitFieldExtentions
    {
        /// <summary>
        /// Returns the converter resolved when the enum member's BitFieldInfo was built.
        /// </summary>
        public static IBitFieldConverter GetConverter(this BitField item)
        {
            var attr = item.GetAttribute<BitFieldInfo>();
            return attr.Converter;
        }

        /// <summary>
        /// Read-only status also comes only from the enum member's BitFieldInfo.
        /// </summary>
        public static bool IsReadOnly(this BitField item)
        {
            var attr = item.GetAttribute<BitFieldInfo>();
            return attr.ReadOnly;
        }
    }

    public sealed class BitFieldArgumentOutOfRangeException : ArgumentOutOfRangeException
    {
        /// <summary>
        /// ParamName is the key name. For example, Volume set to 150 gives the message Volume:
        /// "150" (System.Int32) out of range 0-100. A null value prints an empty type.
        /// </summary>
        public BitFieldArgumentOutOfRangeException(BitField bitfield, object value, object min, object max) 
            : base(bitfield.ToString(), $"{bitfield}: \"{value}\" ({value?.GetType()}) out of range {min}-{max}")
        {
        }
    }

    /// <summary>
    /// Checks only the keys listed in the switch. Any other key passes unchecked.
    /// </summary>
    public sealed class BitFieldValidator
    {
        /// <summary>
        /// Never returns false: it either returns true or throws.
        /// </summary>
        public bool Validate(BitField bitField, object value)
        {
            switch (bitField)
            {
                // Bounds are inclusive, and the boxed value must be exactly a double. A boxed int
                // 5 fails the type test and throws, even though it is in range.
                case BitField.Kph:
                    CheckValueBounds<double, double>(bitField, value, 0.0d, 26.0d, IsWithinRange);
                    break;
                case BitField.Grade:
                    CheckValueBounds<double, double>(bitField, value, -20.0d, 40.0d, IsWithinRange);
                    break;
                case BitField.Resistance:
                    CheckValueBounds<double, double>(bitField, value, 0.0d, 26.0d, IsWithinRange);
                    break;
                // Gear and Pulse are checked by a member value, CurrentGear or UserPulse, against
                // double bounds. The value must be of the exact type.
                case BitField.Gear:
                    CheckValueBounds<Gear, double>(bitField, value, 1.0d, 26.0d, IsWithinRange);
                    break;
                case BitField.Pulse:
                    CheckValueBounds<Pulse, double>(bitField, value, 0.0d, 255.0d, IsWithinRange);
                    break;
                // Accepts any value from the first to the last entry that Enum.GetValues returns
                // for ConsoleState.
                case BitField.WorkoutMode:
                    CheckValueBounds<ConsoleState, ConsoleState>(bitField, value, BitFieldValidationDefaults.MinState,
                        BitFieldValidationDefaults.MaxState, isInRange: IsWithinRange);
                    break;
                case BitField.ActivationLock:
                    // The value is cast before CheckValueBounds runs. A value that cannot be
                    // unboxed as ActivationLockState fails at this cast, not with
                    // BitFieldArgumentOutOfRangeException.
                    CheckValueBounds<ActivationLockState, ActivationLockState>(bitField, (ActivationLockState)value,
                            BitFieldValidationDefaults.MinActivationLockState,
                            BitFieldValidationDefaults.MaxActivationLockState, isInRange: IsWithinRange);
                    break;
                case BitField.IdleModeLockout:
                case BitField.SleepTimerState:
                case BitField.RequireStartRequested:
                    // These three keys need a boxed bool, and both values pass.
                    CheckValueBounds(bitField, value);
                    break;
                case BitField.Volume:
                    // The value must be a boxed int from 0 through 100 inclusive.
                    CheckValueBounds<int, int>(bitField, value, 0, 100, isInRange: IsWithinRange);
                    break;
            }
            return true;
        }

        /// <summary>
        /// TConverted is the type the raw value must have, and T is the type of the bounds. A wrong
        /// type and an out-of-range value raise the same exception.
        /// </summary>
        private void CheckValueBounds<TConverted, T>(BitField bitField, object rawValue, T min, T max, Func<TConverted, T, T, bool> isInRange)
        {
            if (!(rawValue is TConverted actualValue) || !isInRange(actualValue, min, max))
            {
                throw new BitFieldArgumentOutOfRangeException(bitField, rawValue, min, max);
            }
        }

        private void CheckValueBounds(BitField bitField, object rawValue)
        {
            // A null value fails this test and throws.
            if (!(rawValue is bool))
            {
                throw new BitFieldArgumentOutOfRangeException(bitField, rawValue, min: false, max: true);
            }
        }

        /// <summary>
        /// At each call the compiler picks the overload that matches the delegate type named by the
        /// generic arguments. A new TConverted/T pairing needs its own overload here.
        /// </summary>
        private bool IsWithinRange(int value, int min, int max) => value >= min && value <= max;
        private bool IsWithinRange(double value, double min, double max) => value >= min && value <= max;
        private bool IsWithinRange(Gear value, double min, double max) => value.CurrentGear >= min && value.CurrentGear <= max;
        private bool IsWithinRange(Pulse value, double min, double max) => value.UserPulse >= min && value.UserPulse <= max;
        private bool IsWithinRange(ConsoleState value, ConsoleState min, ConsoleState max) => value >= min && value <= max;
        private bool IsWithinRange(ActivationLockState value, ActivationLockState min, ActivationLockState max) => value >= min && value <= max;
    }

    /// <summary>
    /// Validate writes its numeric limits as literals. It reads only the enum bounds from this
    /// class.
    /// </summary>
    public static class BitFieldValidationDefaults
    {
        public const int Zero = 0;
        public const double MaxKph = 26;
        public const double MinIncline = -20;
        public const double MaxIncline = 40;
        public const double MaxResistance = 26;
        public const int MinGear = 1;
        public const int MaxGear = 26;
        public const int MaxPulse = 255;
        public const int MaxVolume = 100;
        public static readonly ConsoleState MinState;
        public static readonly ConsoleState MaxState;

        public static readonly ActivationLockState MinActivationLockState;
        public static readonly ActivationLockState MaxActivationLockState;
        static BitFieldValidationDefaults()
        {
            // Enum.GetValues returns members in ascending order of value, so these are the lowest
            // and highest declared states. An empty enum would make First throw during type
            // initialization.
            var stateValues = ((ConsoleState[])Enum.GetValues(typeof(ConsoleState))).Cast<ConsoleState>();
            MinState = stateValues.First();
            MaxState = stateValues.Last();

            // The activation lock bounds are derived the same way.
            var activationLockValues = ((ActivationLockState[])Enum.GetValues(typeof(ActivationLockState))).Cast<ActivationLockState>();
            MinActivationLockState = activationLockValues.First();
            MaxActivationLockState = activationLockValues.Last();
        }
    }
}
