/*
 * Maps each FitnessValue to a read-only value facade and caches it, so repeated requests for one
 * value get the same instance. The facades come from an IReadWriteFacadeFactoryDependencies object
 * that the constructor resolves once through MvvmCross's Mvx container, so that type must be
 * registered before the repository is built. GetFacade is the only path that fills the cache: it
 * takes a semaphore, calls CreateFacade on a miss, and stores the result. ObserveMetricChanges
 * builds on GetFacade and turns the change stream of any supported facade into a stream of
 * double-valued FitnessValueChange items.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using Pelrenia.Core.Facades;
using MvvmCross.Platform;

namespace Pelrenia.Core.Services
{
    public class FacadeRepository : IFacadeRepository
    {
        /// <summary>
        /// Every facade the repository hands out is a property of this object. CreateFacade only
        /// selects one and never constructs anything itself.
        /// </summary>
        private readonly IReadWriteFacadeFactoryDependencies facadeFactoryDependencies;

        /// <summary>
        /// A count of 1 makes the semaphore a mutex around the dictionary below. SemaphoreSlim is
        /// not reentrant, so code running while it is held must not call GetFacade again.
        /// </summary>
        private readonly SemaphoreSlim facadesLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Holds one entry per FitnessValue requested so far. Entries are never removed, so a
        /// facade stays cached for the repository's lifetime.
        /// </summary>
        private readonly Dictionary<FitnessValue, IReadOnlyValueFacade> fitnessValueFacadeMapping =
            new Dictionary<FitnessValue, IReadOnlyValueFacade>();

        public FacadeRepository()
        {
            // Resolution happens once, here, so a failure to resolve surfaces from the constructor
            // and not from later lookups.
            facadeFactoryDependencies = Mvx.Resolve<IReadWriteFacadeFactoryDependencies>();
        }

        /// <summary>
        /// Returns the cached facade for the value, creating and storing it on the first request.
        /// If CreateFacade throws for an unmapped value, the exception reaches the caller and
        /// nothing is cached.
        /// </summary>
        public IReadOnlyValueFacade GetFacade(FitnessValue value)
        {
            try
            {
                // Blocks the calling thread synchronously until no other caller is inside the
                // lookup.
                facadesLock.Wait();

                if(!fitnessValueFacadeMapping.ContainsKey(value))
                {
                    // The dictionary is written only after CreateFacade returns. A throwing value
                    // therefore leaves no entry, and the next request tries again.
                    fitnessValueFacadeMapping[value] = CreateFacade(value);
                }

                return fitnessValueFacadeMapping[value];
            }
            finally
            {
                // Releasing in finally means an exception from CreateFacade cannot leave the lock
                // held. A held lock would block every later GetFacade caller.
                facadesLock.Release();
            }
        }

        /// <summary>
        /// Checks the facade's runtime type against four shapes in a fixed order. The first match
        /// decides how its changes are converted to doubles.
        /// </summary>
        public IObservable<FitnessValueChange<double>> ObserveMetricChanges(FitnessValue value)
        {
            var facade = GetFacade(value);

            // Double facades are returned unchanged. Because this test comes first, a facade
            // matching more than one shape is treated as a double facade.
            if(facade is IReadOnlyValueFacade<double> doubleFacade)
            {
                return doubleFacade.ObserveChanges();
            }
            
            if(facade is IReadOnlyValueFacade<int> intFacade)
            {
                // Each int change is rebuilt with the same Type and its Old and Current values
                // widened to double; for example 3 → 4 becomes 3.0 → 4.0.
                return intFacade.ObserveChanges().Select(x => new FitnessValueChange<double>(x.Type, x.Old, x.Current));
            }

            if(facade is IPulseFacade pulseFacade)
            {
                // Pulse changes carry whole pulse objects, and only UserPulse from the old and
                // current objects is kept.
                return pulseFacade.ObservePulseChanges().Select(x => new FitnessValueChange<double>(x.Type, x.Old.UserPulse, x.Current.UserPulse));
            }

            if(facade is IGearFacade gearFacade)
            {
                // Gear changes are reduced to the CurrentGear of the old and current objects.
                return gearFacade.ObserveGearChanges().Select(x => new FitnessValueChange<double>(x.Type, x.Old.CurrentGear, x.Current.CurrentGear));
            }

            // Any other facade type ends here. The exception is thrown when ObserveMetricChanges
            // is called, not when something subscribes.
            throw new ArgumentException($"Unable to get double result from {facade.GetType()} with FitnessValue of {value}");
        }

        /// <summary>
        /// Each case returns one property of the dependencies object. Some pairs have different
        /// names, such as WorkoutMode returning ConsoleStateFacade and CurrentCalories returning
        /// CaloriesFacade.
        /// </summary>
        private IReadOnlyValueFacade CreateFacade(FitnessValue value)
        {
            switch(value)
            {
                case FitnessValue.Kph:
                    return facadeFactoryDependencies.KphFacade;
                case FitnessValue.AvgSpeedKph:
                    return facadeFactoryDependencies.AvgSpeedFacade;
                case FitnessValue.Grade:
                    return facadeFactoryDependencies.GradeFacade;
                case FitnessValue.Resistance:
                    return facadeFactoryDependencies.ResistanceFacade;
                case FitnessValue.Watts:
                    return facadeFactoryDependencies.WattsFacade;
                case FitnessValue.CurrentDistance:
                    return facadeFactoryDependencies.CurrentDistanceFacade;
                case FitnessValue.Rpm:
                    return facadeFactoryDependencies.RpmFacade;
                case FitnessValue.KeyObject:
                    return facadeFactoryDependencies.KeyObjectFacade;
                case FitnessValue.Volume:
                    return facadeFactoryDependencies.VolumeFacade;
                case FitnessValue.Pulse:
                    return facadeFactoryDependencies.PulseFacade;
                case FitnessValue.RunningTime:
                    return facadeFactoryDependencies.RunningTimeFacade;
                case FitnessValue.WorkoutMode:
                    return facadeFactoryDependencies.ConsoleStateFacade;
                case FitnessValue.LapTime:
                    return facadeFactoryDependencies.LapTimeFacade;
                case FitnessValue.ActualKph:
                    return facadeFactoryDependencies.ActualKphFacade;
                case FitnessValue.ActualIncline:
                    return facadeFactoryDependencies.ActualInclineFacade;
                case FitnessValue.CurrentTime:
                    return facadeFactoryDependencies.CurrentTimeFacade;
                case FitnessValue.CurrentCalories:
                    return facadeFactoryDependencies.CaloriesFacade;
                case FitnessValue.GoalTime:
                    return facadeFactoryDependencies.GoalTimeFacade;
                case FitnessValue.Weight:
                    return facadeFactoryDependencies.WeightFacade;
                case FitnessValue.Gear:
                    return facadeFactoryDependencies.GearFacade;
                case FitnessValue.MaxGrade:
                    return facadeFactoryDependencies.MaxGradeFacade;
                case FitnessValue.MinGrade:
                    return facadeFactoryDependencies.MinGradeFacade;
                case FitnessValue.MaxKph:
                    return facadeFactoryDependencies.MaxKphFacade;
                case FitnessValue.MinKph:
                    return facadeFactoryDependencies.MinKphFacade;
                case FitnessValue.IdleTimeout:
                    return facadeFactoryDependencies.IdleTimeoutFacade;
                case FitnessValue.PauseTimeout:
                    return facadeFactoryDependencies.PauseTimeoutFacade;
                case FitnessValue.SystemUnits:
                    return facadeFactoryDependencies.SystemUnitsFacade;
                case FitnessValue.MaxResistanceLevel:
                    return facadeFactoryDependencies.MaxResistanceLevelFacade;
                case FitnessValue.MaxWeight:
                    return facadeFactoryDependencies.MaxWeightFacade;
                case FitnessValue.WarmupTimeout:
                    return facadeFactoryDependencies.WarmupTimeoutFacade;
                case FitnessValue.CoolDownTimeout:
                    return facadeFactoryDependencies.CoolDownTimeoutFacade;
                case FitnessValue.MaxPulse:
                    return facadeFactoryDependencies.MaxPulseFacade;
                case FitnessValue.AverageWatts:
                    return facadeFactoryDependencies.AverageWattsFacade;
                case FitnessValue.WattGoal:
                    return facadeFactoryDependencies.WattGoalFacade;
                case FitnessValue.DistanceGoal:
                    return facadeFactoryDependencies.DistanceGoalFacade;
                case FitnessValue.MotorTotalDistance:
                    return facadeFactoryDependencies.MotorTotalDistanceFacade;
                case FitnessValue.TotalTime:
                    return facadeFactoryDependencies.TotalTimeFacade;
                case FitnessValue.VerticalMeterNet:
                    return facadeFactoryDependencies.VerticalMeterNetFacade;
                case FitnessValue.VerticalMeterGain:
                    return facadeFactoryDependencies.VerticalMeterGainFacade;
                case FitnessValue.IdleModeLockout:
                    return facadeFactoryDependencies.IdleModeLockoutFacade;
                case FitnessValue.SleepTimerState:
                    return facadeFactoryDependencies.SleepTimerStateFacade;
                case FitnessValue.StartRequested:
                    return facadeFactoryDependencies.StartRequestedFacade;
                case FitnessValue.FanState:
                    return facadeFactoryDependencies.FanStateFacade;
                case FitnessValue.ActivationLock:
                    return facadeFactoryDependencies.ActivationLockFacade;
                case FitnessValue.PausedTime:
                    return facadeFactoryDependencies.PausedTimeFacade;
                case FitnessValue.RequireStartRequested:
                    return facadeFactoryDependencies.RequireStartRequestedFacade;
                case FitnessValue.Strokes:
                    return facadeFactoryDependencies.StrokesFacade;
                case FitnessValue.StrokesPerMin:
                    return facadeFactoryDependencies.StrokesPerMinFacade;
                case FitnessValue.FiveHundredSplit:
                    return facadeFactoryDependencies.FiveHundredSplitFacade;
                case FitnessValue.FiveHundredSplitDecimal:
                    return facadeFactoryDependencies.FiveHundredSplitDecimalFacade;
                case FitnessValue.AvgFiveHundredSplit:
                    return facadeFactoryDependencies.AvgFiveHundredSplitFacade;
                case FitnessValue.IsClubUnit:
                    return facadeFactoryDependencies.IsClubUnitFacade;
                case FitnessValue.IsReadyToDisconnect:
                    return facadeFactoryDependencies.IsReadyToDisconnectFacade;
                case FitnessValue.IsConstantWattsMode:
                    return facadeFactoryDependencies.IsConstantWattsModeFacade;
                default:
                    // Reached for any FitnessValue with no case above, including a numeric value
                    // cast to the enum that names no member.
                    throw new ArgumentOutOfRangeException(nameof(value), value,
                        $"No facade found for FitnessValue \"{value}\"");
            }
        }

        
    }
}
