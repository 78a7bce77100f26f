/*
 * Exposes the net vertical meters as a read-only double value. The base class reads and observes
 * it, and Convert below maps the raw console object.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.VerticalMeterNet)]
    public class VerticalMeterNetFacade : ReadOnlyValueFacade<double>, IVerticalMeterNetFacade
    {
        public override FitnessValue Type => FitnessValue.VerticalMeterNet;

        public override double Convert(object raw)
        {
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to VerticalMeterNet");

            return System.Convert.ToDouble(raw);
        }

        public IObservable<FitnessValueChange<double>> ObserveVerticalMeterNetChanges() => ObserveChanges();

        public double GetMostRecentVerticalMeterNet() => GetMostRecentValue();

        /// <summary>
        /// Returns 0 when the type is unreadable or the read throws.
        /// </summary>
        public async Task<double> GetVerticalMeterNetAsync() => await GetValueAsync();
        
        public VerticalMeterNetFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
