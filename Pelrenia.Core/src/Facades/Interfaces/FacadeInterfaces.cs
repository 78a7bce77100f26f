/*
 * Declares one interface per console value, each deriving from IReadOnlyValueFacade so that every
 * facade exposes its FitnessValue Type. Most declare nothing more and serve as keys that the
 * factory resolves to a class by dropping the leading I. Where members are declared, they rename
 * the generic operations for one value: Observe...Changes streams FitnessValueChange items,
 * GetMostRecent... reads the latest value synchronously, and Set... or Set...Async writes it, the
 * async forms returning Task<bool>.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;

namespace Pelrenia.Core.Facades
{
    /// <summary>
    /// A member-less interface still matters: the factory uses it as a dictionary key and derives
    /// the class name FanStateFacade from it.
    /// </summary>
    public interface IFanStateFacade : IReadOnlyValueFacade
    {
    }

    public interface IFiveHundredSplitDecimalFacade : IReadOnlyValueFacade
    {
    }

    public interface IFiveHundredSplitFacade : IReadOnlyValueFacade
    {
    }

    /// <summary>
    /// SetGear is synchronous and returns void, so the caller gets no result from the write, unlike
    /// SetGradeAsync.
    /// </summary>
    public interface IGearFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<Gear>> ObserveGearChanges();
        void SetGear(Gear gear);
    }

    public interface IGoalTimeFacade : IReadOnlyValueFacade
    {
        void SetGoalTime(int goalTime);
    }

    /// <summary>
    /// The widest interface here, offering both a void SetGrade and a Task&lt;bool&gt;
    /// SetGradeAsync, plus a synchronous latest value and an async read.
    /// </summary>
    public interface IGradeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveGradeChanges();
        void SetGrade(double grade);
        Task<bool> SetGradeAsync(double grade);
        double GetMostRecentGrade();
        Task<double> GetGradeAsync();
    }

    public interface IIdleModeLockoutFacade : IReadOnlyValueFacade
    {
    }

    public interface IIdleTimeoutFacade : IReadOnlyValueFacade
    {
    }

    public interface IIsClubUnitFacade : IReadOnlyValueFacade
    {
    }

    public interface IIsConstantWattsModeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<bool>> ObserveIsConstantWattsModeChanges();
        void SetIsConstantWattsMode(bool isConstantWattsMode);
    }

    public interface IIsReadyToDisconnectFacade : IReadOnlyValueFacade
    {
    }

    public interface IKeyObjectFacade : IReadOnlyValueFacade
    {
    }

    public interface ILapTimeFacade : IReadOnlyValueFacade
    {
    }

    public interface IMaxGradeFacade : IReadOnlyValueFacade
    {
    }

    public interface IMaxPulseFacade : IReadOnlyValueFacade
    {
    }

    public interface IMaxRpmFacade : IReadOnlyValueFacade
    {
    }

    public interface IMaxWeightFacade : IReadOnlyValueFacade
    {
    }

    public interface IMinGradeFacade : IReadOnlyValueFacade
    {
    }

    public interface IMotorTotalDistanceFacade : IReadOnlyValueFacade
    {
    }

    public interface IPauseTimeoutFacade : IReadOnlyValueFacade
    {
    }

    public interface IPausedTimeFacade : IReadOnlyValueFacade
    {
    }

    /// <summary>
    /// Values pass as whole Pulse objects, whose Equals compares all four fields, so a change in
    /// any one, even PulseCount alone, gives an unequal value.
    /// </summary>
    public interface IPulseFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<Pulse>> ObservePulseChanges();
        void SetPulse(Pulse pulse);
        Pulse GetMostRecentPulse();
    }

    public interface IRequireStartRequestedFacade : IReadOnlyValueFacade
    {
    }

    public interface IRpmFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveRpmChanges();
    }

    public interface IRunningTimeFacade : IReadOnlyValueFacade
    {
    }

    public interface ISleepTimerStateFacade : IReadOnlyValueFacade
    {
    }

    public interface IStartRequestedFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<bool>> ObserveStartRequestedChanges();
    }

    public interface IStrokesFacade : IReadOnlyValueFacade
    {
    }

    public interface IStrokesPerMinFacade : IReadOnlyValueFacade
    {
    }

    public interface ISystemUnitsFacade : IReadOnlyValueFacade
    {
    }

    public interface ITotalTimeFacade : IReadOnlyValueFacade
    {
    }

    public interface IVerticalMeterGainFacade : IReadOnlyValueFacade
    {
    }

    public interface IVerticalMeterNetFacade : IReadOnlyValueFacade
    {
    }

    /// <summary>
    /// The latest-value getter is synchronous while the setter is async and returns a bool.
    /// </summary>
    public interface IKphFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveKphChanges();
        double GetMostRecentKph();
        Task<bool> SetKphAsync(double kph);
    }

    public interface IAvgSpeedFacade : IReadOnlyValueFacade
    {
    }

    public interface IResistanceFacade : IReadOnlyValueFacade
    {
    }

    public interface IWattsFacade : IReadOnlyValueFacade
    {
    }

    /// <summary>
    /// Alone among these, it derives from the generic interface, so Convert, ObserveChanges,
    /// GetValueAsync and GetMostRecentValue are typed as double here.
    /// </summary>
    public interface ICurrentDistanceFacade : IReadOnlyValueFacade<double>
    {
    }

    public interface IVolumeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveVolumeChanges();
        int GetMostRecentVolume();
        Task<bool> SetVolumeAsync(int volume);
    }

    /// <summary>
    /// Its class tags this with FitnessValue.WorkoutMode, so the interface name and the value's
    /// name differ.
    /// </summary>
    public interface IConsoleStateFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<ConsoleState>> ObserveConsoleStateChanges();
        ConsoleState GetMostRecentConsoleState();
        Task<bool> SetConsoleStateAsync(ConsoleState consoleState);
    }

    public interface IActualKphFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveActualKphChanges();
        double GetMostRecentActualKph();
    }

    public interface IActualInclineFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveActualInclineChanges();
    }

    public interface ICurrentTimeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveCurrentTimeChanges();
    }

    public interface ICaloriesFacade : IReadOnlyValueFacade
    {
    }

    /// <summary>
    /// Both reading and writing are async here, with no change stream and no latest-value getter.
    /// </summary>
    public interface IWeightFacade : IReadOnlyValueFacade
    {
        Task<double> GetWeightAsync();
        Task<bool> SetWeightAsync(double weight);
    }

    public interface IMaxKphFacade : IReadOnlyValueFacade
    {
    }

    public interface IMinKphFacade : IReadOnlyValueFacade
    {
    }

    public interface IMaxResistanceLevelFacade : IReadOnlyValueFacade
    {
    }

    public interface IWarmupTimeoutFacade : IReadOnlyValueFacade
    {
    }

    public interface ICoolDownTimeoutFacade : IReadOnlyValueFacade
    {
    }

    public interface IAverageWattsFacade : IReadOnlyValueFacade
    {
    }

    public interface IWattGoalFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveWattGoalChanges();
        void SetWattGoal(int wattGoal);
    }

    public interface IDistanceGoalFacade : IReadOnlyValueFacade
    {
    }

    public interface IActivationLockFacade : IReadOnlyValueFacade
    {
    }

    public interface IAvgFiveHundredSplitFacade : IReadOnlyValueFacade
    {
    }

}
