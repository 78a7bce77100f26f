/*
 * Exposes the paused time as a read-only int value. Every access is delegated to
 * ReadOnlyValueFacade<int>, which converts raw console values with Convert.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.PausedTime)]
    public class PausedTimeFacade : ReadOnlyValueFacade<int>, IPausedTimeFacade
    {
        public override FitnessValue Type => FitnessValue.PausedTime;

        public override int Convert(object raw)
        {
            // Only numeric raw values are accepted. Fractions are rounded by Convert.ToInt32, so
            // 12.4 becomes 12.
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to PausedTime");
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObservePausedTimeChanges() => ObserveChanges();

        public int GetMostRecentPausedTime() => GetMostRecentValue();

        public async Task<int> GetPausedTimeAsync() => await GetValueAsync();
        
        public PausedTimeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
