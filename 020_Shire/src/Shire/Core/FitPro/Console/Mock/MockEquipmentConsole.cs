using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Communication;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Console.Mock
{
	/// <summary>
	/// Nothing here is held between calls except the assignable properties and the two subjects.
	/// </summary>
	public class MockEquipmentConsole : IEquipmentConsole
	{
		/// <summary>
		/// Exposed below only as IObservable. Nothing in this class calls OnNext or OnCompleted on
		/// either subject, so subscribers get no items and no completion. Dispose does not end them
		/// either.
		/// </summary>
		private readonly Subject<CommandCommItemResult> _whenCommItemFinishes = new Subject<CommandCommItemResult>();
		private readonly Subject<BitField> _whenControlValueChangedOnConsole = new Subject<BitField>();

		/// <summary>
		/// With no initializer or constructor, AdditionalPeriodicBitFields and QueueManager stay
		/// null, Initialized stays false, and LastHeartBeat stays DateTime.MinValue.
		/// </summary>
		public List<BitField> AdditionalPeriodicBitFields { get; }
		public IBitFieldValues BitFieldValues { get; set; }
		public bool Initialized { get; }
		public DateTime LastHeartBeat { get; }
		public DeviceInfo PrimaryDevice { get; set; }
		public IQueueManager QueueManager { get; }
		public SystemDeviceInfo SystemDeviceInfo { get; set; }
		public VersionInfo VersionInfo { get; set; }
		public string BrainboardSerialNumber { get; set; }

		/// <summary>
		/// Reports success with no calibration taking place.
		/// </summary>
		public Task<CmdStatus> CalibrateIncline()
		{
			return Task.FromResult(CmdStatus.Done);
		}

		public void CleanUpWorkout() { }

		public void Dispose() { }

		/// <summary>
		/// Task.FromResult(true) is a Task&lt;bool&gt;, which converts to Task, so the caller gets
		/// a task that has already completed.
		/// </summary>
		public Task Init()
		{
			return Task.FromResult(true);
		}

		public void PauseWorkout() { }

		public Task Shutdown()
		{
			return Task.FromResult(true);
		}

		public void ResumeWorkout() { }

		public void ChangeActivationLock(ActivationLockState lockState) { }

		/// <summary>
		/// The values are dropped, and BitFieldValues is not updated, so reading it back shows no
		/// change.
		/// </summary>
		public void SetBasicValues(BasicEquipmentValues equipmentValues = null) { }

		public void SetIncline(double incline, bool userInitiated) { }

		public void SetKph(double kph, bool userInitiated) { }

		public void SetPreWorkoutInfo(
			bool isMetric,
			double weightKgs,
			int targetValue,
			WorkoutGoal targetType,
			int? warmUpTimeoutSeconds = null,
			int? coolDownTimeoutSeconds = null,
			int? pauseTimeoutSeconds = null)
		{ }

		public void SetResistance(double resistance, bool userInitiated) { }

		public void SetGear(int gear, bool userInitiated) { }

		public void SetStrapPulse(int bpm) { }

		public void SetIdleModeLockout(bool locked) { }

		public void SetVolume(int volumePercentage) { }

		public void SetRequireStartRequested(bool required) { }

		public IObservable<CommandCommItemResult> WhenCommItemFinishes
		{
			get { return _whenCommItemFinishes; }
		}

		public IObservable<BitField> WhenControlValueChangedOnConsole
		{
			get { return _whenControlValueChangedOnConsole; }
		}

		public void StartCoolDown(
			double? startKph = null,
			double? startIncline = null,
			double? startResistance = null,
			int? startGear = null)
		{ }

		public void StartWarmUp(
			double? startKph = null,
			double? startIncline = null,
			double? startResistance = null,
			int? startGear = null)
		{ }

		public void StartWorkout(
			double? startKph = null,
			double? startIncline = null,
			double? startResistance = null,
			int? startGear = null)
		{ }

		public void StopWorkout() { }

		public Task Unlock()
		{
			return Task.FromResult(true);
		}

		public void ReadBasicValues(params BitField[] fields) { }

		public void SetSleepTimerState(bool active) { }

		public void SetTachOverrideMode(bool overrideTach, int rpms, int kph, int timeBetweenTachs) { }

		public void SetStrokesOverrideMode(int strokesPerMinute) { }

		public Task ResetBrainboard()
		{
			return Task.FromResult(true);
		}

		/// <summary>
		/// Always reports true, even when equipmentValues is null.
		/// </summary>
		public Task<bool> SetBasicValuesAsync(BasicEquipmentValues equipmentValues = null)
		{
			return Task.FromResult(true);
		}
	}
}
