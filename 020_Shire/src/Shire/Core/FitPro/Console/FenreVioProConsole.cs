/*
 * Declares the fitness-console facade over a connection, a lower-level IEquipmentConsole and an
 * IBitFieldChangeManager. It publishes metric, state, calibration, workout-ending and
 * disconnect-readiness changes as observables and offers direct workout and control commands.
 * Several pause-override members repeat names found on ChangeManager. Many commands share names
 * with IEquipmentConsole methods but take non-nullable arguments.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.FitPro.Connection;
using Shire.Core.FitPro.Console.BitFields;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Console
{
    public interface FenreVioProConsole : IFitnessConsole, IDisposable
    {
        FenreVioProConnection Connection { get; }

        IEquipmentConsole EquipmentConsole { get; }

        IObservable<MetricChange> WhenMetricChanged { get; }

        IObservable<StateChange> WhenStateChanged { get; }

        IObservable<FanStateChange> WhenFanStateChanged { get; }

        IObservable<GenericStateChange<ActivationLockState>> WhenActivationStateChanged { get; }

        IObservable<IConsoleInfo> WhenConsoleInitialized { get; }

        IObservable<bool> WhenStartRequestedChanged { get; }

        IObservable<object> WhenWorkoutEnding { get; }

        IObservable<CmdStatus> WhenCalibrationStatusChanged { get; }

        IObservable<bool> WhenConsoleStartsCalibration { get; }
            
        IObservable<int> WhenPausedTimeRemainingChanged { get; }

        IObservable<bool> WhenIsReadyToDisconnectChanged { get; }

        IObservable<bool> WhenIsClubUnitChanged { get; }

        /// <summary>
        /// Milliseconds between one periodic read of the console's data and the next.
        /// </summary>
        IObservable<long> WhenDataTimerChanged { get; }

        #region PreInitialized Properties for Refactoring


        /// <summary>
        /// The new modifier hides any LatestBasicInfo inherited from a base interface; code holding
        /// the console through that base type gets the inherited member, not this IConsoleBasicInfo
        /// one.
        /// </summary>
        new IConsoleBasicInfo LatestBasicInfo { get; }

        IConsoleInfo ConsoleInfo { get; }

        bool IsInitialized { get; }

        IBitFieldChangeManager ChangeManager { get; }

        #endregion

        #region Things that need to go away

        bool StartKeyEnabled { get; set; }

        bool SupportsPauseOverride { get; }

        bool PauseOverrideEnabled { get; set; }

        int PauseOverrideTime { get; }

        int PausedTime { get; }

        double PauseOverrideCalories { get; }

        int PauseTimeoutSecondsRemaining { get; }

        /// <summary>
        /// Unlike the IEquipmentConsole form, every timeout here is a plain int, so callers must
        /// supply all three.
        /// </summary>
        void SetPreWorkoutInfo(bool isMetric, double weightKgs, int targetValue, WorkoutGoal targetType, int warmUpTimeoutSeconds, int coolDownTimeoutSeconds, int pauseTimeoutSeconds);

        /// <summary>
        /// All four start values are required here; the IEquipmentConsole counterparts accept null
        /// for each.
        /// </summary>
        void StartWarmUp(double startKph, double startIncline, double startResistance, int startGear);

        void StartWorkout(double startKph, double startIncline, double startResistance, int startGear);

        void StartCoolDown(double startKph, double startIncline, double startResistance, int startGear);

        void PauseWorkout();

        void ResumeWorkout();

        void StopWorkout();

        /// <summary>
        /// Same argument shape as IBitFieldChangeManager.Reinitialize, but with no defaults, so
        /// both times must be passed.
        /// </summary>
        void RecoverBitFields(int extraTime, int pauseTime);

        /// <summary>
        /// Kph is a double here, while SetTachOverrideMode below takes kph as an int.
        /// </summary>
        void SetKph(double kph, bool userInitiated);

        void SetIncline(double incline, bool userInitiated);

        void SetResistance(double resistance, bool userInitiated);

        void SetGear(int gear, bool userInitiated);

        void SetStrapPulse(int bpm);

        void SetIdleModeLockout(bool locked);

        void SetSleepTimerState(bool active);

        /// <summary>
        /// Takes params, so it can be called with a list of fields, an array, or no fields at all.
        /// </summary>
        void ReadValues(params BitField[] fields);

        void SetValues(BasicEquipmentValues equipmentValues);

        /// <summary>
        /// Returns void, so unlike ResetBrainboard it cannot be awaited;
        /// WhenCalibrationStatusChanged carries the same CmdStatus type that
        /// IEquipmentConsole.CalibrateIncline yields.
        /// </summary>
        void StartCalibrateIncline();

        Task ResetBrainboard();

        void ChangeActivationLockState(ActivationLockState lockState);

        /// <summary>
        /// The error behind the Error state, where the console reports one (null otherwise).
        /// </summary>
        Task<IConsoleError> GetConsoleErrorAsync();

        #endregion

        #region Everything Below might go away in the future, need to verify where they are used.

        void SetTachOverrideMode(bool overrideTach, int rpms, int kph, int timeBetweenTachs);

        void SetStrokesOverrideMode(int strokesPerMinute);

        #endregion
    }
}
