using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;

namespace Pelrenia.Core.Facades
{
    public interface IFanStateFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<FanState>> ObserveFanStateChanges();
        FanState GetMostRecentFanState();
        Task<FanState> GetFanStateAsync();
        void SetFanState(FanState fanState);
        Task<bool> SetFanStateAsync(FanState fanState);
    }

    public interface IFiveHundredSplitDecimalFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveFiveHundredDecimalSplitChanges();
        int GetMostRecentFiveHundredDecimalSplit();
        Task<int> GetFiveHundredSplitDecimalAsync();
    }

    public interface IFiveHundredSplitFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveFiveHundredSplitChanges();
        int GetMostRecentFiveHundredSplit();
        Task<int> GetFiveHundredSplitAsync();
    }

    public interface IGearFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<Gear>> ObserveGearChanges();
        Gear GetMostRecentGear();
        Task<Gear> GetGearAsync();
        void SetGear(Gear gear);
        Task<bool> SetGearAsync(Gear gear);
    }

    public interface IGoalTimeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveGoalTimeChanges();
        int GetMostRecentGoalTime();
        Task<int> GetGoalTimeAsync();
        void SetGoalTime(int goalTime);
        Task<bool> SetGoalTimeAsync(int goalTime);
    }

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
        IObservable<FitnessValueChange<bool>> ObserveIdleModeLockoutChanges();
        bool GetMostRecentIdleModeLockout();
        Task<bool> GetIdleModeLockoutAsync();
        void SetIdleModeLockout(bool idleModeLockout);
        Task<bool> SetIdleModeLockoutAsync(bool idleModeLockout);
    }

    public interface IIdleTimeoutFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveIdleTimeoutChanges();
        int GetMostRecentIdleTimeout();
        Task<int> GetIdleTimeoutAsync();
        void SetIdleTimeout(int idleTimeout);
        Task<bool> SetIdleTimeoutAsync(int idleTimeout);
    }

    public interface IIsClubUnitFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<bool>> ObserveIsClubUnitChanges();
        bool GetMostRecentIsClubUnit();
        Task<bool> GetIsClubUnitAsync();
    }

    public interface IIsConstantWattsModeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<bool>> ObserveIsConstantWattsModeChanges();
        bool GetMostRecentIsConstantWattsMode();
        Task<bool> GetIsConstantWattsModeAsync();
        void SetIsConstantWattsMode(bool isConstantWattsMode);
        Task<bool> SetIsConstantWattsModeAsync(bool isConstantWattsMode);
    }

    public interface IIsReadyToDisconnectFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<bool>> ObserveIsReadyToDisconnectChanges();
        bool GetMostRecentIsReadyToDisconnect();
        Task<bool> GetIsReadyToDisconnectAsync();
    }

    public interface IKeyObjectFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<KeyObj>> ObserveKeyObjectChanges();
        KeyObj GetMostRecentKeyObj();
        Task<KeyObj> GetKeyObjAsync();
    }

    public interface ILapTimeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveLapTimeChanges();
        int GetMostRecentLapTime();
        Task<int> GetLapTimeAsync();
    }

    public interface IMaxGradeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveMaxGradeChanges();
        double GetMostRecentMaxGrade();
        Task<double> GetMaxGradeAsync();
    }

    public interface IMaxPulseFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveMaxPulseChanges();
        int GetMostRecentMaxPulse();
        Task<int> GetMaxPulseAsync();
    }

    public interface IMaxRpmFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveMaxRpmChanges();
        int GetMostRecentMaxRpm();
        Task<int> GetMaxRpmAsync();
    }

    public interface IMaxWeightFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveMaxWeightKgChanges();
        IObservable<FitnessValueChange<double>> ObserveMaxWeightLbChanges();
        double GetMostRecentMaxWeightKg();
        double GetMostRecentMaxWeightLb();
        Task<double> GetMaxWeightKgAsync();
        Task<double> GetMaxWeightLbAsync();
    }

    public interface IMinGradeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveMinGradeChanges();
        double GetMostRecentMinGrade();
        Task<double> GetMinGradeAsync();
    }

    public interface IMotorTotalDistanceFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveMotorTotalDistanceChanges();
        double GetMostRecentMotorTotalDistance();
        Task<double> GetMotorTotalDistanceAsync();
    }

    public interface IPauseTimeoutFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObservePauseTimeoutChanges();
        int GetMostRecentPauseTimeout();
        Task<int> GetPauseTimeoutAsync();
        void SetPauseTimeout(int pauseTimeout);
        Task<bool> SetPauseTimeoutAsync(int pauseTimeout);
    }

    public interface IPausedTimeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObservePausedTimeChanges();
        int GetMostRecentPausedTime();
        Task<int> GetPausedTimeAsync();
    }

    public interface IPulseFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<Pulse>> ObservePulseChanges();
        void SetPulse(Pulse pulse);
        Task<bool> SetPulseAsync(Pulse pulse);
        Pulse GetMostRecentPulse();
        Task<Pulse> GetPulseAsync();
    }

    public interface IRequireStartRequestedFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<bool>> ObserveRequireStartRequestedChanges();
        bool GetMostRecentRequireStartRequested();
        Task<bool> GetRequireStartRequestedAsync();
        void SetRequireStartRequested(bool requireStartRequested);
        Task<bool> SetRequireStartRequestedAsync(bool requireStartRequested);
    }

    public interface IRpmFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveRpmChanges();
        int GetMostRecentRpm();
        Task<int> GetRpmAsync();
        void SetRpm(int rpm);
        Task SetRpmAsync(int rpm);
    }

    public interface IRunningTimeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveRunningTimeChanges();
        int GetMostRecentRunningTime();
        Task<int> GetRunningTimeAsync();
    }

    public interface ISleepTimerStateFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<bool>> ObserveSleepTimerStateChanges();
        bool GetMostRecentSleepTimerState();
        Task<bool> GetSleepTimerStateAsync();
        void SetSleepTimerState(bool sleepTimerState);
        Task<bool> SetSleepTimerStateAsync(bool sleepTimerState);
    }

    public interface IStartRequestedFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<bool>> ObserveStartRequestedChanges();
        bool GetMostRecentStartRequested();
        Task<bool> GetStartRequestedAsync();
    }

    public interface IStrokesFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveStrokesChanges();
        int GetMostRecentStrokes();
        Task<int> GetStrokesAsync();
    }

    public interface IStrokesPerMinFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveStrokesPerMinChanges();
        int GetMostRecentStrokesPerMin();
        Task<int> GetStrokesPerMinAsync();
    }

    public interface ISystemUnitsFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<bool>> ObserveSystemUnitsChanges();
        bool GetMostRecentSystemUnits();
        Task<bool> GetSystemUnitsAsync();
        void SetSystemUnits(bool systemUnits);
        Task<bool> SetSystemUnitsAsync(bool systemUnits);
    }

    public interface ITotalTimeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveTotalTimeChanges();
        double GetMostRecentTotalTime();
        Task<double> GetTotalTimeAsync();
    }

    public interface IVerticalMeterGainFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveVerticalMeterGainChanges();
        double GetMostRecentVerticalMeterGain();
        Task<double> GetVerticalMeterGainAsync();
    }

    public interface IVerticalMeterNetFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveVerticalMeterNetChanges();
        double GetMostRecentVerticalMeterNet();
        Task<double> GetVerticalMeterNetAsync();
    }

    public interface IKphFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveKphChanges();
        double GetMostRecentKph();
        Task<double> GetKphAsync();
        void SetKph(double kph);
        Task<bool> SetKphAsync(double kph);
    }

    public interface IAvgSpeedFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveAvgSpeedChanges();
        double GetMostRecentAvgSpeed();
        Task<double> GetAvgSpeedAsync();
    }

    public interface IResistanceFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveResistanceChanges();
        double GetMostRecentResistance();
        Task<double> GetResistanceAsync();
        void SetResistance(double resistance);
        Task<bool> SetResistanceAsync(double resistance);
    }

    public interface IWattsFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveWattsChanges();
        int GetMostRecentWatts();
        Task<int> GetWattsAsync();
    }

    public interface ICurrentDistanceFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveCurrentDistanceChanges();
        double GetMostRecentCurrentDistance();
        Task<double> GetCurrentDistanceAsync();
    }

    public interface IVolumeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveVolumeChanges();
        int GetMostRecentVolume();
        Task<int> GetVolumeAsync();
        void SetVolume(int volume);
        Task<bool> SetVolumeAsync(int volume);
    }

    public interface IConsoleStateFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<ConsoleState>> ObserveConsoleStateChanges();
        ConsoleState GetMostRecentConsoleState();
        Task<ConsoleState> GetConsoleStateAsync();
        void SetConsoleState(ConsoleState consoleState);
        Task<bool> SetConsoleStateAsync(ConsoleState consoleState);
    }

    public interface IActualKphFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveActualKphChanges();
        double GetMostRecentActualKph();
        Task<double> GetActualKphAsync();
    }

    public interface IActualInclineFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveActualInclineChanges();
        double GetMostRecentActualIncline();
        Task<double> GetActualInclineAsync();
    }

    public interface ICurrentTimeFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveCurrentTimeChanges();
        int GetMostRecentCurrentTime();
        Task<int> GetCurrentTimeAsync();
    }

    public interface ICaloriesFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveCaloriesChanges();
        double GetMostRecentCalories();
        Task<double> GetCaloriesAsync();
    }

    public interface IWeightFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveWeightChanges();
        double GetMostRecentWeight();
        Task<double> GetWeightAsync();
        void SetWeight(double weight);
        Task<bool> SetWeightAsync(double weight);
    }

    public interface IMaxKphFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveMaxKphChanges();
        double GetMostRecentMaxKph();
        Task<double> GetMaxKphAsync();
    }

    public interface IMinKphFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveMinKphChanges();
        double GetMostRecentMinKph();
        Task<double> GetMinKphAsync();
    }

    public interface IMaxResistanceLevelFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<double>> ObserveMaxResistanceLevelChanges();
        double GetMostRecentMaxResistanceLevel();
        Task<double> GetMaxResistanceLevelAsync();
    }

    public interface IWarmupTimeoutFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveWarmupTimeoutChanges();
        int GetMostRecentWarmupTimeout();
        Task<int> GetWarmupTimeoutAsync();
        void SetWarmupTimeout(int warmupTimeout);
        Task<bool> SetWarmupTimeoutAsync(int warmupTimeout);
    }

    public interface ICoolDownTimeoutFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveCoolDownTimeoutChanges();
        int GetMostRecentCoolDownTimeout();
        Task<int> GetCoolDownTimeoutAsync();
        void SetCoolDownTimeout(int coolDownTimeout);
        Task<bool> SetCoolDownTimeoutAsync(int coolDownTimeout);
    }

    public interface IAverageWattsFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveAverageWattsChanges();
        int GetMostRecentAverageWatts();
        Task<int> GetAverageWattsAsync();
    }

    public interface IWattGoalFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveWattGoalChanges();
        int GetMostRecentWattGoal();
        Task<int> GetWattGoalAsync();
        void SetWattGoal(int wattGoal);
        Task<bool> SetWattGoalAsync(int wattGoal);
    }

    public interface IDistanceGoalFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveDistanceGoalChanges();
        int GetMostRecentDistanceGoal();
        Task<int> GetDistanceGoalAsync();
        void SetDistanceGoal(int distanceGoal);
        Task<bool> SetDistanceGoalAsync(int distanceGoal);
    }

    public interface IActivationLockFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveActivationLockChanges();
        int GetMostRecentActivationLock();
        Task<int> GetActivationLockAsync();
        void SetActivationLock(int activationLock);
        Task<bool> SetActivationLockAsync(int activationLock);
    }

    public interface IAvgFiveHundredSplitFacade : IReadOnlyValueFacade
    {
        IObservable<FitnessValueChange<int>> ObserveAvgFiveHundredSplitChanges();
        int GetMostRecentAvgFiveHundredSplit();
        Task<int> GetAvgFiveHundredSplitAsync();
    }

}
