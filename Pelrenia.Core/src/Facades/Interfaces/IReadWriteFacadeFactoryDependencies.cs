/*
 * Hands out one facade per console value from a single object. The interface lists a property for
 * each facade, and the class answers every property through a shared Get<T>, which builds the
 * facade the first time its interface is asked for and keeps it in a dictionary keyed by that
 * interface. The build step finds the class by reflection from the interface name and passes it
 * the console manager given to the constructor, so all facades from one instance share that
 * manager. A lock around the lookup makes concurrent first requests yield a single instance per
 * interface.
 */
using System;
using System.Collections.Generic;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    /// <summary>
    /// One facade per fitness value, for callers that need several.
    /// </summary>
    public interface IReadWriteFacadeFactoryDependencies
    {
        IKphFacade KphFacade { get; }
        IAvgSpeedFacade AvgSpeedFacade { get; }
        IGradeFacade GradeFacade { get; }
        IResistanceFacade ResistanceFacade { get; }
        IWattsFacade WattsFacade { get; }
        ICurrentDistanceFacade CurrentDistanceFacade { get; }
        IRpmFacade RpmFacade { get; }
        IKeyObjectFacade KeyObjectFacade { get; }
        IVolumeFacade VolumeFacade { get; }
        IPulseFacade PulseFacade { get; }
        IRunningTimeFacade RunningTimeFacade { get; }
        IConsoleStateFacade ConsoleStateFacade { get; }
        ILapTimeFacade LapTimeFacade { get; }
        IActualKphFacade ActualKphFacade { get; }
        IActualInclineFacade ActualInclineFacade { get; }
        ICurrentTimeFacade CurrentTimeFacade { get; }
        ICaloriesFacade CaloriesFacade { get; }
        IGoalTimeFacade GoalTimeFacade { get; }
        IWeightFacade WeightFacade { get; }
        IGearFacade GearFacade { get; }
        IMaxGradeFacade MaxGradeFacade { get; }
        IMinGradeFacade MinGradeFacade { get; }
        IMaxKphFacade MaxKphFacade { get; }
        IMinKphFacade MinKphFacade { get; }
        IIdleTimeoutFacade IdleTimeoutFacade { get; }
        IPauseTimeoutFacade PauseTimeoutFacade { get; }
        ISystemUnitsFacade SystemUnitsFacade { get; }
        IMaxResistanceLevelFacade MaxResistanceLevelFacade { get; }
        IMaxWeightFacade MaxWeightFacade { get; }
        IWarmupTimeoutFacade WarmupTimeoutFacade { get; }
        ICoolDownTimeoutFacade CoolDownTimeoutFacade { get; }
        IMaxPulseFacade MaxPulseFacade { get; }
        IAverageWattsFacade AverageWattsFacade { get; }
        IWattGoalFacade WattGoalFacade { get; }
        IDistanceGoalFacade DistanceGoalFacade { get; }
        IMotorTotalDistanceFacade MotorTotalDistanceFacade { get; }
        ITotalTimeFacade TotalTimeFacade { get; }
        IVerticalMeterNetFacade VerticalMeterNetFacade { get; }
        IVerticalMeterGainFacade VerticalMeterGainFacade { get; }
        IIdleModeLockoutFacade IdleModeLockoutFacade { get; }
        ISleepTimerStateFacade SleepTimerStateFacade { get; }
        IStartRequestedFacade StartRequestedFacade { get; }
        IFanStateFacade FanStateFacade { get; }
        IActivationLockFacade ActivationLockFacade { get; }
        IPausedTimeFacade PausedTimeFacade { get; }
        IRequireStartRequestedFacade RequireStartRequestedFacade { get; }
        IStrokesFacade StrokesFacade { get; }
        IStrokesPerMinFacade StrokesPerMinFacade { get; }
        IFiveHundredSplitFacade FiveHundredSplitFacade { get; }
        IFiveHundredSplitDecimalFacade FiveHundredSplitDecimalFacade { get; }
        IAvgFiveHundredSplitFacade AvgFiveHundredSplitFacade { get; }
        IIsClubUnitFacade IsClubUnitFacade { get; }
        IIsReadyToDisconnectFacade IsReadyToDisconnectFacade { get; }
        IIsConstantWattsModeFacade IsConstantWattsModeFacade { get; }
    }

    /// <summary>
    /// Builds each facade on first use, over the given console manager, and keeps it.
    /// </summary>
    public class ReadWriteFacadeFactoryDependencies : IReadWriteFacadeFactoryDependencies
    {
        /// <summary>
        /// Held only to be passed to each facade's constructor; every facade that this instance
        /// builds receives the same manager.
        /// </summary>
        private readonly IFitnessConsoleManager fitnessConsoleManager;
        /// <summary>
        /// Keyed by the requested interface type, not the class, and only ever added to, so a built
        /// facade lives as long as this object.
        /// </summary>
        private readonly Dictionary<Type, object> facades = new Dictionary<Type, object>();

        /// <summary>
        /// The manager is stored without a check, and nothing is built until a property is read.
        /// </summary>
        public ReadWriteFacadeFactoryDependencies(IFitnessConsoleManager fitnessConsoleManager)
        {
            this.fitnessConsoleManager = fitnessConsoleManager;
        }

        private T Get<T>() where T : class
        {
            // Locking the dictionary covers both the check and the add, so two threads asking for
            // the same facade at once cannot each create one; construction of different facades is
            // serialized too.
            lock (facades)
            {
                if (!facades.TryGetValue(typeof(T), out var facade))
                {
                    // The facade class is the interface's name without the leading I.
                    var type = typeof(T).Assembly.GetType(typeof(T).Namespace + "." + typeof(T).Name.Substring(1));
                    // For IKphFacade, Name.Substring(1) gives KphFacade and the lookup is
                    // Pelrenia.Core.Facades.KphFacade, built here with the stored manager.
                    facade = Activator.CreateInstance(type, fitnessConsoleManager);
                    // Stored only after construction succeeds, so a throwing constructor leaves no
                    // entry and the next request tries again.
                    facades[typeof(T)] = facade;
                }

                // The cast throws InvalidCastException if the class found by name does not
                // implement T.
                return (T) facade;
            }
        }

        /// <summary>
        /// Each property is a Get call for its own interface, so the first read builds the facade
        /// and later reads return the cached one.
        /// </summary>
        public IKphFacade KphFacade => Get<IKphFacade>();
        public IAvgSpeedFacade AvgSpeedFacade => Get<IAvgSpeedFacade>();
        public IGradeFacade GradeFacade => Get<IGradeFacade>();
        public IResistanceFacade ResistanceFacade => Get<IResistanceFacade>();
        public IWattsFacade WattsFacade => Get<IWattsFacade>();
        public ICurrentDistanceFacade CurrentDistanceFacade => Get<ICurrentDistanceFacade>();
        public IRpmFacade RpmFacade => Get<IRpmFacade>();
        public IKeyObjectFacade KeyObjectFacade => Get<IKeyObjectFacade>();
        public IVolumeFacade VolumeFacade => Get<IVolumeFacade>();
        public IPulseFacade PulseFacade => Get<IPulseFacade>();
        public IRunningTimeFacade RunningTimeFacade => Get<IRunningTimeFacade>();
        /// <summary>
        /// Resolves to ConsoleStateFacade, the class tagged with FitnessValue.WorkoutMode.
        /// </summary>
        public IConsoleStateFacade ConsoleStateFacade => Get<IConsoleStateFacade>();
        public ILapTimeFacade LapTimeFacade => Get<ILapTimeFacade>();
        public IActualKphFacade ActualKphFacade => Get<IActualKphFacade>();
        public IActualInclineFacade ActualInclineFacade => Get<IActualInclineFacade>();
        public ICurrentTimeFacade CurrentTimeFacade => Get<ICurrentTimeFacade>();
        public ICaloriesFacade CaloriesFacade => Get<ICaloriesFacade>();
        public IGoalTimeFacade GoalTimeFacade => Get<IGoalTimeFacade>();
        public IWeightFacade WeightFacade => Get<IWeightFacade>();
        public IGearFacade GearFacade => Get<IGearFacade>();
        public IMaxGradeFacade MaxGradeFacade => Get<IMaxGradeFacade>();
        public IMinGradeFacade MinGradeFacade => Get<IMinGradeFacade>();
        public IMaxKphFacade MaxKphFacade => Get<IMaxKphFacade>();
        public IMinKphFacade MinKphFacade => Get<IMinKphFacade>();
        public IIdleTimeoutFacade IdleTimeoutFacade => Get<IIdleTimeoutFacade>();
        public IPauseTimeoutFacade PauseTimeoutFacade => Get<IPauseTimeoutFacade>();
        public ISystemUnitsFacade SystemUnitsFacade => Get<ISystemUnitsFacade>();
        public IMaxResistanceLevelFacade MaxResistanceLevelFacade => Get<IMaxResistanceLevelFacade>();
        public IMaxWeightFacade MaxWeightFacade => Get<IMaxWeightFacade>();
        public IWarmupTimeoutFacade WarmupTimeoutFacade => Get<IWarmupTimeoutFacade>();
        public ICoolDownTimeoutFacade CoolDownTimeoutFacade => Get<ICoolDownTimeoutFacade>();
        public IMaxPulseFacade MaxPulseFacade => Get<IMaxPulseFacade>();
        public IAverageWattsFacade AverageWattsFacade => Get<IAverageWattsFacade>();
        public IWattGoalFacade WattGoalFacade => Get<IWattGoalFacade>();
        public IDistanceGoalFacade DistanceGoalFacade => Get<IDistanceGoalFacade>();
        public IMotorTotalDistanceFacade MotorTotalDistanceFacade => Get<IMotorTotalDistanceFacade>();
        public ITotalTimeFacade TotalTimeFacade => Get<ITotalTimeFacade>();
        public IVerticalMeterNetFacade VerticalMeterNetFacade => Get<IVerticalMeterNetFacade>();
        public IVerticalMeterGainFacade VerticalMeterGainFacade => Get<IVerticalMeterGainFacade>();
        public IIdleModeLockoutFacade IdleModeLockoutFacade => Get<IIdleModeLockoutFacade>();
        public ISleepTimerStateFacade SleepTimerStateFacade => Get<ISleepTimerStateFacade>();
        public IStartRequestedFacade StartRequestedFacade => Get<IStartRequestedFacade>();
        public IFanStateFacade FanStateFacade => Get<IFanStateFacade>();
        public IActivationLockFacade ActivationLockFacade => Get<IActivationLockFacade>();
        public IPausedTimeFacade PausedTimeFacade => Get<IPausedTimeFacade>();
        public IRequireStartRequestedFacade RequireStartRequestedFacade => Get<IRequireStartRequestedFacade>();
        public IStrokesFacade StrokesFacade => Get<IStrokesFacade>();
        public IStrokesPerMinFacade StrokesPerMinFacade => Get<IStrokesPerMinFacade>();
        public IFiveHundredSplitFacade FiveHundredSplitFacade => Get<IFiveHundredSplitFacade>();
        public IFiveHundredSplitDecimalFacade FiveHundredSplitDecimalFacade => Get<IFiveHundredSplitDecimalFacade>();
        public IAvgFiveHundredSplitFacade AvgFiveHundredSplitFacade => Get<IAvgFiveHundredSplitFacade>();
        public IIsClubUnitFacade IsClubUnitFacade => Get<IIsClubUnitFacade>();
        public IIsReadyToDisconnectFacade IsReadyToDisconnectFacade => Get<IIsReadyToDisconnectFacade>();
        public IIsConstantWattsModeFacade IsConstantWattsModeFacade => Get<IIsConstantWattsModeFacade>();
    }
}
