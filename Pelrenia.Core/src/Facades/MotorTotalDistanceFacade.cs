/*
 * Exposes the motor's total distance as a read-only double. Unlike most numeric facades here, it
 * tolerates a missing raw value.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.MotorTotalDistance)]
    public class MotorTotalDistanceFacade : ReadOnlyValueFacade<double>, IMotorTotalDistanceFacade
    {
        public override FitnessValue Type => FitnessValue.MotorTotalDistance;

        public override double Convert(object raw)
        {
            // A null raw value converts to 0 instead of reaching the number check and throwing.
            // This keeps observed change pairs whose Old side is null from failing.
            if (raw == null) return 0;
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to MotorTotalDistance");
            return System.Convert.ToDouble(raw);
        }

        public IObservable<FitnessValueChange<double>> ObserveMotorTotalDistanceChanges() => ObserveChanges();

        public double GetMostRecentMotorTotalDistance() => GetMostRecentValue();

        public async Task<double> GetMotorTotalDistanceAsync() => await GetValueAsync();
        
        public MotorTotalDistanceFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
