/*
 * Exposes the maximum RPM as a read-only int value. The base class fetches and observes the raw
 * console value, and Convert below turns it into an int.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.MaxRpm)]
    public class MaxRpmFacade : ReadOnlyValueFacade<int>, IMaxRpmFacade
    {
        public override FitnessValue Type => FitnessValue.MaxRpm;

        public override int Convert(object raw)
        {
            // Only numeric raw values pass. Convert.ToInt32 rounds rather than truncates, so 99.5
            // becomes 100 (to even).
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to MaxRpm");
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveMaxRpmChanges() => ObserveChanges();

        public int GetMostRecentMaxRpm() => GetMostRecentValue();

        public async Task<int> GetMaxRpmAsync() => await GetValueAsync();
        
        public MaxRpmFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
