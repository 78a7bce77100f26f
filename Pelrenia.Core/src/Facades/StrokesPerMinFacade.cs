/*
 * Exposes strokes per minute as a read-only int value, using the locked read and observe paths of
 * ReadOnlyValueFacade<int>.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.StrokesPerMin)]
    public class StrokesPerMinFacade : ReadOnlyValueFacade<int>, IStrokesPerMinFacade
    {
        public override FitnessValue Type => FitnessValue.StrokesPerMin;

        public override int Convert(object raw)
        {
            // Any numeric type is accepted and rounded to int, so 28.5 becomes 28 (to even). Other
            // types throw.
            if (!raw.IsNumber()) throw new ArgumentException($"Cannot convert value {raw} with type {raw.GetType()} to StrokesPerMin");

            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveStrokesPerMinChanges() => ObserveChanges();

        public int GetMostRecentStrokesPerMin() => GetMostRecentValue();

        public async Task<int> GetStrokesPerMinAsync() => await GetValueAsync();
        
        public StrokesPerMinFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
