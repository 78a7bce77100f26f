/*
 * Acts as a console with no hardware behind it. Workout commands go to an
 * IEquipmentlessBitFieldValueManager built in the constructor from the calorie estimator: warm-up
 * starts it, workout skips the warm-up, cool-down skips to cool-down, and pause, resume and stop
 * map directly. Equipment commands such as speed, incline, gear and volume do nothing. Init must
 * run to point ChangeManager.Bits at the manager's current values. CleanUpWorkout, Shutdown and
 * Dispose drop the manager, and after that every manager-backed call quietly does nothing and
 * BitFieldValues reads null.
 */
using System;
using System.Threading.Tasks;
using System.Reactive.Subjects;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Communication;
using Shire.Core.FitPro.Equipment.DataObjects;
using fenreVio.Analytics;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Console.Equipmentless
{
	public abstract class EquipmentlessConsoleBase : ConsoleBase, IEquipmentlessConsole
	{
		#region -- Constants --
		private const string DefaultBrainboardSerialNumber = "Equipmentless";

		#endregion
		#region -- Fields --

		/// <summary>
		/// Lets Dispose run its teardown once; a second call returns straight away.
		/// </summary>
		private bool isDisposed = false;

		/// <summary>
		/// Set only in the constructor and cleared by CleanUpWorkout and Dispose. Every use goes
		/// through ?., so calls made after it is cleared do nothing instead of throwing.
		/// </summary>
		private IEquipmentlessBitFieldValueManager bitFieldValueManager;

		#endregion
		#region -- Properties --
		/// <summary>
		/// Passes through to the manager. Once the manager is gone, reads return null and writes
		/// are dropped.
		/// </summary>
		public Shire.Core.Ble.HeartRate.IHeartRateHelper HeartRateHelper
		{
			get => this.bitFieldValueManager?.HeartRateHelper;
			set
			{
				if (this.bitFieldValueManager != null) this.bitFieldValueManager.HeartRateHelper = value;
			}
		}

		public virtual SystemDeviceInfo SystemDeviceInfo { get; private set; }
		public virtual DeviceInfo PrimaryDevice { get; private set; }
		public virtual VersionInfo VersionInfo { get; private set; }

		public virtual string BrainboardSerialNumber => DefaultBrainboardSerialNumber;

		/// <summary>
		/// Reflects the manager's live values, not a copy; it is null after cleanup.
		/// </summary>
		public virtual IBitFieldValues BitFieldValues => this.bitFieldValueManager?.CurrentValues;

		public virtual bool Initialized { get; protected set; }

		public virtual DateTime LastHeartBeat { get; protected set; } = DateTime.MinValue;

		/// <summary>
		/// The default queue throws away everything it is given, so no comm item is ever sent
		/// anywhere.
		/// </summary>
		public virtual IQueueManager QueueManager { get; protected set; } = new EquipmentlessConsoleQueueManager();

		/// <summary>
		/// This class pushes nothing into these subjects, so subscribers get no items unless a
		/// subclass feeds them.
		/// </summary>
		public virtual IObservable<CommandCommItemResult> WhenCommItemFinishes { get; protected set; } = new Subject<CommandCommItemResult>();

		public virtual IObservable<BitField> WhenControlValueChangedOnConsole { get; protected set; } = new Subject<BitField>();

		public virtual IObservable<bool> WhenStartPeriodicDataTimerChanged { get; } = new Subject<bool>();

		#endregion
		#region -- Lifecycle Methods --
		/// <summary>
		/// EquipmentConsole is set to this before LatestBasicInfo is built, because
		/// ConsoleBasicInfo receives EquipmentConsole. ConsoleName uses the runtime type, so a
		/// StrengthWorkoutEquipmentlessConsole reports "StrengthWorkoutEquipmentlessConsole".
		/// </summary>
		protected EquipmentlessConsoleBase(IEquipmentlessWorkoutCalorieBurnEstimator calorieBurnEstimator)
		{
			this.bitFieldValueManager = new EquipmentlessBitFieldValueManager(calorieBurnEstimator);
			this.SystemDeviceInfo = new Pelrenia.FitPro1.DataObjects.SystemDeviceInfo
			{
				Configuration = Pelrenia.FitPro1.DataObjects.SystemDeviceInfo.SystemConfiguration.Master,
				DefaultLanguage = Pelrenia.FitPro1.DataObjects.SystemDeviceInfo.SystemLanguage.None,
				ConsoleName = this.GetType().Name,
			};
			this.PrimaryDevice = new Pelrenia.FitPro1.DataObjects.DeviceInfo();
			this.VersionInfo = new Pelrenia.FitPro1.DataObjects.VersionInfo();
			this.ConsoleInfo = new EquipmentlessConsoleInfo();
			this.EquipmentConsole = this;
			this.LatestBasicInfo = new ConsoleBasicInfo(this.EquipmentConsole, false);
		}

		#endregion
		#region -- Network Commands --
		/// <summary>
		/// Publishes the manager's values to ChangeManager. If it runs after CleanUpWorkout, Bits
		/// is set to null because BitFieldValues is then null.
		/// </summary>
		public async Task Init()
		{
			ChangeManager.Bits = this.BitFieldValues;
			Initialized = true;
		}

		/// <summary>
		/// There is no incline to calibrate, so this reports Done at once.
		/// </summary>
		public async Task<CmdStatus> CalibrateIncline()
		{
			return await Task.FromResult(CmdStatus.Done).ConfigureAwait(false);
		}

		public void ChangeActivationLock(ActivationLockState lockState)
		{
		}

		public void OnDisconnect()
		{
		}

		public void OnReconnect()
		{
		}

		/// <summary>
		/// Ends the workout before disposing the manager. Nothing in this class creates a new
		/// manager afterwards, so every later workout command on this instance does nothing.
		/// </summary>
		public void CleanUpWorkout()
		{
			this.bitFieldValueManager?.ForceEndWorkout();
			this.bitFieldValueManager?.Dispose();
			this.bitFieldValueManager = null;
		}

		public void ReadBasicValues(params BitField[] fields)
		{
			// no-op
		}

		public void SetBasicValues(BasicEquipmentValues equipmentValues)
		{
			this.bitFieldValueManager?.UpdateBasicEquipmentValues(equipmentValues);
		}

		/// <summary>
		/// Returns true even when no manager exists and the values went nowhere.
		/// </summary>
		public async Task<bool> SetBasicValuesAsync(BasicEquipmentValues equipmentValues)
		{
			this.SetBasicValues(equipmentValues);
			return await Task.FromResult(true).ConfigureAwait(false);
		}

		/// <summary>
		/// Only time goals are accepted, and targetValue is passed on as the workout length.
		/// isMetric, weightKgs and the pause timeout are not used.
		/// </summary>
		public void SetPreWorkoutInfo(
			bool isMetric,
			double weightKgs,
			int targetValue,
			WorkoutGoal targetType,
			int? warmUpTimeoutSeconds,
			int? coolDownTimeoutSeconds,
			int? pauseTimeoutSecondsIgnored)
		{
			if (targetType != WorkoutGoal.Seconds)
			{
				throw new ArgumentException($"Target type must be {WorkoutGoal.Seconds} to use equipmentless console.", nameof(targetType));
			}

			// Because of ?., the arguments are only evaluated when the manager exists; then both
			// timeouts need values, or .Value throws InvalidOperationException. Example: warm-up
			// 300, target 1800 and cool-down 120 become SetWorkoutTimes(300, 1800, 120).
			this.bitFieldValueManager?.SetWorkoutTimes(warmUpTimeoutSeconds.Value, targetValue, coolDownTimeoutSeconds.Value);
		}

		public void SetVolume(int volumePercentage)
		{
		}

		/// <summary>
		/// Shutdown does the same thing as CleanUpWorkout, so the console cannot run another
		/// workout afterwards.
		/// </summary>
		public async Task Shutdown()
		{
			this.CleanUpWorkout();
		}

		/// <summary>
		/// The start values are ignored; cool-down here only moves the manager's timeline.
		/// </summary>
		public void StartCoolDown(double? startKph, double? startIncline, double? startResistance, int? startGear)
		{
			this.bitFieldValueManager?.SkipToCooldown();
		}

		/// <summary>
		/// Starting the warm-up is what starts the manager's clock; StartWorkout then skips
		/// whatever warm-up remains.
		/// </summary>
		public void StartWarmUp(double? startKph, double? startIncline, double? startResistance, int? startGear)
		{
			this.bitFieldValueManager?.Start();
		}

		public void StartWorkout(double? startKph, double? startIncline, double? startResistance, int? startGear)
		{
			this.bitFieldValueManager?.SkipWarmup();
		}

		public async Task Unlock()
		{
		}
		#endregion
		#region -- App Commands --
		public override void SetPreWorkoutInfo(
			bool isMetric,
			double weightKgs,
			int targetValue,
			WorkoutGoal targetType,
			int warmUpTimeoutSeconds,
			int coolDownTimeoutSeconds,
			int pauseTimeoutSeconds)
		{
			// The casts to int? make this call bind to the nullable overload rather than to this
			// override; without them it would call itself forever.
			this.SetPreWorkoutInfo(
				isMetric,
				weightKgs,
				targetValue,
				targetType,
				(int?)warmUpTimeoutSeconds,
				(int?)coolDownTimeoutSeconds,
				(int?)pauseTimeoutSeconds);
		}

		public override void StartWarmUp(double startKph, double startIncline, double startResistance, int startGear)
		{
			// Casting the gear to int? selects the nullable overload, because the doubles convert
			// to double? implicitly; an uncast call would bind back to this override.
			this.StartWarmUp(startKph, startIncline, startResistance, (int?)startGear);
		}

		public override void StartWorkout(double startKph, double startIncline, double startResistance, int startGear)
		{
			this.StartWorkout(startKph, startIncline, (double?)startResistance, (int?)startGear);
		}

		public override void StartCoolDown(double startKph, double startIncline, double startResistance, int startGear)
		{
			this.StartCoolDown(startKph, startIncline, (double?)startResistance, (int?)startGear);
		}

		public void SetCoolDownTimeout(int coolDownTimeoutSeconds)
		{
			this.bitFieldValueManager?.SetCooldownTimeout(coolDownTimeoutSeconds);
		}

		public override void PauseWorkout()
		{
			this.bitFieldValueManager?.Pause();
		}

		public override void ResumeWorkout()
		{
			this.bitFieldValueManager?.Resume();
		}

		/// <summary>
		/// Ends the workout but keeps the manager, unlike CleanUpWorkout, so BitFieldValues stays
		/// readable.
		/// </summary>
		public override void StopWorkout()
		{
			this.bitFieldValueManager?.ForceEndWorkout();
		}

		/// <summary>
		/// There is no hardware, so this and the other equipment controls below do nothing.
		/// </summary>
		public override void SetKph(double kph, bool userInitiated)
		{
		}

		public override void SetIncline(double incline, bool userInitiated)
		{
		}

		public override void SetResistance(double resistance, bool userInitiated)
		{
		}

		public override void SetGear(int gear, bool userInitiated)
		{
		}

		public override void SetStrapPulse(int bpm)
		{
		}

		public override void SetIdleModeLockout(bool locked)
		{
		}

		public override void SetSleepTimerState(bool active)
		{
		}

		/// <summary>
		/// Uses the same path as SetBasicValues, so both app and network callers update the manager
		/// alike.
		/// </summary>
		public override void SetValues(BasicEquipmentValues equipmentValues)
		{
			this.SetBasicValues(equipmentValues);
		}

		public override void ReadValues(params BitField[] fields)
		{
		}

		public override void ChangeActivationLockState(ActivationLockState lockState)
		{
		}

		public override async Task ResetBrainboard()
		{
		}

		public override void StartCalibrateIncline()
		{
		}

		public override void SetRequireStartRequested(bool required)
		{
		}

		public override void SetTachOverrideMode(bool overrideTach, int rpms, int kph, int timeBetweenTachs)
		{
		}

		public override void SetStrokesOverrideMode(int strokesPerMinute)
		{
		}

		public async Task SetVolumeAsync(int volumePercentage)
		{
		}

		public void SetTargetWatts(int target)
		{
		}

		public void ToggleConstantWattsMode(bool enabled)
		{
		}

		/// <summary>
		/// Reports success without storing the weight anywhere.
		/// </summary>
		public Task<bool> SetWeight(double weightKgs)
		{
			return Task.FromResult(true);
		}

		#endregion
		#region -- IDisposable --
		/// <summary>
		/// Each owned object is disposed and then set to null before base.Dispose runs.
		/// LatestBasicInfo is disposed only if it implements IDisposable. The flag is set last,
		/// once the teardown has finished.
		/// </summary>
		public override void Dispose()
		{
			if (this.isDisposed) return;

			this.bitFieldValueManager?.Dispose();
			this.bitFieldValueManager = null;
			this.QueueManager?.Dispose();
			this.QueueManager = null;
			this.PrimaryDevice?.Dispose();
			this.PrimaryDevice = null;
			(this.LatestBasicInfo as IDisposable)?.Dispose();
			this.LatestBasicInfo = null;
			this.ConsoleInfo = null;
			this.VersionInfo = null;
			this.SystemDeviceInfo = null;
			base.Dispose();
			
			this.isDisposed = true;
		}

		#endregion
		#region -- Sub Classes --
		/// <summary>
		/// Accepts and discards every comm item; the only thing it owns is a device info, which it
		/// disposes.
		/// </summary>
		public class EquipmentlessConsoleQueueManager : IQueueManager
		{
			#region -- Properties --
			public DeviceInfo PrimaryDevice { get; set; } = new EquipmentlessDeviceInfo();
			#endregion
			#region -- Methods --
			public void Dispose()
			{
				this.PrimaryDevice?.Dispose();
				this.PrimaryDevice = null;
			}
			#endregion
			#region -- Membership Management Methods --
			public void Enqueue(params ICommItem[] items)
			{
				// no-op
			}

			public void Enqueue(System.Collections.Generic.IEnumerable<ICommItem> items)
			{
				// no-op
			}
			#endregion
			#region -- Queue Management Methods --
			public void ClearQueue()
			{
				// no-op
			}
			#endregion
			#region -- Console Management Methods --
			public async Task Shutdown()
			{
				// no-op
			}
			#endregion
		}
		#endregion
	}
}
