/*
 * Presents the console's AvgFiveHundredSplit value as an int through the read-only base; its
 * interface adds nothing, so the converted value is reached through the base class members.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.Facades
{
    [FacadeFitnessType(FitnessValue.AvgFiveHundredSplit)]
    public class AvgFiveHundredSplitFacade : ReadOnlyValueFacade<int>, IAvgFiveHundredSplitFacade
    {
        public override FitnessValue Type => FitnessValue.AvgFiveHundredSplit;

        public override int Convert(object raw)
        {
            if (!ObjectExtensions.IsNumber(raw))
                throw new ArgumentException($"Cannot convert value {raw} with type {raw?.GetType()} to AvgFiveHundredSplit");

            // A fractional split is rounded half to even, not truncated: 99.5 gives 100, 98.5
            // gives 98.
            return System.Convert.ToInt32(raw);
        }

        public AvgFiveHundredSplitFacade(IFitnessConsoleManager fitnessConsoleManager) : base(fitnessConsoleManager)
        {
        }
    }
}
