/*
 * Presents a read-only integer console value: Convert accepts any raw value that
 * ObjectExtensions.IsNumber approves and narrows it to int, and the named members forward to
 * ReadOnlyValueFacade's observe and read operations.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.FiveHundredSplitDecimal)]
    public class FiveHundredSplitDecimalFacade : ReadOnlyValueFacade<int>, IFiveHundredSplitDecimalFacade
    {
        public override FitnessValue Type => FitnessValue.FiveHundredSplitDecimal;

        public FiveHundredSplitDecimalFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException(
                    $"Cannot convert value {raw} with type {raw.GetType()} to FiveHundredSplit");

            // Convert.ToInt32 rounds fractional inputs to the nearest integer with ties to even
            // (2.5 gives 2, 3.5 gives 4) and throws OverflowException outside the int range.
            return System.Convert.ToInt32(raw);
        }

        public IObservable<FitnessValueChange<int>> ObserveFiveHundredDecimalSplitChanges() => ObserveChanges();
        public int GetMostRecentFiveHundredDecimalSplit() => GetMostRecentValue();
        public async Task<int> GetFiveHundredSplitDecimalAsync() => await GetValueAsync();
    }
}
