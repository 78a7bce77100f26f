/*
 * Declares the lower-level fitness console: device, version and serial info, the current bit-field
 * values, a queue manager and a heartbeat time. It offers commands to initialize, unlock, shut
 * down, and read and set values. It also runs a workout through warm-up, workout, cool-down,
 * pause, resume, stop and clean-up. Finished queue items and console-side control changes arrive
 * as observables.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.FitPro.Equipment.Communication;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Equipment
{
    public interface IEquipmentConsole : IDisposable
    {
        SystemDeviceInfo SystemDeviceInfo { get; }

        DeviceInfo PrimaryDevice { get; }

        VersionInfo VersionInfo { get; }

        string BrainboardSerialNumber { get; }

        IBitFieldValues BitFieldValues { get; }

        bool Initialized { get; }

        DateTime LastHeartBeat { get; }

        IQueueManager QueueManager { get; }

        IObservable<CommandCommItemResult> WhenCommItemFinishes { get; }

        /// <summary>
        /// Carries only which field changed on the console, not its new value.
        /// </summary>
        IObservable<BitField> WhenControlValueChangedOnConsole { get; }

        /// <summary>
        /// Initializes the device.
        /// </summary>
        Task Init();

        Task Unlock();

        Task Shutdown();

        void ReadBasicValues(params BitField[] fields);

        /// <summary>
        /// Fire-and-forget form; the async form below returns a bool that this one gives no way to
        /// see.
        /// </summary>
        void SetBasicValues(BasicEquipmentValues equipmentValues);

        Task<bool> SetBasicValuesAsync(BasicEquipmentValues equipmentValues);

        /// <summary>
        /// The timeouts are nullable here, unlike the FenreVioProConsole method of the same name.
        /// </summary>
        void SetPreWorkoutInfo(bool isMetric, double weightKgs, int targetValue, WorkoutGoal targetType, int? warmUpTimeoutSeconds, int? coolDownTimeoutSeconds, int? pauseTimeoutSeconds);

        /// <summary>
        /// A null start value is allowed for each setting, unlike the FenreVioProConsole
        /// signatures.
        /// </summary>
        void StartWarmUp(double? startKph, double? startIncline, double? startResistance, int? startGear);

        void StartWorkout(double? startKph, double? startIncline, double? startResistance, int? startGear);

        void StartCoolDown(double? startKph, double? startIncline, double? startResistance, int? startGear);

        /// <summary>
        /// Unlike StartCalibrateIncline on FenreVioProConsole, this can be awaited and yields a
        /// CmdStatus.
        /// </summary>
        Task<CmdStatus> CalibrateIncline();

        void ChangeActivationLock(ActivationLockState lockState);

        void PauseWorkout();

        void ResumeWorkout();

        void StopWorkout();

        /// <summary>
        /// Has no same-named method on FenreVioProConsole.
        /// </summary>
        void CleanUpWorkout();

        void SetKph(double kph, bool userInitiated);

        void SetIncline(double incline, bool userInitiated);

        void SetResistance(double resistance, bool userInitiated);

        void SetGear(int gear, bool userInitiated);

        void SetStrapPulse(int bpm);

        void SetIdleModeLockout(bool locked);

        /// <summary>
        /// Also has no same-named method on FenreVioProConsole.
        /// </summary>
        void SetRequireStartRequested(bool required);

        void SetSleepTimerState(bool active);

        Task ResetBrainboard();

        /// <summary>
        /// Here kph is an int, while SetKph takes a double.
        /// </summary>
        void SetTachOverrideMode(bool overrideTach, int rpms, int kph, int timeBetweenTachs);

        void SetStrokesOverrideMode(int strokesPerMinute);

        void SetVolume(int volumePercentage);
    }
}
