/*
 * Exposes the running time as a read-only int value through ReadOnlyValueFacade<int>, which locks,
 * reads from the current console and converts.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.RunningTime)]
    public class RunningTimeFacade : ReadOnlyValueFacade<int>, IRunningTimeFacade
    {
        public override FitnessValue Type => FitnessValue.RunningTime;

        public override int Convert(object raw)
        {
            // Rejects non-numbers. Convert.ToInt32 rounds, so 59.7 becomes 60.
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to RunningTime");
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveRunningTimeChanges() => ObserveChanges();

        public int GetMostRecentRunningTime() => GetMostRecentValue();

        /// <summary>
        /// Returns 0 when the type is unreadable or the read fails, as the base does.
        /// </summary>
        public async Task<int> GetRunningTimeAsync() => await GetValueAsync();
        
        public RunningTimeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
