/*
 * Exposes the vertical meter gain as a read-only double value. Raw console values are converted
 * here, and ReadOnlyValueFacade<double> does the locking and reading.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.VerticalMeterGain)]
    public class VerticalMeterGainFacade : ReadOnlyValueFacade<double>, IVerticalMeterGainFacade
    {
        public override FitnessValue Type => FitnessValue.VerticalMeterGain;

        public override double Convert(object raw)
        {
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to VerticalMeterGain");

            return System.Convert.ToDouble(raw);
        }

        public IObservable<FitnessValueChange<double>> ObserveVerticalMeterGainChanges() => ObserveChanges();

        public double GetMostRecentVerticalMeterGain() => GetMostRecentValue();

        /// <summary>
        /// Unreadable type or failure gives 0, as in the base.
        /// </summary>
        public async Task<double> GetVerticalMeterGainAsync() => await GetValueAsync();
        
        public VerticalMeterGainFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
