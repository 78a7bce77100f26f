/*
 * Presents another read-only integer console value, vetted and narrowed to int by Convert and
 * exposed through named forwards to ReadOnlyValueFacade's change stream, last-known value and
 * asynchronous read.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.FiveHundredSplit)]
    public class FiveHundredSplitFacade : ReadOnlyValueFacade<int>, IFiveHundredSplitFacade
    {
        public override FitnessValue Type => FitnessValue.FiveHundredSplit;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException(
                    $"Cannot convert value {raw} with type {raw.GetType()} to FiveHundredSplit");

            // Rounding and range rules come from Convert.ToInt32: 7.5 becomes 8, 6.5 becomes 6,
            // and a value beyond the int limits throws OverflowException.
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveFiveHundredSplitChanges() => ObserveChanges();
        public int GetMostRecentFiveHundredSplit() => GetMostRecentValue();
        public async Task<int> GetFiveHundredSplitAsync() => await GetValueAsync();

        public FiveHundredSplitFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
