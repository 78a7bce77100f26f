/*
 * Exposes the maximum pulse as a read-only int value. ReadOnlyValueFacade<int> does the locking,
 * the capability check and the console calls, and each raw value it gets passes through Convert
 * here.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.MaxPulse)]
    public class MaxPulseFacade : ReadOnlyValueFacade<int>, IMaxPulseFacade
    {
        public override FitnessValue Type => FitnessValue.MaxPulse;

        public override int Convert(object raw)
        {
            // Non-numbers throw. Numbers go through Convert.ToInt32, which rounds a fractional
            // reading, so 180.6 becomes 181.
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to MaxPulse");
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveMaxPulseChanges() => ObserveChanges();

        public int GetMostRecentMaxPulse() => GetMostRecentValue();

        public async Task<int> GetMaxPulseAsync() => await GetValueAsync();
        
        public MaxPulseFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
