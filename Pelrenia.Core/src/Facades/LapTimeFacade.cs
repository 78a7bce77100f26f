/*
 * Presents the lap time as a read-only integer; Convert narrows numeric raw values to int, and the
 * named members forward to ReadOnlyValueFacade's change stream, last-known value and asynchronous
 * read.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.LapTime)]
    public class LapTimeFacade : ReadOnlyValueFacade<int>, ILapTimeFacade
    {
        public override FitnessValue Type => FitnessValue.LapTime;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to Lap Time");

            // Fractions round to the nearest int with ties to even, so 12.5 gives 12; values
            // beyond the int range throw OverflowException.
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveLapTimeChanges() => ObserveChanges();
        public int GetMostRecentLapTime() => GetMostRecentValue();
        public async Task<int> GetLapTimeAsync() => await GetValueAsync();

        public LapTimeFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
