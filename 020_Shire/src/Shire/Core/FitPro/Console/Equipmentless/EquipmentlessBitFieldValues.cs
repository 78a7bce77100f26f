/*
 * Holds the workout values of a console that has no machine attached. A small set of settable
 * properties carries workout timing, calories, burn rates, reps, pulse and user details. Every
 * equipment reading is fixed at zero, null, false or a set enum value, so none can change. Change
 * notices come from an injected observable of field lists, which is also exposed flattened into
 * single fields. DeepClone copies the settable state into a new instance that shares that
 * observable, and Dispose drops the reference to it.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using fenreVio.Extensions;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;
using Shire.Core.FitPro.DataObjects;

namespace Shire.Core.FitPro.Console.Equipmentless
{
	public class EquipmentlessBitFieldValues : IBitFieldValues
	{
		#region -- Constants --
		private const ConsoleState DefaultWorkoutMode = ConsoleState.Unknown;

		#endregion
		#region -- Properties --
		/// <summary>
		/// Gets or sets the event observable that fires when bit fields have changed.
		/// </summary>
		/// <value>The when bit fields changed.</value>
		public IObservable<IList<BitField>> WhenBitFieldsChanged { get; set; }

		/// <summary>
		/// Flattens each published list into its fields in order, so a list of three fields yields
		/// three separate notifications. This is null while WhenBitFieldsChanged is null, and each
		/// read builds a new SelectMany pipeline over whatever observable is set at that moment.
		/// </summary>
		public IObservable<BitField> WhenBitFieldChanged => WhenBitFieldsChanged?.SelectMany(fields => fields);

		/// <summary>
		/// Gets or sets the current workout mode.
		/// </summary>
		/// <value>The console state.</value>
		public ConsoleState WorkoutMode { get; set; }

		/// <summary>
		/// Pulse is a settable reference, so DeepClone gives the copy the same Pulse object rather
		/// than a new one.
		/// </summary>
		public Pulse Pulse { get; set; }

		public int GoalTime { get; set; }

		public int CurrentTime { get; set; }

		public int PausedTime { get; set; }

		public double Calories { get; set; }

		public int RunningTime { get; set; }

		public double CurrentCalories { get; set; }

		public int WarmupTime { get; set; }

		public int WarmupTimeout { get; set; }

		public double WarmupCalories { get; set; }

		public int ReportedCurrentTime { get; set; }

		public double BurnRate { get; set; }

		public double AvgBurnRate { get; set; }

		public double MaxBurnRate { get; set; }

		public int CoolDownTimeout { get; set; }

		public double CoolDownCalories { get; set; }

		public int TotalTime { get; set; }

		public int Age { get; set; }

		public double Weight { get; set; }

		public bool Gender { get; set; }

		public bool SystemUnits { get; set; }

		public int Height { get; set; }

		public int Reps { get; set; }

		public int LeftReps { get; set; }

		public int RightReps { get; set; }

		public int RepLength { get; set; }

		public int RepLeftLength { get; set; }

		public int RepRightLength { get; set; }

		public int PauseOverrideTime { get; set; }

		/// <summary>
		/// From here to the end of the properties, each value is computed with no backing state, so
		/// setting workout data never changes what these report.
		/// </summary>
		public double Kph => 0d;

		public double Grade => 0d;

		public double Resistance => 0d;

		public Gear Gear => null;

		public int Watts => 0;

		public int CurrentDistance => 0;

		public int Rpm => 0;

		public int Distance => 0;

		public KeyObj KeyObject => null;

		public FanState FanState => FanState.Unknown;

		/// <summary>
		/// The lock is always reported as unlocked, so callers checking it never see a locked state
		/// from this class.
		/// </summary>
		public ActivationLockState ActivationLock => ActivationLockState.Unlocked;

		public int Volume => 0;

		public AudioSource AudioSource => null;

		public int LapTime => 0;

		public double ActualKph => 0d;

		public double ActualIncline => 0d;

		public double ActualResistance => 0d;

		public int ActualDistance => 0;

		public Interval IntervalKph => null;

		public double MaxGrade => 0d;

		public double MinGrade => 0d;

		public int TransMax => 0;

		public double MaxKph => 0;

		public double MinKph => 0;

		public int IdleTimeout => 0;

		/// <summary>
		/// This is the only nonzero fixed timeout here; it is constant, so DeepClone needs no copy
		/// of it and no setter can change it.
		/// </summary>
		public int PauseTimeout => 600;

		public string FirstName => null;

		public string LastName => null;

		public string UserName => null;

		public double MaxResistanceLevel => 0;

		public double MaxWeight => 0;

		public int WarmupDistance => 0;

		public double IntervalGrade => 0;

		public int MaxPulse => 0;

		public double WtMaxKph => 0;

		public double AverageGrade => 0;

		public double WtMaxGrade => 0;

		public int AverageWatts => 0;

		public int MaxWatts => 0;

		public int AverageRpm => 0;

		public int MaxRpm => 0;

		public double KphGoal => 0;

		public double GradeGoal => 0;

		public double ResistanceGoal => 0;

		public int WattGoal => 0;

		public int CoolDownDistance => 0;

		public int RpmGoal => 0;

		public int DistanceGoal => 0;

		public int PulseGoal => 0;

		public int StartUpTime => 0;

		public int BeltTotalTime => 0;

		public int BeltTotalMeters => 0;

		public int MotorTotalDistance => 0;

		public double VerticalMeterNet => 0;

		public double VerticalMeterGain => 0;

		public Interval IntervalRpm => null;

		public Interval IntervalResistance => null;

		public double GoalCalories => 0;

		public bool? IdleModeLockout => null;

		/// <summary>
		/// DateTime.MinValue goes with StartRequested being false: no start request is ever
		/// recorded.
		/// </summary>
		public DateTime StartRequestedAt => DateTime.MinValue;

		public bool StartRequested => false;

		public bool? RequireStartRequested => null;

		public int Strokes => 0;

		public int StrokesPerMin => 0;

		public int FiveHundredSplit => 0;

		public int AvgFiveHundredSplit => 0;

		public bool IsClubUnit => false;

		public bool IsReadyToDisconnect => false;

		public bool IsConstantWattsMode => false;

		#endregion
		#region -- Methods --
		/// <summary>
		/// Copies only the settable properties; fixed values need no copying. Pulse and
		/// WhenBitFieldsChanged are reference copies shared with the source.
		/// </summary>
		public IBitFieldValues DeepClone()
		{
			// The object initializer copies field by field, so any settable property added later
			// must also be added here or the clone will hold its default.
			return new EquipmentlessBitFieldValues
			{
				WhenBitFieldsChanged = this.WhenBitFieldsChanged,
				WorkoutMode = this.WorkoutMode,
				Pulse = this.Pulse,
				GoalTime = this.GoalTime,
				CurrentTime = this.CurrentTime,
				PausedTime = this.PausedTime,
				Calories = this.Calories,
				RunningTime = this.RunningTime,
				CurrentCalories = this.CurrentCalories,
				WarmupTime = this.WarmupTime,
				WarmupTimeout = this.WarmupTimeout,
				WarmupCalories = this.WarmupCalories,
				ReportedCurrentTime = this.ReportedCurrentTime,
				BurnRate = this.BurnRate,
				AvgBurnRate = this.AvgBurnRate,
				MaxBurnRate = this.MaxBurnRate,
				CoolDownTimeout = this.CoolDownTimeout,
				CoolDownCalories = this.CoolDownCalories,
				TotalTime = this.TotalTime,
				Age = this.Age,
				Weight = this.Weight,
				Gender = this.Gender,
				SystemUnits = this.SystemUnits,
				Height = this.Height,
				Reps = this.Reps,
				LeftReps = this.LeftReps,
				RightReps = this.RightReps,
				RepLength = this.RepLength,
				RepLeftLength = this.RepLeftLength,
				RepRightLength = this.RepRightLength,
				PauseOverrideTime = this.PauseOverrideTime,
			};
		}

		/// <summary>
		/// Only the observable is set; every other settable property keeps its type default. For
		/// example, numbers are zero and Pulse is null.
		/// </summary>
		public static EquipmentlessBitFieldValues CreateDefaultsWithFieldChangedObservable(IObservable<IList<BitField>> whenBitFieldChanged)
		{
			return new EquipmentlessBitFieldValues
			{
				WhenBitFieldsChanged = whenBitFieldChanged,
			};
		}
		#endregion
		#region -- Interface Implementations --
		#region -- IDeepCloneable --
		/// <summary>
		/// The untyped IDeepCloneable call forwards to the typed DeepClone, so both routes return
		/// the same kind of copy.
		/// </summary>
		object IDeepCloneable.DeepClone() => DeepClone();
		#endregion
		#region -- IDisposable --
		/// <summary>
		/// Disposing only clears the observable reference; it does not end the source sequence or
		/// affect clones that share it. After this, WhenBitFieldChanged returns null.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.WhenBitFieldsChanged = null;
			}
		}

		/// <summary>
		/// The public Dispose always passes true, so the reference is cleared on every call;
		/// repeated calls are harmless because they only set null again.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
		}
		#endregion
		#endregion
	}
}
