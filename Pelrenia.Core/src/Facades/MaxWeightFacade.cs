/*
 * Exposes the maximum weight as a read-only double. The base class reads and observes it in
 * kilograms, and this class adds pound variants that pass each kilogram result through KgToLb.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using UnitConversion;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.MaxWeight)]
    public class MaxWeightFacade : ReadOnlyValueFacade<double>, IMaxWeightFacade
    {
        public override FitnessValue Type => FitnessValue.MaxWeight;

        public override double Convert(object raw)
        {
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to MaxWeight");

            return System.Convert.ToDouble(raw);
        }

        public IObservable<FitnessValueChange<double>> ObserveMaxWeightKgChanges() => ObserveChanges();

        /// <summary>
        /// Both the old and the current kilogram figure of every change are mapped through KgToLb,
        /// and Type is kept. The pound stream therefore fires exactly when the kilogram stream
        /// does.
        /// </summary>
        public IObservable<FitnessValueChange<double>> ObserveMaxWeightLbChanges() =>
            from x in ObserveMaxWeightKgChanges()
            select new FitnessValueChange<double>(Type, x.Old.KgToLb(), x.Current.KgToLb());

        public double GetMostRecentMaxWeightKg() => GetMostRecentValue();

        public double GetMostRecentMaxWeightLb() => GetMostRecentMaxWeightKg().KgToLb();

        public async Task<double> GetMaxWeightKgAsync() => await GetValueAsync();

        /// <summary>
        /// A failed or unsupported read yields 0 from the base before conversion, so the pound
        /// result carries no error signal either.
        /// </summary>
        public async Task<double> GetMaxWeightLbAsync() => (await GetMaxWeightKgAsync()).KgToLb();

        public MaxWeightFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
